/*
 * Declares the structures, flag sets and COM interfaces through which managed code calls the
 * native assembly-cache (Fusion) API. ASSEMBLY_INFO goes to a query with its size and path buffer
 * already set by its constructor, and the native side writes into it. IAssemblyEnum hands out one
 * IAssemblyName at a time. The identity interfaces expose attributes as namespace, name and value
 * strings, read singly through GetAttribute or in batches through IEnumIDENTITY_ATTRIBUTE into
 * IDENTITY_ATTRIBUTE arrays.
 */
using System;
using System.Runtime.InteropServices;

namespace CaldaVan.CommonUtil.FusionApi
{
    /// <summary>
    /// Filled by IAssemblyCache.QueryAssemblyInfo; the path buffer is allocated by the constructor.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    internal struct ASSEMBLY_INFO
    {
        /// <summary>
        /// The native side reads this as the size of the structure. The constructor fills it in,
        /// and Sequential layout keeps the fields in declaration order, so adding or moving a field
        /// changes what is sent.
        /// </summary>
        public int cbAssemblyInfo;
        public AssemblyInfo_Flag assemblyFlags;
        public long assemblySizeInKB;
        /// <summary>
        /// The path arrives in this buffer of NUL characters allocated by the constructor, and
        /// cchBuf gives its capacity in characters.
        /// </summary>
        [MarshalAs(UnmanagedType.LPWStr)] public string currentAssemblyPath;
        public int cchBuf;

        /// <summary>
        /// For example, new ASSEMBLY_INFO(260) sets a 260-character buffer and a cchBuf of 260.
        /// </summary>
        public ASSEMBLY_INFO(int chars)
        {
            // Marshal.SizeOf gives the unmanaged, marshalled size, which is the size the native
            // side checks, not the managed size.
            cbAssemblyInfo = Marshal.SizeOf(typeof(ASSEMBLY_INFO));
            assemblyFlags = AssemblyInfo_Flag.None;
            assemblySizeInKB = 0;
            currentAssemblyPath = new string('\0', chars);
            cchBuf = chars;
        }
    }

    /// <summary>
    /// The values combine by OR. FULL adds 0x1, 0x2, 0x4, 0x20, 0x80 and 0x400 to make 0x4A7, which
    /// leaves out PUBLIC_KEY, CUSTOM, LANGUAGEID, CONFIG_MASK and MVID.
    /// </summary>
    [Flags]
    internal enum ASM_DISPLAY_FLAGS
    {
        VERSION = 0x1,
        CULTURE = 0x2,
        PUBLIC_KEY_TOKEN = 0x4,
        PUBLIC_KEY = 0x8,
        CUSTOM = 0x10,
        PROCESSORARCHITECTURE = 0x20,
        LANGUAGEID = 0x40,
        RETARGET = 0x80,
        CONFIG_MASK = 0x100,
        MVID = 0x200,
        CONTENT_TYPE = 0x400,
        FULL = VERSION | CULTURE | PUBLIC_KEY_TOKEN | RETARGET | PROCESSORARCHITECTURE | CONTENT_TYPE,
    }

    /// <summary>
    /// Only Unknown has an explicit value. The rest count up from 1 through 11, so inserting or
    /// reordering a member shifts the numbers matched against native results.
    /// </summary>
    internal enum AssemblyComparisonResult
    {
        Unknown = 0,
        EquivalentFullMatch,
        EquivalentWeakNamed,
        EquivalentFXUnified,
        EquivalentUnified,
        NonEquivalentVersion,
        NonEquivalent,
        EquivalentPartialMatch,
        EquivalentPartialWeakNamed,
        EquivalentPartialUnified,
        EquivalentPartialFXUnified,
        NonEquivalentPartialVersion,
    }

