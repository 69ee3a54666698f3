/*
 * Defines a door object whose properties, through ControlType and RuleType attributes, declare the
 * editor controls for the door and which controls depend on DoorType or HostControlled. Its point
 * references tie the door to inputs and outputs. Eighteen action arrays and two custom combos are
 * stored as separate properties, and the DoorActions and EntryExitActions composites regroup them
 * by fixed position, so getter order and setter indexes must stay matched. Evaluate and
 * IsEvaluationPoint answer door-state queries from the State of the linked points, and IsUnlocked
 * and IsDisabled give lock and reader-disable status. AutoCreate builds a default screen symbol
 * whose states are tied to those evaluations, and Validate checks every action array.
 */
using System.Collections.Generic;
using System;
using System.Windows.Media;
using System.Windows;
using System.Reflection;
using CaldaVan.UIFramework;
using CaldaVan.CommonUtil;

namespace CaldaVan.ISTree
{
    /// <summary>
    /// Editor controls for this door are declared through attributes rather than code: ControlType
    /// gives the control kind, label and LabelID, and RuleType adds data sources, allowed data
    /// types, number ranges and visibility conditions.
    /// </summary>
    [LayoutAttribute(LayoutType.LayoutAllInOneColumn, false)]
    public class ISDoorConstruct : ISObject 
    { 
        // Temporary variables 
        public bool TempLongAccess = false; 
        /// <summary>
        /// Plain public fields set to false by their initializers; the constructor leaves them
        /// alone, and unlike the properties below they carry no ControlType attribute.
        /// </summary>
        public bool TempRemainUnlocked = false; 

        // Main Configuration Tab 
        [ControlType(UIControlType.UIComboControl, Label="Type:", LabelID = "DOORTYPE")]
        [RuleType(UIRuleType.UIDataSource, StringValue="Normal", IntValue=(int)DoorType.NormalDoor)]
        [RuleType(UIRuleType.UIDataSource, StringValue="Anti-Passback", IntValue=(int)DoorType.APBDoor)]
        [RuleType(UIRuleType.UIDataSource, StringValue="Muster", IntValue=(int)DoorType.MusterDoor)]
        public DoorType DoorType {get; set;}

        /// <summary>
        /// UIVisibleIf rules name the controlling property in StringValue and the matching value in
        /// IntValue or BoolValue; HostControlled is tied to DoorType MusterDoor, and several
        /// properties below in turn name HostControlled.
        /// </summary>
        [ControlType(UIControlType.UICheckBoxControl, Label = "Host Controlled:", LabelID = "HOSTCONTROLLED")]
        [RuleType(UIRuleType.UIVisibleIf, StringValue = "DoorType", IntValue = (int)DoorType.MusterDoor)]
        public bool HostControlled { get; set; }

        /// <summary>
        /// Selector limited by UIDataType to ISIOPoint; DPS is the point whose State answers the
        /// Open and Closed evaluations and whose identity IsEvaluationPoint matches for them.
        /// </summary>
        [ControlType(UIControlType.UISelectorControl, Label = "DPS:", LabelID = "DPS")]
        [RuleType(UIRuleType.UIDataType, DataType = typeof(ISIOPoint))]
        [RuleType(UIRuleType.UIVisibleIf, StringValue = "DoorType", IntValue = (int)DoorType.MusterDoor)]
        public ISIOPoint DPS { get; set; }

        /// <summary>
        /// Lock is the fallback source for IsUnlocked, read only when LockStatus is null.
        /// </summary>
        [ControlType(UIControlType.UISelectorControl, Label = "Lock:", LabelID = "LOCK")]
        [RuleType(UIRuleType.UIDataType, DataType = typeof(ISIOPoint))]
        [RuleType(UIRuleType.UIVisibleIf, StringValue = "DoorType", IntValue = (int)DoorType.MusterDoor)]
        public ISIOPoint Lock { get; set; }

        /// <summary>
        /// LockStatus, when set, takes precedence over Lock in IsUnlocked, so a door with both
        /// assigned reports the LockStatus point's State.
        /// </summary>
        [ControlType(UIControlType.UISelectorControl, Label = "Lock Status:", LabelID = "LOCKSTATUS")]
        [RuleType(UIRuleType.UIDataType, DataType = typeof(ISIOPoint))]
        [RuleType(UIRuleType.UIVisibleIf, StringValue = "DoorType", IntValue = (int)DoorType.MusterDoor)]
        public ISIOPoint LockStatus { get; set; }

        /// <summary>
        /// Time values are uint; the constructor gives StrikeTime 10, RelockTime 0, DOTLTime 20,
        /// LongDOTLTime 30, DUTLTime 20 and AccessTimeout 10.
        /// </summary>
        [ControlType(UIControlType.UITimeControl, Label = "Strike Time:", LabelID = "STRIKETIME")]
        [RuleType(UIRuleType.UINumberRange, IntValue = 00)]
        public uint StrikeTime { get; set; }

        /// <summary>
        /// RelockTime carries two UIVisibleIf rules, one on HostControlled being false and one on
        /// DoorType; DOTLTime, LongDOTLTime and the entry and exit alarm and disable points follow
        /// the same pattern.
        /// </summary>
        [ControlType(UIControlType.UITimeControl, Label = "Relock Time:", LabelID = "RELOCKTIME")]
        [RuleType(UIRuleType.UINumberRange, IntValue = 00)]
        [RuleType(UIRuleType.UIVisibleIf, StringValue = "HostControlled", BoolValue = false)]
        [RuleType(UIRuleType.UIVisibleIf, StringValue = "DoorType", IntValue = (int)DoorType.MusterDoor)]
        public uint RelockTime { get; set; }

        /// <summary>
        /// Forced supplies the Forced evaluation; with no point assigned, Evaluate reports false
        /// for it.
        /// </summary>
        [ControlType(UIControlType.UISelectorControl, Label = "Forced:", LabelID = "FORCED")]
        [RuleType(UIRuleType.UIDataType, DataType = typeof(ISIOPoint))]
        [RuleType(UIRuleType.UIVisibleIf, StringValue = "DoorType", IntValue = (int)DoorType.MusterDoor)]
        public ISIOPoint Forced { get; set; }

        /// <summary>
        /// DOTL's State is read by the OpenTooLong evaluation, and AutoCreate adds a DOTL screen
        /// state whether or not this point is assigned.
        /// </summary>
        [ControlType(UIControlType.UISelectorControl, Label = "DOTL:", LabelID = "DOTL")]
        [RuleType(UIRuleType.UIDataType, DataType = typeof(ISIOPoint))]
        [RuleType(UIRuleType.UIVisibleIf, StringValue = "DoorType", IntValue = (int)DoorType.MusterDoor)]
        public ISIOPoint DOTL { get; set; }

