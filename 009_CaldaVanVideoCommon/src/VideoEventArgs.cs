/*
 * Defines event argument types for video status text, auto-detection progress and clock changes;
 * each holds settable properties, and the first two format them through ToString.
 */
using System;

namespace CaldaVan.VideoCommon
{
    #region VideoStatusArgs
    public class VideoStatusArgs : EventArgs
    {
        public string Text{get;set;}

        public VideoStatusArgs(string text)
        {
            Text = text;
        }

        public override string ToString()
        {
            return "VideoStatus: " + Text;
        }
    }
    #endregion

    #region AutoDetectArgs
    public class AutoDetectProgressArgs : EventArgs
    {
        public int Percent { get; set; }
        public string Text { get; set; }

        public AutoDetectProgressArgs(int percent, string text)
        {
            Percent = percent;
            Text = text;
        }

        public override string ToString()
        {
            // Text comes before Percent: Percent 40 with Text "Scanning" gives
            // "AutoDetectProgress: Scanning: 40".
            return string.Format("AutoDetectProgress: {0}: {1}", Text, Percent);
        }
    }
    #endregion

    #region TimeChangeEventArgs
	public class TimeChangeEventArgs : EventArgs
    {
        public DateTime OldTime { get; set; }
        public DateTime NewTime { get; set; }

        /// <summary>
        /// Both times stay DateTime.MinValue until a caller assigns them after construction.
        /// </summary>
        public TimeChangeEventArgs()
        {
        }
    }
    #endregion
}
