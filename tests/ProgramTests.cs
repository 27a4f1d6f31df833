/*
 * Checks the console program's option handling and logging through Program.Main: when help is
 * printed, the order in which validation messages appear, and how the log is echoed to the console
 * or written to the log file.
 */
using System.IO;
using System.Linq;
using Siemens.Applications.TiaPortal.StandardizationSuite.Common;
using Siemens.Applications.TiaPortal.StandardizationSuite.Common.Properties;
using Xunit;

namespace Siemens.Applications.TiaPortal.StandardizationSuite.TestRunner.Console.Tests
{
    public class ProgramTests
    {
        /// <summary>
        /// --help exits with 0 and a missing required option exits with 1. Both print the help
        /// text, which names --final-behavior, and neither opens a project.
        /// </summary>
        [Theory]
        [InlineData(0, "--help")]
        [InlineData(1, "-r", "report.xml", "-f", "XML")]
        public void HelpIsPrintedForHelpAndForAMissingRequiredOption(int expectedExitCode, params string[] args)
        {
            var (exitCode, output) = ConsoleRun.Start(args);

            Assert.Equal(expectedExitCode, exitCode);
            Assert.Contains("--final-behavior", output);
            Assert.DoesNotContain(Resources.ConsoleOpenProject, output);
        }

        [Fact]
        public void EachFailingOptionCheckPrintsItsMessageAndNothingRuns()
        {
            var folder = ConsoleRun.NewFolder();
            var missing = Path.Combine(folder, "missing", "file");

            // Four options are wrong at once: the log folder is missing, the report path is empty,
            // the project file is missing and no tests are chosen. Each check prints its message
            // in this order, and nothing else is printed.
            var (exitCode, output) = ConsoleRun.Start(
                "-l", missing, "-r", "", "-f", "XML", "-p", Path.Combine(folder, "missing.ap18"));

            Assert.Equal(1, exitCode);
            Assert.Equal(
                new[] { Resources.OptionErrorLogFile, Resources.OptionErrorReportFile, Resources.OptionErrorProjectFile, Resources.OptionErrorTests },
                output.Split('\n', System.StringSplitOptions.RemoveEmptyEntries).Select(line => line.TrimEnd('\r')));

            (exitCode, output) = ConsoleRun.Start("-r", missing, "-f", "XML", "-p", ConsoleRun.Sample, "-s", "all");

            // With every other option valid, a report path in a missing folder fails alone, with
            // only the report-file message.
            Assert.Equal(1, exitCode);
            Assert.Equal(Resources.OptionErrorReportFile, output.Trim());
        }

        [Fact]
        public void AdapterLogIsEchoedUnlessQuietAndTheLogFileHoldsEveryMessage()
        {
            var folder = ConsoleRun.NewFolder();
            var logFile = Path.Combine(folder, "log.txt");
            string[] Args(params string[] more) => new[]
                { "-p", ConsoleRun.Sample, "-r", Path.Combine(folder, "report.xml"), "-f", "XML", "-a", "TC_Start", "-l", logFile }.Concat(more).ToArray();

            var (_, output) = ConsoleRun.Start(Args());

            Assert.Contains("Opened project Sample.", output);
            Assert.Contains("Application test TC_Start: Success", output);

            (_, output) = ConsoleRun.Start(Args("-q"));

            // -q leaves the console empty. The log file written with -l still matches the whole
            // in-memory log line for line, earlier runs included.
            Assert.Equal(string.Empty, output);
            Assert.Equal(Logger.LogEvents, File.ReadAllLines(logFile));
            // With no -x given, closing the portal is the last message logged.
            Assert.Equal("Closed the portal.", Logger.LogEvents.Last());
        }
    }
}
