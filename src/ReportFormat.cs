/*
 * Selects which exporter App.Run uses to write the report.
 */
using System;

namespace Siemens.Applications.TiaPortal.StandardizationSuite.TestRunner.Console
{
    [Flags]
    internal enum ReportFormat
    {
        XML = 1,
        JUNIT = 2,
        JUNIT_HUDSON = 3
    }
}
