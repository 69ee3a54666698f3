/*
 * Holds the action lists for a group of doors and shows them to the UI through two combined views.
 * Eighteen single action arrays and two lists of custom arrays are stored as separate properties.
 * DoorActions packs ten of them in a fixed order. EntryExitActions packs eight more, followed by
 * every entry custom array and then every exit custom array. Each setter writes back by position
 * in that same order. Validate runs ValidateActions over every stored array and returns null when
 * nothing was reported, and CreateChild makes door constructs as the group's children.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Reflection;

using CaldaVan.CommonUtil;
using CaldaVan.UIFramework;

namespace CaldaVan.ISTree
{
    [Layout(LayoutType.Standard)]
    public class ISDoorConstructGroup : ISObject
    {

        /// <summary>
        /// Each ActionArray property holds the actions for one door event. The constructor gives
        /// every one a new empty array, and the two combined views below read and replace them by
        /// position.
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
        /// Lists of custom arrays whose current lengths decide where they sit in EntryExitActions:
        /// entry customs first, then exit customs.
        /// </summary>
        public ComboActionArray EntryCustomActions { get; set; }
        public ComboActionArray ExitCustomActions { get; set; }

        /// <summary>
        /// Each ComboIndex IntValue names a position that the getter and setter below must use in
        /// the same order, Secured at 0 through Camera Exit at 9. The view itself is marked
        /// DoNotSerialize, while the ten properties it packs are not.
        /// </summary>
        [ControlType(UIControlType.LabelHeader, Label = "Door Actions:", LabelID = "DOORACTIONS")]
        [RuleType(UIRuleType.ShowInGrid, ServerBased = true)]
        [RuleType(UIRuleType.ComboIndex, Label = "Secured Actions", LabelID = "SECUREDACTIONS", IntValue = 0)]
        [RuleType(UIRuleType.ComboIndex, Label = "DOTL Actions", LabelID = "DOTLACTIONS", IntValue = 1)]
        [RuleType(UIRuleType.ComboIndex, Label = "DUTL Actions", LabelID = "DUTLACTIONS", IntValue = 2)]
        [RuleType(UIRuleType.ComboIndex, Label = "Forced Actions", LabelID = "FORCEDACTIONS", IntValue = 3)]
        [RuleType(UIRuleType.ComboIndex, Label = "Opened Actions", LabelID = "OPENEDACTIONS", IntValue = 4)]
        [RuleType(UIRuleType.ComboIndex, Label = "Unlocked Actions", LabelID = "UNLOCKEDACTIONS", IntValue = 5)]
        [RuleType(UIRuleType.ComboIndex, Label = "Comm Failure Actions", LabelID = "COMMFAILUREACTIONS", IntValue = 6)]
        [RuleType(UIRuleType.ComboIndex, Label = "Camera General Actions", LabelID = "CAMERAGENERALACTIONS", IntValue = 7)]
        [RuleType(UIRuleType.ComboIndex, Label = "Camera Entry Actions", LabelID = "CAMERAENTRYACTIONS", IntValue = 8)]
        [RuleType(UIRuleType.ComboIndex, Label = "Camera Exit Actions", LabelID = "CAMERAEXITACTIONS", IntValue = 9)]
        [DoNotSerialize]
        public ComboActionArray DoorActions
        {
            // Builds a new container on every read, so reordering or adding entries to the
            // returned object leaves the stored properties unchanged until it is assigned back
            // through the setter.
            get
            {
                ComboActionArray actions = new ComboActionArray();
                actions = new ComboActionArray();
                actions.Add(SecuredActions);
                actions.Add(DOTLActions);
                actions.Add(DUTLActions);
                actions.Add(ForcedActions);
                actions.Add(OpenedActions);
                actions.Add(UnlockedActions);
                actions.Add(CommFailureActions);
                actions.Add(CameraGeneralActions);
                actions.Add(CameraEntryActions);
                actions.Add(CameraExitActions);
                return actions;
            }
            set
            {
                // Reads positions 0 to 9 only, so value must hold at least ten entries in the
                // getter's order. Entries after index 9 are ignored.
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
        /// There are no ComboIndex attributes here; the position labels for this view come from
        /// GetComboValues.
        /// </summary>
        [ControlType(UIControlType.LabelHeader, Label = "Door Actions:", LabelID = "DOORACTIONS")]
        [RuleType(UIRuleType.ShowInGrid, ServerBased = true)]
        [DoNotSerialize]
        public ComboActionArray EntryExitActions
        {
            // Positions 0 to 7 are the fixed authorized, denied and card-not-in-DB arrays. With
            // two entry customs and one exit custom, the result has 11 entries, with the exit
            // custom at index 10.
            get
            {
                ComboActionArray actions = new ComboActionArray();
                actions = new ComboActionArray();
                actions.Add(GeneralAuthorizedActions);
                actions.Add(EntryAuthorizedActions);
                actions.Add(ExitAuthorizedActions);
                actions.Add(GeneralDeniedActions);
                actions.Add(EntryDeniedActions);
                actions.Add(ExitDeniedActions);
                actions.Add(EntryCardNotInDBActions);
                actions.Add(ExitCardNotInDBActions);
                // Custom arrays are added one by one, so the combined result is flat rather than
                // nested.
                foreach (ActionArray actionArray in EntryCustomActions)
                    actions.Add(actionArray);
                foreach (ActionArray actionArray in ExitCustomActions)
                    actions.Add(actionArray);
                return actions;
            }
            set
            {
                // The incoming array must keep the getter's layout: 8 fixed entries plus as many
                // customs as EntryCustomActions and ExitCustomActions hold now. The custom lists
                // are not resized here, and their current counts decide which indexes are read.
                GeneralAuthorizedActions = value[0];
                EntryAuthorizedActions = value[1];
                ExitAuthorizedActions = value[2];
                GeneralDeniedActions = value[3];
                EntryDeniedActions = value[4];
                ExitDeniedActions = value[5];
                EntryCardNotInDBActions = value[6];
                ExitCardNotInDBActions = value[7];
                // Custom entries are read from index 8, where the getter places them.
                for (int curr = 0; curr < EntryCustomActions.Count; curr++)
                    EntryCustomActions[curr] = value[8 + curr];
                // Exit customs are read after all entry customs. With two entry customs, the first
                // exit custom is read from index 10.
                for (int curr = 0; curr < ExitCustomActions.Count; curr++)
                    ExitCustomActions[curr] = value[8 + curr + EntryCustomActions.Count];
            } 
        }
    
        /// <summary>
        /// Every action property starts as an empty array, so the foreach loops in EntryExitActions
        /// and Validate always have lists to walk.
        /// </summary>
        public ISDoorConstructGroup() 
        {
            Name = "New Door Group";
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
            EntryCustomActions = new ComboActionArray();
            ExitCustomActions = new ComboActionArray();
            GeneralAuthorizedActions = new ActionArray();
            EntryAuthorizedActions = new ActionArray();
            ExitAuthorizedActions = new ActionArray();
            GeneralDeniedActions = new ActionArray();
            EntryDeniedActions = new ActionArray();
            ExitDeniedActions = new ActionArray();
            EntryCardNotInDBActions = new ActionArray();
            ExitCardNotInDBActions = new ActionArray();
        }

        /// <summary>
        /// Only the base update runs; this override copies none of the action arrays declared in
        /// this class from updateWith.
        /// </summary>
        public override void Update(ISObject updateWith)
        {
            base.Update(updateWith);
        }

        /// <summary>
        /// Accepts whatever the base check accepts, then adds the door-specific lock, camera,
        /// intercom, alarm, shunt, temporary-unlock and card-mod pop-up actions. Anything else is
        /// rejected.
        /// </summary>
        public override bool IsValidAction(ActionType actionType)
        {
            if (BaseIsValidAction(actionType)) return true;
            switch (actionType)
            {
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
            return false;
        }

        public override UIRuleType GetComboValues(PropertyInfo property, UIStringTable stringTable, out List<ComboItem> values)
        {
            // EntryExitActions gets eight fixed labels with indexes 0 to 7, matching the getter's
            // fixed positions, so custom arrays at index 8 and beyond get no label from this list.
            // Every other property is handed to the base class.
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

                return UIRuleType.ComboIndex;
            }
            else
            {
                return base.GetComboValues(property, stringTable, out values);
            }
        }

        /// <summary>
        /// Evaluation is offered for this node, with the choices listed by GetEvaluationSelections.
        /// </summary>
        public override bool CanEvaluate
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Each item's value is the DoorSelectionType cast to int; Evaluate receives that number.
        /// </summary>
        public override List<ComboItem> GetEvaluationSelections(UIStringTable stringTable)
        {
            return new List<ComboItem>()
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
                new ComboItem("ExitICConn", (int)DoorSelectionType.ExitICConn)
            };
        }

        /// <summary>
        /// Returns false for any selection value, whichever door state was chosen.
        /// </summary>
        public override bool Evaluate(int selectionValue)
        {
            return false;
        }

        /// <summary>
        /// Groups can be both added and deleted in the tree.
        /// </summary>
        public override bool CanAdd
        {
            get
            {
                return true;
            }
        }

        public override bool CanDelete
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Both image keys name the same image, so the node looks the same collapsed and expanded.
        /// </summary>
        public static String DefaultImageKey { get { return "ISDoor"; } }

        public static String DefaultExpandedImageKey { get { return "ISDoor"; } }

        /// <summary>
        /// Children created under a group are door constructs.
        /// </summary>
        public override ISObject CreateChild()
        {
            return new ISDoorConstruct();
        }

        public override List<PropertyError> Validate()
        {
            // The base result may be null. It is replaced by an empty list so every check below
            // appends to one shared list.
            List<PropertyError> errors = base.Validate();
            if (errors == null)
                errors = new List<PropertyError>();

            // Each fixed array is checked with its own PropertyInfo, so any error reported for it
            // carries that property.
            ValidateActions(GetType().GetProperty("SecuredActions"), "", SecuredActions, true, errors);
            ValidateActions(GetType().GetProperty("DOTLActions"), "", DOTLActions, true, errors);
            ValidateActions(GetType().GetProperty("DUTLActions"), "", DUTLActions, true, errors);
            ValidateActions(GetType().GetProperty("ForcedActions"), "", ForcedActions, true, errors);
            ValidateActions(GetType().GetProperty("OpenedActions"), "", OpenedActions, true, errors);
            ValidateActions(GetType().GetProperty("UnlockedActions"), "", UnlockedActions, true, errors);
            ValidateActions(GetType().GetProperty("CommFailureActions"), "", CommFailureActions, true, errors);
            ValidateActions(GetType().GetProperty("CameraGeneralActions"), "", CameraGeneralActions, true, errors);
            ValidateActions(GetType().GetProperty("CameraEntryActions"), "", CameraEntryActions, true, errors);
            ValidateActions(GetType().GetProperty("CameraExitActions"), "", CameraExitActions, true, errors);

            ValidateActions(GetType().GetProperty("GeneralAuthorizedActions"), "", GeneralAuthorizedActions, true, errors);
            ValidateActions(GetType().GetProperty("EntryAuthorizedActions"), "", EntryAuthorizedActions, true, errors);
            ValidateActions(GetType().GetProperty("ExitAuthorizedActions"), "", ExitAuthorizedActions, true, errors);
            ValidateActions(GetType().GetProperty("GeneralDeniedActions"), "", GeneralDeniedActions, true, errors);
            ValidateActions(GetType().GetProperty("EntryDeniedActions"), "", EntryDeniedActions, true, errors);
            ValidateActions(GetType().GetProperty("ExitDeniedActions"), "", ExitDeniedActions, true, errors);
            ValidateActions(GetType().GetProperty("EntryCardNotInDBActions"), "", EntryCardNotInDBActions, true, errors);
            ValidateActions(GetType().GetProperty("ExitCardNotInDBActions"), "", ExitCardNotInDBActions, true, errors);
            // All custom arrays in a list are passed the same collection PropertyInfo, so errors
            // from different custom entries carry the same property.
            PropertyInfo entryCustomActionsInfo = GetType().GetProperty("EntryCustomActions");
            foreach (ActionArray actionArray in EntryCustomActions)
                ValidateActions(entryCustomActionsInfo, "", actionArray, true, errors);
            PropertyInfo exitCustomActionsInfo = GetType().GetProperty("ExitCustomActions");
            foreach (ActionArray actionArray in ExitCustomActions)
                ValidateActions(exitCustomActionsInfo, "", actionArray, true, errors);

            // An empty error list becomes null, so callers must read null as no errors.
            if (errors.Count > 0)
                return errors;
            return null;
        }
    }
}   
