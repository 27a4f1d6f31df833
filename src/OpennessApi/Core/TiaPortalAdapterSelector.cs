using System;
using Portal;
using Siemens.Applications.TiaPortal.StandardizationSuite.Common;

namespace Siemens.Applications.TiaPortal.StandardizationSuite.TestRunner.OpennessApi.Core
{
    public sealed class TiaPortalAdapterSelector
    {
        /// <summary>
        /// Starts the portal, with its user interface when debug is set, and opens the project in
        /// it. Any failure is logged, the started portal is closed again and null is returned.
        /// </summary>
        public TiaPortalProject OpenProject(string projectFilePath, bool debug)
        {
            PortalInstance portal = null;
            try
            {
                portal = new PortalInstance(debug);
                Logger.Log(portal.WithUserInterface
                    ? "Started the portal with its user interface."
                    : "Started the portal without user interface.");
                var project = portal.OpenProject(projectFilePath);
                Logger.Log($"Opened project {project.Name}.");
                return new TiaPortalProject(portal, project);
            }
            catch (Exception ex)
            {
                Logger.Log($"Could not open project {projectFilePath}: {ex.Message}");
                portal?.Close();
                return null;
            }
        }
    }
}
