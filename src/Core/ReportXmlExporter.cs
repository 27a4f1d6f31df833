using System.IO;
using System.Xml.Serialization;
using Siemens.Applications.TiaPortal.StandardizationSuite.TestRunner.Core.Models;

namespace Siemens.Applications.TiaPortal.StandardizationSuite.TestRunner.Core
{
    /// <summary>
    /// Writes the report as it is through XmlSerializer, overwriting the file.
    /// </summary>
    public class ReportXmlExporter
    {
        public void Perform(Report report, string filePath)
        {
            using (var stream = File.Create(filePath))
            {
                new XmlSerializer(typeof(Report)).Serialize(stream, report);
            }
        }
    }
}
