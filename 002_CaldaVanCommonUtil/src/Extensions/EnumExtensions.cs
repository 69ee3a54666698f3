/*
 * Returns an enum value's declared name, or null when no constant matches.
 */
using System;

namespace CaldaVan.CommonUtil.Extensions
{
	public static class EnumExtensions
	{
		public static string GetName(this Enum value)
		{
			return Enum.GetName(value.GetType(), value);
		}
	}
}
