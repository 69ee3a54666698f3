/*
 * Reads an assembly file's definition identity through the Fusion wrapper and copies its
 * attributes into managed IdentityAttribute objects, so the caller keeps no COM reference once
 * construction finishes.
 */
using System.Linq;
using System.Runtime.InteropServices;
using System.Diagnostics.CodeAnalysis;

using CaldaVan.CommonUtil.FusionApi;

namespace CaldaVan.CommonUtil.Fusion
{
	public class DefinitionIdentity
	{
		protected DefinitionIdentity() { }
		internal DefinitionIdentity(IDefinitionIdentity identity)
		{
			  Attributes = FusionWrapper.EnumerateAttributes(identity.EnumAttributes(), true)
									 .Select(a => new IdentityAttribute(a))
									 .ToArray();
		}


		public IdentityAttribute[] Attributes { get; protected set; }



		public static DefinitionIdentity FromAssemblyFile(string filepath)
		{
			IDefinitionIdentity d = null;
			try
			{
				FusionWrapper.GetAssemblyIdentityFromFile(filepath, out d);
				return new DefinitionIdentity(d);
			}
			finally
			{
				// Releases the COM object whether or not copying the attributes succeeded.
				if (d != null)
				Marshal.ReleaseComObject(d);
			}
		}
	}
}
