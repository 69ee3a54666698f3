/*
 * Models a workstation node in the tree: its attributed properties tell the UI framework which
 * control to build for each setting, with DataType rules naming the node type each point picker
 * accepts. Redundancy, deadman and alarm-queue settings are stored as references to other tree
 * nodes, which the constructor leaves null until set. CanDelete and IsValidAction override base
 * behaviour, the latter accepting every action the base accepts plus a fixed set of computer
 * actions. ForcedRoutingMask, ForcedUserMask and IsLocked carry no control attribute.
 */
using System;
using System.Windows;
using CaldaVan.UIFramework;
using System.Collections.Generic;

namespace CaldaVan.ISTree
{
    [Layout(LayoutType.TableHorizontal, false)]
    public class ISComputer : ISObject
    {
        /// <summary>
        /// StartupPoint and TrainingPoint both name ISIOPoint as the type their picker accepts.
        /// </summary>
        [ControlType(UIControlType.IOPoint, Label = "Startup Point:", LabelID="STARTUPPOINT")]
        [RuleType(UIRuleType.DataType, DataType = typeof(ISIOPoint))]
        public ISIOPoint StartupPoint
        {
            get;
            set;
        }

        [ControlType(UIControlType.IOPoint, Label = "Training Point:", LabelID="TRAININGPOINT")]
        [RuleType(UIRuleType.DataType, DataType = typeof(ISIOPoint))]
        public ISIOPoint TrainingPoint
        {
            get;
            set;
        }

        [ControlType(UIControlType.IOPoint, Label = "Routing Mask:", LabelID="ROUTINGMASK")]
        [RuleType(UIRuleType.DataType, DataType = typeof(ISRoutingMask))]
        public ISRoutingMask RoutingMask
        {
            get;
            set;
        }

        /// <summary>
        /// The two live-compare flags are independent checkboxes, one for invalid reads and one for
        /// valid reads, both false after construction.
        /// </summary>
        [ControlType(UIControlType.CheckBox, Label = "Live Compare On Invalid Read:", LabelID="LIVECOMPAREINVALID")]
        public bool LiveCompareInvalidRead
        {
            get;
            set;
        }

        [ControlType(UIControlType.CheckBox, Label = "Live Compare On Valid Read:", LabelID="LIVECOMPAREVALID")]
        public bool LiveCompareValidRead
        {
            get;
            set;
        }

        [ControlType(UIControlType.ComboList, Label = "Shutdown Action:", LabelID="SHUTDOWNACTION")]
        public ShutdownActions ShutdownAction
        {
            get;
            set;
        }

        [ControlType(UIControlType.CheckBox, Label = "Restore Previous Screen:", LabelID="RESTOREPREVIOUSSCREEN")]
        public bool RestorePreviousScreen
        {
            get;
            set;
        }

        [ControlType(UIControlType.CheckBox, Label = "Use Node Name for Display Label:", LabelID="USENODENAMEFORDISPLAYLABEL")]
        public bool UseNodeNameForDisplayLabel
        {
            get;
            set;
        }

        [ControlType(UIControlType.CheckBox, Label = "Redundancy Enabled:", LabelID="REDUNDANCYENABLED")]
        public bool RedundancyEnabled
        {
            get;
            set;
        }

        /// <summary>
        /// The BoolValue rule names "Logout" with BoolValue false, the same name as the
        /// ShutdownActions.Logout value the constructor sets as the default shutdown action.
        /// </summary>
        [ControlType(UIControlType.CheckBox, Label = "Auto Retry On Shutdown:", LabelID="AUTORETRYONSHUTDOWN")]
        [RuleType(UIRuleType.BoolValue, StringValue = "Logout", BoolValue = false)]
        public bool AutoRetryOnShutdown
        {
            get;
            set;
        }

