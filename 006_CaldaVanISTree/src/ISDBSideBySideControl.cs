using System;
using System.Windows;
using System.Windows.Controls;
using System.Xml.Serialization;

using CaldaVan.CommonUtil;
using CaldaVan.UIFramework;

namespace CaldaVan.ISTree
{
    /// <summary>
    /// Custom user control definition
    /// </summary>
    [Layout(LayoutType.Left)]
    public class ISDBSideBySideControl : ISScreenObject
    {
        #region Screen Object Properties

        /// <summary>
        /// Get/Set Left
        /// </summary>
        [DoNotSerialize()]
        [ControlType(UIControlType.Number, Label = "X Position:", LabelID = "XPOSITION")]
        public override double Left
        {
            get
            {
                return base.Left;
            }
            set
            {
                base.Left = value;
            }
        }

        /// <summary>
        /// Get/Set Top
        /// </summary>
        [DoNotSerialize()]
        [ControlType(UIControlType.Number, Label = "Y Position:", LabelID = "YPOSITION")]
        public override double Top
        {
            get
            {
                return base.Top;
            }
            set
            {
                base.Top = value;
            }
        }

        /// <summary>
        /// Get/Set Width
        /// </summary>
        [DoNotSerialize()]
        [ControlType(UIControlType.Number, Label = "Width:", LabelID = "WIDTH")]
        public override double Width
        {
            get
            {
                return base.Width;
            }
            set
            {
                base.Width = value;
            }
        }

        /// <summary>
        /// Get/Set Height
        /// </summary>
        [DoNotSerialize()]
        [ControlType(UIControlType.Number, Label = "Height:", LabelID = "HEIGHT")]
        public override double Height
        {
            get
            {
                return base.Height;
            }
            set
            {
                base.Height = value;
            }
        }

        /// <summary>
        /// Get/Set table for this control
        /// </summary>
        [ControlType(UIControlType.Pick, Label = "Table:", LabelID = "TABLE")]
        [RuleType(UIRuleType.Pick, DataType = typeof(ISDBTable))]
        public ISDBTable Table
        {
            get;
            set;
        }

        /// <summary>
        /// Get/Settable field for the drop down value
        /// </summary>
        [ControlType(UIControlType.Pick, Label = "Drop Down Value Field:", LabelID = "DROPDOWNVALUEFIELD")]
        [RuleType(UIRuleType.Pick, DataType = typeof(ISDBField))]
        public ISDBField DropDownValueField
        {
            get;
            set;
        }

        /// <summary>
        /// Get/Set field for the drop down display value
        /// </summary>
        [ControlType(UIControlType.Pick, Label = "Drop Down Display Field:", LabelID = "DROPDOWNDISPLAYFIELD")]
        [RuleType(UIRuleType.Pick, DataType = typeof(ISDBField))]
        public ISDBField DropDownDisplayField
        {
            get;
            set;
        }

        /// <summary>
        /// Get/Set description to display for drop down dialog
        /// </summary>
        [ControlType(UIControlType.TextArea, Label = "Drop Down Description:", LabelID = "DROPDOWNDESCRIPTION")]
        public String DropDownDescription
        {
            get;
            set;
        }


        /// <summary>
        /// Get/Set field for the side by side value
        /// </summary>
        [ControlType(UIControlType.Pick, Label = "Side by Side Value Field:", LabelID = "SIDEBYSIDEVALUEFIELD")]
        [RuleType(UIRuleType.Pick, DataType = typeof(ISDBField))]
        public ISDBField SideBySideValueField
        {
            get;
            set;
        }

        /// <summary>
        /// Get/Set settable field for the side by side display
        /// </summary>
        [ControlType(UIControlType.Pick, Label = "Side by Side Display Field:", LabelID = "SIDEBYSIDEDISPLAYFIELD")]
        [RuleType(UIRuleType.Pick, DataType = typeof(ISDBField))]
        public ISDBField SideBySideDisplayField
        {
            get;
            set;
        }

        /// <summary>
        /// Get/Set description to display at the top of the control
        /// </summary>
        [ControlType(UIControlType.TextArea, Label = "Side by Side Description:", LabelID = "SIDEBYSIDEDESCRIPTION")]
        public String SideBySideDescription
        {
            get;
            set;
        }


        /// <summary>
        /// Set the style property
        /// </summary>
        public override ScreenObjectStyle Style
        {
            get
            {
                return ScreenObjectStyle.DatabaseSideBySide;
            }
            set
            {
                // Style is fixed for this control: the getter always returns DatabaseSideBySide,
                // and setting that same value has no effect.
                if (value != ScreenObjectStyle.DatabaseSideBySide)
                    throw new ArgumentOutOfRangeException("Style must be ScreenObjectStyle.DatabaseSideBySide");
            }
        }

        /// <summary>
        /// Define whether or not this should be treated as a custom control
        /// </summary>
        public override bool IsCustomControl
        {
            get
            {
                // Always true, so the designer handles this object as a custom control rather than
                // as a standard drawn shape.
                return true;
            }
        }

        #endregion

        #region IDrawable Properties

        /// <summary>
        /// Get image to draw on layout
        /// </summary>
        public override string ImageKey
        {
            get
            {
                return "ISDBSideBySideControl";
            }
        }

        #endregion

        #region Construction/Finalization

        /// <summary>
        /// Constructor
        /// </summary>
        public ISDBSideBySideControl()
            : base(ScreenObjectStyle.DatabaseSideBySide)
        {
            // The style is passed to the base constructor instead of being set through the Style
            // property, whose setter has no effect for the one value it accepts.
            Name = "New DB Side By Side Control";
        }

        #endregion
    }
}
