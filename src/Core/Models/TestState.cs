/*
 * Outcome kinds; the JUnit export counts only Error as a failure.
 */
namespace Siemens.Applications.TiaPortal.StandardizationSuite.TestRunner.Core.Models
{
    public enum TestState
    {
        Success,
        Warning,
        Error
    }
}
