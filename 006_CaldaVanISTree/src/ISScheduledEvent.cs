/*
 * Represents a scheduled event as an IO point that also keeps a list of alarm zones and output
 * points. It can auto-create a two-state button screen object for itself. The button labels itself
 * with the event in both states, and an expression on the event makes it turn red with white text
 * while the event is active.
 */
using System.Collections.Generic;
using System.Windows.Media;
using CaldaVan.UIFramework;

namespace CaldaVan.ISTree
{
    [Layout(UIFramework.LayoutType.StackedItemControl, false)]
    public class ISScheduledEvent : ISIOPoint
    {
        [ControlType(UIFramework.UIControlType.ListBox, Label = "Alarm Zone and Output List:", LabelID = "ALARMANDOUTPUTZONELIST")]
        [RuleType(UIFramework.UIRuleType.ValidationType, DataType = typeof(ISAlarmZone))]
        [RuleType(UIFramework.UIRuleType.ValidationType, DataType = typeof(ISIOPoint))]
        public List<ISObject> AlarmZoneAndOutputList { get; set; }

        public ISScheduledEvent()
            : base()
        {
            Name = "New Scheduled Event";
            // Scheduled events are logged by default, and the target list starts empty rather than
            // null.
            WriteToLog = true;
            AlarmZoneAndOutputList = new List<ISObject>();
        }

        /// <summary>
        /// Uses the base IO point rules unchanged.
        /// </summary>
        public override bool IsValidAction(ActionType actionType)
        {
            return BaseIsValidAction(actionType);
        }

        /// <summary>
        /// Only ISScreenObject can be auto-created; any other requested type yields null.
        /// </summary>
        public override T AutoCreate<T>()
        {
            if (typeof(T) == typeof(ISScreenObject))
            {
                //	Object sounds are assumed to say "click".
                ISSound click = Project.Root_ApplicationSounds.FindChild<ISSound>("Click.wav", true);
                //	An easy way to create a button...
                ISScreenObject so = new ISScreenObject();
                so.Name = Name;
                so.Style = ScreenObjectStyle.Button;
                so.LogOnClick = true;
                so.SetRectRegion(0, 0, 75, 25);

                //	The normal state...
                ObjectState normalState = so.States[0];
                normalState.Name = "Normal";
                normalState.LabelObject = this;

                //	The on state...
                ObjectState activeState = so.CreateState();
                activeState.Name = "Active";
                // The active state's expression refers to this event with value 0 and no qualifier
                // or operator.
                activeState.ActiveExpression.Add(
                    new Expression(this, 0, ExprQualifierType.None, ExprOperatorType.None)
                    );
                activeState.InteriorColor = Colors.Red;
                activeState.LabelObject = this;
                activeState.LabelColor = Colors.White;
                so.States.Add(activeState);

                return so as T;
            }
            else
                return null;
        }
    }
}
