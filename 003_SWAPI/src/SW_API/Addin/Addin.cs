/*
 * Abstract COM-visible base for a SolidWorks add-in, plus wrappers for bitmap handling and command
 * groups. A derived class calls initAddin with the application object and cookie; this wraps the
 * application and builds the CommandManager, and every later method depends on it.
 * AttachEventHandlers subscribes to application notifications and gives each open part, assembly
 * or drawing its own event handler, tracked in _openDocs. File-open and new-file notifications
 * rescan the open documents so that newly opened ones get handlers too. DetachEventHandlers undoes
 * both layers, and the static registration methods write or delete the registry keys named after
 * the add-in type's GUID.
 */
using Microsoft.Win32;
using SolidWorks.Interop.swconst;
using SolidWorksTools;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;

namespace SW_API.Addin
{
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    public abstract class AddIn : IDisposable
    {
        #region Attributes
        /// <summary>
        /// Null until initAddin runs and again after Dispose; every event and helper method
        /// dereferences it without a check.
        /// </summary>
        public SldWorks SWInstance { get; set; }
        public List<EvtHandler> _handlers = new List<EvtHandler>();
        /// <summary>
        /// Holds one handler per tracked document; a document's presence as a key is the only test
        /// for "already attached", so it never gets a second handler while it stays in the map.
        /// </summary>
        public Dictionary<ModelDocument, EvtHandler> _openDocs = new Dictionary<ModelDocument, EvtHandler>();

        /// <summary>
        /// Cookie passed in by SolidWorks at connection; it stays 0 until initAddin stores it.
        /// </summary>
        private int _addinID;
        #endregion

        #region Constructors
        public AddIn()
        {
            _addinID = 0;
        }

        /// <summary>
        /// The cast throws InvalidCastException if swInstance is not the interop SldWorks object.
        /// SWInstance must be assigned before the CommandManager is built, because that constructor
        /// receives it.
        /// </summary>
        protected void initAddin(object swInstance, int cookie)
        {
            _addinID = cookie;
            SWInstance = new SldWorks((SolidWorks.Interop.sldworks.SldWorks)swInstance);

            CmdMgr = new CommandManager(SWInstance, cookie);
        }
        #endregion

        #region Helpers

        /// <summary>
        /// The interop call fills the bar through an out parameter and reports success as a bool; a
        /// false result becomes an SWAPIException rather than a wrapper around null.
        /// </summary>
        public ProgressBar GetUserProgressBar()
        {
            SolidWorks.Interop.sldworks.UserProgressBar progressBar;
            if (!SWInstance._sldWorks.GetUserProgressBar(out progressBar))
            {
                throw new SWAPIException("User progress bar retrieval failed!");
            }
            return new ProgressBar(progressBar);
        }

        #endregion

        public CommandManager CmdMgr { get; private set; }

        #region Dispose
        /// <summary>
        /// Only clears the two references. Event subscriptions and _openDocs are left as they are,
        /// so DetachEventHandlers is a separate step.
        /// </summary>
        public void Dispose()
        {
            SWInstance = null;
            CmdMgr = null;
        }
        #endregion


        #region SolidWorks Registration

        /// <summary>
        /// t supplies the GUID used in both key names, and addinType supplies the SwAddinAttribute
        /// with the title, description and startup flag. Exceptions are written to the console and
        /// not rethrown, so registration never fails the caller.
        /// </summary>
        public static void RegisterFunctionBase(Type t, Type addinType)
        {
            // Stays null if addinType has no SwAddinAttribute. In that case the HKLM key is still
            // created with its default value before reading SWattr.Description throws the
            // NullReferenceException caught below.
            SwAddinAttribute SWattr = null;
            foreach (System.Attribute attr in addinType.GetCustomAttributes(false))
            {
                if (attr is SwAddinAttribute)
                {
                    SWattr = attr as SwAddinAttribute;
                    break;
                }
            }

            try
            {
                Microsoft.Win32.RegistryKey hklm = Microsoft.Win32.Registry.LocalMachine;
                Microsoft.Win32.RegistryKey hkcu = Microsoft.Win32.Registry.CurrentUser;

                // Guid.ToString() gives the digits without braces, so the braces are added here;
                // UnregisterFunctionBase builds the same two names.
                string keyname = "SOFTWARE\\SolidWorks\\Addins\\{" + t.GUID.ToString() + "}";
                Microsoft.Win32.RegistryKey addinkey = hklm.CreateSubKey(keyname);
                addinkey.SetValue(null, 0);

                addinkey.SetValue("Description", SWattr.Description);
                addinkey.SetValue("Title", SWattr.Title);
                addinkey.Close();

                keyname = "Software\\SolidWorks\\AddInsStartup\\{" + t.GUID.ToString() + "}";
                addinkey = hkcu.CreateSubKey(keyname);
                // Convert.ToInt32 maps true to 1 and false to 0, stored as a DWORD.
                addinkey.SetValue(null, Convert.ToInt32(SWattr.LoadAtStartup), Microsoft.Win32.RegistryValueKind.DWord);
                addinkey.Close();
            }
            catch (System.NullReferenceException nl)
            {
                Console.WriteLine("There was a problem registering this dll: SWattr is null. \n\"" + nl.Message + "\"");
            }

            catch (Exception e)
            {
                Console.WriteLine(e.Message);
            }
        }

        /// <summary>
        /// DeleteSubKey(string) throws ArgumentException when the key is absent. If the HKLM key is
        /// missing, the HKCU key is therefore not attempted; the error is only printed.
        /// </summary>
        public static void UnregisterFunctionBase(Type t)
        {
            try
            {
                Microsoft.Win32.RegistryKey hklm = Microsoft.Win32.Registry.LocalMachine;
                Microsoft.Win32.RegistryKey hkcu = Microsoft.Win32.Registry.CurrentUser;

                string keyname = "SOFTWARE\\SolidWorks\\Addins\\{" + t.GUID.ToString() + "}";
                hklm.DeleteSubKey(keyname);

                keyname = "Software\\SolidWorks\\AddInsStartup\\{" + t.GUID.ToString() + "}";
                hkcu.DeleteSubKey(keyname);
            }
            catch (NullReferenceException nl)
            {
                Console.WriteLine("There was a problem unregistering this dll: " + nl.Message);
            }
            catch (Exception e)
            {
                Console.WriteLine("There was a problem unregistering this dll: " + e.Message);
            }
        }

        #endregion

        #region Event Methods

        /// <summary>
        /// Application-level subscriptions come first, then handlers for documents already open.
        /// The returned value reflects only the first step.
        /// </summary>
        public bool AttachEventHandlers()
        {
            //Attach event handlers for this AddIn
            bool attached = AttachSwEvents();

            //Attach event handlers for all possible documents
            AttachEventsToAllDocuments();
            return attached;
        }

        /// <summary>
        /// Returns false for null or for a document that is neither part, assembly nor drawing. An
        /// already tracked document returns true with no change. A new handler attaches its events
        /// before it is stored.
        /// </summary>
        internal virtual bool AttachModelDocEventHandler(ModelDocument modDoc)
        {
            if (modDoc == null)
                return false;

            EvtHandler evtHandler = null;
            if (!_openDocs.ContainsKey(modDoc))
            {
                if (modDoc.IsPart)
                    evtHandler = new PartEvtHandler(modDoc as PartDocument, this);
                else if (modDoc.IsAssembly)
                    evtHandler = new AssemblyEvtHandler(modDoc as AssemblyDocument, this);
                else if (modDoc.IsDrawing)
                    evtHandler = new DrwEvtHandler(modDoc as DrawingDocument, this);
                else
                    return false;

                evtHandler.AttachEventHandlers();
                _openDocs.Add(modDoc, evtHandler);
            }
            return true;
        }

        public void AttachEventsToAllDocuments()
        {
            // Follows the application's document chain from GetFirstDocument through GetNext;
            // because of the "as" casts, a null or non-ModelDocument entry ends the walk.
            for (ModelDocument modDoc = SWInstance.GetFirstDocument() as ModelDocument; modDoc != null; modDoc = modDoc.GetNext() as ModelDocument)
            {
                // Untracked documents get a new handler; tracked ones only have ConnectModelViews
                // called on their existing handler, and that result is discarded.
                if (!_openDocs.ContainsKey(modDoc))
                    AttachModelDocEventHandler(modDoc);
                else if (_openDocs.ContainsKey(modDoc))
                {
                    bool connected = false;
                    EvtHandler evtHandler;
                    if (_openDocs.TryGetValue(modDoc, out evtHandler))
                    {
                        connected = evtHandler.ConnectModelViews();
                    }
                }
            }
        }

        /// <summary>
        /// These callbacks return 0 without acting; they exist so AttachSwEvents and DetachSwEvents
        /// pass the same methods.
        /// </summary>
        public int OnDocChange()
        {
            return 0;
        }

        public int OnDocLoad(string docTitle, string docPath)
        {
            return 0;
        }

        /// <summary>
        /// Both file-open and new-file notifications rescan every open document, so the document
        /// just opened or created gets a handler.
        /// </summary>
        private int FileOpenPostNotify(string FileName)
        {
            AttachEventsToAllDocuments();
            return 0;
        }
        public int OnFileNew(object newDoc, int docType, string templateName)
        {
            AttachEventsToAllDocuments();
            return 0;
        }

        public int OnModelChange()
        {
            return 0;
        }

        public int OnDestroy()
        {
            return 0;
        }

        public int OnFileSave()
        {
            return 0;
        }

        /// <summary>
        /// Registers six application callbacks. If one throws, the exception is printed and false
        /// is returned, while registrations made before it stay in place.
        /// </summary>
        protected virtual bool AttachSwEvents()
        {
            try
            {
                SWInstance.registerActiveDocChangedNotifyHandler(OnDocChange);
                SWInstance.registerDocumentLoadNotify(OnDocLoad);
                SWInstance.registerFileNewNotifyEventHandler(OnFileNew);
                SWInstance.registerActiveModelDocChangeNotifyEventHandler(OnModelChange);
                SWInstance.registerFileOpenPostNotify(FileOpenPostNotify);
                SWInstance.registerDestroyNotifyEventHandler(OnDestroy);

                return true;
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
                return false;
            }
        }

        /// <summary>
        /// Mirrors AttachSwEvents with the same six methods in the same order. An exception stops
        /// partway, leaving the later callbacks registered.
        /// </summary>
        protected virtual bool DetachSwEvents()
        {
            try
            {
                SWInstance.unregisterActiveDocChangedNotifyHandler(OnDocChange);
                SWInstance.unregisterDocumentLoadNotify(OnDocLoad);
                SWInstance.unregisterFileNewNotifyEventHandler(OnFileNew);
                SWInstance.unregisterActiveModelDocChangeNotifyEventHandler(OnModelChange);
                SWInstance.unregisterFileOpenPostNotify(FileOpenPostNotify);
                SWInstance.unregisterDestroyNotifyEventHandler(OnDestroy);
                return true;
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
                return false;
            }
        }

        /// <summary>
        /// Only drops the map entry and does not call the handler's DetachEventHandlers. Returns
        /// true whether or not the document was tracked.
        /// </summary>
        public virtual bool DetachModelEventHandler(ModelDocument modDoc)
        {
            if (_openDocs.ContainsKey(modDoc))
                _openDocs.Remove(modDoc);
            return true;
        }

        /// <summary>
        /// The result of DetachSwEvents is ignored and true is always returned. Entries are taken
        /// one at a time from the front and removed after their handler detaches, which avoids
        /// changing the dictionary inside a foreach over it.
        /// </summary>
        public virtual bool DetachEventHandlers()
        {
            DetachSwEvents();

            while (_openDocs.Any())
            {
                var item = _openDocs.First();
                item.Value.DetachEventHandlers();
                _openDocs.Remove(item.Key);
            }

            return true;
        }

        #endregion
    }

