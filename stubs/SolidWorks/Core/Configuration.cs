// Stand-in for SolidWorks (a CAD system that can't run here): configurations, their parameters and custom properties.
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using SolidWorks.Interop.swconst;

namespace SolidWorks.Interop.sldworks
{
    public partial class Configuration
    {
        internal readonly ModelDoc2 Doc;
        internal string ParentName = "";
        internal readonly List<KeyValuePair<string, string>> Parameters = new List<KeyValuePair<string, string>>();
        internal readonly List<string> DisplayStates = new List<string>();
        internal string ActiveDisplayState;
        internal string MaterialDatabase = "", Material = "";
        Component2 _root;

        internal Configuration(ModelDoc2 doc, string name)
        {
            Doc = doc;
            Name = name;
            DisplayStates.Add(ActiveDisplayState = "Display State 1");
        }

        internal Configuration(ModelDoc2 doc, XElement xml)
        {
            Doc = doc;
            Name = (string)xml.Attribute("name");
            ParentName = (string)xml.Attribute("parent") ?? "";
            Comment = (string)xml.Attribute("comment") ?? "";
            AlternateName = (string)xml.Attribute("alternateName") ?? "";
            Description = (string)xml.Attribute("description") ?? "";
            MaterialDatabase = (string)xml.Attribute("materialDatabase") ?? "";
            Material = (string)xml.Attribute("material") ?? "";
            CustomPropertyManager.Load(xml);
            foreach (var p in xml.Elements("Parameter"))
                Parameters.Add(new KeyValuePair<string, string>((string)p.Attribute("name"), (string)p.Attribute("value")));
            DisplayStates.AddRange(xml.Elements("DisplayState").Select(d => (string)d.Attribute("name")).DefaultIfEmpty("Display State 1"));
            ActiveDisplayState = DisplayStates[0];
        }

        internal XElement ToXml()
        {
            var xml = new XElement("Configuration", new XAttribute("name", Name), new XAttribute("parent", ParentName),
                new XAttribute("comment", Comment ?? ""), new XAttribute("alternateName", AlternateName ?? ""), new XAttribute("description", Description ?? ""),
                new XAttribute("materialDatabase", MaterialDatabase), new XAttribute("material", Material));
            CustomPropertyManager.Save(xml);
            foreach (var p in Parameters)
                xml.Add(new XElement("Parameter", new XAttribute("name", p.Key), new XAttribute("value", p.Value)));
            foreach (var d in DisplayStates)
                xml.Add(new XElement("DisplayState", new XAttribute("name", d)));
            return xml;
        }

        internal void CopyFrom(Configuration other)
        {
            CustomPropertyManager.CopyFrom(other.CustomPropertyManager);
            Parameters.AddRange(other.Parameters);
            MaterialDatabase = other.MaterialDatabase;
            Material = other.Material;
        }

        public string Name { get; set; }
        public string Comment { get; set; } = "";
        public string AlternateName { get; set; } = "";
        public string Description { get; set; } = "";
        public bool AddRebuildSaveMark { get; set; }
        public CustomPropertyManager CustomPropertyManager { get; } = new CustomPropertyManager();

        public void GetParameters(out object Params, out object Values)
        {
            Params = Parameters.Select(p => p.Key).ToArray();
            Values = Parameters.Select(p => p.Value).ToArray();
        }

        public bool SetParameters(ref object Params, ref object Values)
        {
            var names = (string[])Params;
            var values = (string[])Values;
            for (int i = 0; i < names.Length; i++)
            {
                Parameters.RemoveAll(p => p.Key == names[i]);
                Parameters.Add(new KeyValuePair<string, string>(names[i], values[i]));
            }
            Doc.Changed();
            Doc.NeedsRebuild = true;
            return true;
        }

        /// <summary>The assembly's root component (its children are the top-level components); null for parts and drawings.</summary>
        public Component2 GetRootComponent3(bool Resolve) =>
            Doc is AssemblyDoc assembly ? _root ?? (_root = new Component2(assembly)) : null;

        public object GetDisplayStates() => DisplayStates.ToArray();

        public bool CreateDisplayState(string DisplayStateName)
        {
            if (DisplayStates.Contains(DisplayStateName))
                return false;
            DisplayStates.Add(DisplayStateName);
            return true;
        }

        public bool DeleteDisplayState(string DisplayStateName) =>
            DisplayStateName != ActiveDisplayState && DisplayStates.Remove(DisplayStateName);

        public bool ApplyDisplayState(string DisplayStateName)
        {
            if (!DisplayStates.Contains(DisplayStateName))
                return false;
            ActiveDisplayState = DisplayStateName;
            return true;
        }
    }