        [ControlType(UIControlType.UITimeControl, Label = "DOTL Time:", LabelID = "DOTLTIME")]
        [RuleType(UIRuleType.UINumberRange, IntValue = 00)]
        [RuleType(UIRuleType.UIVisibleIf, StringValue = "HostControlled", BoolValue = false)]
        [RuleType(UIRuleType.UIVisibleIf, StringValue = "DoorType", IntValue = (int)DoorType.MusterDoor)]
        public uint DOTLTime { get; set; }

        [ControlType(UIControlType.UITimeControl, Label = "Long DOTL Time:", LabelID = "LONGDOTLTIME")]
        [RuleType(UIRuleType.UINumberRange, IntValue = 00)]
        [RuleType(UIRuleType.UIVisibleIf, StringValue = "HostControlled", BoolValue = false)]
        [RuleType(UIRuleType.UIVisibleIf, StringValue = "DoorType", IntValue = (int)DoorType.MusterDoor)]
        public uint LongDOTLTime { get; set; }

        /// <summary>
        /// DUTL also decides whether AutoCreate adds a DUTL screen state; with DUTL null that state
        /// is skipped.
        /// </summary>
        [ControlType(UIControlType.UISelectorControl, Label = "DUTL:", LabelID = "DUTL")]
        [RuleType(UIRuleType.UIDataType, DataType = typeof(ISIOPoint))]
        [RuleType(UIRuleType.UIVisibleIf, StringValue = "DoorType", IntValue = (int)DoorType.MusterDoor)]
        public ISIOPoint DUTL { get; set; }

        [ControlType(UIControlType.UITimeControl, Label = "DUTL Time:", LabelID = "DUTLTIME")]
        [RuleType(UIRuleType.UINumberRange, IntValue = 00)]
        [RuleType(UIRuleType.UIVisibleIf, StringValue = "DoorType", IntValue = (int)DoorType.MusterDoor)]
        public uint DUTLTime { get; set; }

        /// <summary>
        /// The constructor starts this list empty; Evaluate and AutoCreate read the single
        /// CommFailure point below, not this list.
        /// </summary>
        [ControlType(UIControlType.UIMultiSelectorControl, Label = "Comm Failure Points:", LabelID = "COMMFAILUREPOINTS")]
        [RuleType(UIRuleType.UIDataType, DataType = typeof(ISIOPoint))]
        public List<ISIOPoint> CommFailureList { get; set; }

        /// <summary>
        /// When CommFailure is assigned, AutoCreate adds a Comm Failure state tied to its
        /// evaluation; when null, Evaluate reports CommFailure as false.
        /// </summary>
        [ControlType(UIControlType.UISelectorControl, Label = "Comm Failure:", LabelID = "COMMFAILURE")]
        [RuleType(UIRuleType.UIDataType, DataType = typeof(ISIOPoint))]
        public ISIOPoint CommFailure { get; set; }

        [ControlType(UIControlType.UICheckBoxControl, Label = "Disabled On Comm Failure:", LabelID = "DISABLEDONCOMMFAILURE")]
        public bool DisableOnCommFailure { get; set; }

        [ControlType(UIControlType.UISelectorControl, Label = "Presence Update Point:", LabelID = "PRESENCEUPDATEPOINT")]
        [RuleType(UIRuleType.UIDataType, DataType = typeof(ISIOPoint))]
        [RuleType(UIRuleType.UIVisibleIf, StringValue = "DoorType", IntValue = (int)DoorType.NormalDoor)]
        [RuleType(UIRuleType.UIVisibleIf, StringValue = "DoorType", IntValue = (int)DoorType.MusterDoor)]
        [RuleType(UIRuleType.UIVisibleIf, StringValue = "DoorType", IntValue = (int)DoorType.MusterDoor)]
        public ISIOPoint PresenceUpdatePoint { get; set; }

        [ControlType(UIControlType.UITimeControl, Label = "Access Timeout:", LabelID = "ACCESSTIMEOUT")]
        [RuleType(UIRuleType.UINumberRange, IntValue = 00)]
        [RuleType(UIRuleType.UIVisibleIf, StringValue = "DoorType", IntValue = (int)DoorType.NormalDoor)]
        [RuleType(UIRuleType.UIVisibleIf, StringValue = "DoorType", IntValue = (int)DoorType.MusterDoor)]
        public uint AccessTimeout { get; set; }

        /// <summary>
        /// Entry intercom call point: its State drives EntryICCallIn, and a non-null value makes
        /// AutoCreate add the three Entry Intercom states.
        /// </summary>
        [ControlType(UIControlType.UISelectorControl, Label = "Entry Intercom Call:", LabelID = "ENTRYINTERCOMCALL")]
        [RuleType(UIRuleType.UIDataType, DataType = typeof(ISIOPoint))]
        public ISIOPoint EntryIntercomCall { get; set; }

        /// <summary>
        /// The station's RTUParent, not the station's own State, answers the busy and connected
        /// evaluations, and IsEvaluationPoint matches any target sharing that RTUParent.
        /// </summary>
        [ControlType(UIControlType.UISelectorControl, Label = "Entry Intercom Station:", LabelID = "ENTRYINTERCOMSTATION")]
        [RuleType(UIRuleType.UIDataType, DataType = typeof(ISIOPoint))]
        public ISIOPoint EntryIntercomStation { get; set; }

        /// <summary>
        /// Its State gives the EntryAlarm evaluation; when assigned, AutoCreate adds
        /// StartEntryAlarm to the Open state's actions.
        /// </summary>
        [ControlType(UIControlType.UISelectorControl, Label = "Entry Alarm Output:", LabelID = "ENTRYALARMOUTPUT")]
        [RuleType(UIRuleType.UIDataType, DataType = typeof(ISIOPoint))]
        [RuleType(UIRuleType.UIVisibleIf, StringValue = "HostControlled", BoolValue = false)]
        [RuleType(UIRuleType.UIVisibleIf, StringValue = "DoorType", IntValue = (int)DoorType.MusterDoor)]
        public ISIOPoint EntryAlarmOutput { get; set; }

        /// <summary>
        /// Typed ISAPBZone rather than ISIOPoint, so the UIDataType rule points the selector at
        /// zones.
        /// </summary>
        [ControlType(UIControlType.UISelectorControl, Label = "Entry Dest APB Zone:", LabelID = "ENTRYDESTAPBZONE")]
        [RuleType(UIRuleType.UIDataType, DataType = typeof(ISAPBZone))]
        [RuleType(UIRuleType.UIVisibleIf, StringValue = "DoorType", IntValue = (int)DoorType.NormalDoor)]
        public ISAPBZone EntryDestAPBZone { get; set; }

