/*
 * Wraps a COM assembly cache object, created once in the constructor and released in Dispose, and
 * answers path and info lookups by passing an assembly's full name and processor architecture to
 * FusionWrapper.QueryAssemblyInfo. The AssemblyName overloads reduce to the string overloads.
 */
using System;
using System.Reflection;
using System.Runtime.InteropServices;
using CaldaVan.CommonUtil.FusionApi;

namespace CaldaVan.CommonUtil.Fusion
{
	public class AssemblyCache : DisposableBase
	{
		IAssemblyCache _comAssemblyCache;

		public AssemblyCache()
		{
			IAssemblyCache assemblyCache;
			Native.CreateAssemblyCache(out assemblyCache, 0);
			_comAssemblyCache = assemblyCache;
		}

		~AssemblyCache()
		{
			Dispose(false);
		}

		protected override void Dispose(bool disposing)
		{
			// Nulling after release lets Dispose run again without releasing twice.
			if(_comAssemblyCache != null)
			{
				Marshal.ReleaseComObject(_comAssemblyCache);
				_comAssemblyCache = null;
			}

			// The finalizer passes false, so finalization is only suppressed on an explicit
			// dispose.
			if(disposing)
				GC.SuppressFinalize(this);
		}

		public string GetAssemblyPath(AssemblyName assemblyName, ProcessorArchitecture? processor = null)
		{
			// An explicit processor overrides the name's own architecture; null falls back to
			// assemblyName.ProcessorArchitecture.
			return GetAssemblyPath(assemblyName.FullName, processor ?? assemblyName.ProcessorArchitecture);
		}

		public string GetAssemblyPath(string assemblyName, ProcessorArchitecture processor = ProcessorArchitecture.None)
		{
			// Validation on, size lookup off.
			return QueryAssemblyInfo(assemblyName, true, false, processor).AssemblyPath;
		}

		public AssemblyInfo QueryAssemblyInfo(AssemblyName assemblyName, bool validate = true, bool getSize = false, ProcessorArchitecture? processor = null)
		{
			return QueryAssemblyInfo(assemblyName.FullName, validate, getSize, processor ?? assemblyName.ProcessorArchitecture);
		}

		public AssemblyInfo QueryAssemblyInfo(string assemblyName, bool validate = true, bool getSize = false, ProcessorArchitecture processor = ProcessorArchitecture.None)
		{
			return FusionWrapper.QueryAssemblyInfo(_comAssemblyCache, assemblyName, validate, getSize, processor);
		}
	}
}
