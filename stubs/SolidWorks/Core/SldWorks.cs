// Stand-in for SolidWorks (a CAD system that can't run here): the application, a plain in-memory host of open documents.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using SolidWorks.Interop.swconst;

namespace SolidWorks.Interop.sldworks
{
    public delegate int DSldWorksEvents_ActiveDocChangeNotifyEventHandler();
    public delegate int DSldWorksEvents_ActiveModelDocChangeNotifyEventHandler();
    public delegate int DSldWorksEvents_DocumentLoadNotify2EventHandler(string docTitle, string docPath);
    public delegate int DSldWorksEvents_FileNewNotify2EventHandler(object NewDoc, int DocType, string TemplateName);
    public delegate int DSldWorksEvents_DestroyNotifyEventHandler();

    public partial class SldWorks
    {
        internal readonly List<ModelDoc2> Documents = new List<ModelDoc2>();
        readonly Dictionary<int, bool> _toggles = new Dictionary<int, bool>();
        readonly Dictionary<int, string> _strings = new Dictionary<int, string>();
        readonly Dictionary<int, int> _newCounts = new Dictionary<int, int>();
        readonly Dictionary<string, object> _addIns = new Dictionary<string, object>();
        ModelDoc2 _active;
        CommandManager _commandManager;
        UserProgressBar _progressBar;

        /// <summary>The object whose methods the command callbacks name (given by the add-in).</summary>
        public object CallbackObject { get; private set; }

        public event DSldWorksEvents_ActiveDocChangeNotifyEventHandler ActiveDocChangeNotify;
        public event DSldWorksEvents_ActiveModelDocChangeNotifyEventHandler ActiveModelDocChangeNotify;
        public event DSldWorksEvents_DocumentLoadNotify2EventHandler DocumentLoadNotify2;
        public event DSldWorksEvents_FileNewNotify2EventHandler FileNewNotify2;
        public event DSldWorksEvents_FileOpenPostNotifyEventHandler FileOpenPostNotify;
        public event DSldWorksEvents_DestroyNotifyEventHandler DestroyNotify;

        /// <summary>
        /// This only stores the flag. No window is shown or hidden as in SolidWorks.
        /// </summary>
        public bool Visible { get; set; }

        public object ActiveDoc => _active;

        public object GetFirstDocument() => Documents.FirstOrDefault();

        public object GetOpenDocument(string Name) => Find(Name);

        internal ModelDoc2 Find(string name) => string.IsNullOrEmpty(name) ? null : Documents.FirstOrDefault(d =>
            string.Equals(d.GetTitle(), name, StringComparison.OrdinalIgnoreCase) ||
            (d.GetPathName() != "" && string.Equals(d.GetPathName(), Path.GetFullPath(name), StringComparison.OrdinalIgnoreCase)));

        /// <summary>
        /// Type and Options are ignored, so a silent or read-only open request behaves like a
        /// normal open, unlike SolidWorks, which honours these options.
        /// </summary>
        public ModelDoc2 OpenDoc6(string FileName, int Type, int Options, string Configuration, ref int Errors, ref int Warnings)
        {
            var open = Find(FileName);
            if (open != null)
            {
                Warnings |= (int)swFileLoadWarning_e.swFileLoadWarning_AlreadyOpen;
                Activate(open);
                return open;
            }
            var doc = Load(FileName);
            if (doc == null)
            {
                Errors = (int)swFileLoadError_e.swFileNotFoundError;
                return null;
            }
            if ((new FileInfo(FileName).Attributes & FileAttributes.ReadOnly) != 0)
                Warnings |= (int)swFileLoadWarning_e.swFileLoadWarning_ReadOnly;
            if (!string.IsNullOrEmpty(Configuration))
                doc.ShowConfiguration2(Configuration);
            FileOpenPostNotify?.Invoke(doc.GetPathName());
            Activate(doc);
            return doc;
        }

        /// <summary>Loads a document file (and the files its components reference) into the session.</summary>
        internal ModelDoc2 Load(string path)
        {
            if (!File.Exists(path))
                return null;
            var doc = ModelDoc2.Read(this, path);
            Documents.Add(doc);
            doc.Raise("LoadFromStorageNotify");
            doc.Raise("LoadFromStorageStoreNotify");
            DocumentLoadNotify2?.Invoke(doc.GetTitle(), doc.GetPathName());
            return doc;
        }

