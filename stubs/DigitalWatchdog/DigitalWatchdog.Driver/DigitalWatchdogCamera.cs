// Stand-in for the DigitalWatchdog NVR plug-in's camera driver (another vendor's plug-in, not
// available here). It talks to no network: AutoDetect reports progress and completes with one
// camera per channel at the address it was given, each carrying this driver's name. As a camera's
// driver its viewer names the channel and address and shows each command as it arrives; GetAlarms
// answers from the events it has recorded itself (recordings, snapshots and clips).
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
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

		private readonly List<VideoAlarm> recorded = new List<VideoAlarm>();
		private DateTime recordingStart;

		public DigitalWatchdogCamera(LoggerBase logger) : base(logger)
		{
			VideoViewerWinForms = new Label { BackColor = Color.Black, ForeColor = Color.White, TextAlign = ContentAlignment.MiddleCenter };
			PlaybackCurrentTimeChanged += (sender, e) => Playback("Playback " + e.NewTime);
		}

		public override bool IsPTZSupported { get { return true; } }
		public override bool IsPlaybackSupported { get { return true; } }
		public override bool IsRecordingSupported { get { return true; } }
		public override bool IsAlarmsSupported { get { return true; } }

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
					{ "Driver", "DigitalWatchdog" },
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

		/// <summary>
		/// Shows the camera's channel and address with the last command on the viewer.
		/// </summary>
		private void Show(string command)
		{
			VideoViewerWinForms.Text = "Channel " + CameraProperty("Channel") + " at " + CameraProperty("Address") + "\n" + command;
		}

		private void Playback(string command)
		{
			InPlaybackMode = true;
			Show(command);
		}

		public override bool Start()
		{
			Show("Live");
			return base.Start();
		}

		public override bool Connect(object parent)
		{
			return base.Connect(parent) && Start();
		}

		public override void Disconnect()
		{
			Show("Disconnected");
			base.Disconnect();
		}

		public override void PTZ(PTZCommands ptzCommand, bool start)
		{
			Show(ptzCommand + (start ? " start" : " stop"));
		}

		public override void GoToPreset(string presetInfo)
		{
			Show("Preset " + presetInfo);
		}

		public override void Play() { Playback("Play"); }
		public override void Forward() { Playback("Forward"); }
		public override void Reverse() { Playback("Reverse"); }
		public override void FastFoward() { Playback("Fast forward"); }
		public override void FastReverse() { Playback("Fast reverse"); }

		public override void Snapshot()
		{
			recorded.Add(new VideoAlarm(VideoAlarmType.Bookmark, "Snapshot", DateTime.Now, DateTime.Now));
			Show("Snapshot");
		}

		public override void SaveClip()
		{
			recorded.Add(new VideoAlarm(VideoAlarmType.Bookmark, "Clip", DateTime.Now, DateTime.Now));
			Show("Clip saved");
		}

		/// <summary>
		/// Starts or stops recording; a stopped recording becomes an event.
		/// </summary>
		public override void Record()
		{
			IsRecording = !IsRecording;
			if (IsRecording)
				recordingStart = DateTime.Now;
			else
				recorded.Add(new VideoAlarm(VideoAlarmType.Event, "Recording", recordingStart, DateTime.Now));
			Show(IsRecording ? "Recording" : "Recording stopped");
		}

		/// <summary>
		/// The recorded events of the kinds asked that overlap the range.
		/// </summary>
		public override List<VideoAlarm> GetAlarms(DateTime startTime, DateTime endTime, bool systemAlarms, bool bookmarks, bool events, bool alarms)
		{
			var kinds = new[] { systemAlarms, bookmarks, events, alarms };
			return recorded.FindAll(alarm => kinds[(int) alarm.AlarmType] && alarm.StartTime <= endTime && alarm.EndTime >= startTime);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
				VideoViewerWinForms.Dispose();
			base.Dispose(disposing);
		}
	}
}
