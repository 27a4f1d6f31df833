/*
 * Exports the sample project in each report format and reads the file back. XML must deserialize
 * into a matching Report. JUnit must hold both suites, with outcomes per state and the classname
 * the format asks for.
 */
using System.IO;
using System.Linq;
using System.Xml.Linq;
using System.Xml.Serialization;
using Siemens.Applications.TiaPortal.StandardizationSuite.TestRunner.Core.Models;
using Xunit;

namespace Siemens.Applications.TiaPortal.StandardizationSuite.TestRunner.Console.Tests
{
    public class ReportTests
    {
        private readonly string _report = Path.Combine(ConsoleRun.NewFolder(), "report.xml");

        private void Export(string format)
        {
            // Old text is written first, so the checks below fail if the export appends to the
            // file or leaves it as it was.
            File.WriteAllText(_report, "an older report");
            // -t moves the style guide check to PLC_2, while the application tests stay on the
            // preset PLC_1.
            var (exitCode, _) = ConsoleRun.Start("-p", ConsoleRun.Sample, "-r", _report, "-f", format, "-a", "all", "-s", "all", "-t", "PLC_2");
            Assert.Equal(0, exitCode);
        }

        [Fact]
        public void XmlReadsBackIntoTheReport()
        {
            Export("XML");

            Report report;
            using (var stream = File.OpenRead(_report))
            {
                report = (Report)new XmlSerializer(typeof(Report)).Deserialize(stream);
            }

            Assert.Equal("Sample", report.ProjectName);
            Assert.Equal(("PLC_1", "PLC_2"), (report.ApplicationTestScope, report.StyleGuideCheckScope));
            // The states follow the order of the project's application tests, so the Error sits at
            // index 1, where the next assert reads its message.
            Assert.Equal(new[] { TestState.Success, TestState.Error, TestState.Warning }, report.ApplicationTests.Select(r => r.State));
            Assert.Equal("Motor still running after stop", report.ApplicationTests[1].Message);
            Assert.Equal(new[] { "Naming", "Structure", "Comments" }, report.RuleSets.Select(r => r.Name));
        }

        [Theory]
        [InlineData("JUNIT", "PLC_1", "PLC_2")]
        [InlineData("JUNIT_HUDSON", "Sample.PLC_1", "Sample.PLC_2")]
        public void JunitHoldsBothSuitesWithFailuresForErrorsAndOtherMessagesAsOutput(string format, string appClass, string styleClass)
        {
            Export(format);

            var suites = XDocument.Load(_report).Root.Elements("testsuite").ToList();
            // Each entry is tests/failures for one suite: three cases each, with one Error among
            // the application tests and two among the rule sets.
            Assert.Equal(new[] { "3/1", "3/2" }, suites.Select(s => $"{s.Attribute("tests").Value}/{s.Attribute("failures").Value}"));
            var cases = suites.SelectMany(s => s.Elements("testcase")).ToList();
            Assert.Equal(
                new[] { appClass, appClass, appClass, styleClass, styleClass, styleClass },
                cases.Select(c => c.Attribute("classname").Value));
            Assert.Equal("Motor still running after stop", cases[1].Element("failure").Attribute("message").Value);
            // A Warning's message goes to system-out, while an Error's goes to the failure's
            // message attribute.
            Assert.Equal("Alarm acknowledged late", cases[2].Element("system-out").Value);
            Assert.Equal(new[] { "TC_Stop", "Structure", "Comments" },
                cases.Where(c => c.Element("failure") != null).Select(c => c.Attribute("name").Value));
            // The first case is a Success with no message, so CreateOutcome returns null and the
            // testcase has no child element.
            Assert.Empty(cases[0].Elements());
        }
    }
}
