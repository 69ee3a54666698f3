/*
 * Pairs an action code with an optional target object in the tree, and decides whether that
 * pairing is allowed. An item is built either empty, from an action alone, from an action and
 * target, or by copying another item. The static helpers are used when a node is dropped onto an
 * action. TargetRequired and the dropped object's own IsValidAction check feed IsValidATCombo,
 * which returns a message on rejection. IsInvalidTypeForDrop rules out certain object kinds before
 * any of that. IsServerSideAction separately classifies actions, and some actions appear in both
 * its list and the no-target list.
 */
using System;
using CaldaVan.UIFramework;

namespace CaldaVan.ISTree
{
    [Layout(LayoutType.ISAction, false)]
    public class ActionItem
    {
        /// <summary>
        /// Starts with ActionType.None and no target, a pairing IsValidATCombo always accepts.
        /// </summary>
        public ActionItem()
        {
            Action = ActionType.None;
            Target = null;
        }

        public ActionItem(ActionType action)
        {
            Action = action;
            Target = null;
        }

        public ActionItem(ActionType action, ISObject target)
        {
            Action = action;
            Target = target;
        }

        /// <summary>
        /// Copies only the Target reference, so the new item and the source share one ISObject.
        /// Passing null throws NullReferenceException when Action is read.
        /// </summary>
        public ActionItem(ActionItem action)
        {
            Action = action.Action;
            Target = action.Target;
        }

        public ActionType Action { get; set; }
        public ISObject Target { get; set; }

        /// <summary>
        /// Yields uint.MaxValue when there is no target, so callers can compare against that value
        /// to detect an absent target instead of checking Target for null.
        /// </summary>
        public uint TargetID
        {
            get
            {
                if (Target == null)
                    return uint.MaxValue;
                else
                    return Target.ID;
            }
        }

        #region NodeActions

        // the Targeted Actions do not really need a target.
        public static bool TargetRequired(ActionType action)
        {
            // Every action listed here returns false. Any action not listed falls through to true,
            // including ActionType.None. For example, PopScreen gives false and SetOn gives true.
            switch (action)
            {
                case ActionType.PopScreen:
                case ActionType.PopOff:
                case ActionType.Macro:
                case ActionType.RunMacro1:
                case ActionType.RunMacro2:
                case ActionType.RunMacro3:
                case ActionType.RunMacro4:
                case ActionType.RunMacro5:
                case ActionType.RunMacro6:
                case ActionType.RunMacro7:
                case ActionType.RunMacro8:
                case ActionType.CleanScreen:
                case ActionType.LiveCompare:
                case ActionType.ForceMask:
                case ActionType.SelectEvent:
                case ActionType.AckEvent:
                case ActionType.ClearEvent:
                case ActionType.CurrentEvent:
                case ActionType.UpEvent:
                case ActionType.DownEvent:
                case ActionType.AckAllEvent:
                case ActionType.ClearAllEvent:
                case ActionType.ForceRoutingMask:
                case ActionType.MusterReport:
                case ActionType.StartMustering:
                case ActionType.StopMustering:
                case ActionType.FilterSet:
                case ActionType.Authenticate:
                case ActionType.SelectTopEvent:
                case ActionType.PreviousScreen:
                case ActionType.SwitchLang:
                case ActionType.DisplayNext:
                case ActionType.DisplayPrev:
                case ActionType.Else:
                case ActionType.EndIf:
                case ActionType.PopOffRunModeCardMod:
                    return false;
            }
            return true;
        }

        public static bool IsValidATCombo(ActionType action, ISObject droppedObject, bool serverSideOnly, out string errorMessage)
        {
            // Validate that the AT combo makes sense
            errorMessage = null;
            // Checked first so that None is accepted with or without a target, even though
            // TargetRequired reports true for None.
            if (action == ActionType.None)
                return true;

            // A missing target fails only for actions TargetRequired reports as needing one. The
            // message embeds the enum name, for example "The action 'SetOn' requires a Target."
            if (TargetRequired(action) && droppedObject == null)
            {
                errorMessage = "The action '" + action + "' requires a Target.";
                return false;
            }

            // Any supplied target is still vetted by the object itself, even for actions that need
            // no target, so a no-target action can still be rejected when a wrong object is
            // dropped on it.
            if (droppedObject != null && !droppedObject.IsValidAction(action))
            {
                errorMessage = "This node is not a valid Target for this action.";
                return false;
            }
            return true;
        }