        /// <summary>
        /// EntryDisable is the point IsDisabled reads for any reader point found in
        /// EntryAccessPoints.
        /// </summary>
        [ControlType(UIControlType.UISelectorControl, Label = "Entry Disable:", LabelID = "ENTRYDISABLE")]
        [RuleType(UIRuleType.UIDataType, DataType = typeof(ISIOPoint))]
        [RuleType(UIRuleType.UIVisibleIf, StringValue = "HostControlled", BoolValue = false)]
        [RuleType(UIRuleType.UIVisibleIf, StringValue = "DoorType", IntValue = (int)DoorType.MusterDoor)]
        public ISIOPoint EntryDisable { get; set; }

        /// <summary>
        /// Membership in this list is what IsDisabled uses to choose between EntryDisable and
        /// ExitDisable.
        /// </summary>
        [ControlType(UIControlType.UIMultiSelectorControl, Label = "Entry Access Points:", LabelID = "ENTRYACCESSPOINTS")]
        [RuleType(UIRuleType.UIDataType, DataType = typeof(ISIOPoint))]
        public List<ISIOPoint> EntryAccessPoints { get; set; }

        [ControlType(UIControlType.UISelectorControl, Label = "Entry Auto-Disable:", LabelID = "ENTRYAUTODISABLE")]
        [RuleType(UIRuleType.UIDataType, DataType = typeof(ISIOPoint))]
        public ISIOPoint EntryAutoDisable { get; set; }

        /// <summary>
        /// Mirrors the entry intercom call: ExitICCallIn reads its State, and a non-null value
        /// makes AutoCreate add the three Exit Intercom states.
        /// </summary>
        [ControlType(UIControlType.UISelectorControl, Label = "Exit Intercom Call:", LabelID = "EXITINTERCOMCALL")]
        [RuleType(UIRuleType.UIDataType, DataType = typeof(ISIOPoint))]
        [RuleType(UIRuleType.UIVisibleIf, StringValue = "DoorType", IntValue = (int)DoorType.MusterDoor)]
        public ISIOPoint ExitIntercomCall { get; set; }

        [ControlType(UIControlType.UISelectorControl, Label = "Exit Intercom Station:", LabelID = "EXITINTERCOMSTATION")]
        [RuleType(UIRuleType.UIDataType, DataType = typeof(ISIOPoint))]
        public ISIOPoint ExitIntercomStation { get; set; }

        [ControlType(UIControlType.UISelectorControl, Label = "Exit Alarm Output:", LabelID = "EXITALARMOUTPUT")]
        [RuleType(UIRuleType.UIDataType, DataType = typeof(ISIOPoint))]
        [RuleType(UIRuleType.UIVisibleIf, StringValue = "HostControlled", BoolValue = false)]
        [RuleType(UIRuleType.UIVisibleIf, StringValue = "DoorType", IntValue = (int)DoorType.MusterDoor)]
        public ISIOPoint ExitAlarmOutput { get; set; }

        [ControlType(UIControlType.UISelectorControl, Label = "Exit Dest APB Zone:", LabelID = "EXITDESTAPBZONE")]
        [RuleType(UIRuleType.UIDataType, DataType = typeof(ISAPBZone))]
        [RuleType(UIRuleType.UIVisibleIf, StringValue = "DoorType", IntValue = (int)DoorType.NormalDoor)]
        [RuleType(UIRuleType.UIVisibleIf, StringValue = "DoorType", IntValue = (int)DoorType.MusterDoor)]
        public ISAPBZone ExitDestAPBZone { get; set; }

        /// <summary>
        /// ExitDisable is the point IsDisabled reads for every point not found in
        /// EntryAccessPoints, including points that are in neither list.
        /// </summary>
        [ControlType(UIControlType.UISelectorControl, Label = "Exit Disable:", LabelID = "EXITDISABLE")]
        [RuleType(UIRuleType.UIDataType, DataType = typeof(ISIOPoint))]
        [RuleType(UIRuleType.UIVisibleIf, StringValue = "HostControlled", BoolValue = false)]
        [RuleType(UIRuleType.UIVisibleIf, StringValue = "DoorType", IntValue = (int)DoorType.MusterDoor)]
        public ISIOPoint ExitDisable { get; set; }

        /// <summary>
        /// IsDisabled does not consult this list; any point absent from EntryAccessPoints is
        /// treated as an exit point there.
        /// </summary>
        [ControlType(UIControlType.UIMultiSelectorControl, Label = "Exit Access Points:", LabelID = "EXITACCESSPOINTS")]
        [RuleType(UIRuleType.UIDataType, DataType = typeof(ISIOPoint))]
        [RuleType(UIRuleType.UIVisibleIf, StringValue = "DoorType", IntValue = (int)DoorType.MusterDoor)]
        public List<ISIOPoint> ExitAccessPoints { get; set; }

        [ControlType(UIControlType.UISelectorControl, Label = "Exit Auto-Disable:", LabelID = "EXITAUTODISABLE")]
        [RuleType(UIRuleType.UIDataType, DataType = typeof(ISIOPoint))]
        public ISIOPoint ExitAutoDisable { get; set; }

        /// <summary>
        /// These arrays carry no ControlType attribute; they are edited through the DoorActions and
        /// EntryExitActions composites, which are marked DoNotSerialize and only regroup these
        /// objects, and Validate checks each one separately.
        /// </summary>
        public ActionArray SecuredActions { get; set; }
        public ActionArray DOTLActions { get; set; }
        public ActionArray DUTLActions { get; set; }
        public ActionArray ForcedActions { get; set; }
        public ActionArray OpenedActions { get; set; }
        public ActionArray UnlockedActions { get; set; }
        public ActionArray CommFailureActions { get; set; }
        public ActionArray CameraGeneralActions { get; set; }
        public ActionArray CameraEntryActions { get; set; }
        public ActionArray CameraExitActions { get; set; }
        public ActionArray GeneralAuthorizedActions { get; set; }
        public ActionArray EntryAuthorizedActions { get; set; }
        public ActionArray ExitAuthorizedActions { get; set; }
        public ActionArray GeneralDeniedActions { get; set; }
        public ActionArray EntryDeniedActions { get; set; }
        public ActionArray ExitDeniedActions { get; set; }
        public ActionArray EntryCardNotInDBActions { get; set; }
        public ActionArray ExitCardNotInDBActions { get; set; }
        /// <summary>
        /// Custom combos hold a variable number of ActionArray elements, appended after the eight
        /// fixed arrays in EntryExitActions.
        /// </summary>
        public ComboActionArray EntryCustomActions { get; set; }
        public ComboActionArray ExitCustomActions { get; set; }

