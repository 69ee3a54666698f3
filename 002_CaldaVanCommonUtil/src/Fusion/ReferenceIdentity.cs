/*
 * Builds a managed snapshot of an assembly file's reference identity: the Fusion wrapper supplies
 * a COM identity, whose attributes are copied into an array before that object is released.
 */
using System.Linq;
using System.Runtime.InteropServices;
using System.Diagnostics.CodeAnalysis;

using CaldaVan.CommonUtil.FusionApi;

namespace CaldaVan.CommonUtil.Fusion
{
	public class ReferenceIdentity
	{
		protected ReferenceIdentity() { }
		internal ReferenceIdentity(IReferenceIdentity identity)
		{
			  Attributes = FusionWrapper.EnumerateAttributes(identity.EnumAttributes(), true)
									 .Select(a => new IdentityAttribute(a))
									 .ToArray();
		}

		public IdentityAttribute[] Attributes { get; protected set; }



		public static ReferenceIdentity FromAssemblyFile(string filepath)
		{
			IReferenceIdentity d = null;
			try
			{
				FusionWrapper.GetAssemblyIdentityFromFile(filepath, out d);
				return new ReferenceIdentity(d);
			}
			finally
			{
				// Runs even if copying throws, since the finished array no longer needs the COM
				// object.
				if (d != null)
				Marshal.ReleaseComObject(d);
			}
		}
	}
}
