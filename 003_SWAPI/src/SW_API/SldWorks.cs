/*
 * Wraps the SolidWorks application object. It opens, activates and closes documents, reads and
 * writes user preferences, hands out helper wrappers for math utilities, the progress bar and the
 * Simulation add-in, and exposes application events. Documents come back through
 * ModelDocument.FromSldWorksInterop together with this wrapper. OpenDoc and ActivateDoc report any
 * failure as a SWAPIException that wraps the specific exception. EventHandlerEx at the end
 * converts Func handlers into the event delegate types used here and in the document classes.
 */
using System;
using SolidWorks.Interop.swconst;
using SW_API.CosmosWorks;

namespace SW_API
{
    /// <summary>
    /// The SolidWorks application.
    /// </summary>
    public class SldWorks
    {
        internal SolidWorks.Interop.sldworks.SldWorks _sldWorks;

        public SldWorks(SolidWorks.Interop.sldworks.SldWorks sldWorks)
        {
            _sldWorks = sldWorks;
        }

        public bool Visible
        {
            get { return _sldWorks.Visible; }
            set { _sldWorks.Visible = value; }
        }

        /// <summary>
        /// Each read builds a new MathUtility wrapper.
        /// </summary>
        public MathUtility MathUtility => new MathUtility(_sldWorks.SW_GetMathUtility(), this);

        public bool IsSame(object object1, object object2)
        {
            // Only swObjectSame counts as true; any other result from IsSame gives false.
            return _sldWorks.IsSame(object1, object2) == (int)swObjectEquality_e.swObjectSame;
        }

        public ModelDocument GetActiveDocument()
        {
            var doc = _sldWorks.ActiveDoc as SolidWorks.Interop.sldworks.ModelDoc2;
            // With no active document, or one that is not a ModelDoc2, this returns null.
            return doc == null ? null : ModelDocument.FromSldWorksInterop(doc, this);
        }

        public ModelDocument GetFirstDocument()
        {
            var doc = _sldWorks.GetFirstDocument() as SolidWorks.Interop.sldworks.ModelDoc2;
            return doc == null ? null : ModelDocument.FromSldWorksInterop(doc, this);
        }

        public ModelDocument OpenDoc(string path, string configurationName, int documentType)
        {
            try
            {
                int errors = 0, warnings = 0;
                // Opens in silent mode. Errors and warnings are filled through ref; only errors is
                // used, and it is shown in the message as its swFileLoadError_e name.
                var doc = _sldWorks.OpenDoc6(path, documentType, (int)swOpenDocOptions_e.swOpenDocOptions_Silent, configurationName, ref errors, ref warnings);
                if (doc == null)
                {
                    throw new SWAPIException($"Failed to open {path}! Error {(swFileLoadError_e)errors}");
                }
                return ModelDocument.FromSldWorksInterop(doc, this);
            }
            catch (Exception ex)
            {
                // Every exception in the try is wrapped again here, including the SWAPIException
                // thrown above for a null document. Callers therefore see FunctionFailedError on
                // the outer exception and the specific error as its InnerException.
                throw new SWAPIException(ExceptionEx.FunctionFailedError, ex);
            }
        }

        public ModelDocument ActivateDoc(string path, bool useUserPreferences, int rebuildOption)
        {
            try
            {
                int errors = 0;
                var doc = _sldWorks.ActivateDoc3(path, useUserPreferences, rebuildOption, ref errors) as SolidWorks.Interop.sldworks.ModelDoc2;
                if (doc == null)
                {
                    // Unlike OpenDoc, this message shows the error code as a plain number.
                    throw new SWAPIException($"Failed to activate {path}! Error {errors}");
                }
                return ModelDocument.FromSldWorksInterop(doc, this);
            }
            catch (Exception ex)
            {
                // Wraps failures the same way OpenDoc does, with the specific exception inside.
                throw new SWAPIException(ExceptionEx.FunctionFailedError, ex);
            }
        }

        public void CloseDoc(string path)
        {
            _sldWorks.SW_CloseDoc(path);
        }

        public bool GetUserPreferenceToggle(int preference)
        {
            return _sldWorks.GetUserPreferenceToggle(preference);
        }

        public bool GetUserPreferenceToggle(swUserPreferenceToggle_e preference)
        {
            // The enum overload casts the value and reuses the int overload.
            return GetUserPreferenceToggle((int)preference);
        }

        public void SetUserPreferenceToggle(int preference, bool value)
        {
            _sldWorks.SetUserPreferenceToggle(preference, value);
        }

        public void SetUserPreferenceToggle(swUserPreferenceToggle_e preference, bool value)
        {
            // The enum setter calls SW_SetUserPreferenceToggle instead of going through the int
            // overload.
            _sldWorks.SW_SetUserPreferenceToggle(preference, value);
        }

        public string GetUserPreferenceStringValue(int preference)
        {
            return _sldWorks.GetUserPreferenceStringValue(preference);
        }

        public bool SetUserPreferenceStringValue(int preference, string value)
        {
            // Returns SolidWorks' success flag unchanged.
            return _sldWorks.SetUserPreferenceStringValue(preference, value);
        }

        public ProgressBar GetProgressBar()
        {
            SolidWorks.Interop.sldworks.UserProgressBar progressBar;
            if (!_sldWorks.GetUserProgressBar(out progressBar))
            {
                // A false result throws, so no ProgressBar is built.
                throw new SWAPIException("User progress bar retrieval failed!");
            }
            return new ProgressBar(progressBar);
        }

