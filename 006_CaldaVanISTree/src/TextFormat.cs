/*
 * Describes a WPF font setting: a family, style, weight, stretch, size and strikeout and underline
 * flags. Shared defaults are created lazily on first access. Every constructor funnels into the
 * FontFamily constructor, which replaces each null argument with a default. Clone builds a new
 * instance through that same constructor.
 */
using System;
using System.Windows;
using System.Windows.Media;

namespace CaldaVan.ISTree
{
    public class TextFormat : ICloneable
    {
        private static FontFamily _DefaultFamily;
        private static TextFormat _DefaultFormat;

        public FontFamily Family { get; set; }
        public FontStyle Style { get; set; }
        public FontWeight Weight { get; set; }
        public FontStretch Stretch { get; set; }
        public double Size { get; set; }
        public bool Strikeout { get; set; }
        public bool Underline { get; set; }

        public static FontFamily DefaultFamily
        {
            get
            {
                if (_DefaultFamily == null)
                    _DefaultFamily = new FontFamily("Segoe UI, MS Sans Serif, Ariel");
                return _DefaultFamily;
            }
        }

        public static TextFormat DefaultFormat
        {
            get
            {
                if (_DefaultFormat == null)
                    _DefaultFormat = new TextFormat(TextFormat.DefaultFamily);
                return _DefaultFormat;
            }
        }

        private static double _defaultSize = 8;
        public static double DefaultSize
        {
            get { return _defaultSize; }
        }

        /// <summary>
        /// This reads DefaultFormat, which is built through the FontFamily constructor, so no
        /// recursion occurs. It also picks up any later change to DefaultFormat.Family.
        /// </summary>
        public TextFormat()
            : this(TextFormat.DefaultFormat.Family)
        {
        }

        /// <summary>
        /// A null name gives the default format's family; any other name is wrapped in a new
        /// FontFamily.
        /// </summary>
        public TextFormat(string familyName, FontStyle? style = null, FontWeight? weight = null, FontStretch? stretch = null, double? size = null, bool strikeout = false, bool underline = false)
            : this(familyName == null ? TextFormat.DefaultFormat.Family : new FontFamily(familyName), style, weight, stretch, size, strikeout, underline)
        {
        }

        public TextFormat(FontFamily family, FontStyle? style = null, FontWeight? weight = null, FontStretch? stretch = null, double? size = null, bool strikeout = false, bool underline = false)
        {
            this.Family = family ?? TextFormat.DefaultFamily;
            this.Style = style ?? FontStyles.Normal;
            this.Weight = weight ?? FontWeights.Normal;
            this.Stretch = stretch ?? FontStretches.Normal;
            // A null size becomes 8, taken from DefaultSize.
            this.Size = size ?? TextFormat.DefaultSize;
            this.Strikeout = strikeout;
            this.Underline = underline;
        }

        public TextFormat Clone()
        {
            // FontFamily is a reference type, so the clone shares this instance's FontFamily
            // object.
            return new TextFormat(this.Family, this.Style, this.Weight, this.Stretch, this.Size, this.Strikeout, this.Underline);
        }

        Object ICloneable.Clone() { return this.Clone(); }
    }
}