        /// <summary>
        /// Both redundancy points carry a BoolValue rule naming the RedundancyEnabled property with
        /// false; that checkbox itself starts false.
        /// </summary>
        [ControlType(UIControlType.IOPoint, Label = "Online/Offline Point:", LabelID="REDUNDANCYONLINE")]
        [RuleType(UIRuleType.DataType, DataType = typeof(ISIOPoint))]
        [RuleType(UIRuleType.BoolValue, StringValue = "RedundancyEnabled", BoolValue = false)]
        public ISIOPoint RedundancyOnlinePoint
        {
            get;
            set;
        }

        [ControlType(UIControlType.IOPoint, Label = "Is Master Point:", LabelID="ISMASTER")]
        [RuleType(UIRuleType.DataType, DataType = typeof(ISIOPoint))]
        [RuleType(UIRuleType.BoolValue, StringValue = "RedundancyEnabled", BoolValue = false)]
        public ISIOPoint RedundancyMasterPoint
        {
            get;
            set;
        }

        /// <summary>
        /// The deadman settings combine a system time period node, a timeout in minutes and a
        /// point; after construction all are null except the timeout.
        /// </summary>
        [ControlType(UIControlType.IOPoint, Label = "Deadman Mode System Time Period:", LabelID="DEADMANTIMEPERIOD")]
        [RuleType(UIRuleType.DataType, DataType = typeof(ISSystemTimePeriod))]
        public ISSystemTimePeriod DeadmanSystemTimePeriod
        {
            get;
            set;
        }

        /// <summary>
        /// The range rules allow 1 through ushort.MaxValue (65535) minutes; the constructor's
        /// default of 30 lies inside it, while the type itself would also admit 0.
        /// </summary>
        [ControlType(UIControlType.TextBoxRequired, Label = "Deadman Timeout (minutes):", LabelID="DEADMANTIMEOUT")]
        [RuleType(UIRuleType.MinValueInclusive, IntValue = 1)]
        [RuleType(UIRuleType.MaxValueInclusive, IntValue = ushort.MaxValue)]
        public ushort DeadmanTimeoutMinutes
        {
            get;
            set;
        }

        [ControlType(UIControlType.IOPoint, Label = "Deadman Point:", LabelID="DEADMANPOINT")]
        [RuleType(UIRuleType.DataType, DataType = typeof(ISIOPoint))]
        public ISIOPoint DeadmanPoint
        {
            get;
            set;
        }

        [ControlType(UIControlType.IOPoint, Label = "'Ack Required Alarm In Queue' Point:", LabelID="ACKREQUIREDALARMINQUEUE")]
        [RuleType(UIRuleType.DataType, DataType = typeof(ISIOPoint))]
        public ISIOPoint AckRequiredAlarmInQueue
        {
            get;
            set;
        }

        [ControlType(UIControlType.IOPoint, Label = "'Higher Priority Alarm In Queue' Point:", LabelID="HIGHERPRIORITYALARMINQUEUE")]
        [RuleType(UIRuleType.DataType, DataType = typeof(ISIOPoint))]
        public ISIOPoint HigherPriorityAlarmInQueue
        {
            get;
            set;
        }

        [ControlType(UIControlType.IOPoint, Label = "Sign On Reader:", LabelID="SIGNONREADER")]
        [RuleType(UIRuleType.DataType, DataType = typeof(ISReader))]
        public ISReader SignOnReader
        {
            get;
            set;
        }

        [ControlType(UIControlType.IOPoint, Label = "Card Add Reader:", LabelID="CARDADDREADER")]
        [RuleType(UIRuleType.DataType, DataType = typeof(ISReader))]
        public ISReader CardAddReader
        {
            get;
            set;
        }

        [ControlType(UIControlType.IOPoint, Label = "Voice:", LabelID="VOICE")]
        [RuleType(UIRuleType.DataType, DataType = typeof(ISVoice))]
        public ISVoice Voice
        {
            get;
            set;
        }

