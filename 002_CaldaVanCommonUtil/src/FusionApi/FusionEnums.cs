/*
 * These enums mirror the flag and result values of the Windows Fusion assembly cache (GAC) COM API
 * declared alongside them, so their numeric values must stay exactly as the native API defines
 * them. Enums marked Flags are bit masks that callers combine with bitwise OR; the disposition
 * enums are plain result codes returned through out parameters.
 */
using System;

namespace CaldaVan.CommonUtil.FusionApi
{
    internal enum AssemblyContentType
    {
        Invalid = -1,
        Default = 0,
        WindowsRuntime = 1,
    }

    [Flags]
    internal enum AssemblyInfo_Flag
    {
        None = 0,
        Installed = 0x1,
        PayloadResident = 0x2,
    }


    [Flags]
    internal enum ASM_CACHE_FLAGS
    {
        None = 0,
        ZAP = 0x1,
        GAC = 0x2,
        DOWNLOAD = 0x4,
        ROOT = 0x8,
        ROOT_EX = 0x80,
    }


    [Flags]
    internal enum ASM_CMP_FLAGS
    {
        None = 0,
        NAME = 0x1,
        MAJOR_VERSION = 0x2,
        MINOR_VERSION = 0x4,
        BUILD_NUMBER = 0x8,
        REVISION_NUMBER = 0x10,
        /// <summary>
        /// Combines all four version bits, so VERSION equals 0x1E.
        /// </summary>
        VERSION = (MAJOR_VERSION | MINOR_VERSION | BUILD_NUMBER | REVISION_NUMBER),
        PUBLIC_KEY_TOKEN = 0x20,
        CULTURE = 0x40,
        /// <summary>
        /// NAME, PUBLIC_KEY_TOKEN and CULTURE give 0x61, a comparison that ignores version; IL_ALL
        /// adds VERSION for 0x7F.
        /// </summary>
        IL_NO_VERSION = (NAME | PUBLIC_KEY_TOKEN | CULTURE),
        IL_ALL = (IL_NO_VERSION | VERSION),
        CUSTOM = 0x80,
        DEFAULT = 0x100,
        RETARGET = 0x200,
        ARCHITECTURE = 0x400,
        CONFIG_MASK = 0x800,
        MVID = 0x1000,
        SIGNATURE = 0x2000,
        CONTENT_TYPE = 0x4000,
    }


    [Flags]
    internal enum CREATE_ASM_NAME_OBJ_FLAGS
    {
        None = 0,
        PARSE_DISPLAY_NAME = 0x1,
        SET_DEFAULT_VALUES = 0x2,
        VERIFY_FRIEND_ASSEMBLYNAME = 0x4,
        /// <summary>
        /// 5 is PARSE_DISPLAY_NAME (0x1) combined with VERIFY_FRIEND_ASSEMBLYNAME (0x4).
        /// </summary>
        PARSE_FRIEND_DISPLAY_NAME = 5,
    }


    /// <summary>
    /// Sequential result codes rather than bits, so values are compared for equality, not masked.
    /// </summary>
    internal enum IAssemblyCacheItem_CommitDisposition
    {
        None = 0,
        Installed = 0x1,
        Refreshed = 0x2,
        AlreadyInstalled = 0x3,
    }


    internal enum IAssemblyCacheItem_CommitFlag
    {
        None = 0,
        Refresh = 0x1,
        ForceRefresh = 0x2,
    }


    [Flags]
    internal enum IAssemblyCache_InstallFlag
    {
        None = 0,
        Refresh = 0x1,
        ForceRefresh = 0x2,
    }


    internal enum IAssemblyCache_UninstallDisposition
    {
        None = 0,
        Uninstalled = 0x1,
        StillInUse = 0x2,
        AlreadyUninstalled = 0x3,
        DeletePending = 0x4,
        HasInstallReferences = 0x5,
        ReferenceNotFound = 0x6,
    }
}
