using System;
using System.Collections.Generic;
using Portal;
using Siemens.Applications.TiaPortal.StandardizationSuite.Common;
using Siemens.Applications.TiaPortal.StandardizationSuite.TestRunner.Core.Models;

namespace Siemens.Applications.TiaPortal.StandardizationSuite.TestRunner.OpennessApi.Core
{
    /// <summary>
    /// A project opened in the portal, with the connection to the portal that holds it.
    /// </summary>
    public sealed class TiaPortalProject
    {
        private PortalInstance _portal;
        private PortalProject _project;

        internal TiaPortalProject(PortalInstance portal, PortalProject project)
        {
            _portal = portal;
            _project = project;
        }

        public IEnumerable<string> GetAllTestCaseNames()
        {
            return _project.TestCaseNames;
        }

        public IEnumerable<string> GetAllRuleSetNames()
        {
            return _project.RuleSetNames;
        }

        /// <summary>
        /// A non-empty scope sets the PLC of its kind, an empty one keeps the project's preset. Runs
        /// every test case and rule set in the given order and logs each result.
        /// </summary>
        public Report RunTests(string appTestScope, string styleGuideCheckScope,
            IEnumerable<string> applicationTests, IEnumerable<string> ruleSets)
        {
            if (!string.IsNullOrEmpty(appTestScope)) _project.ApplicationTestScope = appTestScope;
            if (!string.IsNullOrEmpty(styleGuideCheckScope)) _project.StyleGuideCheckScope = styleGuideCheckScope;

            var report = new Report
            {
                ProjectName = _project.Name,
                ApplicationTestScope = _project.ApplicationTestScope,
                StyleGuideCheckScope = _project.StyleGuideCheckScope
            };
            foreach (var name in applicationTests)
            {
                report.ApplicationTests.Add(CreateResult("Application test", name, _project.RunTestCase(name)));
            }
            foreach (var name in ruleSets)
            {
                report.RuleSets.Add(CreateResult("Rule set", name, _project.RunRuleSet(name)));
            }
            return report;
        }

        /// <summary>
        /// Closes the project and the portal as the flags say; the connection is let go in any case.
        /// </summary>
        public void CloseConnection(bool closeProject, bool closePortal)
        {
            if (closeProject)
            {
                _project.Close();
                Logger.Log($"Closed project {_project.Name}.");
            }
            if (closePortal)
            {
                _portal.Close();
                Logger.Log("Closed the portal.");
            }
            _project = null;
            _portal = null;
        }

        private static TestResult CreateResult(string kind, string name, (string State, string Message) outcome)
        {
            var result = new TestResult
            {
                Name = name,
                State = Enum.Parse<TestState>(outcome.State),
                Message = outcome.Message
            };
            Logger.Log($"{kind} {name}: {result.State} {result.Message}".TrimEnd());
            return result;
        }
    }
}
