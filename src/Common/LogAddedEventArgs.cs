/*
 * Carries the text of one logged message to handlers of the logger's LogAdded event.
 */
using System;

namespace Siemens.Applications.TiaPortal.StandardizationSuite.Common
{
    public sealed class LogAddedEventArgs : EventArgs
    {
        public LogAddedEventArgs(string message)
        {
            Message = message;
        }

        public string Message { get; }
    }
}