    #region API Summary Classes

    /// <summary>
    /// The public constructor creates its own SolidWorksTools handler and the internal one wraps an
    /// existing one. Dispose nulls the field, so any later call, including a second Dispose, throws
    /// NullReferenceException.
    /// </summary>
    public class BitmapHandler : IDisposable
    {
        internal SolidWorksTools.File.BitmapHandler _bitmapHandler;

        internal BitmapHandler(SolidWorksTools.File.BitmapHandler bitmapHandler)
        {
            _bitmapHandler = bitmapHandler;
        }

        public void Dispose()
        {
            _bitmapHandler.Dispose();
            _bitmapHandler = null;
        }

        public BitmapHandler()
        {
            _bitmapHandler = new SolidWorksTools.File.BitmapHandler();
        }

        public string CreateFileFromResourceBitmap(string bitmapName, Assembly callingAssembly)
        {
            return _bitmapHandler.CreateFileFromResourceBitmap(bitmapName, callingAssembly);
        }

    }

    /// <summary>
    /// Each group owns a bitmap handler that writes embedded resource bitmaps to files, and the
    /// returned paths are assigned to the group's icon properties. Dispose releases only that
    /// handler, not the interop group.
    /// </summary>
    public class CommandGroup : IDisposable
    {
        internal SolidWorks.Interop.sldworks.CommandGroup _commandGroup;
        internal SolidWorksTools.File.BitmapHandler _bitmapHandler;

