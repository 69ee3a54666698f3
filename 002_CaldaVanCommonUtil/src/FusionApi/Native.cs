/*
 * Declares the P/Invoke entry points into fusion.dll for working with assembly identities, config
 * cookies, assembly name objects, the assembly cache and its enumerators, plus the enums and
 * structs that cross that boundary. Most imports set PreserveSig = false, so the runtime turns a
 * failing HRESULT into an exception and the managed method returns void. GetCachePath is the one
 * managed wrapper: it calls a raw-HRESULT import twice, first to learn the buffer length and then
 * to fill the buffer.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace CaldaVan.CommonUtil.FusionApi
{
    // WRAPPER FUNCTIONS FOR FUSION API OVER WIN32 INTEROPERABILITY...
    internal static class Native
    {
        /// <summary>
        /// Returns a cookie which is output parameter and describes parsed config file.
        /// </summary>
        /// <param name="wzConfigFilePath">Path to Application configuration file.</param>
        /// <param name="ppAssemblyConfigOut">Output pointer containing cookie.</param>
        /// <returns>HRESULT</returns>
        [DllImport("fusion.dll", EntryPoint = "CreateAssemblyConfigCookie", CharSet = CharSet.Unicode, PreserveSig = false)]
        [return: MarshalAs(UnmanagedType.Error)]
        internal static extern void CreateAssemblyConfigCookie(
            [MarshalAs(UnmanagedType.LPWStr)] string wzConfigFilePath, 
            out IntPtr ppAssemblyConfigOut);

        /// <summary>
        /// Accepts the cookie IntPtr that CreateAssemblyConfigCookie writes out; because
        /// PreserveSig is false, a failure HRESULT surfaces as an exception rather than a return
        /// value.
        /// </summary>
        [DllImport("fusion.dll", EntryPoint = "DestroyAssemblyConfigCookie", CharSet = CharSet.Unicode, PreserveSig = false)]
        [return: MarshalAs(UnmanagedType.Error)]
        internal static extern void DestroyAssemblyConfigCookie(IntPtr pAssemblyConfig);

        /// <summary>
        /// Both identities are passed as wide strings through explicit LPWStr marshaling, so no
        /// CharSet is needed here; the verdict comes back through the out bool and the out
        /// AssemblyComparisonResult.
        /// </summary>
        [DllImport("fusion.dll", EntryPoint = "CompareAssemblyIdentity", PreserveSig = false)]
        [return: MarshalAs(UnmanagedType.Error)]
        internal static extern void CompareAssemblyIdentity(
            [MarshalAs(UnmanagedType.LPWStr)] string pwzAssemblyIdentity1, [MarshalAs(UnmanagedType.Bool)] bool fUnified1,
            [MarshalAs(UnmanagedType.LPWStr)] string pwzAssemblyIdentity2, [MarshalAs(UnmanagedType.Bool)] bool fUnified2,
            [MarshalAs(UnmanagedType.Bool)] out bool pfEquivalent, out AssemblyComparisonResult pResult);

        /// <summary>
        /// Same as CompareAssemblyIdentity but with an extra config cookie argument; passing
        /// IntPtr.Zero gives the comparison no config cookie.
        /// </summary>
        [DllImport("fusion.dll", EntryPoint = "CompareAssemblyIdentityWithConfig", PreserveSig = false)]
        [return: MarshalAs(UnmanagedType.Error)]
        internal static extern void CompareAssemblyIdentityWithConfig(
            [MarshalAs(UnmanagedType.LPWStr)] string pwzAssemblyIdentity1, [MarshalAs(UnmanagedType.Bool)] bool fUnified1,
            [MarshalAs(UnmanagedType.LPWStr)] string pwzAssemblyIdentity2, [MarshalAs(UnmanagedType.Bool)] bool fUnified2,
            IntPtr pAssemblyConfig, // can be null
            [MarshalAs(UnmanagedType.Bool)] out bool pfEquivalent, out AssemblyComparisonResult pResult);


        /// <summary>
        /// Creates enumerator give reference of IAssemblyName.
        /// </summary>
        /// <param name="ppRefEnum">Output pointer for IInstallReferenceEnum</param>
        /// <param name="pName">Reference to IAssemblyName instance.</param>
        /// <param name="dwFlags">combination of INSTALL_REFERENCE_ENUM_FLAGS flags.</param>
        /// <param name="pvReserved">Must be null</param>
        /// <returns>HRESULT</returns>
        [DllImport("fusion.dll", EntryPoint = "CreateInstallReferenceEnum", PreserveSig = false)]
        [return: MarshalAs(UnmanagedType.Error)]
        internal static extern void CreateInstallReferenceEnum(
            out IInstallReferenceEnum ppRefEnum, 
            IAssemblyName pName, 
            uint dwFlags, 
            [Optional]IntPtr pvReserved);

        /// <summary>
        /// Overload that filters the enumeration by an IAssemblyName object.
        /// </summary>
        [DllImport("fusion.dll", EntryPoint = "CreateAssemblyEnum", PreserveSig = false)]
        [return: MarshalAs(UnmanagedType.Error)]
        internal static extern void CreateAssemblyEnum(
            out IAssemblyEnum pEnum,
            [Optional]IntPtr pUnkReserved,
            IAssemblyName pName,
            [Optional]ASM_CACHE_FLAGS dwFlags,
            [Optional]IntPtr pvReserved);

        /// <summary>
        /// Shares the CreateAssemblyEnum entry point with the overload above; C# picks this one
        /// when an IntPtr is passed, which is how IntPtr.Zero is sent to enumerate without a name
        /// filter.
        /// </summary>
        [DllImport("fusion.dll", EntryPoint = "CreateAssemblyEnum", PreserveSig = false)]
        [return: MarshalAs(UnmanagedType.Error)]
        internal static extern void CreateAssemblyEnum(
            out IAssemblyEnum pEnum,
            [Optional]IntPtr pUnkReserved,
            [Optional]IntPtr pName, // must pass in null.
            [Optional]ASM_CACHE_FLAGS dwFlags,
            [Optional]IntPtr pvReserved);
        
        /// <summary>
        /// Builds an IAssemblyName from a name string; dwFlags and pvReserved are optional and
        /// default to zero when omitted.
        /// </summary>
        [DllImport("fusion.dll", EntryPoint = "CreateAssemblyNameObject", PreserveSig = false)]
        [return: MarshalAs(UnmanagedType.Error)]
        internal static extern void CreateAssemblyNameObject(
            out IAssemblyName ppAssemblyNameObj,
            [MarshalAs(UnmanagedType.LPWStr)] string szAssemblyName,
            [Optional]CREATE_ASM_NAME_OBJ_FLAGS dwFlags,
            [Optional]IntPtr pvReserved); // Must be null

        /// <summary>
        /// dwReserved is optional and defaults to 0 when omitted.
        /// </summary>
        [DllImport("fusion.dll", EntryPoint = "CreateAssemblyCache", PreserveSig = false)]
        [return: MarshalAs(UnmanagedType.Error)]
        internal static extern void CreateAssemblyCache(
            out IAssemblyCache ppAsmCache, [Optional]uint dwReserved);

        /// <summary>
        /// pwzCachePath is read into a buffer sized by a first length query, while
        /// pcchPath reports the length in characters.
        /// </summary>
        internal static void GetCachePath(
            ASM_CACHE_FLAGS dwCacheFlags,
            out string pwzCachePath,
            out uint pcchPath)
        {
            // Starting at 0 with a null buffer lets the first call report the length it needs;
            // that call's HRESULT is discarded and only the size it writes back is used.
            uint size = 0;
            GetCachePathNative(dwCacheFlags, null, ref size);
            // The buffer capacity is exactly the reported character count, e.g. a reported size of
            // 40 gives a 40-character StringBuilder.
            StringBuilder buffer = new StringBuilder((int)size);
            // Only the second call's HRESULT is checked, so a failure here throws instead of
            // leaving an empty path.
            Marshal.ThrowExceptionForHR(GetCachePathNative(dwCacheFlags, buffer, ref size));
            pwzCachePath = buffer.ToString();
            // Reports the length as the second native call left it, not the length of the managed
            // string.
            pcchPath = size;
        }

        /// <summary>
        /// Unlike the other imports, PreserveSig stays at its default of true and the HRESULT is
        /// returned as an int, so the sizing call in GetCachePath can fail without throwing.
        /// </summary>
        [DllImport("fusion.dll", EntryPoint = "GetCachePath", CharSet = CharSet.Unicode)]
        private static extern int GetCachePathNative(
            ASM_CACHE_FLAGS dwCacheFlags,
            [MarshalAs(UnmanagedType.LPWStr)] StringBuilder pwzCachePath,
            ref uint pcchPath);

        /// <summary>
        /// riid names the interface requested, and the result comes back as a plain object that the
        /// caller must cast to that interface.
        /// </summary>
        [DllImport("fusion.dll", EntryPoint = "GetAssemblyIdentityFromFile", PreserveSig = false)]
        [return: MarshalAs(UnmanagedType.Error)]
        internal static extern void GetAssemblyIdentityFromFile(
            [MarshalAs(UnmanagedType.LPWStr)] string pwzFilePath,
            [In, Out]ref Guid riid,
            [MarshalAs(UnmanagedType.Interface)] out object ppIdentity);

        [DllImport("fusion.dll", EntryPoint = "ClearDownloadCache", PreserveSig = false)]
        [return: MarshalAs(UnmanagedType.Error)]
        internal static extern void ClearDownloadCache();

        /// <summary>
        /// Takes the handle as a 32-bit unsigned value and returns nothing on success.
        /// </summary>
        [DllImport("fusion.dll", EntryPoint = "SetMSIHandleForLogging", PreserveSig = false)]
        [return: MarshalAs(UnmanagedType.Error)]
        internal static extern void SetMSIHandleForLogging(uint hMSIHandle);
    }

    /// <summary>
    /// enum of PE architecture.
    /// </summary>
    internal enum PEKIND
    {
        /// <summary>
        /// peInvalid is pinned at -1, and the rest count up from 0: peNone 0, peMSIL 1, peI386 2,
        /// peIA64 3, peAMD64 4, peARM 5.
        /// </summary>
        peInvalid = -1,
        peNone,
        peMSIL,
        peI386,
        peIA64,
        peAMD64,
        peARM
    }

    /// <summary>
    /// Flags used for IAssemblyScavenger::QueryAssemblyInfo().
    /// </summary>
    [Flags]
    internal enum QueryAsmInfo_Flag
    {
        /// <summary>
        /// Bit flags that may be combined, e.g. Validate | GetSize gives 3.
        /// </summary>
        None    = 0x00,
        Validate = 0x00000001,
        GetSize = 0x00000002
    }

    /// <summary>
    /// flags describes the stream format.
    /// </summary>
    [Flags]
    internal enum StreamFormat
    {
        /// <summary>
        /// CompLibModule is 0, so it cannot be detected with HasFlag, which is true for a zero flag
        /// on any value; compare the whole value instead.
        /// </summary>
        CompLibModule   = 0x00,
        CompLibManifest = 0x01,
        Win32Module     = 0x02,
        Win32Manifest   = 0x04
    }

    /// <summary>
    /// Two 32-bit halves of one 64-bit value; the full value is ((ulong)dwHighDateTime &lt;&lt; 32)
    /// | dwLowDateTime, e.g. high 1 and low 0 give 4294967296.
    /// </summary>
    internal struct _FILETIME
    {
        public uint dwLowDateTime;
        public uint dwHighDateTime;
    }

    /// <summary>
    /// A single signed 64-bit field, used where the native API expects a 64-bit integer.
    /// </summary>
    internal struct _LARGE_INTEGER
    {
        public long QuadPart;
    }

    /// <summary>
    /// The unsigned counterpart of _LARGE_INTEGER.
    /// </summary>
    internal struct _ULARGE_INTEGER
    {
        public ulong QuadPart;
    }
}
