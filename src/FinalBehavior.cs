/*
 * Selects how App.Run closes the TIA Portal connection after reporting.
 */
using System;

namespace Siemens.Applications.TiaPortal.StandardizationSuite.TestRunner.Console
{
    [Flags]
    internal enum FinalBehavior
    {
        CLOSE = 1,
        KEEP_INSTANCE = 2,
        KEEP_PROJECT = 3
    }
}