        internal CommandGroup(SolidWorks.Interop.sldworks.CommandGroup commandGroup)
        {
            _commandGroup = commandGroup;
            _bitmapHandler = new SolidWorksTools.File.BitmapHandler();
        }

        public void Dispose()
        {
            _bitmapHandler.Dispose();
        }

        public void SetLargeIconList(string resource, System.Reflection.Assembly addinAssembly)
        {
            _commandGroup.LargeIconList = _bitmapHandler.CreateFileFromResourceBitmap(resource, addinAssembly);
        }

        public void SetSmallIconList(string resource, System.Reflection.Assembly addinAssembly)
        {
            _commandGroup.SmallIconList = _bitmapHandler.CreateFileFromResourceBitmap(resource, addinAssembly);
        }

        public void SetLargeMainIcon(string resource, System.Reflection.Assembly addinAssembly)
        {
            _commandGroup.LargeMainIcon = _bitmapHandler.CreateFileFromResourceBitmap(resource, addinAssembly);
        }

        public void SetSmallMainIcon(string resource, System.Reflection.Assembly addinAssembly)
        {
            _commandGroup.SmallMainIcon = _bitmapHandler.CreateFileFromResourceBitmap(resource, addinAssembly);
        }

        /// <summary>
        /// Passes everything to AddCommandItem2 and returns whatever it returns; the callback and
        /// enable methods are given by name as strings.
        /// </summary>
        public int AddCommandItem(string name, int pos, string hint, string tooltip, int imageListIndex, string callbackFunctionName, string enableMethod, int userId, int commandItemFlags)
        {
            return _commandGroup.AddCommandItem2(name, pos, hint, tooltip, imageListIndex, callbackFunctionName, enableMethod, userId, commandItemFlags);
        }

