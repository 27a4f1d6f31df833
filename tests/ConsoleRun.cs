using System;
using System.IO;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Siemens.Applications.TiaPortal.StandardizationSuite.TestRunner.Console.Tests
{
    /// <summary>
    /// Runs Program.Main as the process would, with standard output and error captured. The
    /// parser keeps the error writer it first sees, so one writer is set once for all tests.
    /// </summary>
    internal static class ConsoleRun
    {
        private static readonly StringWriter _output = new StringWriter();

        static ConsoleRun()
        {
            System.Console.SetOut(_output);
            System.Console.SetError(_output);
        }

        public static string Sample => Path.Combine(AppContext.BaseDirectory, "Sample.ap18");

        public static (int ExitCode, string Output) Start(params string[] args)
        {
            _output.GetStringBuilder().Clear();
            var exitCode = Program.Main(args);
            return (exitCode, _output.ToString());
        }

        public static string NewFolder()
        {
            return Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())).FullName;
        }
    }
}
