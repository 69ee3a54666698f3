/*
 * Pairs each matching attribute instance with the type it decorates, across all types in an
 * assembly; results are produced lazily as the caller enumerates.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Collections.Generic;

namespace CaldaVan.CommonUtil.Extensions
{
	public static class AssemblyExtensions
	{
		public static IEnumerable<KeyValuePair<TAttributeKey,Type>> FindTypesWithAttribute<TAttributeKey>(this Assembly assembly, bool? inherit = null)
			where TAttributeKey : Attribute
		{
			var t = typeof(TAttributeKey);

			bool inh;
			if (inherit.HasValue)
			{
				inh = inherit.Value;
			}
			else
			{
				// With no explicit flag, inheritance follows the attribute's AttributeUsage
				// Inherited setting, falling back to true when none is found.
				inh = true;
				var attrAttributes = t.GetCustomAttributes(typeof(AttributeUsageAttribute), true).OfType<AttributeUsageAttribute>();
				foreach (var a in attrAttributes) inh = a.Inherited;
			}

			var types = assembly.GetTypes();
			foreach (var type in types)
			{
				var attributes = type.GetCustomAttributes(t, inh).OfType<TAttributeKey>();
				foreach (var attr in attributes)
				{
					yield return new KeyValuePair<TAttributeKey, Type>(attr, type);
				}
			}
		}
	}
}
