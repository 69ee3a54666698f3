/*
 * Holds one namespace, name and value triple of an assembly identity, built either directly or
 * from the interop IDENTITY_ATTRIBUTE record that the identity classes enumerate.
 */
using System.Diagnostics.CodeAnalysis;

using CaldaVan.CommonUtil.FusionApi;

namespace CaldaVan.CommonUtil.Fusion
{
	public class IdentityAttribute
	{
		public IdentityAttribute() { }
		public IdentityAttribute(string _namespace, string name, string value)
		{
			Namespace = _namespace;
			Name = name;
			Value = value;
		}
		internal IdentityAttribute(IDENTITY_ATTRIBUTE attr)
		{
			Namespace = attr.Namespace;
			Name = attr.Name;
			Value = attr.Value;
		}
		public string Namespace { get; set; }
		public string Name { get; set; }
		public string Value { get; set; }
	}
}
