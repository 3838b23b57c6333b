// Stand-in for SolidWorks (a CAD system that can't run here): a document (part, assembly, drawing) held in memory
// and kept in a plain XML file of the stand-in's own:
// <Document type="Part|Assembly|Drawing" lengthUnit="swMM" activeConfiguration="Default">
//   <CustomProperty name="" type="30" value=""/>                (document properties)
//   <Configuration name="Default" parent="" comment="" alternateName="" description="" materialDatabase="" material="">
//     <CustomProperty .../> <Parameter name="" value=""/> <DisplayState name=""/> </Configuration>
//   <Component name="" path="part.SLDPRT" configuration="" suppressed="false" visible="true" fixed="false" transform="16 numbers"/>
//   <Light id="0" name="Ambient" userName="Ambient" values="19 numbers (LightSourcePropertyValues)"/>   (none: an ambient and a directional light)
//   ... elements of the model (features, bodies, sketches) and of the drawing (sheets, views) through the partial hooks.
// </Document>
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using SolidWorks.Interop.swconst;

namespace SolidWorks.Interop.sldworks
{
    public partial class ModelDoc2
    {
        internal SldWorks App;
        string _path = "";
        string _title;
        bool _dirty;
        internal bool Visible;
        internal bool NeedsRebuild;
        internal swLengthUnit_e LengthUnit = swLengthUnit_e.swMM;
        internal readonly List<Configuration> Configurations = new List<Configuration>();
        internal Configuration Active;
        internal readonly CustomPropertyManager Properties = new CustomPropertyManager();
        ModelDocExtension _extension;
        ConfigurationManager _configurationManager;

        partial void LoadModel(XElement root);
        partial void SaveModel(XElement root);
        partial void LoadDrawing(XElement root);
        partial void SaveDrawing(XElement root);
        partial void RebuildModel();

        internal static ModelDoc2 Read(SldWorks app, string file)
        {
            var root = XDocument.Load(file).Root;
            string type = (string)root.Attribute("type");
            ModelDoc2 doc = type == "Assembly" ? new AssemblyDoc() : type == "Drawing" ? new DrawingDoc() : (ModelDoc2)new PartDoc();
            doc.App = app;
            doc.SetPath(Path.GetFullPath(file));
            doc.Load(root);
            return doc;
        }

        void Load(XElement root)
        {
            LengthUnit = (swLengthUnit_e)Enum.Parse(typeof(swLengthUnit_e), (string)root.Attribute("lengthUnit") ?? "swMM");
            Properties.Load(root);
            foreach (var c in root.Elements("Configuration"))
                Configurations.Add(new Configuration(this, c));
            if (Configurations.Count == 0)
                Configurations.Add(new Configuration(this, GetType() == (int)swDocumentTypes_e.swDocDRAWING ? "Sheet1" : "Default"));
            Active = Configurations.FirstOrDefault(c => c.Name == (string)root.Attribute("activeConfiguration")) ?? Configurations[0];
            (this as AssemblyDoc)?.LoadComponents(root);
            var lights = root.Elements("Light").Select(l => new Light((int)l.Attribute("id"), (string)l.Attribute("name"), (string)l.Attribute("userName"))
            { Values = Geometry.Parse((string)l.Attribute("values")) }).ToList();
            if (lights.Count > 0)
                Lights = lights;
            LoadModel(root);
            LoadDrawing(root);
        }

        internal XElement ToXml()
        {
            var root = new XElement("Document",
                new XAttribute("type", GetType() == (int)swDocumentTypes_e.swDocASSEMBLY ? "Assembly" : GetType() == (int)swDocumentTypes_e.swDocDRAWING ? "Drawing" : "Part"),
                new XAttribute("lengthUnit", LengthUnit), new XAttribute("activeConfiguration", Active.Name));
            Properties.Save(root);
            foreach (var c in Configurations)
                root.Add(c.ToXml());
            (this as AssemblyDoc)?.SaveComponents(root);
            root.Add(Lights.Select(l => new XElement("Light", new XAttribute("id", l.Id), new XAttribute("name", l.Name),
                new XAttribute("userName", l.UserName), new XAttribute("values", Geometry.Text(l.Values)))));
            SaveModel(root);
            SaveDrawing(root);
            return root;
        }

