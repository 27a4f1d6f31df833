using System;
using CommandLine;
using Siemens.Applications.TiaPortal.StandardizationSuite.TestRunner.Console;

namespace Siemens.Applications.TiaPortal.StandardizationSuite.TestRunner.Console
{
    internal static class Program
    {
        private const int Success = 0;
        private const int Error = 1;

        /// <summary>
        /// Parse errors are handled by the default parser, which prints help and skips App.Main;
        /// only a request for help or the version returns Success there. A failed option check in
        /// App.Main returns Error too.
        /// </summary>
        public static int Main(string[] args)
        {
            try
            {
                var arguments = Parser.Default.ParseArguments<ProgramOptions>(args);
                return arguments.MapResult(App.Main, errors => errors.IsHelp() || errors.IsVersion()) ? Success : Error;
            }
            catch (Exception ex)
            {
                System.Console.WriteLine(Common.Properties.Resources.ConsoleError);
                System.Console.WriteLine(ex.ToString());
                return Error;
            }
        }
    }
}
