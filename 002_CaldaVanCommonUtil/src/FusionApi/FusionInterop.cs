/*
 * COM interop declarations for the Windows Fusion assembly cache, used to install, query,
 * uninstall and compare assemblies in the GAC. A caller builds a FUSION_INSTALL_REFERENCE whose
 * scheme is one of the GUIDs in Constants and passes it by reference to InstallAssembly or
 * UninstallAssembly, which records or releases that reference. Because the interfaces are
 * ComImport with InterfaceIsIUnknown, each method's position must match the native vtable slot, so
 * members must not be reordered, removed or inserted. Methods without PreserveSig turn a failing
 * HRESULT into a thrown COMException.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using System.Text;

namespace CaldaVan.CommonUtil.FusionApi
{
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    internal struct FUSION_INSTALL_REFERENCE
    {
        /// <summary>
        /// Holds the byte size of this struct as marshalled, commonly filled from Marshal.SizeOf.
        /// </summary>
        public int structSize;
        public int flags;
        /// <summary>
        /// Set from one of the GUID strings in Constants to say how identifier is interpreted.
        /// </summary>
        public Guid scheme;
        [MarshalAs(UnmanagedType.LPWStr)] public string identifier;
        [MarshalAs(UnmanagedType.LPWStr)] public string nonCannonicalData;
    }

    /// <summary>
    /// Reference scheme GUIDs in string form; parse them into a Guid before assigning to scheme.
    /// </summary>
    internal static class Constants
    {
        /// <summary>
        /// With this scheme, identifier names an uninstall registry subkey; the file-path and
        /// opaque-string schemes below take a path or an arbitrary string instead.
        /// </summary>
        public const string FUSION_REFCOUNT_UNINSTALL_SUBKEY_GUID = "{8cedc215-ac4b-488b-93c0-a50a49cb2fb8}";
        public const string FUSION_REFCOUNT_FILEPATH_GUID = "{b02f9d65-fb77-4f7a-afa5-b391309f11c9}";
        public const string FUSION_REFCOUNT_OPAQUE_STRING_GUID = "{2ec93463-b0c3-45e1-8364-327e96aea856}";
        /// <summary>
        /// The MSI and OS-install schemes belong to Windows Installer and the operating system.
        /// </summary>
        public const string FUSION_REFCOUNT_MSI_GUID = "{25df0fc1-7f97-4070-add7-4b13bbfd7cb8}";
        public const string FUSION_REFCOUNT_OSINSTALL_GUID = "{d16d444c-56d8-11d5-882d-0080c847b195}";
    }

    [ComImport]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [Guid("9E3AAEB4-D1CD-11D2-BAB9-00C04F8ECEAE")]
    internal interface IAssemblyCacheItem
    {
        void CreateStream(
            uint dwFlags,
            [MarshalAs(UnmanagedType.LPWStr)] string pszStreamName,
            uint dwFormat,
            uint dwFormatFlags,
            out IStream ppIStream,
            [In, Optional] ref _ULARGE_INTEGER puliMaxSize);

        /// <summary>
        /// pulDisposition receives one of the IAssemblyCacheItem_CommitDisposition values.
        /// </summary>
        void Commit(uint dwFlags, [Optional] out uint pulDisposition);

        void AbortItem();
    }


    [ComImport]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [Guid("CD193BC0-B4BC-11D2-9833-00C04FC31D2E")]
    internal interface IAssemblyName
    {
        void SetProperty(uint PropertyId, IntPtr pvProperty, uint cbProperty);
        void GetProperty(uint PropertyId, IntPtr pvProperty, ref uint pcbProperty);
        void Finalize();

        void GetDisplayName(
            [MarshalAs(UnmanagedType.LPWStr)] StringBuilder szDisplayName,
            [In, Out] ref uint pccDisplayName,
            [Optional] ASM_DISPLAY_FLAGS dwDisplayFlags
            );

        void BindToObject(
            [In] ref Guid refIID,
            object pAsmBindSink,
            IApplicationContext pApplicationContext,
            [MarshalAs(UnmanagedType.LPWStr)] string szCodeBase, long llFlags, int pvReserved,
            uint cbReserved, out int ppv);

        void GetName([In, Out] ref uint lpcwBuffer, [MarshalAs(UnmanagedType.LPWStr)] StringBuilder pwzName);
        void GetVersion(out uint pdwVersionHi, out uint pdwVersionLow);
        /// <summary>
        /// PreserveSig returns the raw HRESULT, so 0 (equal) and 1 (not equal) both reach the
        /// caller instead of the second raising an exception; dwCmpFlags takes ASM_CMP_FLAGS bits.
        /// </summary>
        [PreserveSig]
        int IsEqual(IAssemblyName pName, uint dwCmpFlags);
        void Clone(out IAssemblyName pName);
    }

    [ComImport]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [Guid("e707dcde-d1cd-11d2-bab9-00c04f8eceae")]
    internal interface IAssemblyCache
    {
        /// <summary>
        /// pulDisposition receives an IAssemblyCache_UninstallDisposition value such as StillInUse
        /// or HasInstallReferences.
        /// </summary>
        void UninstallAssembly(
            uint dwFlags,
            [MarshalAs(UnmanagedType.LPWStr)] string pszAssemblyName,
            [In] ref FUSION_INSTALL_REFERENCE pRefData,
            [Optional] out uint pulDisposition);

        void QueryAssemblyInfo(
            [MarshalAs(UnmanagedType.U4)] QueryAsmInfo_Flag dwFlags,
            [MarshalAs(UnmanagedType.LPWStr)] string pszAssemblyName,
            [In, Out] ref ASSEMBLY_INFO pAsmInfo);

        void CreateAssemblyCacheItem(
            uint dwFlags,
            IntPtr pvReserved,
            out IAssemblyCacheItem ppAsmItem,
            [Optional, MarshalAs(UnmanagedType.LPWStr)] string pszAssemblyName);

        void CreateAssemblyScavenger([MarshalAs(UnmanagedType.Interface)] out object ppUnkReserved);

        /// <summary>
        /// dwFlags takes IAssemblyCache_InstallFlag bits; pRefData records the reference that later
        /// uninstalls must match.
        /// </summary>
        void InstallAssembly(
            uint dwFlags,
            [MarshalAs(UnmanagedType.LPWStr)] string pszManifestFilePath,
            [In] ref FUSION_INSTALL_REFERENCE pRefData);
    }
}
