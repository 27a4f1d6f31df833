// Stand-in for the portal, the engineering program that holds the PLC software and its test suite.
// The portal is a host program that does not run here. This class library takes its place with
// only the members the adapter calls: it reads a project file as plain XML (see Sample.ap18) and
// answers each test case and rule set with the state and message the file declares for it under
// the PLC in scope.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace Portal
{
    public sealed class PortalInstance
    {
        public PortalInstance(bool withUserInterface)
        {
            WithUserInterface = withUserInterface;
        }

        public bool WithUserInterface { get; }

        /// <summary>
        /// Throws when the file cannot be read as a project.
        /// </summary>
        public PortalProject OpenProject(string filePath)
        {
            var root = XDocument.Load(filePath).Root;
            if (root?.Name != "Project")
            {
                throw new InvalidDataException($"{filePath} is not a project file.");
            }

            return new PortalProject(Path.GetFileNameWithoutExtension(filePath), root);
        }

        public void Close()
        {
        }
    }

    public sealed class PortalProject
    {
        private readonly XElement _root;
        private string _applicationTestScope;
        private string _styleGuideCheckScope;

        internal PortalProject(string name, XElement root)
        {
            Name = name;
            _root = root;
            _applicationTestScope = (string)root.Attribute("ApplicationTestScope");
            _styleGuideCheckScope = (string)root.Attribute("StyleGuideCheckScope");
        }

        public string Name { get; }

        public IEnumerable<string> TestCaseNames => GetNames("TestCase");

        public IEnumerable<string> RuleSetNames => GetNames("RuleSet");

        public string ApplicationTestScope
        {
            get => _applicationTestScope;
            set => _applicationTestScope = GetPlc(value).Attribute("Name").Value;
        }

        public string StyleGuideCheckScope
        {
            get => _styleGuideCheckScope;
            set => _styleGuideCheckScope = GetPlc(value).Attribute("Name").Value;
        }

        public (string State, string Message) RunTestCase(string name)
        {
            return Run("TestCase", _applicationTestScope, name);
        }

        public (string State, string Message) RunRuleSet(string name)
        {
            return Run("RuleSet", _styleGuideCheckScope, name);
        }

        public void Close()
        {
        }

        private List<string> GetNames(string kind)
        {
            return _root.Descendants(kind).Select(element => (string)element.Attribute("Name")).Distinct().ToList();
        }

        private XElement GetPlc(string plcName)
        {
            return _root.Elements("Plc").FirstOrDefault(plc => (string)plc.Attribute("Name") == plcName)
                ?? throw new ArgumentException($"The project has no PLC {plcName}.");
        }

        private (string State, string Message) Run(string kind, string plcName, string name)
        {
            var element = GetPlc(plcName).Elements(kind).FirstOrDefault(item => (string)item.Attribute("Name") == name);
            if (element == null)
            {
                return ("Error", $"PLC {plcName} does not have {name}.");
            }

            return ((string)element.Attribute("State"), (string)element.Attribute("Message"));
        }
    }
}