    public partial class ConfigurationManager
    {
        readonly ModelDoc2 _doc;

        internal ConfigurationManager(ModelDoc2 doc) { _doc = doc; }

        public Configuration ActiveConfiguration => _doc.Active;

        public bool GetConfigurationParams(string ConfigName, out object Params, out object Values)
        {
            Params = Values = null;
            var c = _doc.GetConfigurationByName(ConfigName);
            c?.GetParameters(out Params, out Values);
            return c != null;
        }

        public bool SetConfigurationParams(string ConfigName, ref object Params, ref object Values) =>
            _doc.GetConfigurationByName(ConfigName)?.SetParameters(ref Params, ref Values) ?? false;

        public Configuration AddConfiguration(string Name, string Comment, string AlternateName, int Options, string ParentConfigName, string Description)
        {
            var parent = string.IsNullOrEmpty(ParentConfigName) ? null : _doc.GetConfigurationByName(ParentConfigName);
            if (parent != null)
                _doc.Active = parent;
            var c = (Configuration)_doc.AddConfiguration3(Name, Comment, AlternateName, Options);
            if (c != null)
            {
                c.Description = Description;
                c.ParentName = parent?.Name ?? "";
            }
            return c;
        }
    }

    public partial class CustomPropertyManager
    {
        class Property
        {
            public string Name, Value;
            public int Type;
        }

        readonly List<Property> _properties = new List<Property>();

        internal void Load(XElement parent)
        {
            foreach (var p in parent.Elements("CustomProperty"))
                _properties.Add(new Property { Name = (string)p.Attribute("name"), Type = (int?)p.Attribute("type") ?? (int)swCustomInfoType_e.swCustomInfoText, Value = (string)p.Attribute("value") });
        }

        internal void Save(XElement parent)
        {
            foreach (var p in _properties)
                parent.Add(new XElement("CustomProperty", new XAttribute("name", p.Name), new XAttribute("type", p.Type), new XAttribute("value", p.Value)));
        }

        internal void CopyFrom(CustomPropertyManager other) =>
            _properties.AddRange(other._properties.Select(p => new Property { Name = p.Name, Type = p.Type, Value = p.Value }));

        Property Find(string name) => _properties.FirstOrDefault(p => string.Equals(p.Name, name, System.StringComparison.OrdinalIgnoreCase));

        public int Add3(string FieldName, int FieldType, string FieldValue, int OverwriteExisting)
        {
            var p = Find(FieldName);
            if (p == null)
                _properties.Add(new Property { Name = FieldName, Type = FieldType, Value = FieldValue });
            else if (OverwriteExisting == (int)swCustomPropertyAddOption_e.swCustomPropertyDeleteAndAdd)
            {
                p.Type = FieldType;
                p.Value = FieldValue;
            }
            else if (OverwriteExisting == (int)swCustomPropertyAddOption_e.swCustomPropertyReplaceValue)
                p.Value = FieldValue;
            else if (p.Type != FieldType)
                return (int)swCustomInfoAddResult_e.swCustomInfoAddResult_MismatchAgainstExistingType;
            else if (p.Value != FieldValue)
                return (int)swCustomInfoAddResult_e.swCustomInfoAddResult_MismatchAgainstExistingValue;
            return (int)swCustomInfoAddResult_e.swCustomInfoAddResult_AddedOrChanged;
        }

        public int Get5(string FieldName, bool UseCached, out string ValOut, out string ResolvedValOut, out bool WasResolved)
        {
            var p = Find(FieldName);
            // In this stub both outputs get the stored text and WasResolved stays false, while
            // SolidWorks evaluates linked or equation values into ResolvedValOut.
            ValOut = ResolvedValOut = p?.Value ?? "";
            WasResolved = false;
            return (int)(p == null ? swCustomInfoGetResult_e.swCustomInfoGetResult_NotPresent : swCustomInfoGetResult_e.swCustomInfoGetResult_ResolvedValue);
        }

        public object GetNames() => _properties.Select(p => p.Name).ToArray();

        public int GetAll2(ref object PropNames, ref object PropTypes, ref object PropValues, ref object Resolved)
        {
            if (_properties.Count == 0)
                return 0;
            PropNames = _properties.Select(p => p.Name).ToArray();
            PropTypes = _properties.Select(p => p.Type).ToArray();
            PropValues = _properties.Select(p => p.Value).ToArray();
            // Resolved gets the raw stored values here, unlike SolidWorks, which fills it with the
            // evaluated ones.
            Resolved = _properties.Select(p => p.Value).ToArray();
            return _properties.Count;
        }
    }
}
