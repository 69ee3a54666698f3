/*
 * Flags controlling how a product assembly is resolved, where the low bits set version policy and
 * bits 8 to 13 pick the places to search.
 */
using System;

namespace CaldaVan.CommonUtil
{
    [Flags]
    public enum ResolveProductAssemblyOptions
    {
        None = 0,
        AllowLaterVersionForProductAssemblies = 1 << 0,
        AllowLaterVersionForOtherAssemblies = 1 << 1,
        AllowLaterVersionForAny = (AllowLaterVersionForProductAssemblies | AllowLaterVersionForOtherAssemblies),
        LoadHighestVersionForProductAssemblies = 1 << 2,
        CheckAppDomainLoaded = 1 << 8,
        CheckInstallPath = 1 << 9,
        CheckGlobalAssemblyCache = 1 << 10,
        CheckInstalledComponents = 1 << 11,
        CheckInstalledDrivers = 1 << 12,
        CheckInstalledDatabaseProviders = 1 << 13,
        CheckAllInstalledItems = CheckInstalledComponents | CheckInstalledDrivers | CheckInstalledDatabaseProviders,
        CheckAllLocations = CheckAppDomainLoaded | CheckInstallPath | CheckGlobalAssemblyCache | CheckAllInstalledItems,
        /// <summary>
        /// Adds 0x1, 0x4 and the 0x3F00 search mask for 0x3F05, so later versions are allowed only
        /// for product assemblies.
        /// </summary>
        Default = AllowLaterVersionForProductAssemblies | LoadHighestVersionForProductAssemblies | CheckAllLocations,
    }
}