        /// <summary>
        /// The ten UIDataSource IntValue entries 0 to 9 label positions in the ComboActionArray
        /// built by the getter, so the labels, the Add order and the setter indexes must stay in
        /// step; for example, IntValue 3 labels ForcedActions, which is added fourth and read back
        /// from value[3].
        /// </summary>
        [ControlType(UIControlType.UIActionsControl, Label="Door Actions:", LabelID="DOORACTIONS")]
        [RuleType(UIRuleType.UIActionsSelector, ServerBased = true)]
        [RuleType(UIRuleType.UIDataSource, Label="Secured Actions", LabelID = "SECUREDACTIONS", IntValue=0)] 
        [RuleType(UIRuleType.UIDataSource, Label="DOTL Actions", LabelID = "DOTLACTIONS", IntValue=1)] 
        [RuleType(UIRuleType.UIDataSource, Label="DUTL Actions", LabelID = "DUTLACTIONS", IntValue=2)]
        [RuleType(UIRuleType.UIDataSource, Label="Forced Actions", LabelID = "FORCEDACTIONS", IntValue=3)]
        [RuleType(UIRuleType.UIDataSource, Label="Opened Actions", LabelID = "OPENEDACTIONS", IntValue=4)]
        [RuleType(UIRuleType.UIDataSource, Label="Unlocked Actions", LabelID = "UNLOCKEDACTIONS", IntValue=5)]
        [RuleType(UIRuleType.UIDataSource, Label="Comm Failure Actions", LabelID = "COMMFAILUREACTIONS", IntValue=6)]
        [RuleType(UIRuleType.UIDataSource, Label="Camera General Actions", LabelID = "CAMERAGENERALACTIONS", IntValue=7)]
        [RuleType(UIRuleType.UIDataSource, Label="Camera Entry Actions", LabelID = "CAMERAENTRYACTIONS", IntValue=8)]
        [RuleType(UIRuleType.UIDataSource, Label="Camera Exit Actions", LabelID = "CAMERAEXITACTIONS", IntValue=9)]
        [DoNotSerializeAttribute]
        public ComboActionArray DoorActions
        {
            // Each get builds a fresh ComboActionArray in the fixed order 0 to 9 from the current
            // array properties.
            get
            {
				//Create the combo array
                ComboActionArray combo = new ComboActionArray();

				//Insert the actions
				combo = new ComboActionArray();
				combo.Add(SecuredActions);
				combo.Add(DOTLActions);
				combo.Add(DUTLActions);
				combo.Add(ForcedActions);
				combo.Add(OpenedActions);
				combo.Add(UnlockedActions);
                combo.Add(CommFailureActions);
                combo.Add(CameraGeneralActions);
                combo.Add(CameraEntryActions);
                combo.Add(CameraExitActions);

				return combo;
            }
            // The setter reads positions 0 to 9 by index, so the assigned value needs at least ten
            // entries in the getter's order; entries past position 9 are ignored.
            set
            {
				//Insert the actions 
				SecuredActions = value[0];
				DOTLActions = value[1];
				DUTLActions = value[2]; 
				ForcedActions = value[3];
				OpenedActions = value[4];
				UnlockedActions = value[5]; 
				CommFailureActions = value[6];
                CameraGeneralActions = value[7];
                CameraEntryActions = value[8];
                CameraExitActions = value[9];
            }
        }

        /// <summary>
        /// Carries the same DOORACTIONS label as DoorActions but has no UIDataSource rules; its
        /// item labels come from GetComboValues, which picks out this property by name.
        /// </summary>
        [ControlType(UIControlType.UIActionsControl, Label = "Door Actions:", LabelID = "DOORACTIONS")]
        [RuleType(UIRuleType.UIActionsSelector, ServerBased = true)]
        [DoNotSerializeAttribute]
        public ComboActionArray EntryExitActions
        {
            // Layout is eight fixed arrays at positions 0 to 7, then every EntryCustomActions
            // element, then every ExitCustomActions element; with two entry and one exit custom
            // arrays the result has 11 entries, entry customs at 8 and 9 and the exit custom at
            // 10.
            get
            {
                //Create the combo array
                ComboActionArray combo = new ComboActionArray();

                //Insert the actions
                combo = new ComboActionArray();
                combo.Add(GeneralAuthorizedActions);
                combo.Add(EntryAuthorizedActions);
                combo.Add(ExitAuthorizedActions);
                combo.Add(GeneralDeniedActions);
                combo.Add(EntryDeniedActions);
                combo.Add(ExitDeniedActions);
                combo.Add(EntryCardNotInDBActions);
                combo.Add(ExitCardNotInDBActions);
                // Custom arrays are appended in enumeration order, entry before exit, directly
                // after position 7.
                foreach (ActionArray action in EntryCustomActions)
                    combo.Add(action);
                foreach (ActionArray action in ExitCustomActions)
                    combo.Add(action);

                return combo;
            }
            // The setter finds positions from the current Count of each custom combo, so it cannot
            // add or remove custom arrays; value must follow the getter's layout for the same
            // counts.
            set
            {
                //Insert the actions 
                GeneralAuthorizedActions = value[0];
                EntryAuthorizedActions = value[1];
                ExitAuthorizedActions = value[2];
                GeneralDeniedActions = value[3];
                EntryDeniedActions = value[4];
                ExitDeniedActions = value[5];
                EntryCardNotInDBActions = value[6];
                ExitCardNotInDBActions = value[7];
                for (int i = 0; i < EntryCustomActions.Count; ++i)
                    EntryCustomActions[i] = value[8 + i];
                // Exit customs start after the entry customs: with EntryCustomActions.Count equal
                // to 2, exit element i is read from value[10 + i].
                for (int i = 0; i < ExitCustomActions.Count; ++i)
                    ExitCustomActions[i] = value[8 + i + EntryCustomActions.Count];
            }
        }

        // Override UIImageKey
        static public new string DefaultImageKey { get { return "ISDoor"; } }
        /// <summary>
        /// Both keys hide the base statics with new and return the same image key for collapsed and
        /// expanded nodes.
        /// </summary>
        static public new string DefaultExpandedImageKey { get { return "ISDoor"; } }

        //============================================================================================
        //  Constructor
        //============================================================================================

