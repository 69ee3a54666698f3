/*
 * Holds the configuration and runtime state of one I/O point that sits under an RTU. Most public
 * properties carry ControlType and RuleType attributes, which the UI framework reads to build an
 * editor with enable rules, value lists and numeric limits. The six action lists are exposed in
 * two index-ordered ComboActionArray properties; these are rebuilt on every get and split apart by
 * index on set, and Validate walks them. The runtime flags State, Forced and Shunted answer
 * Evaluate, using the PointSelectionType codes that GetEvaluationSelections offers. ImageKey,
 * ValueName and DownloadRequiredCheck defer to RTUParent when the point has one.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Media;
using System.Windows;

using CaldaVan.CommonUtil;
using CaldaVan.UIFramework;

namespace CaldaVan.ISTree
{
    [Layout(LayoutType.Horizontal, false)]
    public class ISIOPoint : ISObject
    {
        #region Properties
        #region RTU Physical Tab
        /// <summary>
        /// Many Enable rules below name this property by its string name in StringValue, so
        /// renaming it means updating every one of those strings.
        /// </summary>
        [ControlType(UIControlType.Checkbox,
                     Label = "Panel Will Transmit",
                     LabelID = "RTUWILLTRANSMIT")]
        public bool RTUWillTransmit { get; set; }
        #endregion

        #region Operation Tab
        [ControlType(UIControlType.Checkbox,
                     Label = "Add To Queue On High",
                     LabelID = "ADDTOQUEUEONHIGH")]
        [RuleType(UIRuleType.Enable, StringValue = "RTUWillTransmit", BoolValue = false)]
        public bool AddToQueueOnHigh { get; set; }

        [ControlType(UIControlType.Checkbox,
                     Label = "Add To Queue On Low",
                     LabelID = "ADDTOQUEUEONLOW")]
        [RuleType(UIRuleType.Enable, StringValue = "RTUWillTransmit", BoolValue = false)]
        public bool AddToQueueOnLow { get; set; }

        /// <summary>
        /// The second Enable rule names two properties in one comma-separated string, so this
        /// checkbox depends on both queue flags as well as on RTUWillTransmit.
        /// </summary>
        [ControlType(UIControlType.Checkbox,
                     Label = "Auto Clear On Normal",
                     LabelID = "AUTOCLEARONNORMAL")]
        [RuleType(UIRuleType.Enable, StringValue = "RTUWillTransmit", BoolValue = false)]
        [RuleType(UIRuleType.Enable, StringValue = "AddToQueueOnHigh,AddToQueueOnLow", BoolValue = false)]
        public bool AutoClearOnNormal { get; set; }

        [ControlType(UIControlType.Checkbox,
                     Label = "Clear Only On Normal",
                     LabelID = "CLEARONLYONNORMAL")]
        [RuleType(UIRuleType.Enable, StringValue = "RTUWillTransmit", BoolValue = false)]
        [RuleType(UIRuleType.Enable, StringValue = "AddToQueueOnHigh,AddToQueueOnLow", BoolValue = false)]
        public bool ClearOnlyOnNormal { get; set; }

        [ControlType(UIControlType.Checkbox,
                     Label = "Acknowledge Required",
                     LabelID = "ACKREQUIRED")]
        [RuleType(UIRuleType.Enable, StringValue = "RTUWillTransmit", BoolValue = false)]
        [RuleType(UIRuleType.Enable, StringValue = "AddToQueueOnHigh,AddToQueueOnLow", BoolValue = false)]
        public bool AckRequired { get; set; }

        [ControlType(UIControlType.Checkbox,
                     Label = "Latch Point",
                     LabelID = "LATCHPOINT")]
        [RuleType(UIRuleType.Enable, StringValue = "RTUWillTransmit", BoolValue = false)]
        [RuleType(UIRuleType.Enable, StringValue = "AddToQueueOnHigh,AddToQueueOnLow", BoolValue = false)]
        public bool LatchPoint { get; set; }

        [ControlType(UIControlType.Checkbox,
                     Label = "Report Required",
                     LabelID = "REPORTREQUIRED")]
        [RuleType(UIRuleType.Enable, StringValue = "RTUWillTransmit", BoolValue = false)]
        [RuleType(UIRuleType.Enable, StringValue = "AddToQueueOnHigh,AddToQueueOnLow", BoolValue = false)]
        public bool ReportRequired { get; set; }

        [ControlType(UIControlType.Checkbox,
                     Label = "WriteToLog",
                     LabelID = "WRITETOLOG")]
        [RuleType(UIRuleType.Enable, StringValue = "RTUWillTransmit", BoolValue = false)]
        public bool WriteToLog { get; set; }

        /// <summary>
        /// Besides the ISRoutingLevel entries, the list offers an extra "All" entry; the
        /// constructor leaves the property null.
        /// </summary>
        [ControlType(UIControlType.EditCombo,
                     Label = "Routing Level:",
                     LabelID = "ROUTINGLEVEL")]
        [RuleType(UIRuleType.Enable, StringValue = "RTUWillTransmit", BoolValue = false)]
        [RuleType(UIRuleType.DataValueList, DataType=typeof(ISRoutingLevel),StringValue="All")]
        public ISRoutingLevel RoutingLevel { get; set; }
        #endregion

        #region RTU Physical Tab
        /// <summary>
        /// Delay uses this value only while TempPulseCounter is null; the constructor sets it to
        /// 1000.
        /// </summary>
        [ControlType(UIControlType.IntEdit,
                     Label = "Pulse Delay (millisec):",
                     LabelID = "PULSEDELAY")]
        [RuleType(UIRuleType.MinValue, IntValue = 0)]
        [RuleType(UIRuleType.MaxValue, IntValue = 65536)]
        public uint PulseDelay { get; set; }

        /// <summary>
        /// When this is set, Delay returns the counter's CurrentValue instead of PulseDelay.
        /// </summary>
        [ControlType(UIControlType.ObjectCombo,
                     Label = "Temp Pulse Counter:",
                     LabelID = "TEMPPULSECOUNTER")]
        [RuleType(UIRuleType.ObjectValueList, DataType = typeof(ISCounter))]
        public ISCounter TempPulseCounter { get; set; }

        /// <summary>
        /// The property is typed as ISIOPoint, but the selectable objects come from the ISCamera
        /// and ISGenProtoCamera lists. The video options below refer to it by name with HasValue
        /// rules.
        /// </summary>
        [ControlType(UIControlType.ObjectCombo,
                     Label = "Camera or System Monitor:",
                     LabelID = "CAMERAORSYSTEMMONITOR")]
        [RuleType(UIRuleType.Enable, StringValue = "RTUWillTransmit", BoolValue = false)]
        [RuleType(UIRuleType.ObjectValueList, DataType=typeof(ISCamera))]
        [RuleType(UIRuleType.ObjectValueList, DataType=typeof(ISGenProtoCamera))]
        public ISIOPoint CameraOrSystemMonitor { get; set; }

        [ControlType(UIControlType.Checkbox,
                     Label = "Display Video",
                     LabelID = "DISPLAYVIDEO")]
        [RuleType(UIRuleType.Enable, StringValue = "RTUWillTransmit", BoolValue = false)]
        [RuleType(UIRuleType.Enable, StringValue = "CameraOrSystemMonitor", HasValue=false)]
        public bool DisplayVideo { get; set; }

        [ControlType(UIControlType.Checkbox,
                     Label = "Stop on Normal",
                     LabelID = "STOPONNORMAL")]
        [RuleType(UIRuleType.Enable, StringValue = "RTUWillTransmit", BoolValue = false)]
        [RuleType(UIRuleType.Enable, StringValue = "CameraOrSystemMonitor", HasValue=false)]
        public bool StopOnNormal { get; set; }

        [ControlType(UIControlType.Checkbox,
                     Label = "Post-Alarm",
                     LabelID = "POSTALARM")]
        [RuleType(UIRuleType.Enable, StringValue = "RTUWillTransmit", BoolValue = false)]
        [RuleType(UIRuleType.Enable, StringValue = "CameraOrSystemMonitor", HasValue = false)]
        public bool PostAlarm { get; set; }

        /// <summary>
        /// Only the six listed values are offered, and each fits in a byte. The constructor starts
        /// the value at 0.
        /// </summary>
        [ControlType(UIControlType.EditCombo,
                     Label = "Duration (in seconds):",
                     LabelID = "DURATIONINSECONDS")]
        [RuleType(UIRuleType.ValueList, IntValue = 5)]
        [RuleType(UIRuleType.ValueList, IntValue = 10)]
        [RuleType(UIRuleType.ValueList, IntValue = 15)]
        [RuleType(UIRuleType.ValueList, IntValue = 30)]
        [RuleType(UIRuleType.ValueList, IntValue = 45)]
        [RuleType(UIRuleType.ValueList, IntValue = 60)]
        [RuleType(UIRuleType.Enable, StringValue = "RTUWillTransmit", BoolValue = false)]
        [RuleType(UIRuleType.Enable, StringValue = "CameraOrSystemMonitor", HasValue = false)]
        [RuleType(UIRuleType.Enable, StringValue = "PostAlarm", BoolValue = false)]
        public byte PostAlarmDuration { get; set; }

        [ControlType(UIControlType.Checkbox,
                     Label = "Pre-Alarm",
                     LabelID = "PREALARM")]
        [RuleType(UIRuleType.Enable, StringValue = "RTUWillTransmit", BoolValue = false)]
        [RuleType(UIRuleType.Enable, StringValue = "CameraOrSystemMonitor", HasValue = false)]
        [RuleType(UIRuleType.Enable, StringValue = "PostAlarm", BoolValue = false)]
        public bool PreAlarm { get; set; }

        /// <summary>
        /// Unlike PostAlarmDuration, this depends on both the PreAlarm and the PostAlarm flags, as
        /// well as on the transmit and camera rules.
        /// </summary>
        [ControlType(UIControlType.EditCombo,
                     Label = "Duration (in seconds):",
                     LabelID = "DURATIONINSECONDS")]
        [RuleType(UIRuleType.ValueList, IntValue = 5)]
        [RuleType(UIRuleType.ValueList, IntValue = 10)]
        [RuleType(UIRuleType.ValueList, IntValue = 15)]
        [RuleType(UIRuleType.ValueList, IntValue = 30)]
        [RuleType(UIRuleType.ValueList, IntValue = 45)]
        [RuleType(UIRuleType.ValueList, IntValue = 60)]
        [RuleType(UIRuleType.Enable, StringValue = "RTUWillTransmit", BoolValue = false)]
        [RuleType(UIRuleType.Enable, StringValue = "CameraOrSystemMonitor", HasValue = false)]
        [RuleType(UIRuleType.Enable, StringValue = "PreAlarm", BoolValue = false)]
        [RuleType(UIRuleType.Enable, StringValue = "PostAlarm", BoolValue = false)]
        public byte PreAlarmDuration { get; set; }

        [ControlType(UIControlType.ObjectCombo,
                     Label = "Alarm Screen:",
                     LabelID = "ALARMSCREEN")]
        [RuleType(UIRuleType.Enable, StringValue = "RTUWillTransmit", BoolValue = false)]
        [RuleType(UIRuleType.ObjectValueList, DataType = typeof(ISScreen))]
        public ISScreen AlarmScreen { get; set; }

        [ControlType(UIControlType.ObjectCombo,
                     Label = "Acknowledge Status Point:",
                     LabelID = "ACKSTATUSPOINT")]
        [RuleType(UIRuleType.Enable, StringValue = "RTUWillTransmit", BoolValue = false)]
        [RuleType(UIRuleType.ObjectValueList, DataType = typeof(ISIOPoint))]
        public ISIOPoint AcknowledgeStatusPoint { get; set; }

        [ControlType(UIControlType.ObjectCombo,
                     Label = "Silence Alarm Sound Point:",
                     LabelID = "SILENCEALARMSOUNDPOINT")]
        [RuleType(UIRuleType.ObjectValueList, DataType = typeof(ISIOPoint))]
        public ISIOPoint SilenceAlarmSoundPoint { get; set; }
        #endregion

        #region Miscellaneous tab
        /// <summary>
        /// Index 1 of QueueActionArrays, shown as "On Queue 'Action' Button".
        /// </summary>
        public ActionArray QueueActionActions { get; set; }
        /// <summary>
        /// Index 0 of QueueActionArrays, shown as "On Queue Selection".
        /// </summary>
        public ActionArray QueueSelectionActions { get; set; }
        [ControlType(UIControlType.SingleLineEdit,
                     Label = "Queue Label On Low:",
                     LabelID = "QUEUELABELONLOW")]
        public string LowQueueLabel { get; set; }
        [ControlType(UIControlType.SingleLineEdit,
                     Label = "Queue Label On High:",
                     LabelID = "QUEUELABELONHIGH")]
        public string HighQueueLabel { get; set; }
        [ControlType(UIControlType.EditCombo,
                     Label = "Priority:",
                     LabelID = "QUEUEPRIORITY")]
        [RuleType(UIRuleType.DataValueList, DataType=typeof(ISPriority))]
        public ISPriority Priority { get; set; }
        /// <summary>
        /// The "High State" combo maps the text "Active" to false and "Normal" to true, so a
        /// checked Inverted shows as "Normal".
        /// </summary>
        [ControlType(UIControlType.EditCombo,
                     Label = "High State:",
                     LabelID = "INVERTED")]
        [RuleType(UIRuleType.ValueList, StringValue = "Active", BoolValue = false, DataType=typeof(bool))]
        [RuleType(UIRuleType.ValueList, StringValue = "Normal", BoolValue = true, DataType=typeof(bool))]
        public bool Inverted { get; set; }
        [ControlType(UIControlType.SingleLineEdit,
                     Label = "Operator Instructions:",
                     LabelID = "OPERATORINSTRUCTIONS")]
        public string OperatorInstructions { get; set; }
        [ControlType(UIControlType.Checkbox,
                     Label = "Auto Speak:",
                     LabelID = "AUTOSPEAK")]
        public bool AutoSpeak { get; set; }
        [ControlType(UIControlType.SingleLineEdit,
                     Label = "Output Script:",
                     LabelID = "OUTPUTSCRIPT")]
        public string OutputScript { get; set; }
        [ControlType(UIControlType.Checkbox, Label = "CR:", LabelID = "CR")]
        public bool CR { get; set; }
        [ControlType(UIControlType.Checkbox, Label = "LF:", LabelID = "LF")]
        public bool LF { get; set; }
        [ControlType(UIControlType.Checkbox, Label = "STX:", LabelID = "STX")]
        public bool STX { get; set; }
        [ControlType(UIControlType.Checkbox, Label = "ETX:", LabelID = "ETX")]
        public bool ETX { get; set; }
        [ControlType(UIControlType.ObjectListCombo,
                     Label = "Com Port On:",
                     LabelID = "COMPORTON")]
        [RuleType(UIRuleType.ObjectValueList, DataType = typeof(ISObject))]
        public List<ISObject> ScriptComPortArray { get; set; }
        /// <summary>
        /// The Enable rule names IsReader, a computed property that is true only when this object
        /// is an ISReader.
        /// </summary>
        [ControlType(UIControlType.EditCombo,
                     Label = "Email Action:",
                     LabelID = "EMAILACTION")]
        [RuleType(UIRuleType.ValueList, StringValue = "Email when point is High", IntValue = (int)EmailActionType.EmailOnHigh)]
        [RuleType(UIRuleType.ValueList, StringValue = "Email when point is Low", IntValue = (int)EmailActionType.EmailOnLow)]
        [RuleType(UIRuleType.ValueList, StringValue = "Email on point state change", IntValue = (int)EmailActionType.EmailOnChange)]
        [RuleType(UIRuleType.Enable, StringValue = "IsReader", BoolValue = true)]
        public EmailActionType EmailAction { get; set; }
        /// <summary>
        /// The list has an extra "&lt;None&gt;" entry; the constructor starts this as null.
        /// </summary>
        [ControlType(UIControlType.EditCombo,
                     Label = "Distribution List:",
                     LabelID = "DISTRIBUTIONLIST")]
        [RuleType(UIRuleType.DataValueList, StringValue = "<None>", DataType = typeof(ISDistributionList))]
        public ISDistributionList DistributionList { get; set; }
        #endregion

        #region Upload to panel
        /// <summary>
        /// The four lists below are indexes 0 to 3 of AutomatedActionArrays, in the order in which
        /// they are declared here.
        /// </summary>
        public ActionArray OnHighActions { get; set; }
        public ActionArray OnLowActions { get; set; }
        public ActionArray OnHighServerBasedActions { get; set; }
        public ActionArray OnLowServerBasedActions { get; set; }
        #endregion

        #region Green card Tab
        [ControlType(UIControlType.EditCombo,
                     Label = "Point Type:",
                     LabelID = "POINTTYPE")]
        [RuleType(UIRuleType.Enable)]
        public PointType PointType { get; set; }
        
        public bool State { get; set; }

        public bool Forced { get; set; }
        
        public bool Shunted { get; set; }

        /// <summary>
        /// Returns false here and is virtual. Subclasses that return true enable the ForceOn,
        /// ForceOff and ClearForce actions in IsValidAction and the "Forced" choice in
        /// GetEvaluationSelections.
        /// </summary>
        public virtual bool SupportsForce
        {
            get
            {
                return false;
            }
        }
        #endregion Green Card Tab
        #region Combo Arrays
        /// <summary>
        /// Marked DoNotSerialize, so the two backing lists are what get stored. The ValueList
        /// IntValues 0 and 1 match the order in which the getter adds them.
        /// </summary>
        [ControlType(UIControlType.ComboActionArray,
                     Label = "Queue Actions",
                     LabelID = "QUEUEACTIONS")]
        [RuleType(UIRuleType.ValueList, StringValue = "On Queue Selection", IntValue = 0)]
        [RuleType(UIRuleType.ValueList, StringValue = "On Queue 'Action' Button", IntValue = 1)]
        [DoNotSerialize]
        public ComboActionArray QueueActionArrays
        {
            get
            {
                // A new container is built on every read, so replacing or reordering its entries
                // does not change which lists the point holds; use the setter for that.
                var array = new ComboActionArray();
                array.Add(QueueSelectionActions);
                array.Add(QueueActionActions);
                return array;
            }

            set
            {
                // The setter reads value[0] and value[1] by position, so the incoming container
                // needs at least two entries in selection-then-action order.
                QueueSelectionActions = value[0];
                QueueActionActions = value[1];
            }
        }

        [ControlType(UIControlType.ComboActionArray,
                     Label = "Automated Actions",
                     LabelID = "AUTOMATEDACTIONS")]
        [RuleType(UIRuleType.ValueList, StringValue = "On High (Client)", IntValue = 0)]
        [RuleType(UIRuleType.ValueList, StringValue = "On Low (Client)", IntValue = 1)]
        [RuleType(UIRuleType.ValueList, StringValue = "On High (Engine)", IntValue = 2)]
        [RuleType(UIRuleType.ValueList, StringValue = "On Low (Engine)", IntValue = 3)]
        [DoNotSerialize]
        public ComboActionArray AutomatedActionArrays
        {
            get
            {
                // The entry order here must match the labels: 0 On High (Client), 1 On Low
                // (Client), 2 On High (Engine), 3 On Low (Engine). GridType relies on indexes 2
                // and 3 being the Engine entries.
                var array = new ComboActionArray();
                array.Add(OnHighActions);
                array.Add(OnLowActions);
                array.Add(OnHighServerBasedActions);
                array.Add(OnLowServerBasedActions);
                return array;
            }

            set
            {
                // The setter needs at least four entries, in the same order as the getter builds
                // them.
                OnHighActions = value[0];
                OnLowActions = value[1];
                OnHighServerBasedActions = value[2];
                OnLowServerBasedActions = value[3];
            }
        }
        #endregion

        #region Computed Properties
        public bool IsReader
        {
            get { return this is ISReader; }
        }

        /// <summary>
        /// For example, with a counter whose CurrentValue is 250 the result is 250; with no counter
        /// it is PulseDelay, which is 1000 after construction.
        /// </summary>
        public uint Delay
        {
            get
            {
                if (TempPulseCounter != null)
                    return TempPulseCounter.CurrentValue;
                else
                    return PulseDelay;
            }
        }

        public override string ImageKey
        {
            get
            {
                // The RTU picks the icon key for this point. Without an RTU parent, the key is the
                // fixed string "ISIOPoint".
                ISRTU rtu = RTUParent;
                if (rtu != null)
                    return rtu.IOPointImageKey(this);
                return "ISIOPoint";
            }
        }
        #endregion

        /// <summary>
        /// The `new` modifier hides the base member rather than overriding it. Code that holds this
        /// object through an ISObject reference therefore reads the base HasValue, not this one.
        /// </summary>
        public new virtual bool HasValue
        {
            get
            {
                return false;
            }
        }

        public ulong Value { get; set; }
        #endregion

        #region Constructors
        public ISIOPoint()
            : base()
        {
            // The constructor gives every property a defined starting value. Action lists and the
            // com port list are created empty rather than left null, so the combo array getters
            // and Validate always have lists to work with.
            Name = "New I/O Point";
            RTUWillTransmit = false;
            AddToQueueOnHigh =
            AddToQueueOnLow =
            AutoClearOnNormal =
            ClearOnlyOnNormal =
            AckRequired =
            LatchPoint =
            ReportRequired =
            WriteToLog = false;
            RoutingLevel = null;
            PulseDelay = 1000;
            TempPulseCounter = null;
            CameraOrSystemMonitor = null;
            DisplayVideo =
            StopOnNormal =
            PostAlarm =
            PreAlarm = false;
            PostAlarmDuration =
            PreAlarmDuration = 0;
            AlarmScreen = null;
            AcknowledgeStatusPoint =
            SilenceAlarmSoundPoint = null;
            QueueActionActions = new ActionArray();
            QueueSelectionActions = new ActionArray();
            LowQueueLabel = "Point is Off";
            HighQueueLabel = "Point is On";
            // Priority starts null; UpgradeNecessaryCheck later fills it in from the project's
            // first priority.
            Priority = null;
            Inverted = false;
            OperatorInstructions = "No instructions available.";
            AutoSpeak = false;
            OutputScript = "";
            CR = false;
            LF = false;
            STX = false;
            ETX = false;
            ScriptComPortArray = new List<ISObject>();
            EmailAction = EmailActionType.EmailOnHigh;
            DistributionList = null;
            OnHighActions = new ActionArray();
            OnHighServerBasedActions = new ActionArray();
            OnLowActions = new ActionArray();
            OnLowServerBasedActions = new ActionArray();
            // `this.` makes clear that the left side is the property, while `PointType.IO` on the
            // right is the enum member of the same name.
            this.PointType = PointType.IO;
            State = false;
            Forced = false;
            Shunted = false;
        }
        
        /// <summary>
        /// Optional labels replace the defaults only when they are non-null and non-empty. Passing
        /// "" therefore keeps "Point is Off" and "Point is On".
        /// </summary>
        public ISIOPoint(string name, string lowQueueLabel=null, string highQueueLabel=null)
            : this()
        {
            Name = name;
            if(!String.IsNullOrEmpty(lowQueueLabel))
                LowQueueLabel = lowQueueLabel;
            
            if(!String.IsNullOrEmpty(highQueueLabel))
                HighQueueLabel = highQueueLabel;
        }
        #endregion

        #region Functions
        /// <summary>
        /// The text includes as many levels as are known. For example, ID 7 under RTU "North"
        /// inside point "Door" with Name "Sensor" gives "[7] North\Door\Sensor"; without the point
        /// parent it gives "[7] North\Sensor"; with no RTU it gives "[7] Sensor". The doubled
        /// backslash in the format string produces one backslash.
        /// </summary>
        public override string ValueName
        {

            get
            {
                if (RTUParent != null)
                {
                    if (Parent is ISIOPoint)
                        return String.Format("[{0}] {1}\\{2}\\{3}", ID, RTUParent.Name, Parent.Name, Name);
                    else
                        return String.Format("[{0}] {1}\\{2}", ID, RTUParent.Name, Name);
                }
                else
                    return String.Format("[{0}] {1}", ID, Name);

            }
        }
        #region ISObject Overrides
        /// <summary>
        /// Only screen objects can be generated from an I/O point; every other type returns false,
        /// and AutoCreate returns default(T) for them.
        /// </summary>
        public override bool CanAutoCreate<T>()
        {
            return typeof(T) == typeof(ISScreenObject);
        }

        /// <summary>
        /// Builds a 75 by 25 button named after the point, with two states. "Normal" plays the
        /// click sound and clears the event. "Alarm" turns red with a white label when the point's
        /// State is true, plays the click and acknowledges the event.
        /// </summary>
        public override T AutoCreate<T>()
        {
            if (typeof(T) == typeof(ISScreenObject))
            {
                ISSound clickSound = Project.Root_ApplicationSounds.FindChild<ISSound>("Click.wav", true, false);
                ISScreenObject result = new ISScreenObject();
                result.Name = Name;
                result.Style = ScreenObjectStyle.Button;
                result.LogOnClick = true;
                result.SetRectRegion(0, 0, 75, 25);
                // The first entry of the new object's States is used as the Normal state and
                // renamed.
                ObjectState state = result.States[0];
                state.Name = "Normal";
                state.LabelObject = this;
                state.MouseDownActionArray.Add(new ActionItem(ActionType.Play, clickSound));
                state.MouseDownActionArray.Add(new ActionItem(ActionType.ClearEvent, this));

                // The second state comes from CreateState and is then added to States explicitly.
                state = result.CreateState();
                state.Name = "Alarm";
                // Uses the same PointSelectionType.State code that Evaluate answers, so the Alarm
                // state tracks this point's State flag.
                state.ActiveExpression.Add(new Expression(this, (int)PointSelectionType.State, ExprQualifierType.None, ExprOperatorType.And));
                state.InteriorColor = Colors.Red;
                state.LabelObject = this;
                state.LabelColor = Colors.White;
                result.States.Add(state);
                state.MouseDownActionArray.Add(new ActionItem(ActionType.Play, clickSound));
                state.MouseDownActionArray.Add(new ActionItem(ActionType.AckEvent, this));

                return result as T;
            }
            // For reference types, default(T) is null.
            return default(T);
        }

        public override bool CanEvaluate
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Anything the base class accepts is allowed first. The fixed list below adds the
        /// point-specific actions, and the three force actions are allowed only when SupportsForce
        /// is true.
        /// </summary>
        public override bool IsValidAction(ActionType actionType)
        {
            if (BaseIsValidAction(actionType))
                return true;
            
            switch (actionType)
            {
                case ActionType.SetOn:
                case ActionType.SetOff:
                case ActionType.Pulse:
                case ActionType.Toggle:
                case ActionType.ShuntAlarm:
                case ActionType.ClearShunt:
                case ActionType.SelectEvent:
                case ActionType.AckEvent:
                case ActionType.ClearEvent:
                case ActionType.CurrentEvent:
                case ActionType.TempPulse:
                case ActionType.TrainingSetOn:
                case ActionType.TrainingSetOff:
                case ActionType.TrainingPulse:
                    return true;
                case ActionType.ForceOn:
                case ActionType.ForceOff:
                case ActionType.ClearForce:
                    return SupportsForce;
            }
            return false;
        }

        public override List<CaldaVan.UIFramework.ComboItem> GetEvaluationSelections(UIStringTable stringTable)
        {
            // The labels are fixed English strings. "Forced" appears only for point types that
            // support forcing, and the same flag governs the force actions in IsValidAction.
            List<CaldaVan.UIFramework.ComboItem> selections = new List<CaldaVan.UIFramework.ComboItem>();
            selections.Add(new CaldaVan.UIFramework.ComboItem("State", (int)PointSelectionType.State));
            selections.Add(new CaldaVan.UIFramework.ComboItem("Shunted", (int)PointSelectionType.Shunted));
            if (SupportsForce)
                selections.Add(new CaldaVan.UIFramework.ComboItem("Forced", (int)PointSelectionType.Forced));
            return selections;
        }

        /// <summary>
        /// Maps a PointSelectionType code to the matching runtime flag. Casting an int to an enum
        /// accepts any value, so codes outside the three cases fall through to false, for example
        /// 99.
        /// </summary>
        public override bool Evaluate(int selectionValue)
        {
            try
            {
                PointSelectionType selection = (PointSelectionType)selectionValue;
                switch (selection)
                {
                    case PointSelectionType.State:
                        return State;
                    case PointSelectionType.Forced:
                        return Forced;
                    case PointSelectionType.Shunted:
                        return Shunted;
                }
            }
            catch (Exception)
            {
            }
            return false;
        }

        public override bool DownloadRequiredCheck(ISObject obj, bool deleted, bool added)
        {
            // Adding or removing a point always needs a download. Other changes are judged by the
            // RTU.
            if (added || deleted)
                return true;
            ISRTU rtu = RTUParent;
			// `as` yields null when obj is not an ISIOPoint, and that null is passed on to the RTU
			// check.
			var point=obj as ISIOPoint;
			var downloadRequired=false;
            // A point with no RTU parent never reports that a download is required for a change.
            if(rtu!=null)
                downloadRequired=rtu.DownloadRequiredCheck(point);
			return downloadRequired;
        }

        public override List<ISObject> UpgradeNecessaryCheck()
        {
            // The base result is discarded, and this override always returns null after doing its
            // own upgrade step.
            base.UpgradeNecessaryCheck();
            // A point that has no Priority is given the first entry of the project's priority
            // list. `as` leaves it null if that entry is not an ISPriority.
            if (Project != null)
                if (Priority == null)
                    Priority = Project.Root_Priorities[0] as ISPriority;
            return null;
        }

        public override List<PropertyError> Validate()
        {
            // A null result from the base is replaced with an empty list, so the action errors can
            // be appended to it.
            var errors = base.Validate();
            if (errors == null)
                errors = new List<PropertyError>();

            // The PropertyInfo of the combined property is passed so that action errors are
            // reported against the combo control rather than against each backing list.
            PropertyInfo pi = GetType().GetProperty("QueueActionArrays");
            foreach (ActionArray array in QueueActionArrays)
                ValidateActions(pi, "", array, true, errors);

            pi = GetType().GetProperty("AutomatedActionArrays");
            foreach (ActionArray array in AutomatedActionArrays)
                ValidateActions(pi, "", array, true, errors);

            // Callers get null rather than an empty list when nothing failed.
            if (errors.Count > 0)
                return errors;
            return null;
        }
        #endregion

        /// <summary>
        /// Looks through every child of each alarm zone root. Zones that use an alarm expression
        /// are skipped, and a zone is added once for each sensor entry that refers to this exact
        /// point, so a zone that lists the point twice appears twice.
        /// </summary>
        public List<ISAlarmZone> GetAlarmZones()
        {
            var zones = new List<ISAlarmZone>();
            foreach (ISObject rootObj in Project.Root_AlarmZones)
            {
                foreach (ISAlarmZone zone in rootObj)
                {
                    if (zone.UseAlarmExpression == false)
                    {
                        foreach (var sensor in zone.SensorList)
                        {
                            if(sensor.Sensor==this)
                                zones.Add(zone);
                        }
                    }
                }
            }
            return zones;
        }

        /// <summary>
        /// For the automated actions combo, the items with Value 2 and 3 (the Engine entries)
        /// return true, while the Client entries 0 and 1 return false. Every other property returns
        /// false.
        /// </summary>
        public virtual bool GridType(string property, CaldaVan.UIFramework.ComboItem comboItem)
        {
            if (property == "AutomatedActionArrays")
                return (int)comboItem.Value > 1;
            return false;
        }
        #endregion
    }
}