        /// <summary>The open document of the file, opened in the background if it is not open yet.</summary>
        internal ModelDoc2 Reference(string path) => Find(path) ?? Load(path);

        /// <summary>
        /// In SolidWorks, Option chooses whether to rebuild on activation. Here it and
        /// UseUserPreferences are ignored, and no rebuild happens.
        /// </summary>
        public object ActivateDoc3(string Name, bool UseUserPreferences, int Option, ref int Errors)
        {
            var doc = Find(Name);
            if (doc == null)
            {
                Errors = (int)swFileLoadError_e.swFileNotFoundError;
                return null;
            }
            Activate(doc);
            return doc;
        }

        void Activate(ModelDoc2 doc)
        {
            doc.Visible = true;
            if (_active == doc)
                return;
            _active = doc;
            ActiveDocChangeNotify?.Invoke();
            ActiveModelDocChangeNotify?.Invoke();
        }

        public object NewDocument(string TemplateName, int PaperSize, double Width, double Height)
        {
            if (!File.Exists(TemplateName))
                return null;
            var doc = ModelDoc2.Read(this, TemplateName);
            int type = doc.GetType();
            _newCounts.TryGetValue(type, out int n);
            _newCounts[type] = ++n;
            doc.SetNew((type == (int)swDocumentTypes_e.swDocPART ? "Part" : type == (int)swDocumentTypes_e.swDocASSEMBLY ? "Assem" : "Draw") + n);
            Documents.Add(doc);
            FileNewNotify2?.Invoke(doc, type, TemplateName);
            Activate(doc);
            return doc;
        }

        public void CloseDoc(string Name)
        {
            var doc = Find(Name);
            if (doc == null)
                return;
            Documents.Remove(doc);
            doc.Raise("DestroyNotify2", 0);
            if (_active == doc)
            {
                _active = Documents.LastOrDefault(d => d.Visible);
                ActiveDocChangeNotify?.Invoke();
                ActiveModelDocChangeNotify?.Invoke();
            }
        }

        public bool CloseAllDocuments(bool IncludeUnsaved)
        {
            foreach (var doc in Documents.ToList())
                if (IncludeUnsaved || !doc.GetSaveFlag())
                    CloseDoc(doc.GetTitle());
            return Documents.Count == 0;
        }


        public int IsSame(object Object1, object Object2) =>
            (int)(Equals(Object1, Object2) ? swObjectEquality_e.swObjectSame : swObjectEquality_e.swObjectNotSame);

        /// <summary>
        /// A toggle never set in this session reads as false, unlike SolidWorks, which returns the
        /// user's current setting.
        /// </summary>
        public bool GetUserPreferenceToggle(int UserPreferenceValue) => _toggles.TryGetValue(UserPreferenceValue, out bool v) && v;

        public void SetUserPreferenceToggle(int UserPreferenceValue, bool OnFlag) => _toggles[UserPreferenceValue] = OnFlag;

        /// <summary>
        /// A string preference never set in this session reads as empty rather than as the
        /// application's setting.
        /// </summary>
        public string GetUserPreferenceStringValue(int UserPreference) => _strings.TryGetValue(UserPreference, out string v) ? v : "";

        public bool SetUserPreferenceStringValue(int UserPreference, string Value)
        {
            _strings[UserPreference] = Value;
            return true;
        }

        public object GetMathUtility() => new MathUtility();

        public bool GetUserProgressBar(out UserProgressBar ProgressBar)
        {
            ProgressBar = _progressBar ?? (_progressBar = new UserProgressBar());
            return true;
        }

        public bool SetAddinCallbackInfo2(long ModuleHandle, object AddinCallbacks, int Cookie)
        {
            CallbackObject = AddinCallbacks;
            return true;
        }

        public CommandManager GetCommandManager(int Cookie) => _commandManager ?? (_commandManager = new CommandManager(this));

        /// <summary>Host side: makes an add-in object (e.g. Simulation) known under its name.</summary>
        public void LoadAddIn(string name, object addIn) => _addIns[name] = addIn;

        public object GetAddInObject(string clsid) => _addIns.TryGetValue(clsid, out object a) ? a : null;
    }
}