        internal void Write(string file)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(file)));
            new XDocument(ToXml()).Save(file);
        }

        internal void SetPath(string path)
        {
            _path = path;
            _title = Path.GetFileName(path);
        }

        internal void SetNew(string title)
        {
            _path = "";
            _title = title;
        }

        /// <summary>Marks the document changed since it was last saved.</summary>
        internal void Changed() => _dirty = true;

        internal void Saved() => _dirty = false;

        /// <summary>Raises the document event of that name (declared on PartDoc, AssemblyDoc or DrawingDoc).</summary>
        internal void Raise(string name, params object[] args)
        {
            var handler = ((object)this).GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic)?.GetValue(this) as Delegate;
            handler?.DynamicInvoke(args);
        }

        public ModelDocExtension Extension => _extension ?? (_extension = new ModelDocExtension(this));

        public ConfigurationManager ConfigurationManager => _configurationManager ?? (_configurationManager = new ConfigurationManager(this));

        public new int GetType() => (int)(this is AssemblyDoc ? swDocumentTypes_e.swDocASSEMBLY : this is DrawingDoc ? swDocumentTypes_e.swDocDRAWING : swDocumentTypes_e.swDocPART);

        public string GetTitle() => _title;

        public string GetPathName() => _path;

        public bool GetSaveFlag() => _dirty;

        public ModelDoc2 GetNext()
        {
            int i = App.Documents.IndexOf(this);
            return i >= 0 && i + 1 < App.Documents.Count ? App.Documents[i + 1] : null;
        }

        public bool Save3(int Options, ref int Errors, ref int Warnings)
        {
            // Options are ignored and Warnings is never set, unlike SolidWorks.
            if (_path == "")
            {
                Errors = (int)swFileSaveError_e.swGenericSaveError;
                return false;
            }
            Raise("FileSaveNotify", _path);
            Raise("SaveToStorageNotify");
            Raise("SaveToStorageStoreNotify");
            Write(_path);
            Saved();
            Raise("FileSavePostNotify", (int)swFileSaveTypes_e.swFileSave, _path);
            return true;
        }

        public bool EditRebuild3()
        {
            // Always reports success; the rebuild itself is only the RebuildModel hook, which does
            // nothing when no partial part implements it.
            RebuildModel();
            NeedsRebuild = false;
            return true;
        }

        /// <summary>
        /// TopOnly is ignored: the whole document goes through the same hook, where SolidWorks can
        /// rebuild only the top-level assembly.
        /// </summary>
        public bool ForceRebuild3(bool TopOnly) => EditRebuild3();

        /// <summary>
        /// Zooming and redrawing do nothing, as there is no graphics window.
        /// </summary>
        public void ViewZoomtofit2() { }

        public void WindowRedraw() { }

        /// <summary>
        /// Releases nothing and returns 1 whatever the document's state, unlike SolidWorks, which
        /// releases the locks on the file.
        /// </summary>
        public int ForceReleaseLocks() => 1;

        public Configuration GetActiveConfiguration() => Active;

        public Configuration GetConfigurationByName(string Name) => Configurations.FirstOrDefault(c => c.Name == Name);

        public string[] GetConfigurationNames() => Configurations.Select(c => c.Name).ToArray();

        public int GetConfigurationCount() => Configurations.Count;

        public bool ShowConfiguration2(string ConfigurationName)
        {
            // Only Active changes: no rebuild runs when a configuration is shown.
            var c = GetConfigurationByName(ConfigurationName);
            if (c == null)
                return false;
            Active = c;
            return true;
        }

        public bool DeleteConfiguration2(string ConfigName)
        {
            var c = GetConfigurationByName(ConfigName);
            if (c == null || c == Active)
                return false;
            Configurations.Remove(c);
            Changed();
            return true;
        }

        public object AddConfiguration3(string Name, string Comment, string AlternateName, int Options)
        {
            // Options are ignored here.
            if (GetConfigurationByName(Name) != null)
                return null;
            var c = new Configuration(this, Name) { Comment = Comment, AlternateName = AlternateName };
            c.CopyFrom(Active);
            Configurations.Add(c);
            Active = c;
            Changed();
            return c;
        }

        /// <summary>
        /// UnitType is ignored: every request gets the document's length unit.
        /// </summary>
        public object GetUserUnit(int UnitType) => new UserUnit(LengthUnit);

        public string MaterialIdName => Active.Material == "" ? "" : Active.MaterialDatabase + "|" + Active.Material;

        public string MaterialUserName => Active.Material;
    }

    public class UserUnit
    {
        readonly swLengthUnit_e _unit;

        internal UserUnit(swLengthUnit_e unit) { _unit = unit; }

        internal static double Factor(swLengthUnit_e unit) =>
            unit == swLengthUnit_e.swCM ? 0.01 : unit == swLengthUnit_e.swMETER ? 1 : unit == swLengthUnit_e.swINCHES ? 0.0254 : unit == swLengthUnit_e.swFEET ? 0.3048 : 0.001;

        /// <summary>A value in metres written in the document's length unit.</summary>
        public string ConvertToUserUnit(double ValueIn, bool ShowUnits, bool ShowDualUnits)
        {
            // Uses a fixed format of at most two decimals and ignores ShowDualUnits, where
            // SolidWorks follows the document's decimal-place and dual-unit settings.
            string text = (ValueIn / Factor(_unit)).ToString("0.##", CultureInfo.InvariantCulture);
            return ShowUnits ? text + (_unit == swLengthUnit_e.swMM ? "mm" : _unit == swLengthUnit_e.swCM ? "cm" : _unit == swLengthUnit_e.swMETER ? "m" : _unit == swLengthUnit_e.swINCHES ? "in" : "ft") : text;
        }
    }

    public class MassProperty
    {
        readonly ModelDoc2 _doc;

        internal MassProperty(ModelDoc2 doc) { _doc = doc; }

        /// <summary>
        /// Volume comes only from the ComputeVolume hook and is 0 when nothing implements it; the
        /// mass, density and other values SolidWorks computes are absent.
        /// </summary>
        public double Volume => _doc.Volume();
    }

    public partial class ModelDoc2
    {
        partial void ComputeVolume(ref double volume);

        internal double Volume()
        {
            double v = 0;
            ComputeVolume(ref v);
            return v;
        }
    }

    public delegate int DPartDocEvents_DestroyNotify2EventHandler(int DestroyType);
    public delegate int DPartDocEvents_UserSelectionPostNotifyEventHandler();
    public delegate int DPartDocEvents_ViewNewNotify2EventHandler(object viewBeingAdded);
    public delegate int DPartDocEvents_FileSaveAsNotify2EventHandler(string FileName);
    public delegate int DPartDocEvents_FileSaveNotifyEventHandler(string FileName);
    public delegate int DPartDocEvents_FileSavePostNotifyEventHandler(int saveType, string FileName);
    public delegate int DPartDocEvents_LoadFromStorageNotifyEventHandler();
    public delegate int DPartDocEvents_LoadFromStorageStoreNotifyEventHandler();
    public delegate int DPartDocEvents_SaveToStorageNotifyEventHandler();
    public delegate int DPartDocEvents_SaveToStorageStoreNotifyEventHandler();
    public delegate int DPartDocEvents_LightingDialogCreateNotifyEventHandler(object dialog);

    public partial class PartDoc : ModelDoc2
    {
        /// <summary>Gives the configuration (all of them for "") the material of that name from that database file.</summary>
        public bool SetMaterialPropertyName2(string ConfigName, string Database, string Name)
        {
            foreach (var c in Configurations.Where(c => ConfigName == "" || c.Name == ConfigName))
            {
                c.MaterialDatabase = Database;
                c.Material = Name;
            }
            Changed();
            return true;
        }

        public event DPartDocEvents_DestroyNotify2EventHandler DestroyNotify2;
        public event DPartDocEvents_UserSelectionPostNotifyEventHandler UserSelectionPostNotify;
        public event DPartDocEvents_ViewNewNotify2EventHandler ViewNewNotify2;
        public event DPartDocEvents_FileSaveAsNotify2EventHandler FileSaveAsNotify2;
        public event DPartDocEvents_FileSaveNotifyEventHandler FileSaveNotify;
        public event DPartDocEvents_FileSavePostNotifyEventHandler FileSavePostNotify;
        public event DPartDocEvents_LoadFromStorageNotifyEventHandler LoadFromStorageNotify;
        public event DPartDocEvents_LoadFromStorageStoreNotifyEventHandler LoadFromStorageStoreNotify;
        public event DPartDocEvents_SaveToStorageNotifyEventHandler SaveToStorageNotify;
        public event DPartDocEvents_SaveToStorageStoreNotifyEventHandler SaveToStorageStoreNotify;
        public event DPartDocEvents_LightingDialogCreateNotifyEventHandler LightingDialogCreateNotify;
    }

    public delegate int DAssemblyDocEvents_DestroyNotify2EventHandler(int DestroyType);
    public delegate int DAssemblyDocEvents_UserSelectionPostNotifyEventHandler();
    public delegate int DAssemblyDocEvents_ViewNewNotify2EventHandler(object viewBeingAdded);
    public delegate int DAssemblyDocEvents_FileSaveAsNotify2EventHandler(string FileName);
    public delegate int DAssemblyDocEvents_FileSaveNotifyEventHandler(string FileName);
    public delegate int DAssemblyDocEvents_FileSavePostNotifyEventHandler(int saveType, string FileName);
    public delegate int DAssemblyDocEvents_LoadFromStorageNotifyEventHandler();
    public delegate int DAssemblyDocEvents_LoadFromStorageStoreNotifyEventHandler();
    public delegate int DAssemblyDocEvents_SaveToStorageNotifyEventHandler();
    public delegate int DAssemblyDocEvents_SaveToStorageStoreNotifyEventHandler();
    public delegate int DAssemblyDocEvents_LightingDialogCreateNotifyEventHandler(object dialog);

    public partial class AssemblyDoc : ModelDoc2
    {
        public event DAssemblyDocEvents_DestroyNotify2EventHandler DestroyNotify2;
        public event DAssemblyDocEvents_UserSelectionPostNotifyEventHandler UserSelectionPostNotify;
        public event DAssemblyDocEvents_ViewNewNotify2EventHandler ViewNewNotify2;
        public event DAssemblyDocEvents_FileSaveAsNotify2EventHandler FileSaveAsNotify2;
        public event DAssemblyDocEvents_FileSaveNotifyEventHandler FileSaveNotify;
        public event DAssemblyDocEvents_FileSavePostNotifyEventHandler FileSavePostNotify;
        public event DAssemblyDocEvents_LoadFromStorageNotifyEventHandler LoadFromStorageNotify;
        public event DAssemblyDocEvents_LoadFromStorageStoreNotifyEventHandler LoadFromStorageStoreNotify;
        public event DAssemblyDocEvents_SaveToStorageNotifyEventHandler SaveToStorageNotify;
        public event DAssemblyDocEvents_SaveToStorageStoreNotifyEventHandler SaveToStorageStoreNotify;
        public event DAssemblyDocEvents_LightingDialogCreateNotifyEventHandler LightingDialogCreateNotify;
    }

    public delegate int DDrawingDocEvents_DestroyNotify2EventHandler(int DestroyType);
    public delegate int DDrawingDocEvents_UserSelectionPostNotifyEventHandler();
    public delegate int DDrawingDocEvents_ViewNewNotify2EventHandler(object viewBeingAdded);
    public delegate int DDrawingDocEvents_FileSaveAsNotify2EventHandler(string FileName);
    public delegate int DDrawingDocEvents_FileSaveNotifyEventHandler(string FileName);
    public delegate int DDrawingDocEvents_FileSavePostNotifyEventHandler(int saveType, string FileName);
    public delegate int DDrawingDocEvents_LoadFromStorageNotifyEventHandler();
    public delegate int DDrawingDocEvents_LoadFromStorageStoreNotifyEventHandler();
    public delegate int DDrawingDocEvents_SaveToStorageNotifyEventHandler();
    public delegate int DDrawingDocEvents_SaveToStorageStoreNotifyEventHandler();

    public partial class DrawingDoc : ModelDoc2
    {
        public event DDrawingDocEvents_DestroyNotify2EventHandler DestroyNotify2;
        public event DDrawingDocEvents_UserSelectionPostNotifyEventHandler UserSelectionPostNotify;
        public event DDrawingDocEvents_ViewNewNotify2EventHandler ViewNewNotify2;
        public event DDrawingDocEvents_FileSaveAsNotify2EventHandler FileSaveAsNotify2;
        public event DDrawingDocEvents_FileSaveNotifyEventHandler FileSaveNotify;
        public event DDrawingDocEvents_FileSavePostNotifyEventHandler FileSavePostNotify;
        public event DDrawingDocEvents_LoadFromStorageNotifyEventHandler LoadFromStorageNotify;
        public event DDrawingDocEvents_LoadFromStorageStoreNotifyEventHandler LoadFromStorageStoreNotify;
        public event DDrawingDocEvents_SaveToStorageNotifyEventHandler SaveToStorageNotify;
        public event DDrawingDocEvents_SaveToStorageStoreNotifyEventHandler SaveToStorageStoreNotify;
    }
}