        public void AddMenuItemSpacer(int pos)
        {
            // The spacer is always added with the menu-item type, so this adds no toolbar spacer.
            _commandGroup.AddSpacer2(pos, (int)swCommandItemType_e.swMenuItem);
        }

        public bool HasToolbar
        {
            get { return _commandGroup.HasToolbar; }
            set { _commandGroup.HasToolbar = value; }
        }

        public bool HasMenu
        {
            get { return _commandGroup.HasMenu; }
            set { _commandGroup.HasMenu = value; }
        }

        public int ShowInDocumentType
        {
            get { return _commandGroup.ShowInDocumentType; }
            set { _commandGroup.ShowInDocumentType = value; }
        }

        public bool Activate()
        {
            return _commandGroup.Activate();
        }

        /// <summary>
        /// Reads the interop group's indexer at commandIndex.
        /// </summary>
        public int GetCommandID(int commandIndex)
        {
            return _commandGroup[commandIndex];
        }

        public string [] IconList
        {
            // The "as" cast gives null when the COM value is not a string array; the same applies
            // to MainIconList.
            get { return _commandGroup.IconList as string[]; }
            set { _commandGroup.IconList = value; }
        }

        public string [] MainIconList
        {
            get { return _commandGroup.MainIconList as string[]; }
            set { _commandGroup.MainIconList = value; }
        }
    }


    #endregion
}
