using System;
using Microsoft.Win32;

namespace CaldaVan.CommonUtil.Extensions
{
    /// <summary>
    /// Typed read and write helpers for registry values; flags and small numbers are stored as
    /// DWORDs and versions as strings.
    /// </summary>
    public static class RegistryKeyExtensions
    {
        /// <summary>
        /// Returns null when the key is null or the value is missing; a value of another type
        /// throws InvalidCastException instead of returning null.
        /// </summary>
        public static T GetValue<T>(this RegistryKey key, string name) where T : class
        {
            if (key != null)
            {
                var value = key.GetValue(name);
                // A direct cast with no conversion, so a DWORD read as string throws.
                return (T)value;
            }

            return default(T);
        }


        /// <summary>
        /// Gets the value associated with a specified name in a sub key. If
        /// the name/value pair does not exist in the registry, returns
        /// the default value that is passed in.
        /// </summary>
        /// <typeparam name="T">Type of value</typeparam>
        /// <param name="key">Registry key</param>
        /// <param name="name">Name of the value to retrieve</param>
        /// <param name="defaultValue">The default value</param>
        /// <returns>Value corresponding to <paramref name="name"/> or <paramref name="defaultValue"/> if it is not found</returns>
        public static T GetValue<T>(this RegistryKey key, string name, T defaultValue)
        {
            if (key != null)
            {
                var value = key.GetValue(name);
                // Only a missing value falls back to the default; a present value of the wrong
                // type throws on the cast.
                if (value != null)
                    return (T)value;
            }
            return defaultValue;
        }

        /// <summary>
        /// Gets the value associated with a specified name in a sub key. If
        /// the name/value pair does not exist in the registry, returns
        /// the default value that is passed in.
        /// </summary>
        /// <param name="key">Registry key</param>
        /// <param name="name">Name of the value to retrieve</param>
        /// <param name="defaultValue">The default value</param>
        /// <returns>Value corresponding to <paramref name="name"/> or <paramref name="defaultValue"/> if it is not found</returns>
        public static Boolean GetValueAsBool(this RegistryKey key, string name, Boolean defaultValue)
        {
            if (key != null)
            {
                var value = key.GetValue(name);
                if (value != null)
                    return (int)value != 0;
            }
            return defaultValue;
        }

        public static UInt16 GetValueAsUInt16(this RegistryKey key, string name, UInt16 defaultValue)
        {
            if (key != null)
            {
                var value = key.GetValue(name);
                if (value != null)
                    return (UInt16) (int) value;
            }
            return defaultValue;
        }

        /// <summary>
        /// Gets the value associated with a specified name in a sub key. If
        /// the name/value pair does not exist in the registry, returns null
        /// </summary>
        /// <param name="key">Registry key</param>
        /// <param name="name">Name of the value to retrieve</param>
        /// <returns>Version object, or null</returns>
        public static Version GetValueAsVersion(this RegistryKey key, string name)
        {
            return GetValueAsVersion(key, name, null);
        }

        /// <summary>
        /// Gets the value associated with a specified name in a sub key. If
        /// the name/value pair does not exist in the registry, returns
        /// <paramref name="defaultValue"/> that is passed in.
        /// </summary>
        /// <param name="key">Registry key</param>
        /// <param name="name">Name of the value to retrieve</param>
        /// <param name="defaultValue">The default value</param>
        /// <returns>Value corresponding to <paramref name="name"/> or <paramref name="defaultValue"/> if it is not found</returns>
        public static Version GetValueAsVersion(this RegistryKey key, string name, Version defaultValue)
        {
            Version result = defaultValue;
            if (key != null)
            {
                var value = key.GetValue(name);
                if (value != null)
                    result = Version.Parse((string) value);
            }
            return result;
        }

        public static void SetEncodedValue(this RegistryKey key, string name, Boolean value)
        {
            // Booleans are written as 1 or 0 so that GetValueAsBool can read them back.
            int intValue = value ? 1 : 0;
            key.SetValue(name, intValue, RegistryValueKind.DWord);
        }

        public static void SetEncodedValue(this RegistryKey key, string name, UInt16 value)
        {
            // Widened to int so the value fits a DWORD, which GetValueAsUInt16 unboxes as int.
            int intValue = value;
            key.SetValue(name, intValue, RegistryValueKind.DWord);
        }

        public static void SetEncodedValue(this RegistryKey key, string name, Version value)
        {
            string strValue = value != null ? value.ToString() : null;
            // Version.ToString output round-trips through Version.Parse in GetValueAsVersion.
            key.SetValue(name, strValue, RegistryValueKind.String);
        }
    }
}
