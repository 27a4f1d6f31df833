using System.Collections.Generic;

namespace Siemens.Applications.TiaPortal.StandardizationSuite.TestRunner.Core.Models
{
    /// <summary>
    /// Outcome of one test run; public and settable throughout so XmlSerializer can write it.
    /// </summary>
    public class Report
    {
        public string ProjectName { get; set; }

        /// <summary>
        /// The PLC the application tests ran in.
        /// </summary>
        public string ApplicationTestScope { get; set; }

        /// <summary>
        /// The PLC the style guide rule sets ran in.
        /// </summary>
        public string StyleGuideCheckScope { get; set; }

        public List<TestResult> ApplicationTests { get; set; } = new List<TestResult>();

        public List<TestResult> RuleSets { get; set; } = new List<TestResult>();
    }
}
