using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Siemens.Applications.TiaPortal.StandardizationSuite.TestRunner.Core.Models;

namespace Siemens.Applications.TiaPortal.StandardizationSuite.TestRunner.Core
{
    /// <summary>
    /// Writes the report as JUnit XML, overwriting the file: one testsuite for the application
    /// tests and one for the style guide check. State Error is a failure; the message of any other
    /// state goes to system-out.
    /// </summary>
    public class ReportJuintExporter
    {
        public void Perform(Report report, string filePath)
        {
            var document = new XDocument(new XElement("testsuites",
                CreateTestSuite("Application tests", report, report.ApplicationTestScope, report.ApplicationTests),
                CreateTestSuite("Style guide check", report, report.StyleGuideCheckScope, report.RuleSets)));
            document.Save(filePath);
        }

        /// <summary>
        /// The classname of each test case: the PLC it ran in.
        /// </summary>
        protected virtual string GetClassName(Report report, string plc)
        {
            return plc;
        }

        private XElement CreateTestSuite(string name, Report report, string plc, List<TestResult> results)
        {
            return new XElement("testsuite",
                new XAttribute("name", name),
                new XAttribute("tests", results.Count),
                new XAttribute("failures", results.Count(result => result.State == TestState.Error)),
                results.Select(result => new XElement("testcase",
                    new XAttribute("name", result.Name),
                    new XAttribute("classname", GetClassName(report, plc)),
                    CreateOutcome(result))));
        }

        private static XElement CreateOutcome(TestResult result)
        {
            if (result.State == TestState.Error)
            {
                return new XElement("failure", new XAttribute("message", result.Message ?? string.Empty));
            }

            return string.IsNullOrEmpty(result.Message) ? null : new XElement("system-out", result.Message);
        }
    }
}
