/*
 * Turns an ordered list of action items into outgoing messages and also keeps the list itself
 * editable. Execute walks the items by index and adds one or more messages for most action types,
 * so the order of items matters. If-style items evaluate a condition chain and jump the index past
 * the branch not taken. Validate can end the run early, and Authenticate takes over every item
 * after it. A caller-owned hot-object list links separate steps: earlier actions store an object
 * in it and later actions look it up, so the store must come first. The other members pad, prune,
 * copy, check or retarget items.
 */
using System;
using System.Collections.Generic;
using CaldaVan.CommonUtil;
using CaldaVan.ZendeTro;
using System.IO;

namespace CaldaVan.ISTree
{
	/// <summary>
	/// Ordered list of action items with a lenient indexer and helpers to edit, check and run them.
	/// Execute is the main consumer of the order.
	/// </summary>
	public class ActionArray : List<ActionItem>
	{
		#region Constructor

		public ActionArray()
		{
		}

		/// <summary>
		/// Copies the item references from the given list in order. A null list throws when the
		/// foreach starts.
		/// </summary>
		public ActionArray(List<ActionItem> actions)
		{
			foreach(ActionItem action in actions)
				Add(action);
		}

		#endregion

		#region Properties

		/// <summary>
		/// The getter returns null for an index at or past Count instead of throwing, but a
		/// negative index still reaches the base list and throws. The setter stores non-null values
		/// normally. A null value truncates the list so that it ends just before index.
		/// </summary>
		public ActionItem this[int index]
		{
			get
			{
				// Example: with 3 items, this[5] returns null rather than throwing an out-of-range
				// error.
				if(index < Count)
					return base[index];
				return null;
			}
			set
			{
				// Example: with 5 items, this[2] = null removes items 2, 3 and 4, leaving Count at
				// 2.
				if(value != null)
					base[index] = value;
				else
					//If value is null, keep removing while we are greater than
					while(Count > index)
						RemoveAt(index);
			}
		}

		#endregion

		#region Methods

		/// <summary>
		/// Builds a new array holding a new ActionItem made by the copy constructor for each entry,
		/// so edits to the clone's items do not touch this array's items.
		/// </summary>
		public ActionArray Clone()
		{
			ActionArray result = new ActionArray();
			foreach(ActionItem action in this)
				result.Add(new ActionItem(action));
			return result;
		}

		/// <summary>
		/// Replaces every target that matches originalRef under == with replacementRef, keeping
		/// each item's action.
		/// </summary>
		public void ReplaceRef(ISObject originalRef, ISObject replacementRef)
		{
			foreach(ActionItem action in this)
				if(action.Target == originalRef)
					action.Target = replacementRef;
		}

		/// <summary>
		/// Pads with None items until Count reaches size. It never shrinks the list, so a size at
		/// or below Count does nothing.
		/// </summary>
		public void SetCount(int size)
		{
			while(Count < size)
				Add(new ActionItem(ActionType.None, null));
		}

		/// <summary>
		/// Removes every item whose action is None.
		/// </summary>
		public void RemoveEmpty()
		{
			int index = 0;
			// The index only advances when nothing is removed, so items that shift down after a
			// removal are still checked. Example: [None, None, SetOn] becomes [SetOn].
			while(index < Count)
				if(this[index].Action == ActionType.None)
					RemoveAt(index);
				else
					index++;
		}

		/// <summary>
		/// Counts the items whose action is not None, without changing the list.
		/// </summary>
		public int NonEmptyCount
		{
			get
			{
				int size = 0;
				for(int i = 0; i < Count; i++)
					if(this[i].Action != ActionType.None)
						size++;
				return size;
			}
		}

		/// <summary>
		/// Keeps at most one hot object per exact runtime type: a stored object of the same type is
		/// replaced in place, otherwise the new one is appended.
		/// </summary>
		public static void SetHotObject(List<ISObject> hotObjects, ISObject hotObject)
		{
			// GetType is compared for equality, so a subclass instance does not replace an entry
			// of its base type.
			for(int i = 0; i < hotObjects.Count; i++)
				if(hotObjects[i].GetType() == hotObject.GetType())
				{
					hotObjects[i] = hotObject;
					return;
				}
			hotObjects.Add(hotObject);
		}

		/// <summary>
		/// Returns the first hot object whose runtime type is exactly type, or null. A derived-type
		/// object is not returned for a base-type query.
		/// </summary>
		public static ISObject GetHotObject(List<ISObject> hotObjects, Type type)
		{
			foreach(ISObject hotObject in hotObjects)
				if(hotObject.GetType() == type)
					return hotObject;
			return null;
		}

