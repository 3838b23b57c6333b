// Stand-in for the SolidWorks Document Manager (reads SolidWorks files without SolidWorks; can't run here): reads and edits
// the SolidWorks stand-in's own XML document files (format in stubs/SolidWorks/Core/ModelDoc2.cs): configurations, custom
// properties, components, external references. Its licence check stays in force: no key is valid here.
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace SolidWorks.Interop.swdocumentmgr
{
    public enum SwDmDocumentType { swDmDocumentUnknown = 0, swDmDocumentPart = 1, swDmDocumentAssembly = 2, swDmDocumentDrawing = 3 }
    public enum SwDmDocumentOpenError { swDmDocumentOpenErrorNone, swDmDocumentOpenErrorFail, swDmDocumentOpenErrorFileNotFound }
    public enum SwDmDocumentSaveError { swDmDocumentSaveErrorNone, swDmDocumentSaveErrorReadOnly }
    public enum SwDmCustomInfoType { swDmCustomInfoUnknown = 0, swDmCustomInfoNumber = 3, swDmCustomInfoDouble = 5, swDmCustomInfoYesOrNo = 11, swDmCustomInfoText = 30, swDmCustomInfoDate = 64 }

    public class SwDMClassFactory
    {
        /// <summary>The licence check: the stand-in holds no licence, so every key is refused (null).</summary>
        public SwDMApplication2 GetApplication(string License) => null;
    }

    public class SwDMApplication2
    {
        internal SwDMApplication2() { }

        public SwDMDocument20 GetDocument(string FullPathName, SwDmDocumentType docType, bool allowReadOnly, out SwDmDocumentOpenError result)
        {
            result = SwDmDocumentOpenError.swDmDocumentOpenErrorFileNotFound;
            if (!File.Exists(FullPathName)) return null;
            var doc = new SwDMDocument20(FullPathName, allowReadOnly) { Application = this };
            result = doc.Type == docType ? SwDmDocumentOpenError.swDmDocumentOpenErrorNone : SwDmDocumentOpenError.swDmDocumentOpenErrorFail;
            return doc.Type == docType ? doc : null;
        }

        public SwDMSearchOption GetSearchOptionObject() => new SwDMSearchOption();
    }

    public class SwDMSearchOption
    {
        internal readonly System.Collections.Generic.List<string> Paths = new System.Collections.Generic.List<string>();
        public void AddSearchPath(string Path) => Paths.Add(Path);
    }

    public interface ISwDMDocument20
    {
        string FullName { get; }
        SwDMApplication2 Application { get; }
        SwDMConfigurationMgr ConfigurationManager { get; }
        object GetCustomPropertyNames();
        string GetCustomProperty(string FieldName, out SwDmCustomInfoType FieldType);
        object GetAllExternalReferences(object Options);
        void ReplaceReference(string OldReference, string NewReference);
        object WhereUsed(SwDMSearchOption SearchOption);
        SwDmDocumentSaveError Save();
        SwDmDocumentSaveError SaveAs(string FullPathName);
        void CloseDoc();
    }

    /// <summary>A document file read into memory; Save writes it back, keeping all that the SolidWorks stand-in wrote.</summary>
    public class SwDMDocument20 : ISwDMDocument20
    {
        internal readonly XElement Root;
        readonly bool _readOnly;

        public SwDMDocument20(string FullPathName, bool ReadOnly)
        {
            FullName = Path.GetFullPath(FullPathName);
            Root = XDocument.Load(FullName).Root;
            _readOnly = ReadOnly;
            ConfigurationManager = new SwDMConfigurationMgr(this);
        }

        internal SwDmDocumentType Type => (SwDmDocumentType)Enum.Parse(typeof(SwDmDocumentType), "swDmDocument" + (string)Root.Attribute("type"));
        public string FullName { get; private set; }
        /// <summary>The application that opened the document (null when made directly).</summary>
        public SwDMApplication2 Application { get; internal set; }
        public SwDMConfigurationMgr ConfigurationManager { get; }

        public object GetCustomPropertyNames() => CustomProperties.Names(Root);
        public string GetCustomProperty(string FieldName, out SwDmCustomInfoType FieldType) => CustomProperties.Get(Root, FieldName, out FieldType);

        internal string Full(string reference) => Path.GetFullPath(Path.Combine(Path.GetDirectoryName(FullName), reference));

        /// <summary>The attributes naming other files: component paths and drawing view models.</summary>
        internal XAttribute[] References() => Root.Elements("Component").Select(c => c.Attribute("path"))
            .Concat(Root.Elements("Sheet").Elements("View").Select(v => v.Attribute("model"))).Where(a => !string.IsNullOrEmpty((string)a)).ToArray();

        /// <summary>
        /// Options is ignored here; the Document Manager uses its external-reference options object
        /// when it resolves references.
        /// </summary>
        public object GetAllExternalReferences(object Options) => References().Select(a => Full(a.Value)).Distinct(StringComparer.OrdinalIgnoreCase).ToArray();

        public void ReplaceReference(string OldReference, string NewReference)
        {
            foreach (var a in References().Where(a => string.Equals(Full(a.Value), Full(OldReference), StringComparison.OrdinalIgnoreCase)))
                a.Value = NewReference;
        }

        /// <summary>The assemblies and drawings in the search folders that reference this document.</summary>
        public object WhereUsed(SwDMSearchOption SearchOption) => SearchOption.Paths.SelectMany(Directory.GetFiles)
            .Where(f => f.EndsWith(".SLDASM", StringComparison.OrdinalIgnoreCase) || f.EndsWith(".SLDDRW", StringComparison.OrdinalIgnoreCase))
            .Where(f => ((string[])new SwDMDocument20(f, true).GetAllExternalReferences(null)).Contains(FullName, StringComparer.OrdinalIgnoreCase)).ToArray();

        public SwDmDocumentSaveError Save() => _readOnly ? SwDmDocumentSaveError.swDmDocumentSaveErrorReadOnly : SaveAs(FullName);

        public SwDmDocumentSaveError SaveAs(string FullPathName)
        {
            Root.Save(FullPathName);
            FullName = Path.GetFullPath(FullPathName);
            return SwDmDocumentSaveError.swDmDocumentSaveErrorNone;
        }

        /// <summary>
        /// Does nothing here, since the file was already read into memory; in the Document Manager
        /// CloseDoc closes the opened document.
        /// </summary>
        public void CloseDoc() { }
    }

    public class SwDMConfigurationMgr
    {
        readonly SwDMDocument20 _doc;
        internal SwDMConfigurationMgr(SwDMDocument20 doc) { _doc = doc; }

        public object GetConfigurationByName(string ConfigName) => _doc.Root.Elements("Configuration").Where(c => (string)c.Attribute("name") == ConfigName)
            .Select(c => new SwDMConfiguration14(_doc, c)).FirstOrDefault();

        public object GetConfigurationNames() => _doc.Root.Elements("Configuration").Select(c => (string)c.Attribute("name")).ToArray();

        public string GetActiveConfigurationName() => (string)_doc.Root.Attribute("activeConfiguration");
    }

    static class CustomProperties
    {
        static XElement Find(XElement parent, string name) =>
            parent.Elements("CustomProperty").FirstOrDefault(p => string.Equals((string)p.Attribute("name"), name, StringComparison.OrdinalIgnoreCase));

        internal static string[] Names(XElement parent) => parent.Elements("CustomProperty").Select(p => (string)p.Attribute("name")).ToArray();

        internal static string Get(XElement parent, string name, out SwDmCustomInfoType type)
        {
            var p = Find(parent, name);
            type = (SwDmCustomInfoType)((int?)p?.Attribute("type") ?? 0);
            return (string)p?.Attribute("value");
        }

        /// <summary>A value written as a quoted expression ("SW-Mass@@Default@Part1.SLDPRT") is linked to that expression.</summary>
        internal static string LinkOf(string value) =>
            value != null && value.Length > 1 && value.StartsWith("\"") && value.EndsWith("\"") && value.Contains("@") ? value.Substring(1, value.Length - 2) : "";
    }

    public class SwDMConfiguration14
    {
        readonly SwDMDocument20 _doc;
        readonly XElement _xml;
        internal SwDMConfiguration14(SwDMDocument20 doc, XElement xml) { _doc = doc; _xml = xml; }

        int Index => _xml.ElementsBeforeSelf("Configuration").Count();
        public string Name2 => (string)_xml.Attribute("name");
        public string AlternateName2 => (string)_xml.Attribute("alternateName") ?? "";
        public string Comment2 => (string)_xml.Attribute("comment") ?? "";
        public string Description => (string)_xml.Attribute("description") ?? "";
        public int BOMPartNoSource => (int?)_xml.Attribute("bomPartNoSource") ?? 0;
        public int ShowChildComponentsInBOM => (int?)_xml.Attribute("showChildComponentsInBOM") ?? 0;
        /// <summary>0 for a configuration of its own, 1 for one derived from a parent configuration.</summary>
        public int type => string.IsNullOrEmpty((string)_xml.Attribute("parent")) ? 0 : 1;
        /// <summary>Whether it can be deleted: not the active one.</summary>
        public bool Delete => Name2 != _doc.ConfigurationManager.GetActiveConfigurationName();
        /// <summary>Names of the configuration's data in the file, after its position.</summary>
        public string StreamName => "Config-" + Index;
        public string PartitionStreamName => StreamName + "-Partition";
        public string PreviewStreamName => StreamName + "-Preview";
        public string PreviewPNGStreamName => StreamName + "-PreviewPNG";

        /// <summary>The assembly's components (object[] of SwDMComponent9; empty for parts and drawings).</summary>
        public object GetComponents() => _doc.Root.Elements("Component").Select(c => new SwDMComponent9(_doc, c)).ToArray<object>();

        public object GetCustomPropertyNames() => CustomProperties.Names(_xml);
        public string GetCustomProperty(string FieldName, out SwDmCustomInfoType FieldType) => CustomProperties.Get(_xml, FieldName, out FieldType);
        public string GetCustomProperty2(string FieldName, out SwDmCustomInfoType FieldType) => CustomProperties.Get(_xml, FieldName, out FieldType);

        public string GetCustomPropertyValues(string FieldName, out SwDmCustomInfoType FieldType, out string LinkedTo)
        {
            string value = CustomProperties.Get(_xml, FieldName, out FieldType);
            LinkedTo = CustomProperties.LinkOf(value);
            return value;
        }

        public void GetAllCustomPropertyNamesAndValues(out object Names, out object Types, out object LinkedTo, out object Values)
        {
            var props = _xml.Elements("CustomProperty").ToArray();
            var values = props.Select(p => (string)p.Attribute("value")).ToArray();
            Names = CustomProperties.Names(_xml);
            Types = props.Select(p => (SwDmCustomInfoType)((int?)p.Attribute("type") ?? 0)).ToArray();
            LinkedTo = values.Select(CustomProperties.LinkOf).ToArray();
            Values = values;
        }
    }

    public class SwDMComponent9
    {
        readonly SwDMDocument20 _doc;
        readonly XElement _xml;
        internal SwDMComponent9(SwDMDocument20 doc, XElement xml) { _doc = doc; _xml = xml; }

        public string Name2 => (string)_xml.Attribute("name");
        public string SelectName => Name2 + "@" + Path.GetFileNameWithoutExtension(_doc.FullName);
        public string PathName => _doc.Full((string)_xml.Attribute("path"));
        public string ConfigurationName => (string)_xml.Attribute("configuration") ?? "";
        public SwDmDocumentType DocumentType => PathName.EndsWith(".SLDASM", StringComparison.OrdinalIgnoreCase) ? SwDmDocumentType.swDmDocumentAssembly : SwDmDocumentType.swDmDocumentPart;
        /// <summary>A virtual component is kept inside the assembly, its file named "part^assembly".</summary>
        public bool IsVirtual => Path.GetFileName(PathName).Contains("^");
        public int ExcludeFromBOM => (int?)_xml.Attribute("excludeFromBOM") ?? 0;
        /// <summary>16 numbers (rotation, translation, scale).</summary>
        public object Transform => ((string)_xml.Attribute("transform")).Split(' ').Select(s => double.Parse(s, System.Globalization.CultureInfo.InvariantCulture)).ToArray();

        /// <summary>Position of the referenced configuration in the component's own file (-1 when the file is missing).</summary>
        public int ConfigurationID => File.Exists(PathName)
            ? XDocument.Load(PathName).Root.Elements("Configuration").Select(c => (string)c.Attribute("name")).ToList().IndexOf(ConfigurationName) : -1;

        /// <summary>1-based position among the assembly's components.</summary>
        public int GetID() => _xml.ElementsBeforeSelf("Component").Count() + 1;
        public bool IsEnvelope() => (bool?)_xml.Attribute("envelope") ?? false;
        public bool IsHidden() => (bool?)_xml.Attribute("visible") == false;
        public bool IsSuppressed() => (bool?)_xml.Attribute("suppressed") == true;

        /// <summary>Points the component at another file and configuration (false when the file does not exist).</summary>
        public bool Replace(string FileName, string ConfigName, bool ReattachMates)
        {
            if (!File.Exists(FileName)) return false;
            _xml.SetAttributeValue("path", FileName);
            _xml.SetAttributeValue("configuration", ConfigName);
            return true;
        }
    }
}
