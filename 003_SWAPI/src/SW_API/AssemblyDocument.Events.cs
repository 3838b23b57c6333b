/*
 * Connects plain Func handlers to the assembly document's SolidWorks COM events, with one register
 * and one unregister override for each event. Each call converts the Func with AsEventHandler into
 * the event's own delegate type, then adds it to or removes it from _assemblyDoc. The converted
 * delegate is rebuilt from the handler's target and method every time, so passing the same Func to
 * the matching unregister method removes what register added. The Func's parameter types must
 * match the event delegate's in order, or the conversion throws when the handler is registered.
 */
using System;
using SolidWorks.Interop.sldworks;

namespace SW_API
{
	public partial class AssemblyDocument
	{
		/// <summary>
		/// The handler's int argument and int result pass straight through as the DestroyNotify2
		/// parameter and return value.
		/// </summary>
		public override void registerDestroyNotifyEventHandler(Func<int, int> handler) => _assemblyDoc.DestroyNotify2 += handler.AsEventHandler<DAssemblyDocEvents_DestroyNotify2EventHandler>();
		public override void unregisterDestroyNotifyEventHandler(Func<int, int> handler) => _assemblyDoc.DestroyNotify2 -= handler.AsEventHandler<DAssemblyDocEvents_DestroyNotify2EventHandler>();

		/// <summary>
		/// UserSelectionPostNotify takes no arguments, so the handler's method must have no
		/// parameters; the int it returns becomes the event's result.
		/// </summary>
		public override void registerUserSelectionPostNotifyEventHandler(Func<int> handler) => _assemblyDoc.UserSelectionPostNotify += handler.AsEventHandler<DAssemblyDocEvents_UserSelectionPostNotifyEventHandler>();
		public override void unregisterUserSelectionPostNotifyEventHandler(Func<int> handler) => _assemblyDoc.UserSelectionPostNotify -= handler.AsEventHandler<DAssemblyDocEvents_UserSelectionPostNotifyEventHandler>();

		/// <summary>
		/// Whatever object ViewNewNotify2 delivers reaches the handler unchanged, typed only as
		/// object.
		/// </summary>
		public override void registerViewNewNotify2EventHandler(Func<object, int> handler) => _assemblyDoc.ViewNewNotify2 += handler.AsEventHandler<DAssemblyDocEvents_ViewNewNotify2EventHandler>();
		public override void unregisterViewNewNotify2EventHandler(Func<object, int> handler) => _assemblyDoc.ViewNewNotify2 -= handler.AsEventHandler<DAssemblyDocEvents_ViewNewNotify2EventHandler>();

		/// <summary>
		/// FileSaveAsNotify2 and FileSaveNotify both take a Func&lt;string, int&gt;, so one handler
		/// method can be attached to either event or to both.
		/// </summary>
		public override void registerFileSaveAsNotify2EventHandler(Func<string, int> handler) => _assemblyDoc.FileSaveAsNotify2 += handler.AsEventHandler<DAssemblyDocEvents_FileSaveAsNotify2EventHandler>();
		public override void unregisterFileSaveAsNotify2EventHandler(Func<string, int> handler) => _assemblyDoc.FileSaveAsNotify2 -= handler.AsEventHandler<DAssemblyDocEvents_FileSaveAsNotify2EventHandler>();

		public override void registerFileSaveNotifyEventHandler(Func<string, int> handler) => _assemblyDoc.FileSaveNotify += handler.AsEventHandler<DAssemblyDocEvents_FileSaveNotifyEventHandler>();
		public override void unregisterFileSaveNotifyEventHandler(Func<string, int> handler) => _assemblyDoc.FileSaveNotify -= handler.AsEventHandler<DAssemblyDocEvents_FileSaveNotifyEventHandler>();

		/// <summary>
		/// Arguments arrive in the order the FileSavePostNotify delegate declares them, int first
		/// and string second. A handler written as Func&lt;string, int, int&gt; would fail
		/// conversion.
		/// </summary>
		public override void registerFileSavePostNotifyEventHandler(Func<int, string, int> handler) => _assemblyDoc.FileSavePostNotify += handler.AsEventHandler<DAssemblyDocEvents_FileSavePostNotifyEventHandler>();
		public override void unregisterFileSavePostNotifyEventHandler(Func<int, string, int> handler) => _assemblyDoc.FileSavePostNotify -= handler.AsEventHandler<DAssemblyDocEvents_FileSavePostNotifyEventHandler>();

		/// <summary>
		/// Each of the four storage notifications has its own pair of methods, so detaching from
		/// one leaves handlers on the others in place.
		/// </summary>
		public override void registerLoadFromStorageNotifyEventHandler(Func<int> handler) => _assemblyDoc.LoadFromStorageNotify += handler.AsEventHandler<DAssemblyDocEvents_LoadFromStorageNotifyEventHandler>();
		public override void unregisterLoadFromStorageNotifyEventHandler(Func<int> handler) => _assemblyDoc.LoadFromStorageNotify -= handler.AsEventHandler<DAssemblyDocEvents_LoadFromStorageNotifyEventHandler>();

		public override void registerLoadFromStorageStoreNotifyEventHandler(Func<int> handler) => _assemblyDoc.LoadFromStorageStoreNotify += handler.AsEventHandler<DAssemblyDocEvents_LoadFromStorageStoreNotifyEventHandler>();
		public override void unregisterLoadFromStorageStoreNotifyEventHandler(Func<int> handler) => _assemblyDoc.LoadFromStorageStoreNotify -= handler.AsEventHandler<DAssemblyDocEvents_LoadFromStorageStoreNotifyEventHandler>();

		/// <summary>
		/// Removal matches by target and method. Two separate lambdas with the same body compile to
		/// different methods, so only the registered handler itself, or one built from the same
		/// method and target, detaches it.
		/// </summary>
		public override void registerSaveToStorageNotifyEventHandler(Func<int> handler) => _assemblyDoc.SaveToStorageNotify += handler.AsEventHandler<DAssemblyDocEvents_SaveToStorageNotifyEventHandler>();
		public override void unregisterSaveToStorageNotifyEventHandler(Func<int> handler) => _assemblyDoc.SaveToStorageNotify -= handler.AsEventHandler<DAssemblyDocEvents_SaveToStorageNotifyEventHandler>();

		public override void registerSaveToStorageStoreNotifyEventHandler(Func<int> handler) => _assemblyDoc.SaveToStorageStoreNotify += handler.AsEventHandler<DAssemblyDocEvents_SaveToStorageStoreNotifyEventHandler>();
		public override void unregisterSaveToStorageStoreNotifyEventHandler(Func<int> handler) => _assemblyDoc.SaveToStorageStoreNotify -= handler.AsEventHandler<DAssemblyDocEvents_SaveToStorageStoreNotifyEventHandler>();

		/// <summary>
		/// The handler receives the object delivered by LightingDialogCreateNotify and returns the
		/// int handed back for the event.
		/// </summary>
		public override void registerLightingDialogCreateNotifyEventHandler(Func<object, int> handler) => _assemblyDoc.LightingDialogCreateNotify += handler.AsEventHandler<DAssemblyDocEvents_LightingDialogCreateNotifyEventHandler>();
		public override void unregisterLightingDialogCreateNotifyEventHandler(Func<object, int> handler) => _assemblyDoc.LightingDialogCreateNotify -= handler.AsEventHandler<DAssemblyDocEvents_LightingDialogCreateNotifyEventHandler>();
	}
}