        public CosWorks GetCosWorks()
        {
            var addin = _sldWorks.GetAddInObject("SldWorks.Simulation") as SolidWorks.Interop.cosworks.CwAddincallback;
            // Looks up the Simulation add-in by name. If it is not loaded, is not a
            // CwAddincallback, or has no CosmosWorks object, the result is null instead of a
            // CosWorks.
            return addin?.CosmosWorks == null ? null : new CosWorks(addin.CosmosWorks);
        }

        public bool SetAddinCallbackInfo(object addin, int cookie)
        {
            // Hands the add-in object and cookie to SolidWorks and returns its result unchanged.
            return _sldWorks.SetAddinCallbackInfo2(0, addin, cookie);
        }

        #region Events

        /// <summary>
        /// Each event pair adds and removes a delegate converted by AsEventHandler, so
        /// unregistering with the same Func finds the delegate that registering added.
        /// </summary>
        public void registerActiveDocChangedNotifyHandler(Func<int> handler) => _sldWorks.ActiveDocChangeNotify += handler.AsEventHandler<SolidWorks.Interop.sldworks.DSldWorksEvents_ActiveDocChangeNotifyEventHandler>();
        public void unregisterActiveDocChangedNotifyHandler(Func<int> handler) => _sldWorks.ActiveDocChangeNotify -= handler.AsEventHandler<SolidWorks.Interop.sldworks.DSldWorksEvents_ActiveDocChangeNotifyEventHandler>();

        /// <summary>
        /// DocumentLoadNotify2 handlers take two strings, in the order the event delegate declares
        /// them.
        /// </summary>
        public void registerDocumentLoadNotify(Func<string, string, int> handler) => _sldWorks.DocumentLoadNotify2 += handler.AsEventHandler<SolidWorks.Interop.sldworks.DSldWorksEvents_DocumentLoadNotify2EventHandler>();
        public void unregisterDocumentLoadNotify(Func<string, string, int> handler) => _sldWorks.DocumentLoadNotify2 -= handler.AsEventHandler<SolidWorks.Interop.sldworks.DSldWorksEvents_DocumentLoadNotify2EventHandler>();

        /// <summary>
        /// The object, int and string arguments must line up with the FileNewNotify2 delegate's
        /// parameters, or conversion fails when the handler is registered.
        /// </summary>
        public void registerFileNewNotifyEventHandler(Func<object, int, string, int> handler) => _sldWorks.FileNewNotify2 += handler.AsEventHandler<SolidWorks.Interop.sldworks.DSldWorksEvents_FileNewNotify2EventHandler>();
        public void unregisterFileNewNotifyEventHandler(Func<object, int, string, int> handler) => _sldWorks.FileNewNotify2 -= handler.AsEventHandler<SolidWorks.Interop.sldworks.DSldWorksEvents_FileNewNotify2EventHandler>();

        public void registerActiveModelDocChangeNotifyEventHandler(Func<int> handler) => _sldWorks.ActiveModelDocChangeNotify += handler.AsEventHandler<SolidWorks.Interop.sldworks.DSldWorksEvents_ActiveModelDocChangeNotifyEventHandler>();
        public void unregisterActiveModelDocChangeNotifyEventHandler(Func<int> handler) => _sldWorks.ActiveModelDocChangeNotify -= handler.AsEventHandler<SolidWorks.Interop.sldworks.DSldWorksEvents_ActiveModelDocChangeNotifyEventHandler>();

        public void registerFileOpenPostNotify(Func<string, int> handler) => _sldWorks.FileOpenPostNotify += handler.AsEventHandler<SolidWorks.Interop.sldworks.DSldWorksEvents_FileOpenPostNotifyEventHandler>();
        public void unregisterFileOpenPostNotify(Func<string, int> handler) => _sldWorks.FileOpenPostNotify -= handler.AsEventHandler<SolidWorks.Interop.sldworks.DSldWorksEvents_FileOpenPostNotifyEventHandler>();

        /// <summary>
        /// This DestroyNotify belongs to the application and takes no arguments, unlike the
        /// documents' DestroyNotify2, which passes an int.
        /// </summary>
        public void registerDestroyNotifyEventHandler(Func<int> handler) => _sldWorks.DestroyNotify += handler.AsEventHandler<SolidWorks.Interop.sldworks.DSldWorksEvents_DestroyNotifyEventHandler>();
        public void unregisterDestroyNotifyEventHandler(Func<int> handler) => _sldWorks.DestroyNotify -= handler.AsEventHandler<SolidWorks.Interop.sldworks.DSldWorksEvents_DestroyNotifyEventHandler>();

        #endregion
    }

    /// <summary>
    /// Every register and unregister method calls this extension to turn a Func into an event
    /// delegate.
    /// </summary>
    internal static class EventHandlerEx
    {
        /// <summary>
        /// The handler as a delegate of the event's type; equal for equal handlers, so that -= removes what += added.
        /// </summary>
        internal static T AsEventHandler<T>(this Delegate handler) where T : Delegate
        {
            // CreateDelegate binds the handler's method to its target as a new T. For a static
            // method the target is null and the method binds as static. If the method's signature
            // does not fit T, CreateDelegate throws ArgumentException. For a multicast handler,
            // Method is the last method in its list, so only that one is bound.
            return (T)Delegate.CreateDelegate(typeof(T), handler.Target, handler.Method);
        }
    }
}