        public ISDoorConstruct() 
        {
            // Reference points start null while every list and action array starts empty, so the
            // composite getters, Validate and the foreach loops in this class do not meet a null
            // collection on a fresh door.
            Name = "New Door";

			//Main tab settings
			DoorType = DoorType.NormalDoor;
			HostControlled = false;

			DPS = null;
			Lock = null;
			LockStatus = null;

            // Numeric defaults a new door starts with; RelockTime alone starts at 0.
            StrikeTime = 10;
			RelockTime = 0;

			Forced = null;

			DOTL = null;
			DOTLTime = 20;
            LongDOTLTime = 30;

			DUTL = null;
			DUTLTime = 20;

            CommFailureList = new List<ISIOPoint>();
			CommFailure = null;
			DisableOnCommFailure = false;

            PresenceUpdatePoint = null;
			AccessTimeout = 10;

			EntryIntercomCall = null;
			EntryIntercomStation = null;
			EntryAlarmOutput = null;
            EntryDestAPBZone = null;
			EntryDisable = null;
			EntryAccessPoints = new List<ISIOPoint>();
			EntryAutoDisable = null;

			ExitIntercomCall = null;
			ExitIntercomStation = null;
			ExitAlarmOutput = null;
   	        ExitDestAPBZone = null;
			ExitDisable = null;
			ExitAccessPoints = new List<ISIOPoint>();
			ExitAutoDisable = null;

			//Actions
            SecuredActions = new ActionArray();
            DOTLActions = new ActionArray();
            DUTLActions = new ActionArray();
            ForcedActions = new ActionArray();
            OpenedActions = new ActionArray();
            UnlockedActions = new ActionArray();
            CommFailureActions = new ActionArray();
            CameraGeneralActions = new ActionArray();
            CameraEntryActions = new ActionArray();
            CameraExitActions = new ActionArray();
            // Custom combos start with no elements, so a new door's EntryExitActions holds exactly
            // the eight fixed arrays.
            EntryCustomActions = new ComboActionArray();
            ExitCustomActions = new ComboActionArray();
            GeneralAuthorizedActions  = new ActionArray();
            EntryAuthorizedActions  = new ActionArray();
            ExitAuthorizedActions  = new ActionArray();
            GeneralDeniedActions  = new ActionArray();
            EntryDeniedActions  = new ActionArray();
            ExitDeniedActions  = new ActionArray();
            EntryCardNotInDBActions  = new ActionArray();
            ExitCardNotInDBActions  = new ActionArray();
        }

        /// <summary>
        /// Defers entirely to the base implementation.
        /// </summary>
        public override void Update(ISObject updateWith)
        {
            base.Update(updateWith);
        }

