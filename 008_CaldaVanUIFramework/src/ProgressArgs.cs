/*
 * Event data for a progress report, pairing a percentage with a short text; ToString puts the text
 * first, so 50 and "Loading" give "Progress: Loading: 50%".
 */
using System;

namespace CaldaVan.UIFramework
{
    public class ProgressArgs : EventArgs
    {
        /// <summary>
        /// Progress Percentage (0-100)
        /// </summary>
        public int Percent;
        /// <summary>
        /// Clarifying Progress Text
        /// </summary>
        public string Text;

        public ProgressArgs(int percent, string text)
        {
            this.Percent = percent;
            this.Text = text;
        }

        public override string ToString()
        {
            return string.Format("Progress: {0}: {1}%", Text, Percent);
        }
    }
}
