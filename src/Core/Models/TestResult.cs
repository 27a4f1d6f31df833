namespace Siemens.Applications.TiaPortal.StandardizationSuite.TestRunner.Core.Models
{
    /// <summary>
    /// Result of one application test or rule set.
    /// </summary>
    public class TestResult
    {
        public string Name { get; set; }

        public TestState State { get; set; }

        public string Message { get; set; }
    }
}
