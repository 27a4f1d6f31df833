/*
 * Runs a TIA Portal test session from command-line options: App.Main checks the options, then
 * builds an App, calls Run and SaveLog in that order, and disposes it. Run opens the project
 * through TiaPortalAdapterSelector. It matches the requested application test cases and style
 * guide rule sets against the names the project offers, runs them and exports the report in the
 * chosen format. It then closes the connection as FinalBehavior selects. Unless quiet, the
 * constructor subscribes to the static Logger.LogAdded event so logger messages echo to the
 * console, and Dispose removes that subscription again.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Siemens.Applications.TiaPortal.StandardizationSuite.Common;
using Siemens.Applications.TiaPortal.StandardizationSuite.TestRunner.Core;
using Siemens.Applications.TiaPortal.StandardizationSuite.TestRunner.Core.Models;
using Siemens.Applications.TiaPortal.StandardizationSuite.TestRunner.OpennessApi.Core;
using Siemens.Applications.TiaPortal.StandardizationSuite.Common.Properties;

namespace Siemens.Applications.TiaPortal.StandardizationSuite.TestRunner.Console
{
    /// <summary>
    /// Dispose only detaches the console log handler; it does not close the TIA Portal connection,
    /// which Run closes itself before returning normally.
    /// </summary>
    internal sealed class App : IDisposable
    {
        private readonly TiaPortalAdapterSelector _tiaPortalAdapterSelector;

        private readonly bool _quiet;
        private readonly bool _debug;
        private readonly FinalBehavior _finalBehavior;

        private readonly string _logFilePath;
        /// <summary>
        /// Kept as the parsed sequences; Run enumerates each one several times through Count,
        /// Contains and foreach.
        /// </summary>
        private readonly IEnumerable<string> _applicationTests;
        private readonly IEnumerable<string> _styleGuideTests;
        private readonly string _projectFilePath;
        private readonly string _reportFilePath;
        private readonly ReportFormat _reportFormat;
        private readonly string _appTestScope;
        /// <summary>
        /// An empty scope only changes Run's console message; the value goes to RunTests unchanged.
        /// </summary>
        private readonly string _styleGuideCheckScope;

        /// <summary>
        /// Validates every option before anything opens the project, printing one message per
        /// failing check, so a single call reports all problems at once. Any failure returns false
        /// without running, and the process exits with an error code.
        /// </summary>
        public static bool Main(ProgramOptions options)
        {
            var optionNotFound = false;

            // The log file is optional, and only a given path is checked: its parent directory
            // must already exist, because SaveLog writes the file but creates no directories. A
            // bare name such as log.txt resolves to the current directory through FileInfo.
            if (!string.IsNullOrWhiteSpace(options.LogFilePath) &&
                !Directory.Exists(new FileInfo(options.LogFilePath).DirectoryName))
            {
                if (!options.Quiet) System.Console.WriteLine(Common.Properties.Resources.OptionErrorLogFile);
                optionNotFound = true;
            }

            // Rejects any ReportFormat value other than the three named members, for example 0 or
            // 4, which the enum type alone does not exclude.
            if (options.ReportFormat != ReportFormat.JUNIT
             && options.ReportFormat != ReportFormat.XML
             && options.ReportFormat != ReportFormat.JUNIT_HUDSON)
            {
                if (!options.Quiet) System.Console.WriteLine(Common.Properties.Resources.OptionErrorReportFormat);
                optionNotFound = true;
            }

            // An empty path and a path whose directory does not exist print the same message; the
            // report file itself need not exist yet.
            if (string.IsNullOrWhiteSpace(options.ReportFilePath))
            {
                if (!options.Quiet) System.Console.WriteLine(Common.Properties.Resources.OptionErrorReportFile);
                optionNotFound = true;
            }
            else if (!Directory.Exists(new FileInfo(options.ReportFilePath).DirectoryName))
            {
                if (!options.Quiet) System.Console.WriteLine(Common.Properties.Resources.OptionErrorReportFile);
                optionNotFound = true;
            }

            // Unlike the report path, the project path must name an existing file, not just an
            // existing directory.
            if (string.IsNullOrWhiteSpace(options.ProjectFilePath))
            {
                if (!options.Quiet) System.Console.WriteLine(Common.Properties.Resources.OptionErrorProjectFile);
                optionNotFound = true;
            }
            else if (!File.Exists(options.ProjectFilePath))
            {
                if (!options.Quiet) System.Console.WriteLine(Common.Properties.Resources.OptionErrorProjectFile);
                optionNotFound = true;
            }
            
            // Passes when either list has at least one entry; whether the named tests exist is
            // only checked against the project later in Run.
            if(!options.StyleGuideTests.Any()
            && !options.ApplicationTests.Any())
            {
                if (!options.Quiet) System.Console.WriteLine(Common.Properties.Resources.OptionErrorTests);
                optionNotFound = true;
            }

            // Returning false makes Program.Main return its Error code.
            if (optionNotFound) return false;

            // The using block disposes the App, detaching its console log handler, even when Run
            // or SaveLog throws.
            using (var app = new App(
                options.ProjectFilePath,
                options.ReportFilePath,
                options.ReportFormat,
                options.ApplicationTestScope,
                options.StyleGuideCheckScope,
                options.ApplicationTests,
                options.StyleGuideTests,
                options.Quiet,
                options.FinalBehavior,
                options.Debug,
                options.LogFilePath))
            {
                app.Run();
                // SaveLog also runs after Run's early return when the project fails to open, but
                // it is skipped if Run throws.
                app.SaveLog();
            }
            return true;
        }

        private App(
            string projectFilePath,
            string reportFilePath,
            ReportFormat reportFormat,
            string appTestScope,
            string styleGuideCheckScope,
            IEnumerable<string> applicationTests,
            IEnumerable<string> styleGuideTests,
            bool quiet,
            FinalBehavior finalBehavior,
            bool debug,
            string logFilePath)
        {
            _quiet = quiet;
            _logFilePath = logFilePath;
            _projectFilePath = projectFilePath;
            _reportFilePath = reportFilePath;
            _reportFormat = reportFormat;
            _appTestScope = appTestScope;
            _styleGuideCheckScope = styleGuideCheckScope;
            _applicationTests = applicationTests;
            _styleGuideTests = styleGuideTests;
            _debug = debug;
            _finalBehavior = finalBehavior;

            // In quiet mode no handler is attached, so logger messages are not echoed; SaveLog
            // reads Logger.LogEvents either way.
            if (!_quiet)
            {
                // Logger.LogAdded is static, so this subscription outlives the App unless Dispose
                // removes it.
                Logger.LogAdded += OnLogAdded;
            }

            _tiaPortalAdapterSelector = new TiaPortalAdapterSelector();
        }

        private void Run()
        {
            if (!_quiet) System.Console.WriteLine(Common.Properties.Resources.ConsoleOpenProject);
            // A null result ends Run with no tests and no report, yet Main still returns true, so
            // the process exits with Success.
            var tiaPortalProject = _tiaPortalAdapterSelector.OpenProject(_projectFilePath, _debug);
            if (tiaPortalProject != null)
            {
                if (!_quiet) System.Console.WriteLine(Common.Properties.Resources.ConsoleOpenedProject);
            }
            else
            {
                if (!_quiet) System.Console.WriteLine(Common.Properties.Resources.ConsoleOpenProjectError);
                return;
            }
            
            // The scopes are only reported here; both are handed to RunTests as given, empty or
            // not.
            if (!_quiet) System.Console.WriteLine(string.Format(Common.Properties.Resources.ConsoleReadScope, "style guide check"));
            if (string.IsNullOrEmpty(_styleGuideCheckScope))
            {
                if (!_quiet) System.Console.WriteLine(Common.Properties.Resources.ConsoleUsePresetScope);
            }
            else
            {
                if (!_quiet) System.Console.WriteLine(string.Format(Common.Properties.Resources.ConsoleSetScope,_styleGuideCheckScope));
            }
            
            if (!_quiet) System.Console.WriteLine(string.Format(Common.Properties.Resources.ConsoleReadScope, "application testing"));
            if (string.IsNullOrEmpty(_appTestScope))
            {
                if (!_quiet) System.Console.WriteLine(Common.Properties.Resources.ConsoleUsePresetScope);
            }
            else
            {
                if (!_quiet) System.Console.WriteLine(string.Format(Common.Properties.Resources.ConsoleSetScope,_appTestScope));
            }
            
            if (!_quiet) System.Console.WriteLine(Common.Properties.Resources.ConsoleValidateAppTest);
            
            var appTests = new List<string>();
            
            // 'all' counts only as the sole entry: {"all"} takes every test case name, while
            // {"all", "T1"} looks up both as plain names, and 'all' is reported as not found
            // unless a test case has that name.
            if (_applicationTests.Count() == 1 && _applicationTests.Contains("all"))
            {
                // execute all Application tests
                appTests.AddRange(tiaPortalProject.GetAllTestCaseNames());
                if (!_quiet) System.Console.WriteLine(Common.Properties.Resources.ConsolePrepareRunAppTestAll);
            }
            else if (_applicationTests.Any())
            {
                // Fetched once, before the loop, so every requested name is checked against the
                // same list.
                var allAvailableApplicationTests = tiaPortalProject.GetAllTestCaseNames();
                
                // Request order is kept and duplicates are not removed, so a name given twice is
                // added twice.
                foreach (var applicationTest in _applicationTests)
                {
                    if (allAvailableApplicationTests.Contains(applicationTest))
                    {
                        // application test is available: Add in list for test execution
                        appTests.Add(applicationTest);
                        if (!_quiet) System.Console.WriteLine(string.Format(Common.Properties.Resources.ConsolePrepareRunAppTest,applicationTest));
                    }
                    else
                    {
                        // application test is not available and will not be execute
                        if (!_quiet) System.Console.WriteLine(string.Format(Common.Properties.Resources.ConsolePrepareRunAppTestNotFound, applicationTest));
                    }
                }
            }
            else
            {
                 // Reached when no application tests were requested, which Main allows if style
                 // guide tests were; appTests stays empty.
                 if (!_quiet) System.Console.WriteLine(Common.Properties.Resources.ConsolePrepareRunAppTestError);
            }
            
            if (!_quiet) System.Console.WriteLine(Common.Properties.Resources.ConsoleValidateRuleSet);
            var ruleSets = new List<string>();
            
            if (_styleGuideTests.Count() == 1 && _styleGuideTests.Contains("all"))
            {
                // execute all rule tests
                ruleSets.AddRange(tiaPortalProject.GetAllRuleSetNames());
                if (!_quiet) System.Console.WriteLine(Common.Properties.Resources.ConsolePrepareRunRuleSetAll);
            }
            else if (_styleGuideTests.Any())
            {
                var allAvailableRuleSets = tiaPortalProject.GetAllRuleSetNames();
                
                foreach (var ruleTest in _styleGuideTests)
                {
                    if (allAvailableRuleSets.Contains(ruleTest))
                    {
                        // style guide test is available: Add in list for test execution
                        ruleSets.Add(ruleTest);
                        if (!_quiet) System.Console.WriteLine(string.Format(Common.Properties.Resources.ConsolePrepareRunRuleSet, ruleTest));
                    }
                    else
                    {
                        // style guide test is not available and will not be execute
                        if (!_quiet) System.Console.WriteLine(string.Format(Common.Properties.Resources.ConsolePrepareRunRuleSetNotFound, ruleTest));
                    }
                }
            }
            else
            {
                // The empty ruleSets list still goes to RunTests when only application tests were
                // requested.
                if (!_quiet) System.Console.WriteLine(Common.Properties.Resources.ConsolePrepareRunRuleSetError);
            }
            
            if (!_quiet) System.Console.WriteLine(Common.Properties.Resources.ConsoleRunTests);
            // Both lists may be empty, for instance when every requested name was unknown;
            // RunTests is still called and a report is still exported.
            var report = tiaPortalProject.RunTests(_appTestScope, _styleGuideCheckScope, appTests, ruleSets);
            
            if (!_quiet) System.Console.WriteLine(Common.Properties.Resources.ConsoleRunFinishedTests);
            
            // The default branch throws only for values Main already rejects; the exception
            // reaches Program.Main, which prints it and returns Error, and CloseConnection below
            // is then not called.
            switch (_reportFormat)
            {
                case ReportFormat.XML:
                    if (!_quiet) System.Console.WriteLine(string.Format(Common.Properties.Resources.ConsoleExportXml,_reportFilePath));
                    var xmlWriter = new ReportXmlExporter();
                    xmlWriter.Perform(report, _reportFilePath);
                    break;
                case ReportFormat.JUNIT:
                    if (!_quiet) System.Console.WriteLine(string.Format(Common.Properties.Resources.ConsoleExportXmlJunit,_reportFilePath));
                    var junitWriter = new ReportJuintExporter();
                    junitWriter.Perform(report, _reportFilePath);
                    break;
                case ReportFormat.JUNIT_HUDSON:
                    if (!_quiet) System.Console.WriteLine(string.Format(Common.Properties.Resources.ConsoleExportXmlJunitHudson,_reportFilePath));
                    var hudsonWriter = new ReportJuintHudsonExporter();
                    hudsonWriter.Perform(report, _reportFilePath);
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }

            if (!_quiet) System.Console.WriteLine(Common.Properties.Resources.ConsoleReportCreated);

            // KEEP_PROJECT calls CloseConnection(false, false), KEEP_INSTANCE calls (true, false),
            // and CLOSE calls (true, true); only the latter two print the close message.
            switch (_finalBehavior)
            {
                case FinalBehavior.KEEP_PROJECT:
                    tiaPortalProject.CloseConnection(false, false);
                    break;
                case FinalBehavior.KEEP_INSTANCE:
                    tiaPortalProject.CloseConnection(true, false);
                    if (!_quiet) System.Console.WriteLine(Common.Properties.Resources.ConsoleCloseProject);
                    break;
                // default shares the CLOSE branch, so an unlisted value such as 0 gets
                // CloseConnection(true, true).
                default:
                case FinalBehavior.CLOSE:
                    tiaPortalProject.CloseConnection(true, true);
                    if (!_quiet) System.Console.WriteLine(Common.Properties.Resources.ConsoleCloseProject);
                    break;
            }
        }

        /// <summary>
        /// The finalizer passes false, so it leaves the Logger event alone; only Dispose detaches
        /// the handler.
        /// </summary>
        ~App()
        {
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        private void Dispose(bool disposing)
        {
            if (disposing)
            {
                Logger.LogAdded -= OnLogAdded;
            }
        }

        private void SaveLog()
        {
            // A null or empty path means no log file is written.
            if (string.IsNullOrEmpty(_logFilePath))
                return;

            // One line per log entry, joined with the platform newline; File.WriteAllText
            // overwrites an existing file.
            var logText = string.Join(Environment.NewLine, Logger.LogEvents);
            File.WriteAllText(_logFilePath, logText, Encoding.UTF8);
        }

        /// <summary>
        /// Attached only when not quiet; prints each message as it is logged, interleaved with
        /// Run's progress lines.
        /// </summary>
        private static void OnLogAdded(object sender, LogAddedEventArgs e)
        {
            System.Console.WriteLine(e.Message);
        }
    }
}