    /// <summary>
    /// PreserveSig on GetNextAssembly returns the HRESULT as an int instead of turning a failure
    /// into an exception.
    /// </summary>
    [ComImport]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [Guid("21b8916c-f28e-11d2-a473-00c04f8ef448")]
    internal interface IAssemblyEnum
    {
        /// <summary>
        /// ppName comes back null when the enumeration is finished.
        /// </summary>
        [PreserveSig]
        int GetNextAssembly(IntPtr pvReserved, out IAssemblyName ppName, uint dwFlags);
    }

    /// <summary>
    /// Only the type is used (CreateInstallReferenceEnum); no method is called.
    /// </summary>
    [ComImport]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [Guid("56b1a988-7c0c-4aa2-8639-c3eb5a90226f")]
    internal interface IInstallReferenceEnum
    {
    }

    /// <summary>
    /// Only the type is used (IAssemblyName.BindToObject); no method is called.
    /// </summary>
    [ComImport]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [Guid("7c23ff90-33af-11d3-95da-00a024a85b51")]
    internal interface IApplicationContext
    {
    }

    /// <summary>
    /// The three strings marshal as pointers to Unicode text and are filled by
    /// IEnumIDENTITY_ATTRIBUTE.Next.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    internal struct IDENTITY_ATTRIBUTE
    {
        [MarshalAs(UnmanagedType.LPWStr)] public string Namespace;
        [MarshalAs(UnmanagedType.LPWStr)] public string Name;
        [MarshalAs(UnmanagedType.LPWStr)] public string Value;
    }

    /// <summary>
    /// The method order must match the native vtable.
    /// </summary>
    [ComImport]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [Guid("9cdaae75-246e-4b00-a26d-b9aec137a3eb")]
    internal interface IEnumIDENTITY_ATTRIBUTE
    {
        /// <summary>
        /// [Out] makes the marshaller copy the native results back into the caller's rgAttributes
        /// array.
        /// </summary>
        uint Next(uint celt, [Out, MarshalAs(UnmanagedType.LPArray)] IDENTITY_ATTRIBUTE[] rgAttributes);
        IntPtr CurrentIntoBuffer(IntPtr Available, [Out, MarshalAs(UnmanagedType.LPArray)] byte[] Data);
        void Skip(uint celt);
        void Reset();
    }

    /// <summary>
    /// The method order must match the native vtable.
    /// </summary>
    [ComImport]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [Guid("587bf538-4d90-4a3c-9ef1-58a200a8a9e7")]
    internal interface IDefinitionIdentity
    {
        /// <summary>
        /// Without PreserveSig, a failing HRESULT from these methods reaches the caller as an
        /// exception. The returned native string becomes a managed string.
        /// </summary>
        [return: MarshalAs(UnmanagedType.LPWStr)]
        string GetAttribute([In, MarshalAs(UnmanagedType.LPWStr)] string Namespace, [In, MarshalAs(UnmanagedType.LPWStr)] string Name);
        void SetAttribute([In, MarshalAs(UnmanagedType.LPWStr)] string Namespace, [In, MarshalAs(UnmanagedType.LPWStr)] string Name, [In, MarshalAs(UnmanagedType.LPWStr)] string Value);
        IEnumIDENTITY_ATTRIBUTE EnumAttributes();
    }

    /// <summary>
    /// The method order must match the native vtable.
    /// </summary>
    [ComImport]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [Guid("6eaf5ace-7917-4f3c-b129-e046a9704766")]
    internal interface IReferenceIdentity
    {
        /// <summary>
        /// This interface repeats the members of IDefinitionIdentity in the same order but is a
        /// separate COM interface with its own GUID.
        /// </summary>
        [return: MarshalAs(UnmanagedType.LPWStr)]
        string GetAttribute([In, MarshalAs(UnmanagedType.LPWStr)] string Namespace, [In, MarshalAs(UnmanagedType.LPWStr)] string Name);
        void SetAttribute([In, MarshalAs(UnmanagedType.LPWStr)] string Namespace, [In, MarshalAs(UnmanagedType.LPWStr)] string Name, [In, MarshalAs(UnmanagedType.LPWStr)] string Value);
        IEnumIDENTITY_ATTRIBUTE EnumAttributes();
    }
}
