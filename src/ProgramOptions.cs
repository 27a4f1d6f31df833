/*
 * Holds the options the CommandLine parser fills from the arguments; App.Main then checks them and
 * passes them to the App constructor.
 */
using System.Collections.Generic;
using CommandLine;
using Siemens.Applications.TiaPortal.StandardizationSuite.Common.Properties;

namespace Siemens.Applications.TiaPortal.StandardizationSuite.TestRunner.Console
{
    internal sealed class ProgramOptions
    {
        [Option('q', "quiet", Default = false,
            HelpText = "Disable activity log output on console")]
        public bool Quiet { get; set; }

        [Option('d', "debug", Default = false,
            HelpText = "Enable debug mode (Start TIA Portal with user interface)")]
        public bool Debug { get; set; }

        /// <summary>
        /// App.Run treats any value other than KEEP_PROJECT or KEEP_INSTANCE as CLOSE.
        /// </summary>
        [Option('x', "final-behavior", Default = FinalBehavior.CLOSE,
            HelpText = "Action which is performed after execution (CLOSE|KEEP_INSTANCE|KEEP_PROJECT)")]
        public FinalBehavior FinalBehavior { get; set; }

        [Option('l', "logfile",
            HelpText = "Path for a log file")]
        public string LogFilePath { get; set; }

        /// <summary>
        /// Although required, App.Main still rejects any value outside the three named formats.
        /// </summary>
        [Option('f', "format", Required = true,
            HelpText = "format of report (XML|JUNIT|JUNIT_HUDSON)")]
        public ReportFormat ReportFormat { get; set; }

        [Option('r', "report", Required = true,
            HelpText = "File path of report")]
        public string ReportFilePath { get; set; }

        /// <summary>
        /// App.Main checks that this file exists before anything opens the project.
        /// </summary>
        [Option('p', "project", Required = true,
            HelpText = "File path of tia portal project with TestSuite configuration")]
        public string ProjectFilePath { get; set; }
        
        /// <summary>
        /// An empty value makes App.Run print that the preset scope is used; the value is still
        /// passed unchanged to RunTests.
        /// </summary>
        [Option('b', "test-application-plc-scope", Default = "",
            HelpText = "scope of application testing in testSuite (Plc name only). Is empty or not use, preset will be used")]
        public string ApplicationTestScope { get; set; }

        [Option('t', "test-style-plc-scope", Default = "",
            HelpText = "scope of style guide check in testSuite (Plc name only). Is empty or not use, preset will be used")]
        public string StyleGuideCheckScope { get; set; }
        
        /// <summary>
        /// App.Main requires this list or StyleGuideTests to have an entry; 'all' selects every
        /// test case only when it is the sole entry.
        /// </summary>
        [Option('a', "test-application", Default = null,
            HelpText = "List of test cases to be executed. With keyword 'all' execute all test cases in project ")]
        public IEnumerable<string> ApplicationTests { get; set; }

        /// <summary>
        /// Same selection rules as ApplicationTests, matched against the project's rule set names.
        /// </summary>
        [Option('s', "test-style", Default = null,
            HelpText = "List of style guide rule set to be executed. With keyword 'all' execute all rule sets in project")]
        public IEnumerable<string> StyleGuideTests { get; set; }
    }
}
