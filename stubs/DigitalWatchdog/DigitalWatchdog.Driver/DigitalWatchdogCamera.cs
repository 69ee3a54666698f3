// Stand-in for the DigitalWatchdog NVR plug-in's camera driver (another vendor's plug-in, not
// available here). It talks to no network: AutoDetect reports progress and completes with one
// camera per channel at the address it was given.
using System.Collections.Generic;
using CaldaVan.CommonUtil;
using CaldaVan.DigitalWatchdog.Data;
using CaldaVan.VideoCommon;

namespace CaldaVan.DigitalWatchdog.Driver
{
	public class DigitalWatchdogCamera : ISCameraBase
	{
		/// <summary>
		/// The number of channels the stand-in NVR reports.
		/// </summary>
		private const int ChannelCount = 4;

		public DigitalWatchdogCamera(LoggerBase logger) : base(logger)
		{
		}

		public override void AutoDetect(object autoDetectParameters)
		{
			var rtu = (ISDigitalWatchdogRTU) autoDetectParameters;
			var cameras = new List<Dictionary<string, string>>();

			for (int channel = 1; channel <= ChannelCount; channel++)
			{
				OnAutoDetectProgress(this, new AutoDetectProgressArgs(100 * (channel - 1) / ChannelCount, "Channel " + channel));

				cameras.Add(new Dictionary<string, string>
				{
					{ "Name", rtu.IPAddress + " Channel " + channel },
					{ "Address", rtu.IPAddress },
					{ "Port", rtu.Port.ToString() },
					{ "Channel", channel.ToString() },
					{ "Protocol", rtu.Protocol.ToString() },
					{ "Username", rtu.Username },
					{ "Password", rtu.Password }
				});
			}

			AutoDetectedCameras = cameras;
			OnAutoDetectProgress(this, new AutoDetectProgressArgs(100, "Done"));
			OnAutoDetectionComplete(this, System.EventArgs.Empty);
		}
	}
}
