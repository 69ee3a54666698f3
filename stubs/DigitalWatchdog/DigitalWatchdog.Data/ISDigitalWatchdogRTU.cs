// Stand-in for the DigitalWatchdog NVR plug-in's data class (another vendor's plug-in, not
// available here): only the members StandaloneVideoView's Discover sets.

namespace CaldaVan.DigitalWatchdog.Data
{
	public enum DigitalWatchdogProtocol
	{
		rtsp
	}

	/// <summary>
	/// The NVR's connection settings, filled by Discover from the NVR node's properties.
	/// </summary>
	public class ISDigitalWatchdogRTU
	{
		public string IPAddress { get; set; }
		public ushort Port { get; set; }
		public string Username { get; set; }
		public string Password { get; set; }
		public DigitalWatchdogProtocol Protocol { get; set; }
	}
}
