using Siemens.Applications.TiaPortal.StandardizationSuite.TestRunner.Core.Models;

namespace Siemens.Applications.TiaPortal.StandardizationSuite.TestRunner.Core
{
    /// <summary>
    /// JUnit XML whose classname is prefixed with the project name, so Hudson groups the test
    /// cases by project.
    /// </summary>
    public class ReportJuintHudsonExporter : ReportJuintExporter
    {
        protected override string GetClassName(Report report, string plc)
        {
            return report.ProjectName + "." + plc;
        }
    }
}
