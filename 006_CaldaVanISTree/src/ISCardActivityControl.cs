/*
 * A wide-layout screen object tied to an ISReader and an ISScreen, sized as that screen repeated
 * across NumCells cells plus a margin. The Method rules on Screen and NumCells name
 * OnScreenChanged and OnCellsChanged, and both hand off to ResizeControl, which rewrites Width and
 * Height. LoadFields gathers database fields from an object tree. The static
 * GetCardActivityControls searches a project's screen and popup-screen trees for controls bound to
 * a given screen.
 */
using CaldaVan.CommonUtil;
using CaldaVan.UIFramework;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;

namespace CaldaVan.ISTree
{
    [Layout(LayoutType.Wide)]
    public class ISCardActivityControl : ISScreenObject
    {
        [DoNotSerialize]
        [ControlType(UIControlType.TextWhole, Label = "X Position:", LabelID = "XPOSITION")]
        public override double Left
        {
            get { return base.Left; }
            set { base.Left = value; }
        }

        [DoNotSerialize]
        [ControlType(UIControlType.TextWhole, Label = "Y Position:", LabelID = "YPOSITION")]
        public override double Top
        {
            get { return base.Top; }
            set { base.Top = value; }
        }

        [DoNotSerialize]
        [ControlType(UIControlType.TextWhole, Label = "Width:", LabelID = "WIDTH")]
        [RuleType(UIRuleType.Disable)]
        public override double Width
        {
            get { return base.Width; }
            set { base.Width = value; }
        }

        [DoNotSerialize]
        [ControlType(UIControlType.TextWhole, Label = "Height:", LabelID = "HEIGHT")]
        [RuleType(UIRuleType.Disable)]
        public override double Height
        {
            get { return base.Height; }
            set { base.Height = value; }
        }

        [ControlType(UIControlType.Lookup, Label = "Reader:", LabelID = "READER")]
        [RuleType(UIRuleType.DomainRestriction, DataType = typeof(ISReader))]
        public ISReader Reader { get; set; }

        [ControlType(UIControlType.Lookup, Label = "Screen:", LabelID = "SCREEN")]
        [RuleType(UIRuleType.DomainRestriction, DataType = typeof(ISScreen))]
        [RuleType(UIRuleType.Method, StringValue = "OnScreenChanged")]
        public ISScreen Screen { get; set; }

        /// <summary>
        /// Assigning this property directly, as the constructor does, does not resize the control;
        /// only OnScreenChanged and OnCellsChanged reach the private ResizeControl.
        /// </summary>
        [ControlType(UIControlType.TextWhole, Label = "Number of Cells:", LabelID = "NUMCELLS")]
        [RuleType(UIRuleType.Method, StringValue = "OnCellsChanged")]
        public int NumCells { get; set; }

        [ControlType(UIControlType.Color, Label = "Invalid Read Background:", LabelID = "INVALIDBACKGROUNDCOLOR")]
        public Color InvalidBackgroundColor { get; set; }

        /// <summary>Gets or sets this instance's screen object style.
        /// Card Activity is the only valid style for this ScreenObject.</summary>
        /// <exception cref="System.ArgumentOutOfRangeException">Style must be ScreenObjectStyle.CardActivity.</exception>
        public override ScreenObjectStyle Style
        {
            // Always reports CardActivity; the setter stores nothing, accepting CardActivity
            // silently and throwing for any other style.
            get { return ScreenObjectStyle.CardActivity; }
            set
            {
                if (value != ScreenObjectStyle.CardActivity)
                    throw new ArgumentOutOfRangeException("Style must be ScreenObjectStyle.CardActivity");
            }
        }

        public override bool IsCustomControl
        {
            get
            {
                return true;
            }
        }

        public override string ImageKey => "ISCardActivityControl";

        public ISCardActivityControl()
            :base(ScreenObjectStyle.CardActivity)
        {
            Name = "New Card Activity Control";

            NumCells = 1;
            InvalidBackgroundColor = Colors.Red;
        }

        /// <summary>
        /// Depth-first walk that appends the DatabaseField of each SourceField on every
        /// ISDBFieldDisplay node, nested ones included, to the caller's list; fields already in the
        /// list are skipped, and a null obj ends that branch.
        /// </summary>
        public void LoadFields(ISObject obj, List<ISDBField> fields)
        {
            if (obj == null) return;

            if (obj is ISDBFieldDisplay)
            {
                foreach (SourceField sf in ((ISDBFieldDisplay)obj).SourceFields)
                    if (!fields.Contains(sf.DatabaseField))
                        fields.Add(sf.DatabaseField);
            }

            foreach (ISObject child in obj)
                LoadFields(child, fields);
        }

        /// <summary>
        /// Height is screen height + 6 and Width is screen width × numCells + 6, so a 100×40 screen
        /// with 3 cells gives Width 306 and Height 46. A null screen leaves the size unchanged.
        /// </summary>
        private void ResizeControl(ISScreen screen, int numCells)
        {
            if (screen != null)
            {
                Height = (screen.Height) + 6;
                Width = (screen.Width) * (numCells) + 6;
            }
        }

        public void OnScreenChanged(object value)
        {
            ResizeControl((ISScreen)value, NumCells);
        }

        public void OnCellsChanged(object value)
        {
            // value must be a boxed decimal, since it is unboxed as decimal before the int cast,
            // which truncates toward zero (2.9 becomes 2); this passed value is used instead of
            // the NumCells property.
            ResizeControl(Screen, (int)(decimal)value);
        }

        /// <summary>
        /// screen must not be null because its Project is read. Matches under Root_Screens come
        /// first, then those under Root_PopupScreens, each tree searched in depth-first pre-order.
        /// </summary>
        public static List<ISCardActivityControl> GetCardActivityControls(ISScreen screen)
        {
            List<ISCardActivityControl> controls = new List<ISCardActivityControl>();

            GetCardActivityControls(screen, screen.Project.Root_Screens, controls);
            GetCardActivityControls(screen, screen.Project.Root_PopupScreens, controls);

            return controls;
        }

        private static void GetCardActivityControls(ISScreen screen, ISObject parent, List<ISCardActivityControl> controls)
        {
            // Casting both sides to object makes this a reference comparison, so only controls
            // holding this exact ISScreen instance are collected.
            if (parent is ISCardActivityControl && (object)((ISCardActivityControl)parent).Screen == (object)screen)
                controls.Add((ISCardActivityControl)parent);

            foreach (ISObject child in parent)
                GetCardActivityControls(screen, child, controls);
        }
    }
}