        public static bool IsInvalidTypeForDrop(ISObject droppedObject)
        {
            // True for images, badges and priorities, and for any object whose parent is a badge
            // placeholder. The argument must not be null: the type tests give false for null, but
            // the Parent access then throws.
            return (droppedObject is ISImage
                || droppedObject is ISBadge
                || droppedObject is ISPriority
                || (droppedObject.Parent != null
                && droppedObject.Parent.IsPlaceholder<ISBadge>()));
        }

        public static bool IsServerSideAction(ActionType action)
        {
            // Actions listed here return true and all others return false. ForceMask,
            // ForceRoutingMask, StartMustering, StopMustering, Else and EndIf are also in
            // TargetRequired's no-target list, so they are server-side yet valid without a target.
            switch (action)
            {
                case ActionType.SetOn:
                case ActionType.SetOff:
                case ActionType.Pulse:
                case ActionType.Toggle:
                case ActionType.ForceOn:
                case ActionType.ForceOff:
                case ActionType.ClearForce:
                case ActionType.Shunt:
                case ActionType.Unshunt:
                case ActionType.ShuntAlarm:
                case ActionType.ClearShunt:
                case ActionType.SetOnPush:
                case ActionType.PressButton:
                case ActionType.ReleaseButton:
                case ActionType.ForceMask:
                case ActionType.MaskComputer:
                case ActionType.SendCommand:
                case ActionType.IncrementCounter:
                case ActionType.DecrementCounter:
                case ActionType.ResetCounter:
                case ActionType.StartTimer:
                case ActionType.KillTimer:
                case ActionType.ForceTimer:
                case ActionType.LoadZero:
                case ActionType.LoadLow:
                case ActionType.LoadHigh:
                case ActionType.LoadMax:
                case ActionType.AddPreset:
                case ActionType.FlipOutput:
                case ActionType.AutoDecrementSecond:
                case ActionType.AutoDecrementMinute:
                case ActionType.ClearAutoIncrementDecrement:
                case ActionType.AutoIncrementSecond:
                case ActionType.AutoIncrementMinute:
                case ActionType.OverrideTPControl:
                case ActionType.SuspendTPControl:
                case ActionType.RestoreTPControl:
                case ActionType.VirtualizePanel:
                case ActionType.UnvirtualizePanel:
                case ActionType.OnlineDriver:
                case ActionType.OfflineDriver:
                case ActionType.ForceRoutingMask:
                case ActionType.LockWorkstation:
                case ActionType.UnlockWorkstation:
                case ActionType.StartMustering:
                case ActionType.StopMustering:
                case ActionType.LockDoor:
                case ActionType.UnlockDoor:
                case ActionType.PulseDoor:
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
                case ActionType.DownloadHolidays:
                case ActionType.DownloadTimeZones:
                case ActionType.DownloadAccess:
                case ActionType.DownloadCards:
                case ActionType.DownloadSettings:
                case ActionType.DownloadComplete:
                case ActionType.DownloadFirmware:
                case ActionType.SelectCallStation:
                case ActionType.DeselectCallStation:
                case ActionType.DisableCallStation:
                case ActionType.EnableCallStation:
                case ActionType.AckCallIn:
                case ActionType.ProcessCallIn:
                case ActionType.BulkModify:
                case ActionType.StartScript:
                case ActionType.StopScript:
                case ActionType.PauseScript:
                case ActionType.ResumeScript:
                case ActionType.SelectZone:
                case ActionType.DeselectZone:
                case ActionType.AckZone:
                case ActionType.ProcessZone:
                case ActionType.AccessZone:
                case ActionType.SecureZone:
                case ActionType.TrainingSetOn:
                case ActionType.TrainingSetOff:
                case ActionType.TrainingPulse:
                case ActionType.TrainingZoneAlarm:
                case ActionType.TrainingZoneFail:
                case ActionType.TrainingZoneTamper:
                case ActionType.TrainingZoneNormal:
                case ActionType.TrainingZoneCameras:
                case ActionType.If:
                case ActionType.IfNot:
                case ActionType.AndIf:
                case ActionType.AndIfNot:
                case ActionType.OrIf:
                case ActionType.OrIfNot:
                case ActionType.XorIf:
                case ActionType.Else:
                case ActionType.EndIf:
                case ActionType.ClearZoneTamper:
                case ActionType.ClearZoneFailure:
                    return true;
            }
            return false;
        }

        #endregion NodeActions

        public override string ToString()
        {
            // Produces the action name alone when there is no target, for example "PopScreen".
            // Otherwise it appends a space and the target's own text.
            string s = Action.ToString();
            if (Target != null)
                s += " " + Target.ToString();
            return s;
        }
    }
}
