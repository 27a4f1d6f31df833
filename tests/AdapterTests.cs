/*
 * Runs the console program end to end against the sample project with JUnit output, and checks the
 * portal adapter through it: opening the project, choosing PLC scopes, resolving test names and
 * closing as the final behaviour says. Each test writes to a fresh report file in its own temp
 * folder. TestCases reads one suite back as classname/name pairs, so the PLC each case ran in can
 * be seen.
 */
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Siemens.Applications.TiaPortal.StandardizationSuite.Common;
using Siemens.Applications.TiaPortal.StandardizationSuite.Common.Properties;
using Xunit;

namespace Siemens.Applications.TiaPortal.StandardizationSuite.TestRunner.Console.Tests
{
    public class AdapterTests
    {
        /// <summary>
        /// xUnit builds one instance for each test, so every test gets its own folder and reports
        /// never mix.
        /// </summary>
        private readonly string _report = Path.Combine(ConsoleRun.NewFolder(), "report.xml");

        private (int ExitCode, string Output) Start(params string[] args)
        {
            // The report path and the JUNIT format come first, and the test's own arguments are
            // appended after them.
            return ConsoleRun.Start(new[] { "-r", _report, "-f", "JUNIT" }.Concat(args).ToArray());
        }

        private string[] TestCases(string suite)
        {
            // Single throws unless exactly one suite has the name. With plain JUNIT the classname
            // is the PLC, giving pairs such as "PLC_2/TC_Start".
            return XDocument.Load(_report).Descendants("testsuite").Single(s => (string)s.Attribute("name") == suite)
                .Elements("testcase").Select(c => $"{c.Attribute("classname").Value}/{c.Attribute("name").Value}").ToArray();
        }

        [Fact]
        public void ProjectOpensInThePortalWithItsUserInterfaceUnderDebugAndAnUnreadableOneEndsTheRun()
        {
            var (exitCode, output) = Start("-p", ConsoleRun.Sample, "-a", "all", "-d");

            Assert.Equal(0, exitCode);
            Assert.Contains("Started the portal with its user interface.", output);
            Assert.Contains(Resources.ConsoleOpenedProject, output);

            var unreadable = Path.Combine(ConsoleRun.NewFolder(), "Broken.ap18");
            File.WriteAllText(unreadable, "not a project");
            // Deleting the first run's report lets the later File.Exists check show that the
            // failed open wrote nothing.
            File.Delete(_report);

            (exitCode, output) = Start("-p", unreadable, "-a", "all");

            // A project that cannot be opened still exits with 0, so only the logged error and the
            // absent report show the failure.
            Assert.Equal(0, exitCode);
            Assert.Contains(Resources.ConsoleOpenProjectError, output);
            Assert.DoesNotContain(Resources.ConsoleRunTests, output);
            Assert.False(File.Exists(_report));
        }

        [Fact]
        public void ScopesSetThePlcOfEachKindAndAnUnknownPlcEndsWithTheError()
        {
            // -b moves only the application tests to PLC_2. The style guide check keeps the
            // project's preset PLC_1, as the next two asserts show.
            Start("-p", ConsoleRun.Sample, "-a", "TC_Start", "-s", "Naming", "-b", "PLC_2");

            Assert.Equal(new[] { "PLC_2/TC_Start" }, TestCases("Application tests"));
            Assert.Equal(new[] { "PLC_1/Naming" }, TestCases("Style guide check"));

            // An unknown PLC makes the scope setter throw, which ends the run with exit code 1 and
            // the PLC's name in the output.
            var (exitCode, output) = Start("-p", ConsoleRun.Sample, "-a", "all", "-b", "PLC_9");

            Assert.Equal(1, exitCode);
            Assert.Contains(Resources.ConsoleError, output);
            Assert.Contains("PLC_9", output);
        }

        [Fact]
        public void AllTakesEveryNameUnknownNamesAreSkippedAndNoneGivenIsReported()
        {
            // Names run in the order given, TC_Stop before TC_Start. Bogus is reported as not
            // found and dropped.
            var (_, output) = Start("-p", ConsoleRun.Sample, "-a", "TC_Stop", "Bogus", "TC_Start", "-s", "all");

            Assert.Contains(string.Format(Resources.ConsolePrepareRunAppTestNotFound, "Bogus"), output);
            Assert.Equal(new[] { "PLC_1/TC_Stop", "PLC_1/TC_Start" }, TestCases("Application tests"));
            Assert.Equal(new[] { "PLC_1/Naming", "PLC_1/Structure", "PLC_1/Comments" }, TestCases("Style guide check"));

            (_, output) = Start("-p", ConsoleRun.Sample, "-s", "all", "Naming");

            // Without -a the application tests are reported as an error, yet the rule sets still
            // run. After another name, all is taken as a name and is not found.
            Assert.Contains(Resources.ConsolePrepareRunAppTestError, output);
            Assert.Contains(string.Format(Resources.ConsolePrepareRunRuleSetNotFound, "all"), output);
            Assert.Empty(TestCases("Application tests"));
            Assert.Equal(new[] { "PLC_1/Naming" }, TestCases("Style guide check"));
        }

        [Theory]
        [InlineData("CLOSE", true, true)]
        [InlineData("KEEP_INSTANCE", true, false)]
        [InlineData("KEEP_PROJECT", false, false)]
        public void FinalBehaviourClosesProjectAndPortalAsTold(string finalBehavior, bool projectClosed, bool portalClosed)
        {
            // Logger is static and keeps growing across tests, so only messages logged after this
            // point are checked.
            var logged = Logger.LogEvents.Count;

            Start("-p", ConsoleRun.Sample, "-a", "all", "-x", finalBehavior);

            var messages = Logger.LogEvents.Skip(logged).ToList();
            Assert.Equal(projectClosed, messages.Contains("Closed project Sample."));
            Assert.Equal(portalClosed, messages.Contains("Closed the portal."));
        }
    }
}