		/// <summary>
		/// Base-class actions are accepted first; otherwise only the door-specific action types
		/// listed in the switch return true, and any other type falls through to false.
		/// </summary>
		public override bool IsValidAction(ActionType actionType)
        {
            if (BaseIsValidAction(actionType))
                return true;
            else
            {
                switch (actionType)
                {
                    //ISDoor Actions
                    case ActionType.LockDoor:
                    case ActionType.UnlockDoor:
                    case ActionType.PulseDoor:
                    case ActionType.SwitchEntryCamera:
                    case ActionType.SwitchExitCamera:
                    case ActionType.ConnEntryIntercom:
                    case ActionType.DiscEntryIntercom:
                    case ActionType.ConnExitIntercom:
                    case ActionType.DiscExitIntercom:
                    case ActionType.StartEntryAlarm:
                    case ActionType.StopEntryAlarm:
                    case ActionType.StartExitAlarm:
                    case ActionType.StopExitAlarm:
                    case ActionType.ShuntDoorForced:
                    case ActionType.UnshuntDoorForced:
                    case ActionType.ShuntDOTL:
                    case ActionType.UnshuntDOTL:
                    case ActionType.ShuntDUTL:
                    case ActionType.UnshuntDUTL:
                    case ActionType.TempUnlockDoor:
                    case ActionType.PopUpRunModeCardMod:
                        return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Only EntryExitActions gets its labels here, as hard-coded ComboItems for positions 0 to
        /// 7 returned with the UIDataSource rule type; custom arrays at positions 8 and up receive
        /// no entry from this list, and every other property is passed to the base.
        /// </summary>
        public override UIRuleType GetComboValues(PropertyInfo property, UIStringTable stringTable, out List<ComboItem> values)
        {
            if (property.Name == "EntryExitActions")
            {
                values = new List<ComboItem>();
                values.Add(new ComboItem("General Authorized Actions", 0));
                values.Add(new ComboItem("Entry Authorized Actions", 1));
                values.Add(new ComboItem("Exit Authorized Actions", 2));
                values.Add(new ComboItem("General Denied Actions", 3));
                values.Add(new ComboItem("Entry Denied Actions", 4));
                values.Add(new ComboItem("Exit Denied Actions", 5));
                values.Add(new ComboItem("Entry Card Not In DB Actions", 6));
                values.Add(new ComboItem("Exit Card Not In DB Actions", 7));
                return UIRuleType.UIDataSource;
            }
            else
                return base.GetComboValues(property, stringTable, out values);
        }

        /// <summary>
        /// Always true for this class; GetEvaluationSelections and Evaluate supply the selections
        /// and their answers.
        /// </summary>
        public override bool CanEvaluate { get { return true; } }

        /// <summary>
        /// Sixteen selections, each pairing a display string with a DoorSelectionType value;
        /// Evaluate and IsEvaluationPoint each have a case for every one, so a new entry here needs
        /// a matching case in both.
        /// </summary>
        public override List<ComboItem> GetEvaluationSelections(UIStringTable stringTable)
        {
            return new List<ComboItem>
            {
                new ComboItem("Open", (int)DoorSelectionType.Open),
                new ComboItem("Closed", (int)DoorSelectionType.Closed),
                new ComboItem("Locked", (int)DoorSelectionType.Locked),
                new ComboItem("Unlocked", (int)DoorSelectionType.Unlocked),
                new ComboItem("Forced", (int)DoorSelectionType.Forced),
                new ComboItem("DOTL", (int)DoorSelectionType.OpenTooLong),
                new ComboItem("DUTL", (int)DoorSelectionType.UnlockedTooLong),
                new ComboItem("CommFailure", (int)DoorSelectionType.CommFailure),
                new ComboItem("EntryAlarm", (int)DoorSelectionType.EntryAlarm),
                new ComboItem("EntryICCallIn", (int)DoorSelectionType.EntryICCallIn),
                new ComboItem("EntryICBusy", (int)DoorSelectionType.EntryICBusy),
                new ComboItem("EntryICConn", (int)DoorSelectionType.EntryICConn),
                new ComboItem("ExitAlarm", (int)DoorSelectionType.ExitAlarm),
                new ComboItem("ExitICCallIn", (int)DoorSelectionType.ExitICCallIn),
                new ComboItem("ExitICBusy", (int)DoorSelectionType.ExitICBusy),
                new ComboItem("ExitICConn", (int)DoorSelectionType.ExitICConn),
            };
        }

        /// <summary>
        /// Each selection reads the State of one linked point; a missing point yields false, except
        /// for Closed, which yields true, so a door with no DPS reads as Closed and never as Open.
        /// </summary>
        public override bool Evaluate(int selectionValue)
        {
            switch ((DoorSelectionType)selectionValue)
            {
                case DoorSelectionType.Open:
                    return (DPS == null) ? false : DPS.State;
                case DoorSelectionType.Closed:
                    return (DPS == null) ? true : !DPS.State;
                // Locked is the inverse of IsUnlocked; with neither LockStatus nor Lock assigned,
                // IsUnlocked is false and Locked is true.
                case DoorSelectionType.Locked:
                    return !IsUnlocked;
                case DoorSelectionType.Unlocked:
                    return IsUnlocked;
                case DoorSelectionType.Forced:
                    return (Forced == null) ? false : Forced.State;
                case DoorSelectionType.OpenTooLong:
                    return (DOTL == null) ? false : DOTL.State;
                case DoorSelectionType.UnlockedTooLong:
                    return (DUTL == null) ? false : DUTL.State;
                case DoorSelectionType.EntryAlarm:
                    return (EntryAlarmOutput == null) ? false : EntryAlarmOutput.State;
                case DoorSelectionType.ExitAlarm:
                    return (ExitAlarmOutput == null) ? false : ExitAlarmOutput.State;
                case DoorSelectionType.CommFailure:
                    return (CommFailure == null) ? false : CommFailure.State;
                case DoorSelectionType.EntryICCallIn:
                    return (EntryIntercomCall == null) ? false : EntryIntercomCall.State;
                case DoorSelectionType.ExitICCallIn:
                    return (ExitIntercomCall == null) ? false : ExitIntercomCall.State;
                // Busy and connected states are asked of the station's RTUParent, guarded against
                // a null station or a station with no RTUParent.
                case DoorSelectionType.EntryICBusy:
                    return (EntryIntercomStation == null || EntryIntercomStation.RTUParent == null) ? false : EntryIntercomStation.RTUParent.IntercomBusy(EntryIntercomStation);
                case DoorSelectionType.ExitICBusy:
                    return (ExitIntercomStation == null || ExitIntercomStation.RTUParent == null) ? false : ExitIntercomStation.RTUParent.IntercomBusy(ExitIntercomStation);
                case DoorSelectionType.EntryICConn:
                    return (EntryIntercomStation == null || EntryIntercomStation.RTUParent == null) ? false : EntryIntercomStation.RTUParent.IntercomConnected(EntryIntercomStation);
                case DoorSelectionType.ExitICConn:
                    return (ExitIntercomStation == null || ExitIntercomStation.RTUParent == null) ? false : ExitIntercomStation.RTUParent.IntercomConnected(ExitIntercomStation);
                // Values outside the sixteen selections return false.
                default:
                    return false;
            }
        }

        /// <summary>
        /// Tells whether target is a point that feeds the given expression: point-backed cases
        /// compare references with the point Evaluate reads, Locked and Unlocked accept either lock
        /// point, and the intercom busy and connected cases accept any target sharing the station's
        /// RTUParent, matching how Evaluate derives them.
        /// </summary>
        public override bool IsEvaluationPoint(Expression expression, ISObject target)
        {
            switch ((DoorSelectionType)expression.SelectionValue)
            {
                case DoorSelectionType.Open:
                    return (DPS == target);
                case DoorSelectionType.Closed:
                    return (DPS == target);
                // Both lock points count because IsUnlocked may read either one, depending on
                // whether LockStatus is assigned.
                case DoorSelectionType.Locked:
                    return (LockStatus == target) || (Lock == target);
                case DoorSelectionType.Unlocked:
                    return (LockStatus == target) || (Lock == target);
                case DoorSelectionType.Forced:
                    return (Forced == target);
                case DoorSelectionType.OpenTooLong:
                    return (DOTL == target);
                case DoorSelectionType.UnlockedTooLong:
                    return (DUTL == target);
                case DoorSelectionType.EntryAlarm:
                    return (EntryAlarmOutput == target);
                case DoorSelectionType.ExitAlarm:
                    return (ExitAlarmOutput == target);
                case DoorSelectionType.CommFailure:
                    return (CommFailure == target);
                case DoorSelectionType.EntryICCallIn:
                    return (EntryIntercomCall == target);
                case DoorSelectionType.ExitICCallIn:
                    return (ExitIntercomCall == target);
                case DoorSelectionType.EntryICBusy:
                    return (EntryIntercomStation != null && EntryIntercomStation.RTUParent != null && EntryIntercomStation.RTUParent == target.RTUParent);
                case DoorSelectionType.ExitICBusy:
                    return (ExitIntercomStation != null && ExitIntercomStation.RTUParent != null && ExitIntercomStation.RTUParent == target.RTUParent);
                case DoorSelectionType.EntryICConn:
                    return (EntryIntercomStation != null && EntryIntercomStation.RTUParent != null && EntryIntercomStation.RTUParent == target.RTUParent);
                case DoorSelectionType.ExitICConn:
                    return (ExitIntercomStation != null && ExitIntercomStation.RTUParent != null && ExitIntercomStation.RTUParent == target.RTUParent);
                default:
                    return false;
            }
        }
		
		//this method takes in an ISIOPoint and determines whether it is for an entry reader or exit reader and if
		//the appropriate entry or exit reader disable flag is set. Then it returns true if it found the ISIOPoint
		//in our list of entry and/or exit access points and the corresponding disable flag is set, or false
		//otherwise (the access point is not found OR the disable flag is not set).
        public bool IsDisabled(ISIOPoint point)
        {
            // The point is looked up only in EntryAccessPoints; a point in ExitAccessPoints, or in
            // neither list, selects ExitDisable, and the result is true only when the selected
            // disable point exists and its State is true.
            ISIOPoint Disable = (EntryAccessPoints.Contains(point)) ? EntryDisable : ExitDisable;
            return (Disable != null && Disable.State);
        }

        /// <summary>
        /// LockStatus wins over Lock when both are set; for example, LockStatus.State false with
        /// Lock.State true reports the door as locked.
        /// </summary>
        public bool IsUnlocked
        {
            get
            {
                if (LockStatus != null)
                    return LockStatus.State;
                else if (Lock != null)
                    return Lock.State;
                else
                    return false;
            }
        }

        /// <summary>
        /// Screen objects are the only type this door can auto-create; AutoCreate returns
        /// default(T) for any other T.
        /// </summary>
        public override bool CanAutoCreate<T>()
        {
            return (typeof(T) == typeof(ISScreenObject));
        }

        public override T AutoCreate<T>()
        {
            // Builds a default screen symbol: images and a click sound are looked up by name, a
            // brand check swaps in a second image set, and then states are added for interlock
            // groups, intercoms, lock, open and comm failure conditions, each tied to an
            // expression on this door or a group, many carrying actions.
            if (typeof(T) == typeof(ISScreenObject))
            {
                //Find the images and sounds
                ISPlaceholder doorImages = Project.Root_Images.FindChild<ISPlaceholder>("Doors", true, false);
                ISPlaceholder selectionSounds = Project.Root_Sounds.FindChild<ISPlaceholder>("Selections", true, false);
                ISImage greenImage = doorImages.FindChild<ISImage>("Door_Gloss1_Green.png", true, false);
                ISImage blueImage = doorImages.FindChild<ISImage>("Door_Gloss1_Blue.png", true, false);
                ISImage lightBlueImage = doorImages.FindChild<ISImage>("Door_Gloss1_Lt_Blue.png", true, false);
                ISImage redImage = doorImages.FindChild<ISImage>("Door_Gloss1_Red.png", true, false);
                ISImage yellowImage = doorImages.FindChild<ISImage>("Door_Gloss1_Yellow.png", true, false);
                ISImage grayImage = doorImages.FindChild<ISImage>("Door_Gloss1_Gray.png", true, false);
                ISImage blackImage = doorImages.FindChild<ISImage>("Door_Gloss1_Black.png", true, false);
                ISImage orangeImage = doorImages.FindChild<ISImage>("Door_Gloss1_Orange.png", true, false);
                // Each later use of the click sound checks it for null, so without it the symbol
                // is built with no sound actions.
                ISSound clickSound = selectionSounds.FindChild<ISSound>("Click.wav", true, false);
                // When the product brand matches the string checked here, every color variable is
                // reassigned to a differently named image, so the state-building code below stays
                // the same for both sets.
                if (ProductInfo.Current.Brand == "QUADENO")
                {
                    greenImage = doorImages.FindChild<ISImage>("celldoor_grn.png", true, false);
                    blueImage = doorImages.FindChild<ISImage>("celldoor_blu.png", true, false);
                    lightBlueImage = doorImages.FindChild<ISImage>("celldoor_w2kblu.png", true, false);
                    redImage = doorImages.FindChild<ISImage>("celldoor_red.png", true, false);
                    yellowImage = doorImages.FindChild<ISImage>("celldoor_ylw.png", true, false);
                    grayImage = doorImages.FindChild<ISImage>("celldoor_gry.png", true, false);
                    blackImage = doorImages.FindChild<ISImage>("celldoor_blk.png", true, false);
                    orangeImage = doorImages.FindChild<ISImage>("celldoor_oran.png", true, false);
                }

                //Find the interlock groups holding this door
                List<ISInterlockGroup> interlockGroups = new List<ISInterlockGroup>();
                // Root_InterlockGroups holds containers; each container is enumerated for groups,
                // and a group is kept when its InterlockedDoors contains this door, giving one
                // Unsecure state per group below.
                foreach (ISObject groups in Project.Root_InterlockGroups)
                    foreach (ISInterlockGroup group in groups)
                        if (group.InterlockedDoors.Contains(this))
                            interlockGroups.Add(group);

                //Create the screen object
                ISScreenObject screenObject = new ISScreenObject();
                screenObject.Name = Name;
                screenObject.Style = ScreenObjectStyle.NoFrame;
                screenObject.LogOnClick = true;
                // The symbol is a 35 by 35 frameless square, and its first state has no outside
                // border.
                screenObject.DrawingRect = new Rect(0, 0, 35, 35);
                screenObject.States[0].OutsideBorderWidth = 0;

                // Flash values and images for the Open and DOTL states: by default Open uses 0
                // with red and DOTL uses 2 with yellow, and the brand check swaps both pairs,
                // giving Open 2 with yellow and DOTL 0 with red.
                ushort openFlash = 0;
                ushort dotlFlash = 2;
                ISImage openImage = redImage;
                ISImage dotlImage = yellowImage;
                if (ProductInfo.Current.Brand == "QUADENO")
                {
                    openFlash = 2;
                    dotlFlash = 0;
                    openImage = yellowImage;
                    dotlImage = redImage;
                }

                // No linked screen or object is set; both stay null for every AddState call below.
                ISScreenObject linkScreen = null;
                ISObject linkObject = null;

                //Normal state
                screenObject.States[0].Name = "Normal";
                // State 0 is the Normal state: green image, and a mouse-down that pulses this door
                // and plays the click sound when it was found.
                screenObject.States[0].Image = greenImage;
                screenObject.States[0].MouseDownActionArray.Add(new ActionItem(ActionType.PulseDoor, this));
                if (clickSound != null)
                    screenObject.States[0].MouseDownActionArray.Add(new ActionItem(ActionType.Play, clickSound));

                // The Flash To state is added with the black image and with no expressions or
                // actions.
                screenObject.AddState("Flash To", linkScreen, linkObject, 0, blackImage, Colors.LightGray, Colors.Black, null, null);

                //Interlock group states
                foreach (ISInterlockGroup group in interlockGroups)
                    screenObject.AddState(group.Name + " Unsecure", linkScreen, linkObject, 0, orangeImage, Colors.White, Colors.Black,
                        new List<Expression> { new Expression(group, ExprSelectionType.InterlockUnsecure, ExprQualifierType.None, ExprOperatorType.None) }, null);

                //Intercom states
                if (EntryIntercomCall != null)
                {
                    // Intercom states come in threes only when the call point exists: Call with
                    // flash 1 and a connect action, Active with a disconnect action, and Busy on
                    // the light blue image with no action.
                    screenObject.AddState("Entry Intercom Call", linkScreen, linkObject, 1, blueImage, Colors.White, Colors.Blue,
                        new List<Expression> { new Expression(this, ExprSelectionType.EntryICCallIn, ExprQualifierType.None, ExprOperatorType.None) },
                        new ActionArray(new List<ActionItem> { new ActionItem(ActionType.ConnEntryIntercom, this) }));
                    screenObject.AddState("Entry Intercom Active", linkScreen, linkObject, 0, blueImage, Colors.White, Colors.Blue,
                        new List<Expression> { new Expression(this, ExprSelectionType.EntryICConn, ExprQualifierType.None, ExprOperatorType.None) },
                        new ActionArray(new List<ActionItem> { new ActionItem(ActionType.DiscEntryIntercom, this) }));
                    screenObject.AddState("Entry Intercom Busy", linkScreen, linkObject, 0, lightBlueImage, Colors.White, Colors.Blue,
                        new List<Expression> { new Expression(this, ExprSelectionType.EntryICBusy, ExprQualifierType.None, ExprOperatorType.None) }, null);
                }
                if (ExitIntercomCall != null)
                {
                    screenObject.AddState("Exit Intercom Call", linkScreen, linkObject, 1, blueImage, Colors.White, Colors.Blue,
                        new List<Expression> { new Expression(this, ExprSelectionType.ExitICCallIn, ExprQualifierType.None, ExprOperatorType.None) },
                        new ActionArray(new List<ActionItem> { new ActionItem(ActionType.ConnExitIntercom, this) }));
                    screenObject.AddState("Exit Intercom Active", linkScreen, linkObject, 0, blueImage, Colors.White, Colors.Blue,
                        new List<Expression> { new Expression(this, ExprSelectionType.ExitICConn, ExprQualifierType.None, ExprOperatorType.None) },
                        new ActionArray(new List<ActionItem> { new ActionItem(ActionType.DiscExitIntercom, this) }));
                    screenObject.AddState("Exit Intercom Busy", linkScreen, linkObject, 0, lightBlueImage, Colors.White, Colors.Blue,
                        new List<Expression> { new Expression(this, ExprSelectionType.ExitICBusy, ExprQualifierType.None, ExprOperatorType.None) }, null);
                }

                //Lock states
                screenObject.AddState("Unlocked", linkScreen, linkObject, openFlash, yellowImage, Colors.Black, Colors.Purple,
                    new List<Expression> { new Expression(this, ExprSelectionType.Unlocked, ExprQualifierType.None, ExprOperatorType.None) },
                    new ActionArray(new List<ActionItem> { new ActionItem(ActionType.LockDoor, this) }));
                // The Unlocked state above is always added and carries a LockDoor action; the DUTL
                // state is added only when a DUTL point is assigned.
                if (DUTL != null)
                    screenObject.AddState("DUTL", linkScreen, linkObject, 1, yellowImage, Colors.Black, Colors.Purple,
                        new List<Expression> { new Expression(this, ExprSelectionType.UnlockedTooLong, ExprQualifierType.None, ExprOperatorType.None) }, null);

                //Open states
                ActionArray openActions = new ActionArray();
                // Open-state actions are gathered first: alarm starts for whichever alarm outputs
                // exist, plus the click sound; with none of these the Open state gets an empty
                // action array rather than null.
                if (EntryAlarmOutput != null)
                    openActions.Add(new ActionItem(ActionType.StartEntryAlarm, this));
                if (ExitAlarmOutput != null)
                    openActions.Add(new ActionItem(ActionType.StartExitAlarm, this));
                if (clickSound != null)
                    openActions.Add(new ActionItem(ActionType.Play, clickSound));
                screenObject.AddState("Open", linkScreen, linkObject, openFlash, openImage, Colors.Black, Colors.Red,
                    new List<Expression> { new Expression(this, ExprSelectionType.Open, ExprQualifierType.None, ExprOperatorType.None) }, openActions);
                screenObject.AddState("DOTL", linkScreen, linkObject, dotlFlash, dotlImage, Colors.Black, Colors.Red,
                    new List<Expression> { new Expression(this, ExprSelectionType.OpenTooLong, ExprQualifierType.None, ExprOperatorType.None) }, null);
                // Forced always uses flash 2 and the red image, whatever the brand swap chose.
                screenObject.AddState("Forced", linkScreen, linkObject, 2, redImage, Colors.Black, Colors.Red,
                    new List<Expression> { new Expression(this, ExprSelectionType.Forced, ExprQualifierType.None, ExprOperatorType.None) }, null);

                //Comm failure state
                if (CommFailure != null)
                    screenObject.AddState("Comm Failure", linkScreen, linkObject, 2, grayImage, Colors.Black, Colors.LightGray,
                        new List<Expression> { new Expression(this, ExprSelectionType.CommFailure, ExprQualifierType.None, ExprOperatorType.None) }, null);

                // T is ISScreenObject in this branch, so the as-cast returns the built object.
                return screenObject as T;
            }
            else
                return default(T);
        }

        /// <summary>
        /// Starts from the base errors, then runs ValidateActions over each of the eighteen fixed
        /// arrays and every custom array, all appending to one list.
        /// </summary>
        public override List<PropertyError> Validate()
        {
            // Do base validation
            List<PropertyError> propertyErrors = base.Validate();
            // A null from the base is replaced by an empty list so the calls below can append to
            // it.
            if (propertyErrors == null)
                propertyErrors = new List<PropertyError>();

            // Validate actions
            ValidateActions(GetType().GetProperty("SecuredActions"), "", SecuredActions, true, propertyErrors);
            ValidateActions(GetType().GetProperty("DOTLActions"), "", DOTLActions, true, propertyErrors);
            ValidateActions(GetType().GetProperty("DUTLActions"), "", DUTLActions, true, propertyErrors);
            ValidateActions(GetType().GetProperty("ForcedActions"), "", ForcedActions, true, propertyErrors);
            ValidateActions(GetType().GetProperty("OpenedActions"), "", OpenedActions, true, propertyErrors);
            ValidateActions(GetType().GetProperty("UnlockedActions"), "", UnlockedActions, true, propertyErrors);
            ValidateActions(GetType().GetProperty("CommFailureActions"), "", CommFailureActions, true, propertyErrors);

            ValidateActions(GetType().GetProperty("CameraGeneralActions"), "", CameraGeneralActions, true, propertyErrors);
            ValidateActions(GetType().GetProperty("CameraEntryActions"), "", CameraEntryActions, true, propertyErrors);
            ValidateActions(GetType().GetProperty("CameraExitActions"), "", CameraExitActions, true, propertyErrors);

			ValidateActions(GetType().GetProperty("GeneralAuthorizedActions"), "", GeneralAuthorizedActions, true, propertyErrors);
            ValidateActions(GetType().GetProperty("EntryAuthorizedActions"), "", EntryAuthorizedActions, true, propertyErrors);
            ValidateActions(GetType().GetProperty("ExitAuthorizedActions"), "", ExitAuthorizedActions, true, propertyErrors);
            ValidateActions(GetType().GetProperty("GeneralDeniedActions"), "", GeneralDeniedActions, true, propertyErrors);
            ValidateActions(GetType().GetProperty("EntryDeniedActions"), "", EntryDeniedActions, true, propertyErrors);
            ValidateActions(GetType().GetProperty("ExitDeniedActions"), "", ExitDeniedActions, true, propertyErrors);
            ValidateActions(GetType().GetProperty("EntryCardNotInDBActions"), "", EntryCardNotInDBActions, true, propertyErrors);
            ValidateActions(GetType().GetProperty("ExitCardNotInDBActions"), "", ExitCardNotInDBActions, true, propertyErrors);
            // Every element of a custom combo is validated against the same PropertyInfo, so
            // errors from different custom arrays share the property they report against.
            PropertyInfo property = GetType().GetProperty("EntryCustomActions");
            foreach (ActionArray action in EntryCustomActions)
                ValidateActions(property, "", action, true, propertyErrors);
            property = GetType().GetProperty("ExitCustomActions");
            foreach (ActionArray action in ExitCustomActions)
                ValidateActions(property, "", action, true, propertyErrors);

            // An empty error list is returned as null, so a door with no errors yields null rather
            // than an empty list.
            return (propertyErrors.Count > 0) ? propertyErrors : null;
        }
    }
}
