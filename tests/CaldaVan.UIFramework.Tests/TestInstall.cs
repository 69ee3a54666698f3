using System.IO;
using CaldaVan.CommonUtil;

namespace CaldaVan.UIFramework.Tests
{
    /// <summary>
    /// Points ProductInfo.Current at an empty install folder beside the test assembly, once per run
    /// (UIPropertyPage keeps the first ProductInfo it sees).
    /// </summary>
    internal static class TestInstall
    {
        public static readonly string Root = Create();

        private static string Create()
        {
            string root = Path.Combine(Path.GetDirectoryName(typeof(TestInstall).Assembly.Location), "install");
            if (Directory.Exists(root))
                Directory.Delete(root, true);
            Directory.CreateDirectory(root);
            ProductInfo.Current = new InstalledAt(root);
            return root;
        }

        private class InstalledAt : ProductInfo
        {
            public InstalledAt(string installPath) : base("MELVANIA", "CaldaVan", loadRegistryValues: false)
            {
                InstallPath = installPath;
            }
        }
    }
}
