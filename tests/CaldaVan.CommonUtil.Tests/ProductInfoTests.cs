/*
 * Tests ProductInfo's registry-backed settings against a key under the current-user hive. xUnit
 * creates a new class instance for each test, so each test gets a fresh company name and Dispose
 * deletes that key tree. The tests cover default folders and values read back after writing,
 * driver entries under Setup\Drivers checked and loaded by name, and assembly loading by name and
 * by file.
 */
using System;
using System.IO;
using CaldaVan.CommonUtil;
using Microsoft.Win32;
using Xunit;

namespace CaldaVan.CommonUtil.Tests
{
    /// <summary>
    /// Each test works on its own product key under HKEY_CURRENT_USER\Software and removes it.
    /// </summary>
    public class ProductInfoTests : IDisposable
    {
        /// <summary>
        /// Guid format "N" gives 32 hex digits with no dashes, which makes the company name, and so
        /// the key path, unique per instance.
        /// </summary>
        private readonly string company = "CaldaVanTest" + Guid.NewGuid().ToString("N");

        public void Dispose()
        {
            // Passing false for throwOnMissingSubKey lets a test that never wrote a key dispose
            // without an exception.
            Registry.CurrentUser.DeleteSubKeyTree(@"Software\" + company, false);
        }

        [Fact]
        public void FoldersDefaultBelowTheDataFolderOrComeFromTheRegistry()
        {
            var product = new ProductInfo(company, "Viewer", hive: RegistryHive.CurrentUser);
            // With nothing in the registry, the data folder ends in company\Viewer, and the Logs
            // and Sites folders sit directly below it.
            Assert.EndsWith(Path.Combine(company, "Viewer"), product.DataFolder);
            Assert.Equal(Path.Combine(product.DataFolder, "Logs"), product.LogsFolder);
            Assert.Equal(Path.Combine(product.DataFolder, "Sites"), product.AllProjectsFolder);
            Assert.True(Directory.Exists(product.InstallPath));

            string install = Path.GetTempPath();
            product.WriteProductKey(key => { key.SetValue("Install Path", install); key.SetValue("Version", "4.0.0.469"); });
            // A fresh instance reads the values back, so they must have come from the registry and
            // not from the first instance's fields.
            var loaded = new ProductInfo(company, "Viewer", hive: RegistryHive.CurrentUser);
            Assert.Equal(install, loaded.InstallPath);
            Assert.Equal("4.0.0.469", loaded.Version);
        }

        [Fact]
        public void InstalledDriverIsFoundAndLoadedByName()
        {
            var product = new ProductInfo(company, "Viewer", hive: RegistryHive.CurrentUser);
            // Any assembly with a file on disk can stand as the driver; here it is the xUnit
            // assembly.
            string path = typeof(Xunit.FactAttribute).Assembly.Location;
            product.WriteProductKey(@"Setup\Drivers\AxisCamera", key =>
            {
                key.SetValue("Installed", 1, RegistryValueKind.DWord);
                key.SetValue("AssemblyPath", path);
            });
            // A driver key with Installed set to 0 counts as not installed, and LoadDriver returns
            // null for it.
            product.WriteProductKey(@"Setup\Drivers\Removed", key => key.SetValue("Installed", 0, RegistryValueKind.DWord));

            Assert.True(product.GetIsDriverInstalled("AxisCamera"));
            Assert.False(product.GetIsDriverInstalled("Removed"));
            ProductDriverInfo info = product.GetDriverInfo("AxisCamera");
            Assert.True(info.Installed);
            Assert.Equal(path, info.AssemblyPath);
            // Assert.Same requires LoadDriver to return the assembly object already loaded in this
            // process.
            Assert.Same(typeof(Xunit.FactAttribute).Assembly, product.LoadDriver("AxisCamera"));
            Assert.Null(product.LoadDriver("Removed"));
        }

        [Fact]
        public void AssembliesLoadByNameAndFileWithoutTheGlobalAssemblyCache()
        {
            var product = new ProductInfo(company, "Viewer", hive: RegistryHive.CurrentUser);
            var commonUtil = typeof(ProductInfo).Assembly;
            Assert.Same(commonUtil, product.LoadAssemblyFromName("CaldaVan.CommonUtil"));
            Assert.Same(commonUtil, product.LoadAssemblyFromFile(commonUtil.Location));
            // The cache lookup (Fusion) is missing under Mono; the search carries on and finds nothing.
            Assert.Null(product.LoadAssemblyFromName("NoSuchAssembly, Version=1.0.0.0"));
        }
    }
}
