using System;

namespace CaldaVan.CommonUtil
{
	/// <summary>
	/// Marks a property or field that the serializer leaves out.
	/// </summary>
	[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false)]
	public class DoNotSerializeAttribute : Attribute
	{
	}
}
