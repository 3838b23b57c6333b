/*
 * Connects Func handlers to the part document's SolidWorks COM events, with one register and one
 * unregister override for each event. Each method converts the Func with AsEventHandler into the
 * DPartDocEvents delegate the event expects, then adds it to or removes it from _partDoc. Because
 * conversion rebuilds the delegate from the handler's target and method, unregistering with the
 * same Func removes the delegate added at registration. The Func's parameters must match the event
 * delegate's parameters in type and order, or the conversion throws when the handler is
 * registered.
 */
using System;
using SolidWorks.Interop.sldworks;

namespace SW_API
{
    public partial class PartDocument
    {
        /// <summary>
        /// The int given by DestroyNotify2 is passed to the handler, and the handler's int is
        /// returned to the event.
        /// </summary>
        public override void registerDestroyNotifyEventHandler(Func<int, int> handler) => _partDoc.DestroyNotify2 += handler.AsEventHandler<DPartDocEvents_DestroyNotify2EventHandler>();
        public override void unregisterDestroyNotifyEventHandler(Func<int, int> handler) => _partDoc.DestroyNotify2 -= handler.AsEventHandler<DPartDocEvents_DestroyNotify2EventHandler>();

        /// <summary>
        /// UserSelectionPostNotify supplies no arguments, so a handler method with parameters would
        /// fail conversion.
        /// </summary>
        public override void registerUserSelectionPostNotifyEventHandler(Func<int> handler) => _partDoc.UserSelectionPostNotify += handler.AsEventHandler<DPartDocEvents_UserSelectionPostNotifyEventHandler>();
        public override void unregisterUserSelectionPostNotifyEventHandler(Func<int> handler) => _partDoc.UserSelectionPostNotify -= handler.AsEventHandler<DPartDocEvents_UserSelectionPostNotifyEventHandler>();

        /// <summary>
        /// ViewNewNotify2 hands over a single object, passed on as is.
        /// </summary>
        public override void registerViewNewNotify2EventHandler(Func<object, int> handler) => _partDoc.ViewNewNotify2 += handler.AsEventHandler<DPartDocEvents_ViewNewNotify2EventHandler>();
        public override void unregisterViewNewNotify2EventHandler(Func<object, int> handler) => _partDoc.ViewNewNotify2 -= handler.AsEventHandler<DPartDocEvents_ViewNewNotify2EventHandler>();

        /// <summary>
        /// FileSaveAsNotify2 and FileSaveNotify use the same Func&lt;string, int&gt; shape, so one
        /// method can be attached to both.
        /// </summary>
        public override void registerFileSaveAsNotify2EventHandler(Func<string, int> handler) => _partDoc.FileSaveAsNotify2 += handler.AsEventHandler<DPartDocEvents_FileSaveAsNotify2EventHandler>();
        public override void unregisterFileSaveAsNotify2EventHandler(Func<string, int> handler) => _partDoc.FileSaveAsNotify2 -= handler.AsEventHandler<DPartDocEvents_FileSaveAsNotify2EventHandler>();

        public override void registerFileSaveNotifyEventHandler(Func<string, int> handler) => _partDoc.FileSaveNotify += handler.AsEventHandler<DPartDocEvents_FileSaveNotifyEventHandler>();
        public override void unregisterFileSaveNotifyEventHandler(Func<string, int> handler) => _partDoc.FileSaveNotify -= handler.AsEventHandler<DPartDocEvents_FileSaveNotifyEventHandler>();

        /// <summary>
        /// FileSavePostNotify handlers receive an int followed by a string, in the delegate's
        /// order.
        /// </summary>
        public override void registerFileSavePostNotifyEventHandler(Func<int, string, int> handler) => _partDoc.FileSavePostNotify += handler.AsEventHandler<DPartDocEvents_FileSavePostNotifyEventHandler>();
        public override void unregisterFileSavePostNotifyEventHandler(Func<int, string, int> handler) => _partDoc.FileSavePostNotify -= handler.AsEventHandler<DPartDocEvents_FileSavePostNotifyEventHandler>();

        /// <summary>
        /// Load and save storage events each have their own pair, so removing a handler from one
        /// does not touch the others.
        /// </summary>
        public override void registerLoadFromStorageNotifyEventHandler(Func<int> handler) => _partDoc.LoadFromStorageNotify += handler.AsEventHandler<DPartDocEvents_LoadFromStorageNotifyEventHandler>();
        public override void unregisterLoadFromStorageNotifyEventHandler(Func<int> handler) => _partDoc.LoadFromStorageNotify -= handler.AsEventHandler<DPartDocEvents_LoadFromStorageNotifyEventHandler>();

        public override void registerLoadFromStorageStoreNotifyEventHandler(Func<int> handler) => _partDoc.LoadFromStorageStoreNotify += handler.AsEventHandler<DPartDocEvents_LoadFromStorageStoreNotifyEventHandler>();
        public override void unregisterLoadFromStorageStoreNotifyEventHandler(Func<int> handler) => _partDoc.LoadFromStorageStoreNotify -= handler.AsEventHandler<DPartDocEvents_LoadFromStorageStoreNotifyEventHandler>();

        /// <summary>
        /// Unregistering works only with the registered handler or a delegate that has the same
        /// method and target; an equivalent new lambda is a different method.
        /// </summary>
        public override void registerSaveToStorageNotifyEventHandler(Func<int> handler) => _partDoc.SaveToStorageNotify += handler.AsEventHandler<DPartDocEvents_SaveToStorageNotifyEventHandler>();
        public override void unregisterSaveToStorageNotifyEventHandler(Func<int> handler) => _partDoc.SaveToStorageNotify -= handler.AsEventHandler<DPartDocEvents_SaveToStorageNotifyEventHandler>();

        public override void registerSaveToStorageStoreNotifyEventHandler(Func<int> handler) => _partDoc.SaveToStorageStoreNotify += handler.AsEventHandler<DPartDocEvents_SaveToStorageStoreNotifyEventHandler>();
        public override void unregisterSaveToStorageStoreNotifyEventHandler(Func<int> handler) => _partDoc.SaveToStorageStoreNotify -= handler.AsEventHandler<DPartDocEvents_SaveToStorageStoreNotifyEventHandler>();

        /// <summary>
        /// The object supplied by LightingDialogCreateNotify goes to the handler, and its int
        /// becomes the event's result.
        /// </summary>
        public override void registerLightingDialogCreateNotifyEventHandler(Func<object, int> handler) => _partDoc.LightingDialogCreateNotify += handler.AsEventHandler<DPartDocEvents_LightingDialogCreateNotifyEventHandler>();
        public override void unregisterLightingDialogCreateNotifyEventHandler(Func<object, int> handler) => _partDoc.LightingDialogCreateNotify -= handler.AsEventHandler<DPartDocEvents_LightingDialogCreateNotifyEventHandler>();
    }
}
