/*
 * Defines a screen that is shown as a popup, with settings for its title bar, window buttons,
 * position and base object. AutoCreate turns a dropped popup screen into a button that logs clicks
 * and fires PopUp on this screen. IsValidAction accepts the PopUp, PopOff and PopUpDialog actions,
 * and the icons reuse ISScreen's default key.
 */
using System;
using System.Windows;
using System.Windows.Media;

using CaldaVan.UIFramework;
using CaldaVan.CommonUtil;

namespace CaldaVan.ISTree
{
    /// <summary>
    /// A specialized ISScreen that can only be used for popup objects.  Includes title bar options.
    /// </summary>
    [Layout(LayoutType.Tree)]
    public class ISPopupScreen : ISScreen
    {
        [ControlType(UIControlType.YesNo, Label = "Title Bar:", LabelID = "TITLEBAR")]
        public bool HasTitleBar { get; set; }
        [ControlType(UIControlType.SingleLineString, Label = "Title:", LabelID = "TITLE")]
        public string Title { get; set; }
        [ControlType(UIControlType.YesNo, Label = "Close Button:", LabelID = "CLOSEBUTTON")]
        public bool HasCloseButton { get; set; }
        [ControlType(UIControlType.YesNo, Label = "Minimize Button:", LabelID = "MINIMIZEBUTTON")]
        public bool HasMinimizeButton { get; set; }
        [ControlType(UIControlType.YesNo, Label = "Maximize Button:", LabelID = "MAXIMIZEBUTTON")]
        public bool HasMaximizeButton { get; set; }
        [ControlType(UIControlType.Number, Label = "X Position:", LabelID = "XPOSITION")]
        public double XPosition { get; set; }
        [ControlType(UIControlType.Number, Label = "Y Position:", LabelID = "YPOSITION")]
        public double YPosition { get; set; }
        /// <summary>
        /// The DataType rule takes ISObject, so the picker is not narrowed to any subclass.
        /// </summary>
        [ControlType(UIControlType.ObjectPicker, Label = "Base Object:", LabelID = "BASEOBJECT"),
        RuleType(UIRuleType.DataType, DataType = typeof(ISObject))]
        public ISObject BaseObject { get; set; }

        /// <summary>
        /// ISPlaceholder reads this static key through reflection, so popup screen placeholders
        /// show the screen icon.
        /// </summary>
        public static string PlaceholderImageKey { get { return ISScreen.DefaultImageKey; } }

        public override string ImageKey { get { return ISScreen.DefaultImageKey; } }


        /// <summary>
        /// Only the name is set here; the title bar options, position and BaseObject keep their
        /// type defaults.
        /// </summary>
        public ISPopupScreen()
        {
            Name = "New Popup Screen";
        }

        /// <summary>
        /// Returns whether an object of the given type can be automatically created when dropped.
        /// </summary>
        public override bool CanAutoCreate<T>()
        {
            return (typeof(T) == typeof(ISScreenObject));
        }
        /// <summary>
        /// Automatically creates an object of the given type when dropped.
        /// </summary>
        public override T AutoCreate<T>()
        {
            // Builds a 75 by 25 light gray button that logs clicks. Its first state is labeled
            // with the screen's name as a fixed string, so a later rename does not update the
            // label.
            if (typeof(T) == typeof(ISScreenObject))
            {
                ISScreenObject so = new ISScreenObject();
                so.Name = Name;
                so.Style = ScreenObjectStyle.Button;
                so.LogOnClick = true;
                so.SetRectRegion(0, 0, 75, 25);
                ObjectState oState = so.States[0];
                oState.Name = "Popup Screen";
                oState.FillStyle = FillStyles.SolidFill;
                oState.InteriorColor = Colors.LightGray;
                oState.Label = Name;
                oState.LabelColor = Colors.Black;
                oState.LabelFont = ISProject.GetDefaultFont();
                // The mouse-down action opens this screen as a popup.
                ActionItem action = new ActionItem(ActionType.PopUp, this);
                oState.MouseDownActionArray.Add(action);
                return so as T;
            }
            // Any other requested type yields null.
            return null;
        }

        /// <summary>
        /// Returns whether the given ActionType is valid for this object.
        /// </summary>
        public override bool IsValidAction(ActionType actionType)
        {
            switch (actionType)
            {
                case ActionType.PopUp:
                case ActionType.PopOff:
                case ActionType.PopUpDialog:
                    return true;

                default:
                    return false;
            }
        }
    }
}
