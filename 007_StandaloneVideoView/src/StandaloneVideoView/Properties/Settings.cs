/*
 * Per-user settings kept between runs; Default is one synchronized instance shared by all callers.
 */
using System.Configuration;

namespace StandaloneVideoView.Properties
{
	/// <summary>
	/// The user's settings, kept between runs.
	/// </summary>
	internal sealed class Settings : ApplicationSettingsBase
	{
		public static Settings Default { get; } = (Settings) Synchronized(new Settings());

		/// <summary>
		/// Stored per user by Save, and empty on first start, so nothing is reloaded then.
		/// </summary>
		[UserScopedSetting]
		[DefaultSettingValue("")]
		public string LastConfigFileName
		{
			get { return (string) this["LastConfigFileName"]; }
			set { this["LastConfigFileName"] = value; }
		}
	}
}
