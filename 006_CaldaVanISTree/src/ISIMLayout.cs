/*
 * Holds the settings for one IM layout: the columns and buttons of the alarm queue and of the
 * shunt/force queue, a list of response comments, the tab position, and the ack and clear
 * operations with their button captions. Each property's attributes tell the UI framework which
 * editor to show and which values a combo offers. The constructor sets the name and then calls
 * SetDefault, which fills every property with a starting layout. Validate adds a check on alarm
 * queue button positions to the checks made by the base class.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

using CaldaVan.CommonUtil;
using CaldaVan.UIFramework;

// ==========================================================================================
// This object defines a single Alarm, Shunt, and Force IM Layout for an IS Network.
// ==========================================================================================

namespace CaldaVan.ISTree
{
    [Layout(LayoutType.Tabbed, false)]
    public class ISIMLayout : ISObject
    {
        #region Alarm Queue Properties
        // Alarm Queue Columns
        [ControlType(UIControlType.LabelledDraggableDroppableList, Label="Alarm Queue Columns:", LabelID="ALARMQUEUECOLUMNS"),
            RuleType(UIRuleType.ListSelect, DataType=typeof(AlarmQueueColumn)), 
            RuleType(UIRuleType.Option, StringValue="CanAdd"),
            RuleType(UIRuleType.Option, StringValue="CanDelete")]
        public List<AlarmQueueColumn> AlarmQueueColumns { get; set; }

        // Alarm Queue Buttons
        [ControlType(UIControlType.LabelledDraggableDroppableList, Label="Alarm Queue Buttons:", LabelID="ALARMQUEUEBUTTONS"),
            RuleType(UIRuleType.ListSelect, DataType=typeof(AlarmQueueButton)),
            RuleType(UIRuleType.Option, StringValue="CanAdd"),
            RuleType(UIRuleType.Option, StringValue="CanDelete")]
        public List<AlarmQueueButton> AlarmQueueButtons { get; set; }
        #endregion 

        #region Shunt/Force Queue Properties
        // Shunt Force Queue Columns
        [ControlType(UIControlType.LabelledDraggableDroppableList, Label="Shunt/Force Queue Columns:", LabelID="SHUNTFORCEQUEUECOLUMNS"),
            RuleType(UIRuleType.ListSelect, DataType=typeof(ShuntForceQueueColumn)), 
            RuleType(UIRuleType.Option, StringValue="CanAdd"),
            RuleType(UIRuleType.Option, StringValue="CanDelete")]
        public List<ShuntForceQueueColumn> ShuntForceQueueColumns { get; set; }

        // Shunt Force Queue Buttons
        [ControlType(UIControlType.LabelledDraggableDroppableList, Label="Shunt/Force Queue Buttons:", LabelID="SHUNTFORCEQUEUEBUTTONS"),
            RuleType(UIRuleType.ListSelect, DataType=typeof(ShuntForceQueueButton)),
            RuleType(UIRuleType.Option, StringValue="CanAdd"),
            RuleType(UIRuleType.Option, StringValue="CanDelete")]
        public List<ShuntForceQueueButton> ShuntForceQueueButtons { get; set; }
        #endregion

        #region Comment Tab
        /// <summary>
        /// Holds plain strings; SetDefault leaves it empty, so a new layout has no response
        /// comments.
        /// </summary>
        [ControlType(UIControlType.LabelledDraggableDroppableList, Label="Response Comments:", LabelID="RESPONSECOMMENTS"),
            RuleType(UIRuleType.ListSelect, DataType=typeof(string)),
            RuleType(UIRuleType.Option, StringValue="CanAdd"),
            RuleType(UIRuleType.Option, StringValue="CanDelete")]
        public List<string> ResponseComments { get; set; }
        #endregion

        #region Tab Property
        /// <summary>
        /// Each IntCompValues rule pairs a combo caption with the integer value of a Position
        /// member; SetDefault starts the layout at Bottom.
        /// </summary>
        [ControlType(UIControlType.Combo, Label="Tab Position:", LabelID="TABPOSITION"),
            RuleType(UIRuleType.IntCompValues, StringValue="Top", IntValue=(int) Position.Top),
            RuleType(UIRuleType.IntCompValues, StringValue="Bottom", IntValue=(int) Position.Bottom),
            RuleType(UIRuleType.IntCompValues, StringValue="Left", IntValue=(int) Position.Left),
            RuleType(UIRuleType.IntCompValues, StringValue="Right", IntValue=(int) Position.Right)]
        public Position TabPosition { get; set; }
        #endregion

        #region Alarm Ack Properties
        /// <summary>
        /// The five combo entries map one to one onto the AckOperation members by integer value;
        /// SetDefault picks AckOnly.
        /// </summary>
        [ControlType(UIControlType.Combo, Label="Ack Operation:", LabelID="ACKOPERATION"),
            RuleType(UIRuleType.IntCompValues, StringValue="None", IntValue=(int) AckOperation.None),
            RuleType(UIRuleType.IntCompValues, StringValue="Ack Only", IntValue=(int) AckOperation.AckOnly),
            RuleType(UIRuleType.IntCompValues, StringValue="Ack & Close", IntValue=(int) AckOperation.AckAndClose),
            RuleType(UIRuleType.IntCompValues, StringValue="Ack & Clear", IntValue=(int) AckOperation.AckAndClear),
            RuleType(UIRuleType.IntCompValues, StringValue="Ack, Clear & Close", IntValue=(int) AckOperation.AckClearAndClose)]
        public AckOperation AckOperation { get; set; }

        [ControlType(UIControlType.TextBox, Label="Ack Button Text:", LabelID="ACKBUTTONTEXT")]
        public string AckButtonText { get; set; }
        #endregion

        #region Alarm Clear Properties
        /// <summary>
        /// The three combo entries map onto the ClearOperation members by integer value; SetDefault
        /// picks ClearAndClose.
        /// </summary>
        [ControlType(UIControlType.Combo, Label="Clear Operation:", LabelID="CLEAROPERATION"),
            RuleType(UIRuleType.IntCompValues, StringValue="None", IntValue=(int) ClearOperation.None),
            RuleType(UIRuleType.IntCompValues, StringValue="Clear Only", IntValue=(int) ClearOperation.ClearOnly),
            RuleType(UIRuleType.IntCompValues, StringValue="Clear & Close", IntValue=(int) ClearOperation.ClearAndClose)]
        public ClearOperation ClearOperation { get; set; }

        [ControlType(UIControlType.TextBox, Label="Clear Button Text:", LabelID="CLEARBUTTONTEXT")]
        public string ClearButtonText { get; set; }
        #endregion

        /// <summary>
        /// Static, so it can be read without an instance; it always returns the same fixed key
        /// string.
        /// </summary>
        public static string DefaultImageKey
        {
            get { return "ISIMLayout"; }
        }

        /// <summary>
        /// Name is set here and not in SetDefault, so calling SetDefault later keeps the layout's
        /// name.
        /// </summary>
        public ISIMLayout()
        {
            Name = "New IM Layout";
            SetDefault();
        }

        /// <summary>
        /// Assigns a new instance to every list instead of clearing the old one, so a list a caller
        /// already holds keeps its old contents. Calling it on an existing layout discards its
        /// columns, buttons and comments and resets both operations and captions.
        /// </summary>
        public void SetDefault()
        {
            // Defaults for Alarm Queues
            AlarmQueueColumns = new List<AlarmQueueColumn>(); 
            // All default alarm queue columns are left-justified, and their widths add up to
            // 270+150+90+85+95+45+60+100 = 895.
            AlarmQueueColumns.Add(new AlarmQueueColumn(AlarmQueueColumnEnum.Description, "Alarm Description", HorizJust.Left, 270)); 
            AlarmQueueColumns.Add(new AlarmQueueColumn(AlarmQueueColumnEnum.Status, "Status", HorizJust.Left, 150));
            AlarmQueueColumns.Add(new AlarmQueueColumn(AlarmQueueColumnEnum.Priority, "Priority", HorizJust.Left, 90));
            AlarmQueueColumns.Add(new AlarmQueueColumn(AlarmQueueColumnEnum.Date, "Date", HorizJust.Left, 85));
            AlarmQueueColumns.Add(new AlarmQueueColumn(AlarmQueueColumnEnum.Time, "Time", HorizJust.Left, 95));
            AlarmQueueColumns.Add(new AlarmQueueColumn(AlarmQueueColumnEnum.Count, "Count", HorizJust.Left, 45)); 
            AlarmQueueColumns.Add(new AlarmQueueColumn(AlarmQueueColumnEnum.Card, "Card No.", HorizJust.Left, 60));
            AlarmQueueColumns.Add(new AlarmQueueColumn(AlarmQueueColumnEnum.AckedBy, "Acked By", HorizJust.Left, 100));

            // The four default buttons fill a two-by-two grid counted from 1, as Validate
            // requires: Ack and Ack All on row 1, Clear and Clear All on row 2.
            AlarmQueueButtons = new List<AlarmQueueButton>();
            AlarmQueueButtons.Add(new AlarmQueueButton(AlarmQueueButtonEnum.Ack, "Ack", 1, 1));
            AlarmQueueButtons.Add(new AlarmQueueButton(AlarmQueueButtonEnum.AckAll, "Ack All", 1, 2));
            AlarmQueueButtons.Add(new AlarmQueueButton(AlarmQueueButtonEnum.Clear, "Clear", 2, 1));
            AlarmQueueButtons.Add(new AlarmQueueButton(AlarmQueueButtonEnum.ClearAll, "Clear All", 2, 2));

            // Defaults for Shunt/Force Queues
            ShuntForceQueueColumns = new List<ShuntForceQueueColumn>();
            // Same widths as the alarm queue for the first five columns, then 85 for each forced
            // column: 270+150+90+85+95+85+85+85 = 945 in all.
            ShuntForceQueueColumns.Add(new ShuntForceQueueColumn(ShuntForceQueueColumnEnum.Panel, "Panel Description", HorizJust.Left, 270));
            ShuntForceQueueColumns.Add(new ShuntForceQueueColumn(ShuntForceQueueColumnEnum.PointType, "Point Type", HorizJust.Left, 150));
            ShuntForceQueueColumns.Add(new ShuntForceQueueColumn(ShuntForceQueueColumnEnum.PointName, "Point Name", HorizJust.Left, 90));
            ShuntForceQueueColumns.Add(new ShuntForceQueueColumn(ShuntForceQueueColumnEnum.AlarmShunted, "Alarm Shunted", HorizJust.Left, 85));
            ShuntForceQueueColumns.Add(new ShuntForceQueueColumn(ShuntForceQueueColumnEnum.PointShunted, "Point Shunted", HorizJust.Left, 95));
            ShuntForceQueueColumns.Add(new ShuntForceQueueColumn(ShuntForceQueueColumnEnum.ForcedOn, "Forced On", HorizJust.Left, 85));
            ShuntForceQueueColumns.Add(new ShuntForceQueueColumn(ShuntForceQueueColumnEnum.ForcedOff, "Forced Off", HorizJust.Left, 85));
            ShuntForceQueueColumns.Add(new ShuntForceQueueColumn(ShuntForceQueueColumnEnum.ForcedNormal, "Forced Normal", HorizJust.Left, 85));

            // Six buttons in a three-row, two-column grid: Up and Down on row 1, then each single
            // clear action at column 1 beside its clear-all version at column 2.
            ShuntForceQueueButtons = new List<ShuntForceQueueButton>();
            ShuntForceQueueButtons.Add(new ShuntForceQueueButton(ShuntForceQueueButtonEnum.Up, "Up", 1, 1));
            ShuntForceQueueButtons.Add(new ShuntForceQueueButton(ShuntForceQueueButtonEnum.Down, "Down", 1, 2));
            ShuntForceQueueButtons.Add(new ShuntForceQueueButton(ShuntForceQueueButtonEnum.ClearForce, "Clear Force", 2, 1));
            ShuntForceQueueButtons.Add(new ShuntForceQueueButton(ShuntForceQueueButtonEnum.ClearAllForces, "Clear All Forces", 2, 2));
            ShuntForceQueueButtons.Add(new ShuntForceQueueButton(ShuntForceQueueButtonEnum.ClearShunt, "Clear Shunt", 3, 1));
            ShuntForceQueueButtons.Add(new ShuntForceQueueButton(ShuntForceQueueButtonEnum.ClearAllShunts, "Clear All Shunts", 3, 2));

            // Defaults for Comment Tab
            ResponseComments = new List<string>();

            // Defaults for Tab Property
            TabPosition = Position.Bottom;

            // Defaults for Alarm Ack Properties
            AckOperation = global::CaldaVan.ISTree.AckOperation.AckOnly;
            AckButtonText = "Ack";

            // Defaults for Alarm Clear Properties
            ClearOperation = global::CaldaVan.ISTree.ClearOperation.ClearAndClose;
            ClearButtonText = "Clear";
        }

        /// <summary>
        /// Starts from the base errors, treating a null result as no errors, and returns null
        /// instead of an empty list when nothing is wrong, so callers read null as valid.
        /// </summary>
        public override List<UIFramework.PropertyError> Validate()
        {
            List<UIFramework.PropertyError> errorMessages = base.Validate();
            if (errorMessages == null)
                errorMessages = new List<UIFramework.PropertyError>();

            // Every error added below carries this PropertyInfo, so all messages point at the
            // AlarmQueueButtons list.
            PropertyInfo buttonProp = GetType().GetProperty("AlarmQueueButtons");
            // One error is added per offending button, so three buttons at row 0 give three
            // identical messages. Example: Row 1 with Column 0 fails because the column is below
            // 1; as both are bytes, only a value of 0 fails.
            foreach (AlarmQueueButton queueButton in AlarmQueueButtons)
                if (queueButton.Column < 1 || queueButton.Row < 1)
                {
                    errorMessages.Add(new UIFramework.PropertyError("Alarm Queue Buttons' Row and Column must be greater than zero.", buttonProp));
                }

            if (errorMessages.Count > 0)
                return errorMessages;

            return null;
        }
    }
}
