using CaldaVan.CommonUtil.Extensions;
using Microsoft.Win32;

namespace CaldaVan.CommonUtil
{
	/// <summary>
	/// The setup values of one installed item (component, database provider or driver), copied out
	/// of its registry key.
	/// </summary>
	public class ProductComponentInfo
	{
		public ProductComponentInfo(string group, string name, RegistryKey key)
		{
			Group = group;
			Name = name;
			Installed = key.GetValue<int>("Installed", 0) != 0;
			AssemblyName = key.GetValue<string>("AssemblyName");
			AssemblyPath = key.GetValue<string>("AssemblyPath");
			Version = key.GetValue<string>("Version");
		}

		public string Group { get; private set; }
		public string Name { get; private set; }
		public bool Installed { get; private set; }
		public string AssemblyName { get; private set; }
		public string AssemblyPath { get; private set; }
		public string Version { get; private set; }
	}

	/// <summary>
	/// The setup values of one installed driver.
	/// </summary>
	public class ProductDriverInfo : ProductComponentInfo
	{
		public ProductDriverInfo(string group, string name, RegistryKey key)
			: base(group, name, key)
		{
		}
	}
}
