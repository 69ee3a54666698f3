/*
 * Configures one interlock group: whether it alarms, an optional override point, two status
 * points, the doors it covers, and the actions run when the group is unsecured or violating.
 * General actions are two ActionArray values, while door actions are two lists holding one
 * ActionArray per interlocked door at that door's index. GeneralActionArrays and DoorActionArrays
 * present these as single combined arrays, and GetComboValues names each entry of the door array.
 * InterlockedDoorsChanged and UpgradeNecessaryCheck keep both door lists the same length as
 * InterlockedDoors.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

using CaldaVan.CommonUtil;
using CaldaVan.ZendeTro;
using CaldaVan.UIFramework;

// ==========================================================================================
// This object defines a single InterlockGroup for an IS Network.
// ==========================================================================================

namespace CaldaVan.ISTree
{
    [Layout(LayoutType.Tabbed, false)]
    public class ISInterlockGroup : ISObject
    {
        #region Alarming Properties
        [ControlType(UIControlType.CheckBox, Label="Alarm Disabled:", LabelID="ALARMDISABLED")]
        public bool AlarmDisabled { get; set; }
        #endregion

        #region Interlock Override Points
        [ControlType(UIControlType.CheckBox, Label="Can Be Automatically Overridden:", LabelID="CANOVERRIDE")]
        public bool CanOverride { get; set; }

        /// <summary>
        /// The Hide rule names CanOverride with false, the value the constructor sets.
        /// </summary>
        [ControlType(UIControlType.Browser, Label="Auto-Override Point:", LabelID="OVERRIDEPOINT"),
            RuleType(UIRuleType.Hide, StringValue="CanOverride", BoolValue=false), 
            RuleType(UIRuleType.Browser, DataType=typeof(ISIOPoint))]
        public ISIOPoint OverridePoint { get; set; }
        #endregion

        #region Interlock Indicator Points
        // Unsecure Point
        [ControlType(UIControlType.Browser, Label="Interlock Status Point:", LabelID="UNSECUREPOINT"),
            RuleType(UIRuleType.Browser, DataType=typeof(ISIOPoint))]
        public ISIOPoint UnsecurePoint { get; set; }

        // Overridden Point
        [ControlType(UIControlType.Browser, Label="Interlock Overridden Status Point:", LabelID="OVERRIDDENPOINT"),
            RuleType(UIRuleType.Browser, DataType=typeof(ISIOPoint))]
        public ISIOPoint OverriddenPoint { get; set; }
        #endregion

        #region Interlocked Doors
        // Interlocked Doors
        [ControlType(UIControlType.CollectionList, Label="Interlocked Doors:", LabelID="INTERLOCKEDDOORS"),
            RuleType(UIRuleType.Browser, DataType=typeof(ISDoorConstruct)),
            RuleType(UIRuleType.Browser, DataType=typeof(ISIOPoint)),
            RuleType(UIRuleType.Update, StringValue="InterlockedDoorsChanged"),
            RuleType(UIRuleType.Option, StringValue="ValidateDrop", DataField="ValidateDoor")]
        public List<ISObject> InterlockedDoors { get; set; }
        #endregion

        #region Actions
        // Actions
        public ActionArray UnsecuredGeneralActions { get; set; }
        /// <summary>
        /// The two door lists hold one ActionArray per entry of InterlockedDoors, at the same index
        /// as that door; the two general properties hold a single array each.
        /// </summary>
        public ComboActionArray UnsecuredDoorActions { get; set; }
        public ActionArray ViolatingGeneralActions { get; set; }
        public ComboActionArray ViolatingDoorActions { get; set; }
        /// <summary>
        /// The getter builds a new two-entry container on each call, Unsecured at index 0 and
        /// Violating at index 1, matching the IntCompValues rules. The setter reads exactly indexes
        /// 0 and 1, so the value it gets must have at least two entries.
        /// </summary>
        [ControlType(UIControlType.ActionArray, Label="General Actions", LabelID="GENERALACTIONS"),
            RuleType(UIRuleType.Action, ServerBased=true), 
            RuleType(UIRuleType.IntCompValues, StringValue="Unsecured", IntValue=0),
            RuleType(UIRuleType.IntCompValues, StringValue="Violating", IntValue=1),
            DoNotSerialize]
        public ComboActionArray GeneralActionArrays
        {
            get
            {
                ComboActionArray arrays = new ComboActionArray();
                arrays.Add(UnsecuredGeneralActions);
                arrays.Add(ViolatingGeneralActions);
                return arrays;
            }
            set
            {
                UnsecuredGeneralActions = value[0]; 
                ViolatingGeneralActions = value[1];
            }
        }
        /// <summary>
        /// Interleaves the two door lists: for doors A and B the getter returns [A unsecured, A
        /// violating, B unsecured, B violating], stopping at the shorter list. The setter clears
        /// both lists and deals even indexes to UnsecuredDoorActions and odd ones to
        /// ViolatingDoorActions, so a round trip restores them; an odd count leaves the unsecured
        /// list one longer.
        /// </summary>
        [ControlType(UIControlType.ActionArray, Label="Door Actions:", LabelID="DOORACTIONS"),
            RuleType(UIRuleType.Action, ServerBased=true),
            DoNotSerialize]
        public ComboActionArray DoorActionArrays
        {
            get
            {
                ComboActionArray arrays = new ComboActionArray();
                for (int counter = 0; counter < UnsecuredDoorActions.Count && counter < ViolatingDoorActions.Count; counter++)
                {
                    arrays.Add(UnsecuredDoorActions[counter]);
                    arrays.Add(ViolatingDoorActions[counter]);
                }
                return arrays;
            }
            set { UnsecuredDoorActions.Clear(); ViolatingDoorActions.Clear();
                for (int counter = 0; counter < value.Count; counter++)
                    if (counter % 2 == 0)
                        UnsecuredDoorActions.Add(value[counter]);
                    else ViolatingDoorActions.Add(value[counter]);
            }
        }
        #endregion

        /// <summary>
        /// Every list and action container starts empty and non-null; the combined getters and the
        /// resizing loops read them directly.
        /// </summary>
        public ISInterlockGroup()
        {
            // Name Info Area defaults
            Name  = "New InterlockGroup";

            // Alarming Properties
            AlarmDisabled = false;

            // Interlock Override Points
            CanOverride = false;
            OverridePoint = null;

            // Interlock Status Points
            UnsecurePoint = null;
            OverriddenPoint = null;

            // Interlocked Doors
            InterlockedDoors = new List<ISObject>();

            // Actions
            UnsecuredGeneralActions = new ActionArray();
            UnsecuredDoorActions = new ComboActionArray();
            ViolatingGeneralActions = new ActionArray();
            ViolatingDoorActions = new ComboActionArray();
        }

        /// <summary>
        /// For DoorActionArrays the items follow the interleaved getter: door k gets k*2 for
        /// Unsecured and k*2+1 for Violating, so doors Gate and Lobby give Gate Unsecured 0, Gate
        /// Violating 1, Lobby Unsecured 2, Lobby Violating 3. Every other property goes to the base
        /// class.
        /// </summary>
        public override UIRuleType GetComboValues(PropertyInfo property, UIStringTable stringTable,
            out List<ComboItem> values)
        {
            if (property.Name == "DoorActionArrays")
            {
                values = new List<ComboItem>();
                for (int counter = 0; counter < InterlockedDoors.Count; counter++)
                {
                    values.Add(new ComboItem((InterlockedDoors[counter]).Name + " Unsecured", counter * 2));
                    values.Add(new ComboItem((InterlockedDoors[counter]).Name + " Violating", (counter * 2) + 1));
                }
                return UIRuleType.IntCompValues;
            }
            else
                return base.GetComboValues(property, stringTable, out values);
        }

        /// <summary>
        /// Each ActionArray from both combined properties goes to ValidateActions with that
        /// combined property's PropertyInfo, so errors point at GeneralActionArrays or
        /// DoorActionArrays. A null base result counts as no errors, and null is returned when the
        /// list stays empty.
        /// </summary>
        public override List<UIFramework.PropertyError> Validate()
        {
            List<UIFramework.PropertyError> errorMessages = base.Validate();
            if (errorMessages == null)
                errorMessages = new List<UIFramework.PropertyError>();

            PropertyInfo property = GetType().GetProperty("GeneralActionArrays");
            foreach (ActionArray array in GeneralActionArrays)
                ValidateActions(property, "", array, true, errorMessages);

            PropertyInfo doorProp = GetType().GetProperty("DoorActionArrays");
            foreach (ActionArray array in DoorActionArrays)
                ValidateActions(doorProp, "", array, true, errorMessages);

            if (errorMessages.Count > 0)
                return errorMessages;

            return null;
        }

        /// <summary>
        /// Pads with empty ActionArray entries or trims from the end until both door lists match
        /// InterlockedDoors.Count; with 3 doors and 1 unsecured array, two empty arrays are
        /// appended. Trimming drops the last entries, whichever doors they belonged to. The base
        /// result is discarded and null is always returned.
        /// </summary>
        public override List<ISObject> UpgradeNecessaryCheck()
        {
            base.UpgradeNecessaryCheck();

            while (UnsecuredDoorActions.Count < InterlockedDoors.Count)
                UnsecuredDoorActions.Add(new ActionArray());
            while (UnsecuredDoorActions.Count > InterlockedDoors.Count)
                UnsecuredDoorActions.RemoveAt(UnsecuredDoorActions.Count - 1);
            while (ViolatingDoorActions.Count < InterlockedDoors.Count)
                ViolatingDoorActions.Add(new ActionArray());
            while (ViolatingDoorActions.Count > InterlockedDoors.Count)
                ViolatingDoorActions.RemoveAt(ViolatingDoorActions.Count - 1);

            return null;
        }

        /// <summary>
        /// Runs when the door list is edited, using the new list passed in. Actions follow their
        /// doors when the previous list is available; otherwise the lists are padded or trimmed.
        /// </summary>
        public void InterlockedDoorsChanged(Object value)
        {
            // The cast throws if the value is not a List<ISObject>. InterlockedDoors is passed as
            // the old list, so actions move with their doors only while it still refers to a
            // different list object from the one passed in.
            List<ISObject> doors = (List<ISObject>)value;
            MatchDoorActions(UnsecuredDoorActions, InterlockedDoors, doors);
            MatchDoorActions(ViolatingDoorActions, InterlockedDoors, doors);
            // When matching was skipped, these loops still bring both lists to the new door count
            // by padding or trimming at the end; after a match the lengths already agree and the
            // loops do nothing.
            while (UnsecuredDoorActions.Count < doors.Count)
                UnsecuredDoorActions.Add(new ActionArray());
            while (UnsecuredDoorActions.Count > doors.Count)
                UnsecuredDoorActions.RemoveAt(UnsecuredDoorActions.Count - 1);
            while (ViolatingDoorActions.Count < doors.Count)
                ViolatingDoorActions.Add(new ActionArray());
            while (ViolatingDoorActions.Count > doors.Count)
                ViolatingDoorActions.RemoveAt(ViolatingDoorActions.Count - 1);
        }

        /// <summary>
        /// Rebuilds actions in the order of newDoors, taking each door's array from its position in
        /// oldDoors by reference identity, so an equal but separate object gets an empty array. It
        /// returns without change if either list is null, both are the same object, or actions is
        /// not the same length as oldDoors. Example: old [A,B,C] with actions [a,b,c] and new
        /// [C,A,D] gives [c,a,empty].
        /// </summary>
        private static void MatchDoorActions(ComboActionArray actions, List<ISObject> oldDoors, List<ISObject> newDoors)
        {
            if (oldDoors == null || newDoors == null || ReferenceEquals(oldDoors, newDoors) || actions.Count != oldDoors.Count)
                return;
            List<ActionArray> matched = new List<ActionArray>();
            // Marks old slots already taken so one old entry cannot serve two new ones: old [A,A]
            // and new [A,A,A] keep the first two arrays in order and add an empty third.
            bool[] used = new bool[oldDoors.Count];
            foreach (ISObject door in newDoors)
            {
                int index = -1;
                for (int i = 0; i < oldDoors.Count; i++)
                    if (!used[i] && ReferenceEquals(oldDoors[i], door)) { index = i; break; }
                if (index >= 0) { used[index] = true; matched.Add(actions[index]); }
                else matched.Add(new ActionArray());
            }
            // Emptied and refilled in place instead of replaced, so the property that passed this
            // container in still refers to it.
            actions.Clear();
            foreach (ActionArray array in matched)
                actions.Add(array);
        }

        /// <summary>
        /// Named by the ValidateDrop option on InterlockedDoors. Any ISIOPoint is accepted, an
        /// ISDoorConstruct only when HostControlled is true, and anything else, including null, is
        /// refused.
        /// </summary>
        public bool ValidateDoor(Object value)
        {
            if (value is ISIOPoint)
                return true;
            else if (value is ISDoorConstruct && ((ISDoorConstruct)value).HostControlled)
                return true;
            return false;
        }
    }
}
