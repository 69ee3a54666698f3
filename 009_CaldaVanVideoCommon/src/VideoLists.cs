/*
 * Models a typed, described alarm span with an optional rectangle, and exposes its start and end
 * as fixed-format text.
 */
using System;
using System.Drawing;

namespace CaldaVan.VideoCommon
{
    public enum VideoAlarmType
    {
        SystemAlarm,
        Bookmark,
        Event,
        Alarm
    }

    public class VideoAlarm
    {
		public VideoAlarmType AlarmType { get; set; }
		public string Description { get; set; }
		public DateTime StartTime { get; set; }
		public DateTime EndTime { get; set; }
		public Rectangle Rect { get; set; }

		public string Start
		{
			get
			{
                // HH gives 24-hour time, so 2:07:09 PM shows as 14:07:09; '/' becomes the current
                // culture's date separator.
                return StartTime.ToString("MM/dd/yyyy HH:mm:ss");
			}
		}

		public string End
		{
			get
			{
                return EndTime.ToString("MM/dd/yyyy HH:mm:ss");
			}
		}

		/// <summary>
		/// Rect is not set here and stays an empty Rectangle unless assigned afterwards.
		/// </summary>
		public VideoAlarm(VideoAlarmType alarmType, string description, DateTime startTime, DateTime endTime)
        {
			AlarmType = alarmType;
			Description = description;
            StartTime = startTime;
            EndTime = endTime;
        }
	}
}
