/*
 * Holds the settings of a guard tour: its type, alarm interval, points to visit and four action
 * lists for start, stop, timeout and out-of-sequence events. The four lists are stored on their
 * own but edited together through TourActions, which bundles them in a fixed order. A change of
 * tour type in the editor calls OnTourTypeChanged through the Notify rule. Validate checks each
 * action list, and AlarmIntervalMilliseconds turns the interval into milliseconds.
 */
using System;
using System.Collections.Generic;
using CaldaVan.UIFramework;
using CaldaVan.CommonUtil;

namespace CaldaVan.ISTree
{
    [LayoutAttribute(LayoutType.OneSection, false)]
    public class ISGuardTour : ISObject
    {
        [ControlTypeAttribute(UIControlType.Combo, Label = "Tour Type:", LabelID = "TOURTYPE"),
        RuleTypeAttribute(UIRuleType.Notify, StringValue="OnTourTypeChanged")]
        public TourType TourType { get; set; }

        [ControlTypeAttribute(UIControlType.Numeric, Label = "Alarm Interval:", LabelID = "ALARMINTERVAL"),
        RuleTypeAttribute(UIRuleType.MinValue, IntValue = 0)]
        public uint AlarmInterval { get; set; }

        [ControlTypeAttribute(UIControlType.CheckBox, Label = "Alarm Interval In Seconds:", LabelID = "ALARMINTERVALINSEC")]
        public bool AlarmIntervalInSeconds { get; set; }

        /// <summary>
        /// Both the start and stop flags are hidden when the type is Sequenced, and
        /// OnTourTypeChanged sets them to true in that case.
        /// </summary>
        [ControlTypeAttribute(UIControlType.CheckBox, Label = "First Point Starts:", LabelID = "FIRSTPOINTSTARTSTHETOUR"),
        RuleTypeAttribute(UIRuleType.HiddenIf, StringValue = "TourType", IntValue = (int)TourType.Sequenced)]
        public bool FirstPointStartsTour { get; set; }

        [ControlTypeAttribute(UIControlType.CheckBox, Label = "Last Point Stops:", LabelID = "LASTPOINTSTOPSTHETOUR"),
        RuleTypeAttribute(UIRuleType.HiddenIf, StringValue = "TourType", IntValue = (int)TourType.Sequenced)]
        public bool LastPointStopsTour { get; set; }

        [ControlTypeAttribute(UIControlType.GridView, Label = "Points:", LabelID = "POINTS"),
        RuleTypeAttribute(UIRuleType.ObjectType, DataType = typeof(ISIOPoint))]
        public List<ISIOPoint> PointList { get; set; }

        public ActionArray StartActions { get; set; }
        public ActionArray StopActions { get; set; }
        public ActionArray TimeoutActions { get; set; }
        public ActionArray OutOfSequenceActions { get; set; }
        
        /// <summary>
        /// The Populate rules label slots 0 to 3 in the same order the getter and setter use.
        /// DoNotSerialize keeps this bundle out of saved data, since the four separate lists are
        /// what gets stored.
        /// </summary>
        [ControlTypeAttribute(UIControlType.CompoundGrid, Label = "Tour Actions", LabelID = "TOURACTIONS"),
        RuleTypeAttribute(UIRuleType.Populate, StringValue = "Start", IntValue=0),
        RuleTypeAttribute(UIRuleType.Populate, StringValue = "Stop", IntValue=1),
        RuleTypeAttribute(UIRuleType.Populate, StringValue = "Timeout", IntValue=2),
        RuleTypeAttribute(UIRuleType.Populate, StringValue = "Out of Sequence", IntValue=3),
        DoNotSerializeAttribute]
        public ComboActionArray TourActions
        {
            get
            {
                // A new bundle is built on every read, in the order Start, Stop, Timeout, Out of
                // Sequence.
                ComboActionArray cba = new ComboActionArray();
                cba.Add(StartActions);
                cba.Add(StopActions);
                cba.Add(TimeoutActions);
                cba.Add(OutOfSequenceActions);
                return cba;
            }
            set
            {
                // Reads entries by position, so the incoming bundle must hold at least four
                // entries in the same order the getter builds them.
                StartActions = value[0];
                StopActions = value[1];
                TimeoutActions = value[2];
                OutOfSequenceActions = value[3];
            }
        }

        public ISGuardTour()
        {
            Name = "New Guard Tour";
            TourType = CaldaVan.ISTree.TourType.Sequenced;
            AlarmInterval = 1;
            FirstPointStartsTour = false;
            LastPointStopsTour = false;
            StartActions = new ActionArray();
            StopActions = new ActionArray();
            TimeoutActions = new ActionArray();
            OutOfSequenceActions = new ActionArray();
            PointList = new List<ISIOPoint>();
            AlarmIntervalInSeconds = false;
        }

        /// <summary>
        /// Multiplies by 1000, then by 60 unless the interval is in seconds. For example, an
        /// interval of 5 in minutes gives 5 × 1000 × 60 = 300000, while 5 in seconds gives 5000. An
        /// interval of 0 returns 1, so the result is never zero.
        /// </summary>
        public uint AlarmIntervalMilliseconds()
        {
            uint alarmInterval = AlarmInterval * 1000;
            if (!AlarmIntervalInSeconds)
                alarmInterval *= 60;
            if (alarmInterval == 0)
                alarmInterval = 1;
            return alarmInterval;
        }

        public override List<PropertyError> Validate()
        {
            List<PropertyError> errorList = base.Validate();
            if(errorList == null)
                errorList = new List<PropertyError>();

            // Each action list is checked under its own stored property, not under TourActions.
            // All four calls add to the same errorList.
            ValidateActions(GetType().GetProperty("StartActions"), "", StartActions, true, errorList);
            ValidateActions(GetType().GetProperty("StopActions"), "", StopActions, true, errorList);
            ValidateActions(GetType().GetProperty("TimeoutActions"), "", TimeoutActions, true, errorList);
            ValidateActions(GetType().GetProperty("OutOfSequenceActions"), "", OutOfSequenceActions, true, errorList);

            if (errorList.Count > 0)
                return errorList;
            return null;
        }

        #region Notifications
        /// <summary>
        /// Receives the newly picked value and stores it itself. Switching to Sequenced sets both
        /// start and stop flags to true; any other type leaves them as they were.
        /// </summary>
        public void OnTourTypeChanged(object value)
        {
            TourType = (TourType)value;
            if (TourType == ISTree.TourType.Sequenced)
            {
                FirstPointStartsTour = true;
                LastPointStopsTour = true;
            }
        }
        #endregion Notifications
    }
}