        /// <summary>
        /// Besides the ISIOPoint type, the rule names the PointType field with the value
        /// "PointType.Monitor"; the Keyboard picker below pairs the same field with
        /// "PointType.Keyboard".
        /// </summary>
        [ControlType(UIControlType.ListWithButton, Label = "Monitor List:", LabelID="MONITORLIST")]
        [RuleType(UIRuleType.DataType, DataType = typeof(ISIOPoint), 
            DataField = "PointType", DataValue = "PointType.Monitor")]
        public List<ISIOPoint> MonitorList
        {
            get;
            set;
        }

        [ControlType(UIControlType.IOPoint, Label = "Keyboard:", LabelID="KEYBOARD")]
        [RuleType(UIRuleType.DataType, DataType = typeof(ISIOPoint),
            DataField = "PointType", DataValue = "PointType.Keyboard")]
        public ISIOPoint Keyboard
        {
            get;
            set;
        }

        [ControlType(UIControlType.IOPoint, Label = "Intercom:", LabelID="INTERCOM")]
        [RuleType(UIRuleType.DataType, DataType = typeof(ISIOPoint))]
        public ISIOPoint IntercomStation
        {
            get;
            set;
        }

        /// <summary>
        /// Allows deletion only when Parent.Count is above 1: a count of 2 gives true, while 1
        /// gives false, so a lone computer cannot be deleted this way.
        /// </summary>
        public override bool CanDelete
        {
            get 
            { 
                return (Parent.Count > 1); 
            }
        }

        /// <summary>
        /// This and the two properties below have no ControlType attribute, unlike the settings
        /// above, and the constructor leaves them at their defaults, null and false.
        /// </summary>
        public ISRoutingMask ForcedRoutingMask
        {
            get;
            set;
        }

        public ISUserMask ForcedUserMask
        {
            get;
            set;
        }

        public bool IsLocked
        {
            get;
            set;
        }

        /// <summary>
        /// Gives each editable setting its starting value: point references null, checkboxes false,
        /// a 30-minute deadman timeout, Logout as shutdown action and an empty monitor list, so
        /// MonitorList starts non-null.
        /// </summary>
        public ISComputer()
        {
            Name = "New Computer";
            StartupPoint = null;
            TrainingPoint = null;
            RoutingMask = null;
            LiveCompareInvalidRead = false;
            LiveCompareValidRead = false;
            ShutdownAction = ShutdownActions.Logout;
            AutoRetryOnShutdown = false;
            RestorePreviousScreen = false;
            UseNodeNameForDisplayLabel = false;
            RedundancyEnabled = false;
            RedundancyOnlinePoint = null;
            RedundancyMasterPoint = null;
            DeadmanSystemTimePeriod = null;
            DeadmanTimeoutMinutes    = 30;
            DeadmanPoint = null;
            SignOnReader = null;
            CardAddReader = null;
            Voice = null;
            MonitorList = new List<ISIOPoint>();
            Keyboard = null;
            IntercomStation = null;
            AckRequiredAlarmInQueue = null;
            HigherPriorityAlarmInQueue=null;
        }

        /// <summary>
        /// Accepts an action when the base check, run first, accepts it; otherwise only the twelve
        /// cases listed below return true, for example LockWorkstation, and any other type falls
        /// through to false.
        /// </summary>
        public override bool IsValidAction(ActionType actionType)
        {
            if (BaseIsValidAction(actionType))
                return true;

            switch (actionType)
            {
                case ActionType.MaskComputer:
                case ActionType.LockWorkstation:
                case ActionType.UnlockWorkstation:
                case ActionType.Page:
                case ActionType.Validate:
                case ActionType.If:
                case ActionType.IfNot:
                case ActionType.AndIf:
                case ActionType.AndIfNot:
                case ActionType.OrIf:
                case ActionType.OrIfNot:
                case ActionType.XorIf:
                    return true;
            }
            return false;
        }
    }
}
