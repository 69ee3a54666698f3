using CaldaVan.CommonUtil.Extensions;
using CaldaVan.CommonUtil.Fusion;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;

namespace CaldaVan.CommonUtil
{
	/// <summary>
	/// A class containing information on a given product.
	/// </summary>
	public class ProductInfo
		: ICloneable
	{
		/// <summary>
		/// Each list is read once per instance and then cached. Later registry changes are not seen
		/// by this instance.
		/// </summary>
		private ICollection<string> _installedComponents = null; // Lazily loaded
		private ICollection<string> _installedDatabaseProviders = null; // Lazily loaded
		private ICollection<string> _installedDrivers = null; // Lazily loaded

		private static AssemblyName _thisAssemblyName = null; // Statically loaded, lazily referenced
		private static byte[] _thisAssemblyPublicKeyToken = null; // Statically loaded, lazily referenced

		private static ProductInfo _current = null; // Statically loaded, lazily referenced
		private static ProductInfo _old3x = null; // Statically loaded, lazily referenced

		private bool assemblyResolverAttached = false;

		/// <summary>
		/// If set to <c>true</c>, <see cref="ProductInfo"/> objects will read
		/// Registry information from <c>HKLM\Software\{<see cref="CompanyName"/>}\{<see cref="ProductName"/>}</c>;
		/// therefore, the <see cref="Brand"/> is ignored. If set to <c>false</c>, <see cref="ProductInfo"/> objects
		/// will read Registry information from <c>HKLM\Software\<see cref="UnbrandedCompanyName"/>\<see cref="UnbrandedProductName"/></c>.
		/// </summary>
		/// <remarks>This setting does not affect <see cref="ProductInfo"/> objects that have their
		/// <see cref="RegistryBase"/> property set manually.<br />
		/// <br />
		/// This setting determines the value used for <see cref="ProductInfo"/> objects'
		/// <see cref="RegistryBase"/> property when that property is set to <c>null</c>.</remarks>
		public static bool LoadFromBrandedRegistry = true;

		/// <summary>
		/// The unbranded company name to use as base Registry key when loading information from the
		/// Registry (when not using the branded names).
		/// </summary>
		public static string UnbrandedCompanyName = "MELVANIA";

		/// <summary>
		/// The unbranded product name to use as base Registry key when loading information from the
		/// Registry (when not using the branded names).
		/// </summary>
		public static string UnbrandedProductName = "CaldaVan";

		#region Properties

		/// <summary>
		/// The company name associated with this product.
		/// </summary>
		public string CompanyName
		{
			get;
			protected set;
		}

		/// <summary>
		/// The product name.
		/// </summary>
		public string ProductName
		{
			get;
			protected set;
		}

		/// <summary>
		/// The brand name for the product.
		/// </summary>
		/// <remarks>Defaults to <see cref="ProductName"/> if not provided.</remarks>
		public string Brand
		{
			get;
			protected set;
		}

		/// <summary>
		/// The copyright notice associated with the product.
		/// </summary>
		public string Copyright
		{
			get;
			protected set;
		}

		/// <summary>
		/// The base Registry key where product information is stored, in the format
		/// <c>Software\{<see cref="CompanyName"/>}\{<see cref="ProductName"/>}</c>.
		/// </summary>
		public string RegistryBase
		{
			get;
			protected set;
		}

		/// <summary>
		/// The value of the product's Registry hive.
		/// </summary>
		/// <remarks>Defaults to <see cref="Microsoft.Win32.RegistryHive.LocalMachine"/> if not provided.</remarks>
		public RegistryHive RegistryHive { get; protected set; }

		/// <summary>
		/// The registry view to use when accessing the registry.
		/// </summary>
		/// <remarks>Defaults to <see cref="Microsoft.Win32.RegistryView.Default"/> if not provided.</remarks>
		public RegistryView RegistryView { get; protected set; }

		/// <summary>
		/// Indicates whether or not the product is a "Lite" version.
		/// </summary>
		public bool IsLiteVersion
		{
			get;
			protected set;
		}

		/// <summary>
		/// The version (e.g "4.0.0.469") of the product.
		/// </summary>
		public string Version
		{
			get;
			protected set;
		}

		/// <summary>
		/// The path to the product's main installation folder.
		/// </summary>
		public string InstallPath
		{
			get;
			protected set;
		}

		/// <summary>
		/// The common (all users) folder where the product stores its data.
		/// </summary>
		public string DataFolder
		{
			get;
			protected set;
		}

		/// <summary>
		/// The common (all users) folder where the product stores its log files.
		/// </summary>
		public string LogsFolder
		{
			get;
			protected set;
		}

		/// <summary>
		/// The default common (all users) folder where the product stores the cache of loaded projects.
		/// </summary>
		/// <remarks>The general purpose of this folder is to give users a default location where project files
		/// can be accessed or saved without having the need to increase their privileges.</remarks>
		/// <value>The default name of the all projects folder (e.g. "Sites").</value>
		public static string DefaultAllProjectsFolderName { get { return "Sites"; } }

		/// <summary>
		/// The default name of the folder, inside the data folder, where the product stores its log files.
		/// </summary>
		/// <value>The default name of the logs folder (e.g. "Logs").</value>
		public static string DefaultLogsFolderName { get { return "Logs"; } }

		/// <summary>
		/// The default common (all users) folder where the product stores the cache of loaded projects.
		/// </summary>
		/// <remarks>The general purpose of this folder is to give users a default location where project files
		/// can be accessed or saved without having the need to increase their privileges.</remarks>
		public string AllProjectsFolder
		{
			get;
			protected set;
		}

		/// <summary>
		/// The default current (current user) folder where the product stores the cache of loaded projects.
		/// </summary>
		public string CurrentProjectFolder
		{
			get;
			protected set;
		}

		/// <summary>
		/// The path to the "system" common local data folder where setup packages are cached (usually for
		/// all users; however, in non-admin installs it's for the current user).
		/// </summary>
		public string SetupPackageCache
		{
			get;
			protected set;
		}

		/// <summary>
		/// Gets the folder where the current user's installation-generated data is stored (equivalent to <c>$(LocalAppData)\{<see cref="CompanyName"/>}\{<see cref="ProductName"/>}</c>).
		/// </summary>
		/// <value>The local user data folder.</value>
		public string LocalUserDataFolder
		{
			get;
			protected set;
		}

		/// <summary>
		/// Gets the folder where the current user's installation or run-time generated data is stored that should be migrated as the user logs into different machines (equivalent to <c>$(AppData)\{<see cref="CompanyName"/>}\{<see cref="ProductName"/>}</c>).
		/// </summary>
		/// <value>The roaming user data folder.</value>
		public string RoamingUserDataFolder
		{
			get;
			protected set;
		}

		#endregion Properties

		/// <summary>
		/// This copies the shared Current instance. Current builds itself through the named
		/// constructor, not this one, so there is no recursion.
		/// </summary>
		public ProductInfo()
			: this(Current)
		{
		}

		/// <summary>
		/// The lazily loaded installed-item lists are not copied, so a copy reads them from the
		/// registry again on first use.
		/// </summary>
		public ProductInfo(ProductInfo source)
		{
			// A null source leaves every property at its default, mostly null, with no registry
			// read and no folder defaults applied.
			if (source == null) return;

			// Copy all standard properties
			CompanyName = source.CompanyName;
			ProductName = source.ProductName;
			Brand = source.Brand;
			RegistryBase = source.RegistryBase;
			RegistryHive = source.RegistryHive;
			RegistryView = source.RegistryView;
			IsLiteVersion = source.IsLiteVersion;
			InstallPath = source.InstallPath;
			Version = source.Version;
			DataFolder = source.DataFolder;
			LogsFolder = source.LogsFolder;
			SetupPackageCache = source.SetupPackageCache;
			LocalUserDataFolder = source.LocalUserDataFolder;
			RoamingUserDataFolder = source.RoamingUserDataFolder;
			AllProjectsFolder = source.AllProjectsFolder;
			CurrentProjectFolder = source.CurrentProjectFolder;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="ProductInfo"/> class.
		/// </summary>
		/// <param name="companyName">The company name.</param>
		/// <param name="productName">The product name.</param>
		/// <param name="loadRegistryValues">If set to <c>true</c>, load information from the Registry (e.g. <see cref="Version"/>,
		/// <see cref="InstallPath"/>, etc.) from the key HKLM2\SOFTWARE{<see cref="CompanyName"/>\<see cref="ProductName"/>}.
		/// If set to <c>false</c> or the key is not found, all properties will resort to their default values.</param>
		public ProductInfo(string companyName, string productName, RegistryView? view = null, RegistryHive? hive = null,
			string registryBase = null, string copyright = null, bool loadRegistryValues = true)
		{
			Init(companyName, productName, null, view, hive, registryBase, copyright, loadRegistryValues);
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="ProductInfo"/> class.
		/// </summary>
		/// <param name="companyName">The company name.</param>
		/// <param name="productName">The product name.</param>
		/// <param name="brand">The product brand name.</param>
		/// <param name="loadRegistryValues">If set to <c>true</c>, load information from the Registry (e.g. <see cref="Version"/>,
		/// <see cref="InstallPath"/>, etc.) from the key HKLM2\SOFTWARE{<see cref="CompanyName"/>\<see cref="ProductName"/>}.
		/// If set to <c>false</c> or the key is not found, all properties will resort to their default values.</param>
		public ProductInfo(string companyName, string productName, string brand, RegistryView? view = null, RegistryHive? hive = null,
			string registryBase = null, string copyright = null, bool loadRegistryValues = true)
		{
			Init(companyName, productName, brand, view, hive, registryBase, copyright, loadRegistryValues);
		}

		#region ICloneable Members

		object ICloneable.Clone()
		{
			return Clone();
		}

		public ProductInfo Clone()
		{
			return new ProductInfo(this);
		}

		#endregion ICloneable Members

		#region Initialization

		private void Init(string companyName, string productName, string brand, RegistryView? view = null,
			RegistryHive? hive = null, string registryBase = null, string copyright = null, bool loadRegistryValues = true)
		{
			// Store main props
			CompanyName = companyName;
			ProductName = productName;
			// A null brand falls back to the product name. A registry "Brand" value can still
			// override it in LoadProductInfo.
			Brand = brand ?? productName; // Assume the product name is also the brand name if not provided
			// On Windows, Path.Combine joins with backslashes, so this gives a registry path such
			// as "Software\MELVANIA\CaldaVan".
			RegistryBase = registryBase ?? (LoadFromBrandedRegistry ? Path.Combine("Software", companyName, productName) : Path.Combine("Software", UnbrandedCompanyName, UnbrandedProductName));
			RegistryHive = hive ?? Microsoft.Win32.RegistryHive.LocalMachine;
			RegistryView = view ?? Microsoft.Win32.RegistryView.Default;
			Copyright = copyright ?? "Copyright © MELVANIA, LLC. All rights reserved.";
			// This is only set to true when the registry holds a non-zero "LiteVersion" value.
			IsLiteVersion = false; // Assume the user is running the full product unless otherwise detected

			// Try to load product information from the Registry
			if (loadRegistryValues)
			{
				try
				{
					// Any registry failure, such as a missing hive or lack of access, is ignored.
					// The defaults below then fill in every folder that is still null.
					ReadProductKey(LoadProductInfo);
				}
				catch (Exception)
				{
					// Quietly ignore the exception
				}
			}

			// Make sure all required properties have reasonable default values (in case the Registry doesn't have them for some reason)
			if (InstallPath == null)
			{
				// The entry assembly is null when the process was not started from a managed
				// executable, so the AppDomain base directory is used instead.
				Assembly entryAssembly = Assembly.GetEntryAssembly();
				if (entryAssembly != null) InstallPath = Path.GetDirectoryName(entryAssembly.Location);
				else InstallPath = AppDomain.CurrentDomain.BaseDirectory;
			}

			// DataFolder must be settled before LogsFolder and AllProjectsFolder, which are built
			// inside it. For example, the logs folder becomes
			// "<CommonApplicationData>\MELVANIA\CaldaVan\Logs".
			if (DataFolder == null) DataFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), CompanyName, ProductName);
			if (LogsFolder == null) LogsFolder = Path.Combine(DataFolder, DefaultLogsFolderName);
			if (LocalUserDataFolder == null) LocalUserDataFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), CompanyName, ProductName);
			if (RoamingUserDataFolder == null) RoamingUserDataFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), CompanyName, ProductName);
			if (AllProjectsFolder == null) AllProjectsFolder = Path.Combine(DataFolder, DefaultAllProjectsFolderName);
		}

		#endregion Initialization

		#region Overrides of Object

		public override string ToString()
		{
			StringBuilder sb = new StringBuilder();
			sb.Append("{ProductInfo:");
			sb.Append(" ").Append(CompanyName);
			sb.Append(" ").Append(ProductName);
			sb.Append(" (Version=").Append(Version).Append(")");
			sb.Append("}");
			return sb.ToString();
		}

		#endregion Overrides of Object

		#region Installation information

		public ICollection<string> InstalledComponents
		{
			get
			{
				// Lazy-load information from the registry
				if (_installedComponents == null) _installedComponents = GetSetupInstalledGroupItems("Components");
				return _installedComponents;
			}
		}

		public ICollection<string> InstalledDatabaseProviders
		{
			get
			{
				// Lazy-load information from the registry
				if (_installedDatabaseProviders == null) _installedDatabaseProviders = GetSetupInstalledGroupItems("Database Providers");
				return _installedDatabaseProviders;
			}
		}

		public ICollection<string> InstalledDrivers
		{
			get
			{
				// Lazy-load information from the registry
				if (_installedDrivers == null) _installedDrivers = GetSetupInstalledGroupItems("Drivers");
				return _installedDrivers;
			}
		}

		#endregion Installation information

		#region Assembly resolving

		/// <summary>
		/// Gets an enumeration of all known product-specific assemblies, optionally including the AppDomain's current assemblies, all
		/// that can be loaded from the product's installation directory and all installed drivers and database providers.
		/// </summary>
		/// <param name="currentAppDomain">Include currently loaded assemblies.</param>
		/// <param name="loadFromInstallPath">Include all dynamic link (.dll) assemblies that can be loaded from the product's installation directory.</param>
		/// <param name="loadInstalled">Include drivers and database providers that are known to be installed .</param>
		/// <returns>An enumeration of assemblies that are part of the application.</returns>
		public IEnumerable<Assembly> GetAssemblies(bool currentAppDomain = true, bool loadFromInstallPath = true, bool loadInstalled = true, bool throwLoadExceptions = false)
		{
			var loadedAssemblies = new Queue<Assembly>();
			// Results are de-duplicated by simple name, ignoring case. The first assembly seen
			// with a name wins, so assemblies already loaded take precedence over files in the
			// install folder and over installed items.
			var returnedAssemblies = new HashSet<string>(StringComparer.InvariantCultureIgnoreCase);
			AssemblyLoadEventHandler onAssemblyLoad = (object sender, AssemblyLoadEventArgs args) =>
			{
				lock (loadedAssemblies) loadedAssemblies.Enqueue(args.LoadedAssembly);
			};
			// The snapshot is taken before the load handler is attached. Anything already loaded
			// is therefore yielded from the snapshot, and anything loaded while this iterator runs
			// is caught by the handler. That includes dependencies pulled in by the loads below.
			var assembliesSnapshot = AppDomain.CurrentDomain.GetAssemblies();
			// The handler stays attached across every yield until the final loop starts. If a
			// caller stops enumerating early, it is not detached.
			AppDomain.CurrentDomain.AssemblyLoad += onAssemblyLoad;

			if (currentAppDomain)
			{
				foreach (Assembly assembly in assembliesSnapshot)
				{
					string name = assembly.GetName().Name;
					if (returnedAssemblies.Contains(name)) continue;
					returnedAssemblies.Add(name);
					yield return assembly;
				}
			}

			// This wraps each load attempt. A failed load is swallowed unless throwLoadExceptions
			// is set, and an assembly whose simple name was already returned yields null so the
			// caller skips it.
			Func<string, Func<string, Assembly>, Assembly> itemLoader = (string itemName, Func<string, Assembly> loadMethod) =>
			{
				Assembly assembly;
				try
				{
					assembly = loadMethod(itemName);
				}
				catch (Exception)
				{
					assembly = null;
					if (throwLoadExceptions)
					{
						// The handler is detached here because rethrowing ends the iterator before
						// the detach at the end is reached.
						AppDomain.CurrentDomain.AssemblyLoad -= onAssemblyLoad;
						throw;
					}
				}
				if (assembly != null)
				{
					string name = assembly.GetName().Name;
					if (!returnedAssemblies.Contains(name))
					{
						returnedAssemblies.Add(name);
						return assembly;
					}
				}
				return null;
			};

			DirectoryInfo dir = null;
			if (loadFromInstallPath && (dir = new DirectoryInfo(InstallPath)).Exists)
			{
				foreach (FileInfo file in dir.GetFiles())
				{
					if (Regex.IsMatch(file.Name, @".+\.dll", RegexOptions.IgnoreCase | RegexOptions.CultureInvariant))
					{
						Assembly assembly = itemLoader(file.FullName, fileName => LoadAssemblyFromFile(fileName));
						if (assembly != null)
						{
							yield return assembly;
						}
					}
				}
			}

			if (loadInstalled)
			{
				foreach (string installedDriver in InstalledDrivers)
				{
					Assembly assembly = itemLoader(installedDriver, driverName => LoadDriver(driverName));
					if (assembly != null)
					{
						yield return assembly;
					}
				}

				foreach (string installedDatabaseProvider in InstalledDatabaseProviders)
				{
					Assembly assembly = itemLoader(installedDatabaseProvider, LoadDatabaseProvider);
					if (assembly != null)
					{
						yield return assembly;
					}
				}
			}

			// After detaching, assemblies loaded as a side effect of the loads above are yielded,
			// skipping names already returned.
			AppDomain.CurrentDomain.AssemblyLoad -= onAssemblyLoad;
			while (loadedAssemblies.Count > 0)
			{
				Assembly assembly = loadedAssemblies.Dequeue();
				string name;
				if (assembly == null || returnedAssemblies.Contains(name = assembly.GetName().Name)) continue;
				returnedAssemblies.Add(name);
				yield return assembly;
			}
		}

		/// <summary>
		/// Gets the first loaded assemly with a given simple name from the current <see cref="AppDomain"/>.
		/// </summary>
		/// <param name="simpleName">The simple name to search for.</param>
		/// <param name="comparisonType">The string comparison algorithm to use when comparing simple names.</param>
		/// <returns>The first assembly from the current application domain that matches the given simple name.</returns>
		public Assembly GetLoadedAssemblyFromSimpleName(string simpleName, StringComparison comparisonType = StringComparison.InvariantCultureIgnoreCase)
		{
			foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
			{
				string currentName = assembly.GetName().Name;
				if (currentName.Equals(simpleName, comparisonType)) return assembly;
			}
			return null;
		}

		private ICollection<string> GetSetupInstalledGroupItems(string groupName)
		{
			// Names compare ignoring case, as the Windows registry does (Mono's registry returns
			// key names lower-cased).
			HashSet<string> resultItems = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
			ReadProductKey(Path.Combine("Setup", groupName), delegate(RegistryKey groupKey)
			{
				if (groupKey != null)
				// Collect all driver items
				foreach (string itemName in groupKey.GetSubKeyNames())
				{
					using (RegistryKey itemKey = groupKey.OpenSubKey(itemName))
					{
						// A name of the form "Item.SubItem" is recorded for each installed
						// sub-key. For example, "Plugins" with sub-key "Foo" gives "Plugins.Foo",
						// which ReadDriverSetupKey maps back to "Setup\Drivers\Plugins\Foo".
						if (itemKey != null && (int)itemKey.GetValue("Installed", 0) != 0) resultItems.Add(itemName);
						// Look for "subitems" (e.g. "Drivers.Plugins.MG110PerfBoard"
						foreach (string subItemName in itemKey.GetSubKeyNames())
						{
							using (RegistryKey subItemKey = itemKey.OpenSubKey(subItemName))
							{
								if (subItemKey != null && (int)subItemKey.GetValue("Installed", 0) != 0) resultItems.Add(itemName + "." + subItemName);
							}
						}
					}
				}
			});
			return resultItems;
		}

		/// <summary>
		/// Gets the install path and version data for all installed components namespaces by the given component
		/// name.
		/// </summary>
		/// <param name="componentName"></param>
		/// <returns></returns>
		/// <exception cref="ArgumentNullException"></exception>
		/// <exception cref="IOException"></exception>
		public ProductComponentInfo GetComponentInfo(string componentName)
		{
			return ReadComponentSetupKey(componentName, key => key != null ? new ProductComponentInfo("Components", componentName, key) : null);
		}

		/// <summary>
		/// Gets the install path and version data for all installed database providers namespaces by the given database
		/// provider name.
		/// </summary>
		/// <param name="providerName"></param>
		/// <returns></returns>
		/// <exception cref="ArgumentNullException"></exception>
		/// <exception cref="IOException"></exception>
		public ProductComponentInfo GetDatabaseProviderInfo(string providerName)
		{
			return ReadDatabaseProviderSetupKey(providerName, key => key != null ? new ProductComponentInfo("Database Providers", providerName, key) : null);
		}

		/// <summary>
		/// Gets the install path and version data for all installed drivers namespaces by the given driver name.
		/// </summary>
		/// <param name="driverName"></param>
		/// <returns></returns>
		/// <exception cref="ArgumentNullException"></exception>
		/// <exception cref="IOException"></exception>
		public ProductDriverInfo GetDriverInfo(string driverName)
		{
			return ReadDriverSetupKey(driverName, (RegistryKey key) => key != null ? new ProductDriverInfo("Drivers", driverName, key) : null);
		}

		/// <summary>
		/// Determines whether or not a given component is installed on this system.
		/// </summary>
		/// <param name="componentName"></param>
		/// <returns>True if a component driver is installed, false otherwise.</returns>
		public bool GetIsComponentInstalled(string componentName)
		{
			return InstalledComponents.Contains(componentName);
		}

		/// <summary>
		/// Determines whether or not a given database provider is installed on this system.
		/// </summary>
		/// <param name="providerName"></param>
		/// <returns>True if a database provider is installed, false otherwise.</returns>
		public bool GetIsDatabaseProviderInstalled(string providerName)
		{
			return InstalledDatabaseProviders.Contains(providerName);
		}

		/// <summary>
		/// Determines whether or not a given driver is installed on this system.
		/// </summary>
		/// <param name="driverName"></param>
		/// <returns>True if a given driver is installed, false otherwise.</returns>
		public bool GetIsDriverInstalled(string driverName)
		{
			return InstalledDrivers.Contains(driverName);
		}

		/// <summary>
		/// Gets the full path of a subkey below the product's base Registry key.
		/// </summary>
		/// <param name="subkey">The relative subkey path.</param>
		/// <returns>The subkey path combined with <see cref="RegistryBase"/>.</returns>
		public string GetSubkeyPath(string subkey)
		{
			return Path.Combine(RegistryBase, subkey);
		}

		/// <summary>
		/// Determines whether or not an <see cref="AssemblyName"/> represents a product assembly.
		/// </summary>
		/// <param name="assemblyName"></param>
		/// <returns><c>true</c> if the given assembly name is a product assembly, <c>false</c> otherwise.</returns>
		public static bool IsProductAssembly(AssemblyName assemblyName)
		{
			if (assemblyName == null) throw new ArgumentNullException("assemblyName");
			// The token of this library is read once and cached for all later checks.
			if (_thisAssemblyPublicKeyToken == null)
			{
				if (_thisAssemblyName == null) _thisAssemblyName = Assembly.GetExecutingAssembly().GetName();
				_thisAssemblyPublicKeyToken = _thisAssemblyName.GetPublicKeyToken();
			}
			byte[] testPublicKeyToken = assemblyName.GetPublicKeyToken();
			// An assembly name with no public key token is never a product assembly.
			return testPublicKeyToken != null && testPublicKeyToken.SequenceEqual(_thisAssemblyPublicKeyToken);
		}

		public Assembly LoadAssemblyFromFile(string assemblyFile, bool reloadExisting = false)
		{
			if (assemblyFile == null) throw new ArgumentNullException("assemblyFile");
			if (string.IsNullOrEmpty(assemblyFile)) throw new ArgumentOutOfRangeException("assemblyFile", "File name cannot be empty.");

			// This reads the assembly's metadata without loading it, so the name can be checked
			// against loaded assemblies first.
			AssemblyName assemblyName = AssemblyName.GetAssemblyName(assemblyFile);
			if (assemblyName != null)
			{
				// Try to grab it from the current AppDomain if we have an open project
				Assembly assembly = null;
				// An assembly already loaded under the same simple name is returned whatever its
				// version, unless reloadExisting is set.
				if (!reloadExisting && (assembly = GetLoadedAssemblyFromSimpleName(assemblyName.Name)) != null) return assembly;

				// Reload it from disk
				return Assembly.LoadFrom(assemblyFile);
			}
			return null;
		}

		public Assembly LoadAssemblyFromName(string assemblyName, ResolveProductAssemblyOptions options = ResolveProductAssemblyOptions.Default)
		{
			if (assemblyName == null) throw new ArgumentNullException("assemblyName");
			return ResolveProductAssembly(new AssemblyName(assemblyName), options);
		}

		public Assembly LoadAssemblyFromName(AssemblyName assemblyName, ResolveProductAssemblyOptions options = ResolveProductAssemblyOptions.Default)
		{
			if (assemblyName == null) throw new ArgumentNullException("assemblyName");
			return ResolveProductAssembly(assemblyName, options);
		}

		public bool AssemblyNameMatches(AssemblyName test, AssemblyName target, bool allowLaterVersion = true)
		{
			// The name must first match by reference rules. After that, the processor architecture
			// and version are checked separately.
			if (!AssemblyName.ReferenceMatchesDefinition(target, test)) return false;
			// A target with no architecture accepts MSIL, plus the native architecture of the
			// current system. For example, on an Amd64 system an Amd64 or MSIL candidate passes
			// and an X86 one fails.
			if (target.ProcessorArchitecture == ProcessorArchitecture.None)
			{
				switch (SystemInfo.Current.ProcessorArchitecture)
				{
					case ProcessorArchitecture.Amd64:
						if (test.ProcessorArchitecture != ProcessorArchitecture.Amd64 &&
							test.ProcessorArchitecture != ProcessorArchitecture.MSIL)
							return false;
						break;
					case ProcessorArchitecture.X86:
						if (test.ProcessorArchitecture != ProcessorArchitecture.X86 &&
							test.ProcessorArchitecture != ProcessorArchitecture.MSIL)
							return false;
						break;
					case ProcessorArchitecture.MSIL:
						if (test.ProcessorArchitecture != ProcessorArchitecture.MSIL)
							return false;
						break;
					default:
						return false; // Shouldn't ever be here (IA-64 isn't supported by Windows .NET)
				}
			}
			else
			{
				if (test.ProcessorArchitecture != target.ProcessorArchitecture) return false;
			}
			Version targetVersion = target.Version;
			if (targetVersion != null && (test.Version < targetVersion || (!allowLaterVersion && test.Version != targetVersion))) return false;
			return true;
		}

		private Assembly LoadAssemblyFromItemKey(RegistryKey itemKey)
		{
			if (itemKey == null) throw new ArgumentNullException("itemKey");
			Assembly assembly = null;
			string itemAssemblyPath = (string)itemKey.GetValue("AssemblyPath");
			// The explicit "AssemblyPath" is tried first. "AssemblyName" is only used when no path
			// is given, the file is absent, or the file load returns null.
			if (!string.IsNullOrEmpty(itemAssemblyPath) && File.Exists(itemAssemblyPath)) assembly = LoadAssemblyFromFile(itemAssemblyPath);
			if (assembly == null)
			{
				string itemAssemblyName = (string)itemKey.GetValue("AssemblyName");
				if (!string.IsNullOrEmpty(itemAssemblyName))
				{
					// Items read from the registry by name may resolve to a later product version,
					// taking the highest found among loaded assemblies, the install folder and the
					// global assembly cache.
					ResolveProductAssemblyOptions options = ResolveProductAssemblyOptions.AllowLaterVersionForProductAssemblies | ResolveProductAssemblyOptions.LoadHighestVersionForProductAssemblies | ResolveProductAssemblyOptions.CheckAppDomainLoaded | ResolveProductAssemblyOptions.CheckInstallPath | ResolveProductAssemblyOptions.CheckGlobalAssemblyCache;
					assembly = LoadAssemblyFromName(new AssemblyName(itemAssemblyName), options);
				}
			}
			return assembly;
		}

		public Assembly LoadDatabaseProvider(string databaseProviderName)
		{
			Assembly assembly = null;
			if (InstalledDatabaseProviders.Contains(databaseProviderName))
			{
				assembly = ReadDatabaseProviderSetupKey(databaseProviderName, LoadAssemblyFromItemKey);
				if (assembly != null) return assembly;
			}

			// Attempt to load from the current directory (for FileIO/Sim when running directly from output folder)
			string itemPath;
			string itemFileName = "ISDatabase." + databaseProviderName + ".dll";
			// After the registry, the AppDomain base directory is checked first and then the
			// install folder, using the file name "ISDatabase.<name>.dll".
			if (File.Exists(itemPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, itemFileName))) return Assembly.LoadFile(itemPath);
			if (File.Exists(itemPath = Path.Combine(InstallPath, itemFileName))) return Assembly.LoadFile(itemPath);
			return null;
		}

		public Assembly LoadCommMethod(string commMethodName, bool loadInstalled = true)
		{
			Assembly assembly = null;
			if (loadInstalled && InstalledDrivers.Contains(commMethodName))
			{
				assembly = ReadDriverSetupKey(commMethodName, LoadAssemblyFromItemKey);
				if (assembly != null) return assembly;
			}

			// Attempt to load from the current directory (for FileIO/Sim when running directly from output folder)
			string itemPath, itemFileName = "CaldaVan.ISC" + commMethodName + ".dll";
			if (File.Exists(itemPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, itemFileName))) return Assembly.LoadFile(itemPath);
			if (File.Exists(itemPath = Path.Combine(InstallPath, itemFileName))) return Assembly.LoadFile(itemPath);
			itemFileName = "ISC" + commMethodName + ".dll";
			if (File.Exists(itemPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, itemFileName))) return Assembly.LoadFile(itemPath);
			if (File.Exists(itemPath = Path.Combine(InstallPath, itemFileName))) return Assembly.LoadFile(itemPath);
			return null;
		}

		public Assembly LoadDriver(string driverName, bool loadInstalled = true)
		{
			Assembly assembly = null;
			if (loadInstalled && InstalledDrivers.Contains(driverName))
			{
				assembly = ReadDriverSetupKey(driverName, LoadAssemblyFromItemKey);
				if (assembly != null) return assembly;
			}

			// Attempt to load from the current directory (for Viewer.exe when running directly from output folder)
			string itemPath;
			// The fallback file name is "ISD<name>.dll", checked in the base directory first and
			// then the install folder.
			string itemFileName = "ISD" + driverName + ".dll";
			if (File.Exists(itemPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, itemFileName))) return Assembly.LoadFile(itemPath);
			if (File.Exists(itemPath = Path.Combine(InstallPath, itemFileName))) return Assembly.LoadFile(itemPath);
			return null;
		}

		/// <summary>
		/// Attempts to resolves a product or application assembly by requested name and options.
		/// </summary>
		/// <param name="args">The assembly name and context that the assembly is to resolved in.</param>
		/// <returns>An assembly.</returns>
		protected Assembly AppDomain_OnAssemblyResolve(object sender, ResolveEventArgs args)
		{
			// Every resolve request raised by the AppDomain goes through the default option set.
			return ResolveProductAssembly(new AssemblyName(args.Name), ResolveProductAssemblyOptions.Default);
		}

		public Assembly ResolveProductAssembly(AssemblyName assemblyName, ResolveProductAssemblyOptions options = ResolveProductAssemblyOptions.Default)
		{
			if (assemblyName == null) throw new ArgumentNullException("assemblyName");
			bool isProductAssembly = IsProductAssembly(assemblyName);
			bool allowLaterVersion;
			// Product assemblies are identified by sharing this library's public key token. They
			// and all other assemblies take their later-version permission from different option
			// flags.
			if (isProductAssembly) allowLaterVersion = options.HasFlag(ResolveProductAssemblyOptions.AllowLaterVersionForProductAssemblies);
			else allowLaterVersion = options.HasFlag(ResolveProductAssemblyOptions.AllowLaterVersionForOtherAssemblies);
			// Choosing the highest version only applies to product assemblies.
			bool loadHighestVersion = isProductAssembly && options.HasFlag(ResolveProductAssemblyOptions.LoadHighestVersionForProductAssemblies);
			List<Tuple<AssemblyName, Func<Assembly>>> candidatesWithLoadMethods = new List<Tuple<AssemblyName, Func<Assembly>>>();
			Action<AssemblyName, Func<Assembly>> addCandidateAssembly = (AssemblyName name, Func<Assembly> loadMethod) => candidatesWithLoadMethods.Add(new Tuple<AssemblyName, Func<Assembly>>(name, loadMethod));

			try
			{
				// Try to load from the considered to be loaded assemblies (if asked to do so)
				if (options.HasFlag(ResolveProductAssemblyOptions.CheckAppDomainLoaded))
				{
					// Already-loaded matches end the search at once with the highest loaded
					// version. The other sources are then never considered, even if they hold a
					// higher version.
					var loadedAssemblies = AppDomain.CurrentDomain.GetAssemblies().Where(asm => AssemblyNameMatches(asm.GetName(), assemblyName, allowLaterVersion)).OrderByDescending(asm => asm.GetName().Version).ToList();
					int count = loadedAssemblies.Count;
					if (count > 0) return loadedAssemblies[0]; // Just grab the first one (if multiple, loaded one with highest version)
				}

				// These three locals are shared by the registry callback below and are reset
				// before each registry source is read.
				string assemblyPath; // Decided by receiving call to sets below
				string assemblyNameString;
				string versionString;

				// Try to load from the install path directory (if asked to do so)
				if (options.HasFlag(ResolveProductAssemblyOptions.CheckInstallPath) && !string.IsNullOrEmpty(InstallPath))
				{
					assemblyPath = Path.Combine(InstallPath, assemblyName.Name + ".dll");
					if (File.Exists(assemblyPath))
					{
						AssemblyName installPathAssemblyName = AssemblyName.GetAssemblyName(assemblyPath);
						if (AssemblyNameMatches(installPathAssemblyName, assemblyName, allowLaterVersion))
						{
							// This copies the path into its own local so the deferred load keeps
							// this value. The shared assemblyPath is overwritten by the registry
							// pass.
							string installAssemblyPath = assemblyPath;
							addCandidateAssembly(installPathAssemblyName, () => Assembly.LoadFrom(installAssemblyPath));
						}
					}
				}

				// Try to load from the Registry (if asked to do so)
				Action<RegistryKey> loadItemInfoFromRegistry = ((RegistryKey key) =>
				{
					// The values are only taken from an item marked installed. Otherwise they stay
					// null and the item is skipped.
					if (key != null && key.GetValue<int>("Installed", 0) != 0)
					{
						assemblyNameString = key.GetValue<string>("AssemblyName");
						assemblyPath = key.GetValue<string>("AssemblyPath");
						versionString = key.GetValue<string>("Version");
					}
				});
				var loadRegistryOptions = new List<Action>();
				if (options.HasFlag(ResolveProductAssemblyOptions.CheckInstalledComponents)) loadRegistryOptions.Add(() => ReadComponentSetupKey(assemblyName.Name, loadItemInfoFromRegistry));
				if (options.HasFlag(ResolveProductAssemblyOptions.CheckInstalledDrivers)) loadRegistryOptions.Add(() => ReadDriverSetupKey(assemblyName.Name, loadItemInfoFromRegistry));
				if (options.HasFlag(ResolveProductAssemblyOptions.CheckInstalledDatabaseProviders)) loadRegistryOptions.Add(() => ReadDatabaseProviderSetupKey(assemblyName.Name, loadItemInfoFromRegistry));
				foreach (Action loadRegistryOption in loadRegistryOptions)
				{
					// The values are cleared so a source whose key is absent or not installed does
					// not reuse values left by the previous source.
					assemblyPath = null;
					assemblyNameString = null;
					versionString = null;
					loadRegistryOption();
					try
					{
						// An existing file path is preferred over the assembly name. The name is
						// only looked up in the global assembly cache when no usable path is
						// given.
						if (!string.IsNullOrWhiteSpace(assemblyPath) && File.Exists(assemblyPath))
						{
							// This is a per-iteration copy so each deferred load captures its own
							// path.
							string itemPath = assemblyPath;
							AssemblyName itemAssemblyName = AssemblyName.GetAssemblyName(assemblyPath);
							if (AssemblyNameMatches(itemAssemblyName, assemblyName, allowLaterVersion)) addCandidateAssembly(itemAssemblyName, () => Assembly.LoadFrom(itemPath));
						}
						else if (!string.IsNullOrWhiteSpace(assemblyNameString))
						{
							string itemAssemblyPath = FusionWrapper.GetAssemblyPath(assemblyNameString, ProcessorArchitecture.None);
							AssemblyName itemAssemblyName = AssemblyName.GetAssemblyName(itemAssemblyPath);
							if (AssemblyNameMatches(itemAssemblyName, assemblyName, allowLaterVersion)) addCandidateAssembly(itemAssemblyName, () => Assembly.Load(itemAssemblyName));
						}
					}
					catch (Exception ex)
					{
						// A failure in one registry source is logged and skipped so the remaining
						// sources are still tried.
						Debug.WriteLine("Exception while resolving installed item assembly \"{0}\": {1}", assemblyName, ex);
					}
				}

				// Try to load from the global assembly cache (if asked to do so)
				if (options.HasFlag(ResolveProductAssemblyOptions.CheckGlobalAssemblyCache))
				{
					// Fusion (the global assembly cache) is Windows-only; where it is missing the
					// lookup is logged and skipped like a failing registry source.
					try
					{
						AssemblyName globalCacheAssemblyName = (AssemblyName)assemblyName.Clone();
						// Clearing the version lets the global assembly cache enumerate every version
						// of the name. AssemblyNameMatches then applies the version rules.
						if (allowLaterVersion) globalCacheAssemblyName.Version = null;
						foreach (AssemblyName itemAssemblyName in FusionWrapper.EnumCachedAssemblyNames(globalCacheAssemblyName.FullName, true, true, false, false, true, false))
						{
							if (AssemblyNameMatches(itemAssemblyName, assemblyName, allowLaterVersion))
							{
								addCandidateAssembly(itemAssemblyName, () => Assembly.Load(itemAssemblyName));
							}
						}
					}
					catch (Exception ex)
					{
						Debug.WriteLine("Exception while searching the global assembly cache for \"{0}\": {1}", assemblyName, ex);
					}
				}

				// Chose the load candidate with the highest version and try to load it (in case the attempted load methods above fail)
				if (candidatesWithLoadMethods.Count > 0)
				{
					// Candidates are tried from the highest version down. When one fails to load
					// or returns null, the next is tried.
					foreach (var candidateWithLoadMethod in candidatesWithLoadMethods.OrderByDescending(item => item.Item1.Version))
					{
						var candidate = candidateWithLoadMethod.Item1;
						var loadMethod = candidateWithLoadMethod.Item2;
						try
						{
							var assembly = loadMethod();
							if (assembly != null) return assembly;
						}
						catch (Exception ex)
						{
							Debug.WriteLine("Error loading candidate assembly \"{0}\": {1}", candidate, ex);
						}
					}
				}
			}
			catch (Exception ex)
			{
				Debug.WriteLine("Exception while resolving assembly \"{0}\": {1}", assemblyName, ex);
				// Errors outside the per-source handlers are logged and then passed on to the
				// caller.
				throw;
			}

			// Null is returned when no source produced a match. For an AssemblyResolve handler
			// this lets the runtime report its usual load failure.
			return null;
		}

		#endregion Assembly resolving

		#region Registry

		public void ReadComponentSetupKey(string componentName, Action<RegistryKey> action)
		{
			ReadProductKey(Path.Combine("Setup\\Components", componentName), action);
		}

		public TResult ReadComponentSetupKey<TResult>(string componentName, Func<RegistryKey, TResult> func)
		{
			return ReadProductKey(Path.Combine("Setup\\Components", componentName), func);
		}

		public void ReadDatabaseProviderSetupKey(string providerName, Action<RegistryKey> action)
		{
			ReadProductKey(Path.Combine("Setup\\Database Providers", providerName), action);
		}

		public TResult ReadDatabaseProviderSetupKey<TResult>(string providerName, Func<RegistryKey, TResult> func)
		{
			return ReadProductKey(Path.Combine("Setup\\Database Providers", providerName), func);
		}

		public void ReadDriverSetupKey(string driverName, Action<RegistryKey> action)
		{
			// Dots in a driver name become nested registry keys. For example, "Plugins.Foo" is
			// read from "Setup\Drivers\Plugins\Foo".
			string driverSubkeyPath = driverName.Replace('.', '\\');
			ReadProductKey(Path.Combine("Setup\\Drivers", driverSubkeyPath), action);
		}

		public TResult ReadDriverSetupKey<TResult>(string driverName, Func<RegistryKey, TResult> func)
		{
			string driverSubkeyPath = driverName.Replace('.', '\\');
			return ReadProductKey(Path.Combine("Setup\\Drivers", driverSubkeyPath), func);
		}

		public void ReadProductKey(Action<RegistryKey> action)
		{
			var productKeySubpath = RegistryBase;
			using (var baseKey = RegistryKey.OpenBaseKey(RegistryHive, RegistryView))
			{
				// OpenSubKey returns null for a missing key, and the action is still called with
				// that null. Callers must handle a null key.
				using (var key = baseKey.OpenSubKey(productKeySubpath))
				{
					action(key);
				}
			}
		}

		public void ReadProductKey(RegistryHive hive, Action<RegistryKey> action)
		{
			var productKeySubpath = RegistryBase;
			using (var baseKey = RegistryKey.OpenBaseKey(hive, RegistryView))
			{
				using (var key = baseKey.OpenSubKey(productKeySubpath))
				{
					action(key);
				}
			}
		}

		public void ReadProductKey(string subkey, Action<RegistryKey> action)
		{
			var productKeySubpath = Path.Combine(RegistryBase, subkey);
			using (var baseKey = RegistryKey.OpenBaseKey(RegistryHive, RegistryView))
			{
				using (var key = baseKey.OpenSubKey(productKeySubpath))
				{
					action(key);
				}
			}
		}

		public void ReadProductKey(RegistryHive hive, string subkey, Action<RegistryKey> action)
		{
			var productKeySubpath = Path.Combine(RegistryBase, subkey);
			using (var baseKey = RegistryKey.OpenBaseKey(hive, RegistryView))
			{
				using (var key = baseKey.OpenSubKey(productKeySubpath))
				{
					action(key);
				}
			}
		}

		public TResult ReadProductKey<TResult>(Func<RegistryKey, TResult> func)
		{
			var productKeySubpath = RegistryBase;
			using (var baseKey = RegistryKey.OpenBaseKey(RegistryHive, RegistryView))
			{
				using (var key = baseKey.OpenSubKey(productKeySubpath))
				{
					return func(key);
				}
			}
		}

		public TResult ReadProductKey<TResult>(string subkey, Func<RegistryKey, TResult> func)
		{
			var productKeySubpath = Path.Combine(RegistryBase, subkey);
			using (var baseKey = RegistryKey.OpenBaseKey(RegistryHive, RegistryView))
			{
				using (var key = baseKey.OpenSubKey(productKeySubpath))
				{
					return func(key);
				}
			}
		}

		public void WriteProductKey(Action<RegistryKey> action)
		{
			var productKeySubpath = RegistryBase;
			using (var baseKey = RegistryKey.OpenBaseKey(RegistryHive, RegistryView))
			{
				// CreateSubKey creates any missing keys along the path and opens the key for
				// writing.
				using (var key = baseKey.CreateSubKey(productKeySubpath))
				{
					action(key);
				}
			}
		}

		public void WriteProductKey(RegistryHive hive, Action<RegistryKey> action)
		{
			var productKeySubpath = RegistryBase;
			using (var baseKey = RegistryKey.OpenBaseKey(hive, RegistryView))
			{
				using (var key = baseKey.CreateSubKey(productKeySubpath))
				{
					action(key);
				}
			}
		}

		public void WriteProductKey(string subkey, Action<RegistryKey> action)
		{
			var productKeySubpath = Path.Combine(RegistryBase, subkey);
			using (var baseKey = RegistryKey.OpenBaseKey(RegistryHive, RegistryView))
			{
				using (var key = baseKey.CreateSubKey(productKeySubpath))
				{
					action(key);
				}
			}
		}

		public void WriteProductKey(RegistryHive hive, string subkey, Action<RegistryKey> action)
		{
			var productKeySubpath = Path.Combine(RegistryBase, subkey);
			using (var baseKey = RegistryKey.OpenBaseKey(hive, RegistryView))
			{
				using (var key = baseKey.CreateSubKey(productKeySubpath))
				{
					action(key);
				}
			}
		}

		#endregion Registry

		public void EnableProductAssemblyResolving()
		{
			// The flag stops the handler from being attached twice. Removing it works because a
			// new delegate for the same method and instance compares equal to the one added.
			if (!assemblyResolverAttached)
			{
				AppDomain.CurrentDomain.AssemblyResolve += new ResolveEventHandler(AppDomain_OnAssemblyResolve);
				assemblyResolverAttached = true;
			}
		}

		public void DisableProductAssemblyResolving()
		{
			if (assemblyResolverAttached)
			{
				AppDomain.CurrentDomain.AssemblyResolve -= new ResolveEventHandler(AppDomain_OnAssemblyResolve);
				assemblyResolverAttached = false;
			}
		}

		protected void LoadProductInfo(RegistryKey key)
		{
			if (key != null)
			{
				CompanyName = (string)key.GetValue("Company Name", CompanyName);
				ProductName = (string)key.GetValue("Product Name", ProductName);
				Brand = (string)key.GetValue("Brand", Brand);
				// RegistryBase is rebuilt from the company and product names just read from the
				// key. Any registryBase passed to the constructor is replaced once the key is
				// found, and every later Setup lookup uses the rebuilt path.
				RegistryBase = LoadFromBrandedRegistry ? Path.Combine("Software", CompanyName, ProductName) : Path.Combine("Software", UnbrandedCompanyName, UnbrandedProductName);
				InstallPath = (string)key.GetValue("Install Path", InstallPath);
				DataFolder = (string)key.GetValue("Data Folder", DataFolder);
				AllProjectsFolder = (string)key.GetValue("Projects Folder", AllProjectsFolder);
				LogsFolder = (string)key.GetValue("Logs Folder", LogsFolder);
				// A missing "LiteVersion" value reads as 0, so the product counts as the full
				// version.
				IsLiteVersion = ((int)key.GetValue("LiteVersion", 0)) != 0;
				Version = (string)key.GetValue("Version", Version);
				// "Package Cache" is only read from the "Setup" subkey. If that subkey is absent,
				// SetupPackageCache stays null, because Init gives it no default.
				using (RegistryKey setupKey = key.OpenSubKey("Setup"))
				{
					if (setupKey != null)
					{
						SetupPackageCache = (string)setupKey.GetValue("Package Cache", SetupPackageCache);
					}
				}
			}
		}

		#region Properties and defaults

		/// <summary>
		/// Gets or sets the current product (usually for supported for legacy reasons).
		/// </summary>
		/// <value>The <see cref="ProductInfo"/> representing the currently running product.</value>
		public static ProductInfo Current
		{
			get
			{
				if (_current == null)
				{
					// This is created on first access with the default registry view and hive, and
					// can be replaced through the setter.
					_current = new ProductInfo("MELVANIA", "CaldaVan");
				}
				return _current;
			}
			set
			{
				_current = value;
			}
		}

		/// <summary>
		/// Gets the legacy (v3.0.1005 or earlier) product.
		/// </summary>
		/// <value>The ProductInfo representing a supported legacy version of CaldaVan.</value>
		public static ProductInfo Old3x
		{
			get
			{
				if (_old3x == null)
				{
					// Older installs are read through the 32-bit registry view under their own
					// company name.
					_old3x = new ProductInfo("CaldaVan, Inc", "CaldaVan", RegistryView.Registry32);
				}
				return _old3x;
			}
		}

		#endregion Properties and defaults
	}
}