		/// <summary>
		/// Checks each action and target pair with ActionItem.IsValidATCombo. It returns one
		/// message per failing row, or null rather than an empty list when every row passes.
		/// </summary>
		public static List<string> Validate(ActionArray actions, bool serverSideOnly)
		{
			List<string> errorList = new List<string>();

			//Validate all the actions that are in this array
			string error;
			// Rows are numbered from 1 in the messages. Example: a failure at index 0 is reported
			// as "Row 1: ...".
			for(int i = 0; i < actions.Count; i++)
				if(!ActionItem.IsValidATCombo(actions[i].Action, actions[i].Target, serverSideOnly, out error))
					errorList.Add(String.Format("Row {0}: {1}", i + 1, error));

			//Return the list of error strings
			if(errorList.Count == 0)
				errorList = null;
			return errorList;
		}

		/// <summary>
		/// Re-resolves each non-null target by its ID through the given project. It assigns
		/// whatever FindNodeByID returns, so items point at that project's nodes afterwards.
		/// </summary>
		public void UpdateTargets(ISProject project)
		{
			foreach(ActionItem action in this)
				if(action.Target != null)
					action.Target = project.FindNodeByID(action.Target.ID);
		}

		/// <summary>
		/// Adds messages for the items in order, starting at index 0. Some cases move i themselves:
		/// the If family and Else skip ahead, and Authenticate ends the loop. Validate, and an If
		/// chain at the end of the list, return early, so later items add nothing. Most cases read
		/// action.Target without a null check and need a target set.
		/// </summary>
		public void Execute(List<MessageBase> messages, Guid sessionID, List<ISObject> hotObjects, object source = null, ISComputer computer = null, ISUser user = null)
		{
			for(int i = 0; i < Count; i++)
			{
				ActionItem action = this[i];
				switch(action.Action)
				{
					case ActionType.SetOn:
						// State changes address the target by its grandparent's ID, its parent's
						// Index and its own Index. The target must therefore have a parent with a
						// parent. The remaining arguments are fixed constants that every state
						// case here uses.
						messages.Add(new SetStateMessage(DateTime.UtcNow, action.Target.Parent.Parent.ID, action.Target.Parent.Index, action.Target.Index, SetStateMessage.StateType.On, ushort.MaxValue, false, uint.MaxValue));
						break;
					case ActionType.SetOff:
						messages.Add(new SetStateMessage(DateTime.UtcNow, action.Target.Parent.Parent.ID, action.Target.Parent.Index, action.Target.Index, SetStateMessage.StateType.Off, ushort.MaxValue, false, uint.MaxValue));
						break;
					case ActionType.Toggle:
						messages.Add(new SetStateMessage(DateTime.UtcNow, action.Target.Parent.Parent.ID, action.Target.Parent.Index, action.Target.Index, SetStateMessage.StateType.Toggle, ushort.MaxValue, false, uint.MaxValue));
						break;
					case ActionType.ForceOn:
						messages.Add(new SetStateMessage(DateTime.UtcNow, action.Target.Parent.Parent.ID, action.Target.Parent.Index, action.Target.Index, SetStateMessage.StateType.ForceOn, ushort.MaxValue, false, uint.MaxValue));
						break;
					case ActionType.ForceOff:
						messages.Add(new SetStateMessage(DateTime.UtcNow, action.Target.Parent.Parent.ID, action.Target.Parent.Index, action.Target.Index, SetStateMessage.StateType.ForceOff, ushort.MaxValue, false, uint.MaxValue));
						break;
					case ActionType.ClearForce:
						messages.Add(new SetStateMessage(DateTime.UtcNow, action.Target.Parent.Parent.ID, action.Target.Parent.Index, action.Target.Index, SetStateMessage.StateType.ClearForce, ushort.MaxValue, false, uint.MaxValue));
						break;
					case ActionType.ShuntAlarm:
						messages.Add(new SetStateMessage(DateTime.UtcNow, action.Target.Parent.Parent.ID, action.Target.Parent.Index, action.Target.Index, SetStateMessage.StateType.Shunt, ushort.MaxValue, false, uint.MaxValue));
						break;
					case ActionType.ClearShunt:
						messages.Add(new SetStateMessage(DateTime.UtcNow, action.Target.Parent.Parent.ID, action.Target.Parent.Index, action.Target.Index, SetStateMessage.StateType.ClearShunt, ushort.MaxValue, false, uint.MaxValue));
						break;
					case ActionType.StartScript:
						// Script, counter and timer commands address the target only by its own
						// ID.
						messages.Add(new CustomScriptMessage(action.Target.ID, CustomScriptMessage.CommandType.Start));
						break;
					case ActionType.StopScript:
						messages.Add(new CustomScriptMessage(action.Target.ID, CustomScriptMessage.CommandType.Stop));
						break;
					case ActionType.PauseScript:
						messages.Add(new CustomScriptMessage(action.Target.ID, CustomScriptMessage.CommandType.Pause));
						break;
					case ActionType.ResumeScript:
						messages.Add(new CustomScriptMessage(action.Target.ID, CustomScriptMessage.CommandType.Resume));
						break;
					case ActionType.ResetCounter:
						messages.Add(new CounterMessage(action.Target.ID, CounterMessage.CommandType.Reset));
						break;
					// Pulse falls through to StartTimer and sends the same timer Start message.
					case ActionType.Pulse:
					case ActionType.StartTimer:
						messages.Add(new TimerMessage(sessionID, action.Target.ID, TimerMessage.CommandType.Start));
						break;
					case ActionType.KillTimer:
						messages.Add(new TimerMessage(sessionID, action.Target.ID, TimerMessage.CommandType.Kill));
						break;
					case ActionType.ForceTimer:
						messages.Add(new TimerMessage(sessionID, action.Target.ID, TimerMessage.CommandType.Force));
						break;
					case ActionType.LoadZero:
						messages.Add(new SetStateMessage(DateTime.UtcNow, action.Target.Parent.Parent.ID, action.Target.Parent.Index, action.Target.Index, SetStateMessage.StateType.LoadZero, ushort.MaxValue, false, uint.MaxValue));
						break;
					case ActionType.LoadLow:
						messages.Add(new SetStateMessage(DateTime.UtcNow, action.Target.Parent.Parent.ID, action.Target.Parent.Index, action.Target.Index, SetStateMessage.StateType.LoadLow, ushort.MaxValue, false, uint.MaxValue));
						break;
					case ActionType.LoadHigh:
						messages.Add(new SetStateMessage(DateTime.UtcNow, action.Target.Parent.Parent.ID, action.Target.Parent.Index, action.Target.Index, SetStateMessage.StateType.LoadHigh, ushort.MaxValue, false, uint.MaxValue));
						break;
					case ActionType.LoadMax:
						messages.Add(new SetStateMessage(DateTime.UtcNow, action.Target.Parent.Parent.ID, action.Target.Parent.Index, action.Target.Index, SetStateMessage.StateType.LoadMax, ushort.MaxValue, false, uint.MaxValue));
						break;
					case ActionType.AddPreset:
						messages.Add(new SetStateMessage(DateTime.UtcNow, action.Target.Parent.Parent.ID, action.Target.Parent.Index, action.Target.Index, SetStateMessage.StateType.AddPreset, ushort.MaxValue, false, uint.MaxValue));
						break;
					case ActionType.FlipOutput:
						messages.Add(new SetStateMessage(DateTime.UtcNow, action.Target.Parent.Parent.ID, action.Target.Parent.Index, action.Target.Index, SetStateMessage.StateType.FlipOutput, ushort.MaxValue, false, uint.MaxValue));
						break;
					case ActionType.OverrideTPControl:
						messages.Add(new SetStateMessage(DateTime.UtcNow, action.Target.Parent.Parent.ID, action.Target.Parent.Index, action.Target.Index, SetStateMessage.StateType.OverrideTPControl, ushort.MaxValue, false, uint.MaxValue));
						break;
					case ActionType.SuspendTPControl:
						messages.Add(new SetStateMessage(DateTime.UtcNow, action.Target.Parent.Parent.ID, action.Target.Parent.Index, action.Target.Index, SetStateMessage.StateType.SuspendTPControl, ushort.MaxValue, false, uint.MaxValue));
						break;
					case ActionType.RestoreTPControl:
						messages.Add(new SetStateMessage(DateTime.UtcNow, action.Target.Parent.Parent.ID, action.Target.Parent.Index, action.Target.Index, SetStateMessage.StateType.RestoreTPControl, ushort.MaxValue, false, uint.MaxValue));
						break;
					case ActionType.IncrementCounter:
					case ActionType.DecrementCounter:
					case ActionType.AutoDecrementSecond:
					case ActionType.AutoDecrementMinute:
					case ActionType.ClearAutoIncrementDecrement:
					case ActionType.AutoIncrementSecond:
					case ActionType.AutoIncrementMinute:
						// Counter-style actions on an ISCounter become CounterMessage commands. On
						// any other target they become state changes with the matching state type,
						// addressed like the other state cases.
						if(action.Target is ISCounter)
						{
							switch(action.Action)
							{
								case ActionType.IncrementCounter:
									messages.Add(new CounterMessage(action.Target.ID, CounterMessage.CommandType.Increment));
									break;
								case ActionType.DecrementCounter:
									messages.Add(new CounterMessage(action.Target.ID, CounterMessage.CommandType.Decrement));
									break;
								case ActionType.AutoIncrementSecond:
									messages.Add(new CounterMessage(action.Target.ID, CounterMessage.CommandType.AutoIncSec));
									break;
								case ActionType.AutoIncrementMinute:
									messages.Add(new CounterMessage(action.Target.ID, CounterMessage.CommandType.AutoIncMin));
									break;
								case ActionType.AutoDecrementSecond:
									messages.Add(new CounterMessage(action.Target.ID, CounterMessage.CommandType.AutoDecSec));
									break;
								case ActionType.AutoDecrementMinute:
									messages.Add(new CounterMessage(action.Target.ID, CounterMessage.CommandType.AutoDecMin));
									break;
								case ActionType.ClearAutoIncrementDecrement:
									messages.Add(new CounterMessage(action.Target.ID, CounterMessage.CommandType.ClearAutoIncDec));
									break;
							}
						}
						else
						{
							switch(action.Action)
							{
								case ActionType.IncrementCounter:
									messages.Add(new SetStateMessage(DateTime.UtcNow, action.Target.Parent.Parent.ID, action.Target.Parent.Index, action.Target.Index, SetStateMessage.StateType.Increment, ushort.MaxValue, false, uint.MaxValue));
									break;
								case ActionType.DecrementCounter:
									messages.Add(new SetStateMessage(DateTime.UtcNow, action.Target.Parent.Parent.ID, action.Target.Parent.Index, action.Target.Index, SetStateMessage.StateType.Decrement, ushort.MaxValue, false, uint.MaxValue));
									break;
								case ActionType.AutoDecrementSecond:
									messages.Add(new SetStateMessage(DateTime.UtcNow, action.Target.Parent.Parent.ID, action.Target.Parent.Index, action.Target.Index, SetStateMessage.StateType.AutoDecrementSecond, ushort.MaxValue, false, uint.MaxValue));
									break;
								case ActionType.AutoDecrementMinute:
									messages.Add(new SetStateMessage(DateTime.UtcNow, action.Target.Parent.Parent.ID, action.Target.Parent.Index, action.Target.Index, SetStateMessage.StateType.AutoDecrementMinute, ushort.MaxValue, false, uint.MaxValue));
									break;
								case ActionType.ClearAutoIncrementDecrement:
									messages.Add(new SetStateMessage(DateTime.UtcNow, action.Target.Parent.Parent.ID, action.Target.Parent.Index, action.Target.Index, SetStateMessage.StateType.ClearAutoIncrementDecrement, ushort.MaxValue, false, uint.MaxValue));
									break;
								case ActionType.AutoIncrementSecond:
									messages.Add(new SetStateMessage(DateTime.UtcNow, action.Target.Parent.Parent.ID, action.Target.Parent.Index, action.Target.Index, SetStateMessage.StateType.AutoIncrementSecond, ushort.MaxValue, false, uint.MaxValue));
									break;
								case ActionType.AutoIncrementMinute:
									messages.Add(new SetStateMessage(DateTime.UtcNow, action.Target.Parent.Parent.ID, action.Target.Parent.Index, action.Target.Index, SetStateMessage.StateType.AutoIncrementMinute, ushort.MaxValue, false, uint.MaxValue));
									break;
							}
						}
						break;
					// Consumes a run of consecutive condition items and leaves i on the last one.
					// The result decides whether the following items run or are skipped up to the
					// next Else or EndIf.
					case ActionType.If:
					case ActionType.IfNot:
					case ActionType.AndIf:
					case ActionType.AndIfNot:
					case ActionType.OrIf:
					case ActionType.OrIfNot:
					case ActionType.XorIf:
						// Each If or IfNot resets the result. And, Or and Xor items fold their
						// value into the result so far, strictly left to right. Example: If A
						// (true), AndIfNot B (B true, so false) gives true && false = false.
						bool evalResult = true;
						for(; i < Count; i++)
						{
							ActionItem ifAction = this[i];
							bool actionValue = false;
							// A condition's value depends on its target type. An IO point gives
							// its State. A computer or user is true when it matches the passed-in
							// one. A user mask is true when it is that user's current mask on that
							// computer. A routing mask matches the computer's forced mask, or its
							// normal mask when no forced mask is set. A null or other target gives
							// false before any inversion.
							if(ifAction.Target != null)
							{
								if(ifAction.Target is ISIOPoint)
									actionValue = (ifAction.Target as ISIOPoint).State;
								else if(ifAction.Target is ISComputer)
									actionValue = (computer == ifAction.Target);
								else if(ifAction.Target is ISUser)
									actionValue = (user == ifAction.Target);
								else if(ifAction.Target is ISUserMask)
									actionValue = (user != null) && (computer != null) && (user.CurrentMask(computer) == ifAction.Target);
								else if(ifAction.Target is ISRoutingMask)
									actionValue = (computer != null) && ((computer.ForcedRoutingMask == ifAction.Target) || ((computer.ForcedRoutingMask == null) && (computer.RoutingMask == ifAction.Target)));
							}

							//Invert the value for the 'not' conditions
							if((ifAction.Action == ActionType.IfNot) || (ifAction.Action == ActionType.AndIfNot) || (ifAction.Action == ActionType.OrIfNot))
								actionValue = !actionValue;

							//Process according to type
							if(ifAction.Action == ActionType.If || ifAction.Action == ActionType.IfNot)
								evalResult = actionValue;
							else if(ifAction.Action == ActionType.AndIf || ifAction.Action == ActionType.AndIfNot)
								evalResult = evalResult && actionValue;
							else if(ifAction.Action == ActionType.OrIf || ifAction.Action == ActionType.OrIfNot)
								evalResult = evalResult || actionValue;
							else
								evalResult = evalResult ^ actionValue;

							//Check to see if there are more 'IF's or ending, if so break
							if(i + 1 == Count)
								return;
							// If the chain is the last thing in the list, the return above ends
							// Execute with no branch run.
							ActionItem nextAction = this[i + 1];
							if(nextAction.Action != ActionType.If && nextAction.Action != ActionType.IfNot && nextAction.Action != ActionType.AndIf && nextAction.Action != ActionType.AndIfNot && nextAction.Action != ActionType.OrIf && nextAction.Action != ActionType.OrIfNot && nextAction.Action != ActionType.XorIf)
								break;
						}

						//Look for the ELSE or ENDIF
						if(!evalResult)
						{
							// On a false result the scan starts after the last condition and stops
							// on the first Else or EndIf, with no count of nesting. The outer
							// loop's i++ then steps past that item, so an Else branch runs and the
							// Else case itself is not hit.
							i++;
							while(i < Count)
							{
								ActionItem nextAction = this[i];
								if(nextAction.Action == ActionType.Else || nextAction.Action == ActionType.EndIf)
									break;
								i++;
							}
						}
						break;
					case ActionType.Else:
						//Look for the ENDIF
						i++;
						// An Else item is only reached through the true branch. It skips forward
						// to the first EndIf so the else branch does not run. EndIf needs no
						// action.
						while(i < Count)
							if(this[i].Action == ActionType.EndIf)
								break;
							else
								i++;
						break;
					case ActionType.EndIf:
						//Nothing to do
						break;
					// Display, PopOff and PopOffQueue send a position of 0, 0.
					case ActionType.Display:
						messages.Add(new ScreenControlMessage(action.Target.ID, ScreenControlMessage.ScreenControlType.Display, 0, 0));
						break;
					case ActionType.PopUp:
					case ActionType.PopUpDialog:
						//Get the initial values from the target
						int popUpX = (int)(action.Target as ISPopupScreen).XPosition;
						int popUpY = (int)(action.Target as ISPopupScreen).YPosition;

						//Check for overrides in the source
						if(source != null)
						{
							// An ObjectState source always overrides the position. A screen-object
							// source overrides it only when its CurrentState indexes a valid entry
							// in States, otherwise the target's position stays.
							if(source is ObjectState)
							{
								//The source is an IOPoint state, use its PopUpXY settings
								popUpX = (source as ObjectState).PopUpX;
								popUpY = (source as ObjectState).PopUpY;
							}
							else if((source is ISScreenObject) || (source.GetType().IsSubclassOf(typeof(ISScreenObject))))
							{
								//The source is another object with a state, use its PopUpXY settings
								ISScreenObject screenObject = source as ISScreenObject;
								if((screenObject.CurrentState >= 0) && (screenObject.CurrentState < screenObject.States.Count))
								{
									popUpX = screenObject.States[screenObject.CurrentState].PopUpX;
									popUpY = screenObject.States[screenObject.CurrentState].PopUpY;
								}
							}
						}

						//Add the popup message
						messages.Add(new ScreenControlMessage(
							action.Target.ID,
							(action.Action == ActionType.PopUp ? ScreenControlMessage.ScreenControlType.PopUp : ScreenControlMessage.ScreenControlType.PopUpDialog),
							popUpX,
							popUpY));
						break;
					// A PopOff with no target still sends a PopOff message, using ID 0.
					case ActionType.PopOff:
						if(action.Target != null)
							messages.Add(new ScreenControlMessage(action.Target.ID, ScreenControlMessage.ScreenControlType.PopOff, 0, 0));
						else
							messages.Add(new ScreenControlMessage(0, ScreenControlMessage.ScreenControlType.PopOff, 0, 0));
						break;
					case ActionType.PopUpQueue:
						//Get the initial values from the target
						int popupX = (action.Target as ISPopupQueue).PopupX;
						int popupY = (action.Target as ISPopupQueue).PopupY;

						//Check for overrides in the source
						if(source != null)
						{
							if(source is ObjectState)
							{
								//The source is an IOPoint state, use its PopUpXY settings
								popupX = (source as ObjectState).PopUpX;
								popupY = (source as ObjectState).PopUpY;
							}
							else if((source is ISScreenObject) || (source.GetType().IsSubclassOf(typeof(ISScreenObject))))
							{
								//The source is another object with a state, use its PopUpXY settings
								ISScreenObject screenObject = source as ISScreenObject;
								if((screenObject.CurrentState >= 0) && (screenObject.CurrentState < screenObject.States.Count))
								{
									popupX = screenObject.States[screenObject.CurrentState].PopUpX;
									popupY = screenObject.States[screenObject.CurrentState].PopUpY;
								}
							}
						}

						//Add the messages
						messages.Add(new ScreenControlMessage(action.Target.ID, ScreenControlMessage.ScreenControlType.PopUpQueue, popupX, popupY));
						break;
					case ActionType.PopOffQueue:
						messages.Add(new ScreenControlMessage(action.Target.ID, ScreenControlMessage.ScreenControlType.PopOffQueue, 0, 0));
						break;
					case ActionType.Play:
						messages.Add(new PlaySoundMessage(action.Target.ID));
						break;
					case ActionType.SendCommand:
						// The command is sent with the target's RTUParent ID and the target's own
						// ID.
						messages.Add(new SendCommandMessage(action.Target.RTUParent.ID, action.Target.ID));
						break;
					case ActionType.LiveVideo:
						// LiveVideo sends nothing. It only records the target in the hot-object
						// list for later steps.
						SetHotObject(hotObjects, action.Target);
						break;
					case ActionType.DownloadHolidays:
						messages.Add(new DownloadMessage(sessionID, action.Target.ID, DownloadType.Holidays));
						break;
					case ActionType.DownloadTimeZones:
						messages.Add(new DownloadMessage(sessionID, action.Target.ID, DownloadType.TimeZones));
						break;
					case ActionType.DownloadCards:
						messages.Add(new DownloadMessage(sessionID, action.Target.ID, DownloadType.Cards));
						break;
					case ActionType.DownloadComplete:
						messages.Add(new DownloadMessage(sessionID, action.Target.ID, DownloadType.Complete));
						break;
					case ActionType.DownloadFirmware:
						messages.Add(new DownloadMessage(sessionID, action.Target.ID, DownloadType.Firmware));
						break;
					case ActionType.DownloadSettings:
						messages.Add(new DownloadMessage(sessionID, action.Target.ID, DownloadType.Settings));
						break;
					case ActionType.VirtualizePanel:
					case ActionType.UnvirtualizePanel:
					{
						// A message is sent only for an RTU that is not server-side and whose
						// Virtual flag differs from the requested state. Other targets and
						// no-change cases add nothing.
						bool virtualState = action.Action == ActionType.VirtualizePanel;
						if((action.Target is ISRTU) && !(action.Target as ISRTU).IsServerSideRTU && ((action.Target as ISRTU).Virtual != virtualState))
							messages.Add(new SetPropertyMessage(sessionID, action.Target.ID, "Virtual", virtualState));
						break;
					}
					case ActionType.OnlineDriver:
					case ActionType.OfflineDriver:
						// A driver's online state is changed only when IsEnabled differs from the
						// requested state.
						if((action.Target != null) && (action.Target is ISDriver))
						{
							bool onlineState = action.Action == ActionType.OnlineDriver;
							if((action.Target as ISDriver).IsEnabled != onlineState)
							{
								//Changing to the different online state, create a driver object so we can use the object serializer
								ISDriver clonedDriver = action.Target.Project.Clone(action.Target, false) as ISDriver;
								// The project clones the driver and only the clone's IsEnabled is
								// set, so the live target is not changed here. The change travels
								// as a serialized copy of the object.
								clonedDriver.IsEnabled = onlineState;
								MemoryStream dataBuffer = ISSerialization.Serialize(clonedDriver, action.Target.Project, false);
								// The save message carries the target ID, the full type name and
								// the serialized clone.
								messages.Add(new SaveChangesMessage(sessionID, action.Target.ID, action.Target.GetType().ToString(), dataBuffer));
							}
						}
						break;
					case ActionType.LockWorkstation:
					case ActionType.UnlockWorkstation:
						messages.Add(new LockWorkstationMessage(sessionID, action.Target.ID, action.Action == ActionType.LockWorkstation));
						break;
					case ActionType.MaskComputer:
						// MaskComputer only stores the computer as a hot object. ForceMask and
						// ForceRoutingMask later in the same run, or in the same hot list, depend
						// on it and do nothing without it.
						SetHotObject(hotObjects, action.Target);
						break;
					case ActionType.ForceMask:
						ISComputer computerForceMask = GetHotObject(hotObjects, typeof(ISComputer)) as ISComputer;
						if(computerForceMask != null)
							messages.Add(new ForceMaskMessage(sessionID, computerForceMask.ID, action.TargetID, true));
						break;
					case ActionType.ForceRoutingMask:
						ISComputer computerForceRoutingMask = GetHotObject(hotObjects, typeof(ISComputer)) as ISComputer;
						if(computerForceRoutingMask != null)
							messages.Add(new ForceMaskMessage(sessionID, computerForceRoutingMask.ID, action.TargetID, false));
						break;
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
						// The command is the offset from OverrideInterlock, which comes first in
						// both enums. ActionType must keep OverrideInterlock through UnshuntDUTL
						// contiguous and in the same order as DoorControlAction.
						messages.Add(new DoorControlMessage(sessionID, action.Target.ID, (DoorControlMessage.DoorControlAction)(action.Action - ActionType.OverrideInterlock), 0, uint.MaxValue, uint.MaxValue, uint.MaxValue, uint.MaxValue));
						break;
					case ActionType.SelectCallStation:
					case ActionType.DeselectCallStation:
					case ActionType.DisableCallStation:
					case ActionType.EnableCallStation:
					case ActionType.AckCallIn:
					case ActionType.ProcessCallIn:
						// The command is the offset from SelectCallStation, so SelectCallStation
						// maps to value 0 and ProcessCallIn to 5. This depends on both enums
						// keeping the same order.
						messages.Add(new CallStationMessage(sessionID, action.Target.ID, (CallStationMessage.CallStationAction)(action.Action - ActionType.SelectCallStation)));
						break;
					case ActionType.SelectZone:
					case ActionType.DeselectZone:
					case ActionType.AckZone:
					case ActionType.ProcessZone:
					case ActionType.AccessZone:
					case ActionType.SecureZone:
						// Same offset scheme from SelectZone, so SelectZone gives 0 and SecureZone
						// gives 5. The tamper and failure clears below name their commands
						// directly.
						messages.Add(new AlarmZoneMessage(sessionID, action.Target.ID, (AlarmZoneMessage.AlarmZoneAction)(action.Action - ActionType.SelectZone)));
						break;
					case ActionType.ClearZoneTamper:
						messages.Add(new AlarmZoneMessage(sessionID, action.Target.ID, AlarmZoneMessage.AlarmZoneAction.ClearTamper));
						break;
					case ActionType.ClearZoneFailure:
						messages.Add(new AlarmZoneMessage(sessionID, action.Target.ID, AlarmZoneMessage.AlarmZoneAction.ClearFailure));
						break;
					case ActionType.RunReport:
					case ActionType.PrintReport:
						// One report message type serves both cases, and the flag is true only for
						// PrintReport.
						messages.Add(new ReportMessage(sessionID, action.Target.ID, action.Action == ActionType.PrintReport));
						break;
					case ActionType.ZoneReport:
						messages.Add(new ZoneReportMessage(sessionID, action.Target.ID, false, false, Guid.Empty, null, null));
						break;
					case ActionType.MusterReport:
						// The muster report passes fixed values in place of a target ID and sets
						// the first flag, unlike ZoneReport, which uses the item's target.
						messages.Add(new ZoneReportMessage(sessionID, uint.MaxValue, true, false, Guid.Empty, null, null));
						break;
					case ActionType.SelectEvent:
					case ActionType.AckEvent:
					case ActionType.ClearEvent:
					case ActionType.CurrentEvent:
					case ActionType.UpEvent:
					case ActionType.DownEvent:
					case ActionType.AckAllEvent:
					case ActionType.ClearAllEvent:
					case ActionType.SelectTopEvent:
						// Event navigation is forwarded as the raw ActionType value with the
						// TargetID, so no target object is needed.
						messages.Add(new ExecuteActionMessage(sessionID, (int)action.Action, action.TargetID));
						break;
					// Acts as a guard. When the target is a mask, computer or user that does not
					// match the current context, Execute returns and no later items run. Any other
					// target lets execution continue.
					case ActionType.Validate:
						if(action.Target is ISUserMask)
						{
							// A mask guard also fails when either user or computer is missing.
							if((user == null) || (computer == null) || (user.CurrentMask(computer) != (ISUserMask)action.Target))
								return;
						}
						else if(action.Target is ISComputer)
						{
							if(computer != (ISComputer)action.Target)
								return;
						}
						else if(action.Target is ISUser)
						{
							if(user != (ISUser)action.Target)
								return;
						}
						break;
					// Every item after this one is packed into the message as pairs of (action
					// code, target ID) instead of being executed. Example: Authenticate then SetOn
					// X, Display Y gives [SetOn, X.ID, Display, Y.ID].
					case ActionType.Authenticate:
						List<uint> objects = new List<uint>();
						for(int j = i + 1; j < Count; j++)
						{
							objects.Add((uint)this[j].Action);
							objects.Add(this[j].TargetID);
						}
						messages.Add(new AuthenticateMessage(sessionID, action.TargetID, objects));
						// Setting i to Count ends the loop, so the packed items do not run
						// locally.
						i = Count;
						break;
					case ActionType.TempUnlockDoor:
					case ActionType.TempPulse:
						// These cases send only the TargetID, so a target object need not be
						// loaded.
						messages.Add(new TempPulseMessage(action.TargetID));
						break;
					case ActionType.StartMustering:
					case ActionType.StopMustering:
						// One muster message serves both cases, and the flag is true for start and
						// false for stop.
						messages.Add(new MusterStateMessage(sessionID, action.Action == ActionType.StartMustering));
						break;
					case ActionType.MoveFirst:
					case ActionType.MovePrevious:
					case ActionType.MoveNext:
					case ActionType.MoveLast:
					case ActionType.RecordAdd:
					case ActionType.RecordChange:
					case ActionType.RecordDelete:
					case ActionType.RecordCancel:
					case ActionType.RecordSave:
						// The command is the offset from MoveFirst, so MoveFirst gives 0 and
						// RecordSave gives 8. The grid ID and the object ID are both this item's
						// TargetID.
						messages.Add(new DBGridMessage(sessionID, action.TargetID, action.TargetID, (DBGridMessage.CommandType)(action.Action - ActionType.MoveFirst)));
						break;
					case ActionType.FilterNew:
					{
						//Add object to hot list
						SetHotObject(hotObjects, action.Target);
						// FilterNew stores the grid as the hot object before sending, so later
						// filter, match and sort items can find it.
						messages.Add(new DBGridMessage(sessionID, action.TargetID, action.TargetID, DBGridMessage.CommandType.FilterNew));
						break;
					}
					case ActionType.FilterBy:
					case ActionType.MatchExact:
					case ActionType.MatchPartial:
						ISObject dbGridTarget = GetHotObject(hotObjects, typeof(ISDBGridControl));
						// The grid comes from the hot list and the item's target is the filter
						// argument. The offset from FilterBy is added to the grid enum's FilterBy
						// value. Example: MatchExact is FilterBy plus 1. With no hot grid nothing
						// is sent.
						if(dbGridTarget != null)
							messages.Add(new DBGridMessage(sessionID, dbGridTarget.ID, action.TargetID, (DBGridMessage.CommandType)(action.Action - ActionType.FilterBy) + (byte)DBGridMessage.CommandType.FilterBy));
						break;
					case ActionType.SortBy:
					case ActionType.MatchPartialEnd:
					case ActionType.MatchPartialAny:
					case ActionType.MatchLessThan:
					case ActionType.MatchLessOrEqual:
					case ActionType.MatchGreaterThan:
					case ActionType.MatchGreaterOrEqual:
					case ActionType.FilterSet:
					case ActionType.MatchNotEqual:
						ISObject dbGridTarget2 = GetHotObject(hotObjects, typeof(ISDBGridControl));
						if(dbGridTarget2 != null)
							messages.Add(new DBGridMessage(sessionID, dbGridTarget2.ID, action.TargetID, (DBGridMessage.CommandType)(action.Action - ActionType.SortBy) + (byte)DBGridMessage.CommandType.SortBy));
						break;
					case ActionType.RecordBulkModify:
						messages.Add(new DBGridMessage(sessionID, action.TargetID, action.TargetID, DBGridMessage.CommandType.RecordBulkModify));
						break;
					case ActionType.RecordSearch:
						messages.Add(new DBGridMessage(sessionID, action.TargetID, action.TargetID, DBGridMessage.CommandType.RecordSearch));
						break;
				}
			}
		}

		/// <summary>
		/// Joins each item's text with newlines between items, with no trailing newline. An empty
		/// array gives an empty string.
		/// </summary>
		public override string ToString()
		{
			string result = String.Empty;
			foreach(ActionItem action in this)
			{
				if(result != String.Empty)
					result += Environment.NewLine;
				result += action.ToString();
			}
			return result;
		}

		#endregion
	}
}
