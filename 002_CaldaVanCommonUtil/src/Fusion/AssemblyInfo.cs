using System.Diagnostics.CodeAnalysis;

using CaldaVan.CommonUtil.FusionApi;


namespace CaldaVan.CommonUtil.Fusion
{
    public class AssemblyInfo
    {
        protected AssemblyInfo() { }

        internal AssemblyInfo(string assemblyName, ASSEMBLY_INFO info)
        {
            AssemblyName = assemblyName;
            AssemblyPath = info.currentAssemblyPath;
            SizeInKB = info.assemblySizeInKB;
            Installed = info.assemblyFlags.HasFlag(AssemblyInfo_Flag.Installed);
            PayloadResident = info.assemblyFlags.HasFlag(AssemblyInfo_Flag.PayloadResident);
        }

        public string AssemblyName { get; protected set; }
        public string AssemblyPath { get; protected set; }
        public long SizeInKB { get; protected set; }
        public bool Installed { get; protected set; }
        public bool PayloadResident { get; protected set; }
    }
}
