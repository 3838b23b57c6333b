/*
 * Connects Func handlers to the drawing document's COM events through register and unregister
 * override pairs. Each pair converts the handler with AsEventHandler into the matching
 * DDrawingDocEvents delegate and adds it to or removes it from _drawingDoc. The delegate is
 * recreated from the handler's target and method, so the delegate removed is equal to the one
 * added when the same handler is passed to both methods. A handler whose parameter list does not
 * match the event delegate fails conversion at registration, before anything is attached.
 */
using System;
using SolidWorks.Interop.sldworks;

namespace SW_API
{
    public partial class DrawingDocument
    {
        /// <summary>
        /// SolidWorks passes the DestroyNotify2 int to the handler and takes the handler's int
        /// result back as the event's return value.
        /// </summary>
        public override void registerDestroyNotifyEventHandler(Func<int, int> handler) => _drawingDoc.DestroyNotify2 += handler.AsEventHandler<DDrawingDocEvents_DestroyNotify2EventHandler>();
        public override void unregisterDestroyNotifyEventHandler(Func<int, int> handler) => _drawingDoc.DestroyNotify2 -= handler.AsEventHandler<DDrawingDocEvents_DestroyNotify2EventHandler>();

        /// <summary>
        /// A parameterless notification needs a Func&lt;int&gt; whose method takes no arguments, or
        /// the conversion fails.
        /// </summary>
        public override void registerUserSelectionPostNotifyEventHandler(Func<int> handler) => _drawingDoc.UserSelectionPostNotify += handler.AsEventHandler<DDrawingDocEvents_UserSelectionPostNotifyEventHandler>();
        public override void unregisterUserSelectionPostNotifyEventHandler(Func<int> handler) => _drawingDoc.UserSelectionPostNotify -= handler.AsEventHandler<DDrawingDocEvents_UserSelectionPostNotifyEventHandler>();

        /// <summary>
        /// The single object argument of ViewNewNotify2 reaches the handler unchanged.
        /// </summary>
        public override void registerViewNewNotify2EventHandler(Func<object, int> handler) => _drawingDoc.ViewNewNotify2 += handler.AsEventHandler<DDrawingDocEvents_ViewNewNotify2EventHandler>();
        public override void unregisterViewNewNotify2EventHandler(Func<object, int> handler) => _drawingDoc.ViewNewNotify2 -= handler.AsEventHandler<DDrawingDocEvents_ViewNewNotify2EventHandler>();

        /// <summary>
        /// FileSaveAsNotify2 and FileSaveNotify share the signature Func&lt;string, int&gt;, so one
        /// handler method can serve both.
        /// </summary>
        public override void registerFileSaveAsNotify2EventHandler(Func<string, int> handler) => _drawingDoc.FileSaveAsNotify2 += handler.AsEventHandler<DDrawingDocEvents_FileSaveAsNotify2EventHandler>();
        public override void unregisterFileSaveAsNotify2EventHandler(Func<string, int> handler) => _drawingDoc.FileSaveAsNotify2 -= handler.AsEventHandler<DDrawingDocEvents_FileSaveAsNotify2EventHandler>();

        public override void registerFileSaveNotifyEventHandler(Func<string, int> handler) => _drawingDoc.FileSaveNotify += handler.AsEventHandler<DDrawingDocEvents_FileSaveNotifyEventHandler>();
        public override void unregisterFileSaveNotifyEventHandler(Func<string, int> handler) => _drawingDoc.FileSaveNotify -= handler.AsEventHandler<DDrawingDocEvents_FileSaveNotifyEventHandler>();

        /// <summary>
        /// The int comes first and the string second, matching the FileSavePostNotify delegate's
        /// parameter order.
        /// </summary>
        public override void registerFileSavePostNotifyEventHandler(Func<int, string, int> handler) => _drawingDoc.FileSavePostNotify += handler.AsEventHandler<DDrawingDocEvents_FileSavePostNotifyEventHandler>();
        public override void unregisterFileSavePostNotifyEventHandler(Func<int, string, int> handler) => _drawingDoc.FileSavePostNotify -= handler.AsEventHandler<DDrawingDocEvents_FileSavePostNotifyEventHandler>();

        /// <summary>
        /// The four storage notifications are separate events with separate pairs, so detaching
        /// from one leaves handlers on the others in place.
        /// </summary>
        public override void registerLoadFromStorageNotifyEventHandler(Func<int> handler) => _drawingDoc.LoadFromStorageNotify += handler.AsEventHandler<DDrawingDocEvents_LoadFromStorageNotifyEventHandler>();
        public override void unregisterLoadFromStorageNotifyEventHandler(Func<int> handler) => _drawingDoc.LoadFromStorageNotify -= handler.AsEventHandler<DDrawingDocEvents_LoadFromStorageNotifyEventHandler>();

        public override void registerLoadFromStorageStoreNotifyEventHandler(Func<int> handler) => _drawingDoc.LoadFromStorageStoreNotify += handler.AsEventHandler<DDrawingDocEvents_LoadFromStorageStoreNotifyEventHandler>();
        public override void unregisterLoadFromStorageStoreNotifyEventHandler(Func<int> handler) => _drawingDoc.LoadFromStorageStoreNotify -= handler.AsEventHandler<DDrawingDocEvents_LoadFromStorageStoreNotifyEventHandler>();

        /// <summary>
        /// To detach, pass the handler that was registered, or one built from the same method and
        /// target. A new lambda with identical code compiles to a different method and is not
        /// removed.
        /// </summary>
        public override void registerSaveToStorageNotifyEventHandler(Func<int> handler) => _drawingDoc.SaveToStorageNotify += handler.AsEventHandler<DDrawingDocEvents_SaveToStorageNotifyEventHandler>();
        public override void unregisterSaveToStorageNotifyEventHandler(Func<int> handler) => _drawingDoc.SaveToStorageNotify -= handler.AsEventHandler<DDrawingDocEvents_SaveToStorageNotifyEventHandler>();

        public override void registerSaveToStorageStoreNotifyEventHandler(Func<int> handler) => _drawingDoc.SaveToStorageStoreNotify += handler.AsEventHandler<DDrawingDocEvents_SaveToStorageStoreNotifyEventHandler>();
        public override void unregisterSaveToStorageStoreNotifyEventHandler(Func<int> handler) => _drawingDoc.SaveToStorageStoreNotify -= handler.AsEventHandler<DDrawingDocEvents_SaveToStorageStoreNotifyEventHandler>();
    }
}
