using System;
using System.Collections.Generic;

namespace Siemens.Applications.TiaPortal.StandardizationSuite.Common
{
    /// <summary>
    /// Activity log of the process: keeps every message in the order it was added and raises
    /// LogAdded for each, so a front end can echo it.
    /// </summary>
    public static class Logger
    {
        private static readonly List<string> _logEvents = new List<string>();

        public static event EventHandler<LogAddedEventArgs> LogAdded;

        public static IReadOnlyList<string> LogEvents => _logEvents;

        public static void Log(string message)
        {
            _logEvents.Add(message);
            LogAdded?.Invoke(null, new LogAddedEventArgs(message));
        }
    }
}
