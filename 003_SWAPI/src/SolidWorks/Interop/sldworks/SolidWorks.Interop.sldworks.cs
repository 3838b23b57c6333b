/*
 * Declares COM interop types for the SolidWorks API: two delegate types for event callbacks and
 * four ComImport interfaces that .NET calls through runtime-callable wrappers. The Guid attribute
 * binds each interface to its COM type. Each member carries a DispId for IDispatch calls. Strings
 * cross as BSTR, and objects cross as IDispatch, IUnknown or VARIANT, as each MarshalAs attribute
 * specifies.
 */
namespace SolidWorks.Interop.sldworks
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    /// <summary>
    /// The int return is handed back to the COM event source, and FileName arrives converted from a
    /// BSTR.
    /// </summary>
    public delegate int DSldWorksEvents_FileOpenPostNotifyEventHandler([MarshalAs(UnmanagedType.BStr)] string FileName);

    public delegate int DSldWorksEvents_OnIdleNotifyEventHandler();

    /// <summary>
    /// In a ComImport interface, the order of member declarations sets their vtable slots, so
    /// reordering or inserting members changes which COM method each call reaches.
    /// </summary>
    [ComImport, Guid("3A075BFD-9962-4431-8321-7AF4903C55AD")]
    public interface IBody2
    {
        [return: MarshalAs(UnmanagedType.IDispatch)]
        [DispId(1)]
        object GetFirstFace();
        [DispId(2)]
        int GetFaceCount();
        [DispId(54)]
        void Save([MarshalAs(UnmanagedType.IUnknown), In] object StreamIn);
        /// <summary>
        /// On a reference typed as IBody2, this member hides Object.GetType, so calling GetType()
        /// returns the COM int rather than a System.Type.
        /// </summary>
        [DispId(0x66)]
        int GetType();
        /// <summary>
        /// Struct marshaling on an object return means a VARIANT, which the wrapper converts to a
        /// managed object whose runtime type depends on what the COM side returns.
        /// </summary>
        [return: MarshalAs(UnmanagedType.Struct)]
        [DispId(0x70)]
        object GetBodyBox();
        [return: MarshalAs(UnmanagedType.IDispatch)]
        [DispId(0x73)]
        object GetTessellation([MarshalAs(UnmanagedType.Struct), In] object FaceList);
        [DispId(0x75)]
        bool Visible { [DispId(0x75)] get; }
        [return: MarshalAs(UnmanagedType.BStr)]
        [DispId(0x8b)]
        string GetSelectionId();
        /// <summary>
        /// Both accessors share DispId 0xa3, and the setter sends the managed string as a BSTR.
        /// </summary>
        [DispId(0xa3)]
        string Name { [return: MarshalAs(UnmanagedType.BStr)] [DispId(0xa3)] get; [DispId(0xa3)] [param: In, MarshalAs(UnmanagedType.BStr)] set; }
        [DispId(0xaf)]
        bool Select2([In] bool Append, [MarshalAs(UnmanagedType.Interface), In] SelectData Data);
        [return: MarshalAs(UnmanagedType.Struct)]
        [DispId(0xb9)]
        object GetFaces();
        [DispId(0xbb)]
        bool IsSheetMetal();
        [DispId(0xcd)]
        int GetFeatureCount();
        [return: MarshalAs(UnmanagedType.Struct)]
        [DispId(0xce)]
        object GetFeatures();
        [DispId(0xd5)]
        bool HasMaterialPropertyValues();
    }

    [ComImport, Guid("263F0FF6-4C7E-477A-B0AE-49EE41E43351")]
    public interface IDecal
    {
        [DispId(1)]
        int DecalID { [DispId(1)] get; }
        [DispId(2)]
        bool Hidden { [DispId(2)] get; [DispId(2)] [param: In] set; }
        [DispId(3)]
        int MaskType { [DispId(3)] get; [param: In] [DispId(3)] set; }
        [DispId(4)]
        string MaskFilename { [return: MarshalAs(UnmanagedType.BStr)] [DispId(4)] get; [param: In, MarshalAs(UnmanagedType.BStr)] [DispId(4)] set; }
        [DispId(5)]
        bool MaskInvert { [DispId(5)] get; [param: In] [DispId(5)] set; }
        [DispId(6)]
        int GetMaskExcludedColorsCount();
        [DispId(7)]
        int IGetMaskExcludedColors([In] int Count);
    }

    [ComImport, Guid("83A33D65-27C5-11CE-BFD4-00400513BB57")]
    public interface IEntity
    {
        /// <summary>
        /// As on IBody2, this hides Object.GetType for references typed as IEntity.
        /// </summary>
        [DispId(0x10008)]
        int GetType();
        [return: MarshalAs(UnmanagedType.IDispatch)]
        [DispId(0x10009)]
        object GetComponent();
        [DispId(0x1000c)]
        string ModelName { [return: MarshalAs(UnmanagedType.BStr)] [DispId(0x1000c)] get; [param: In, MarshalAs(UnmanagedType.BStr)] [DispId(0x1000c)] set; }
        [DispId(0x10012)]
        bool IsSafe { [DispId(0x10012)] get; }
        /// <summary>
        /// Data is passed as a COM interface pointer rather than as IDispatch.
        /// </summary>
        [DispId(0x10014)]
        bool Select4([In] bool Append, [MarshalAs(UnmanagedType.Interface), In] SelectData Data);
    }

    [ComImport, Guid("9EEB4DE9-AC14-4A80-B484-7E41AF41B56C")]
    public interface ILight
    {
        [DispId(1)]
        int GetID();
    }
}
