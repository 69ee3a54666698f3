/*
 * Holds the configuration of one alarm zone and exposes it to an attribute-driven editor and to
 * expression evaluation. The zone works in one of two modes chosen by UseAlarmExpression: an alarm
 * expression or a list of sensors. Ten zone-level ActionArray properties and three arrays per
 * sensor are packed into flat ComboActionArray views by position, and the titles in GetComboValues
 * and the COMBO_TITLE attributes follow the same order. Evaluate and IsEvaluationPoint turn an
 * AlarmZoneSelectionType value into a zone point or a per-sensor point. Validate collects action
 * errors from every one of these arrays.
 */
using CaldaVan;
using CaldaVan.UIFramework;
using CaldaVan.CommonUtil;
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows;

namespace CaldaVan.ISTree
{
	[Layout(LayoutType.TTABLES)]
	public class ISAlarmZone : ISObject
	{
		#region UI Properties
		/// <summary>
		/// Switches the zone between expression mode and sensor-list mode; the DISABLED_IF rules
		/// below name this property by string, so renaming it means updating those strings.
		/// HasAlarmLocations, GetSensor and PreAlarmDisabled also branch on it.
		/// </summary>
		[ControlType(UIControlType.CHECKBOX, Label = "Use Alarm Expression:", LabelID = "USEALARMEXPRESSION")]
		[RuleType(UIRuleType.ON_CHANGE, StringValue = "OnChangeSensorList")]
		public bool UseAlarmExpression { get; set; }

		/// <summary>
		/// Enabled only while UseAlarmExpression is true, which is the reverse of the
		/// sensor-related properties that carry BoolValue = true.
		/// </summary>
		[ControlType(UIControlType.EXPRESSION_INFIX, Label = "Alarm Expression:", LabelID = "ALARMEXPRESSION")]
		[RuleType(UIRuleType.DISABLED_IF, StringValue = "UseAlarmExpression", BoolValue = false)]
		public List<Expression> AlarmExpression { get; set; }

		/// <summary>
		/// Each SensorData entry contributes three action arrays to SensorActionArrays and three
		/// combo titles in GetComboValues. Its position in the list is also the sensor number used
		/// by the Sensor1 to Sensor4 evaluation selections.
		/// </summary>
		[ControlType(UIControlType.LIST_BOX, Label = "Sensor List", LabelID = "SENSORLIST")]
		[RuleType(UIRuleType.LIST_BOX, DataType = typeof(SensorData))]
		[RuleType(UIRuleType.CAN_ADD, StringValue = "CanAdd")]
		[RuleType(UIRuleType.CAN_ADD, StringValue = "CanDelete")]
		[RuleType(UIRuleType.ON_CHANGE, StringValue = "OnChangeSensorList")]
		[RuleType(UIRuleType.DISABLED_IF, StringValue = "UseAlarmExpression", BoolValue = true)]
		public List<SensorData> SensorList { get; set; }

		[ControlType(UIControlType.COMBO_NODES, Label = "Access Point:", LabelID = "ACCESSPOINT")]
		[RuleType(UIRuleType.COMBO_BOX, DataType = typeof(ISIOPoint))]
		public ISIOPoint AccessPoint { get; set; }

		[ControlType(UIControlType.COMBO_NODES, Label = "Alarm Point:", LabelID = "ALARMPOINT")]
		[RuleType(UIRuleType.COMBO_BOX, DataType = typeof(ISIOPoint))]
		public ISIOPoint AlarmPoint { get; set; }

		[ControlType(UIControlType.TIME, Label = "Auto-Secure Timeout:", LabelID = "AUTOSECURETIMEOUT")]
		public uint AutoSecureTimeout { get; set; }

		[ControlType(UIControlType.COMBO_NODES, Label = "Auto-Secure Counter:", LabelID = "AUTOSECURECOUNTER")]
		[RuleType(UIRuleType.COMBO_BOX, DataType = typeof(ISCounter))]
		public ISCounter AutoSecureCounter { get; set; }

		/// <summary>
		/// PreAlarmDisabled drives this rule, so the delay is editable in expression mode, or in
		/// sensor mode when at least one sensor has no latch.
		/// </summary>
		[ControlType(UIControlType.TIME, Label = "Pre-Alarm Delay:", LabelID = "PREALARMDELAY")]
		[RuleType(UIRuleType.DISABLED_IF, StringValue = "PreAlarmDisabled", BoolValue = true)]
		public uint PreAlarmDelay { get; set; }

		[ControlType(UIControlType.COMBO_NODES, Label = "Pre-Alarm Point:", LabelID = "PREALARMPOINT")]
		[RuleType(UIRuleType.COMBO_BOX, DataType = typeof(ISIOPoint))]
		[RuleType(UIRuleType.DISABLED_IF, StringValue = "PreAlarmDisabled", BoolValue = true)]
		public ISIOPoint PreAlarmPoint { get; set; }

		[ControlType(UIControlType.CHECKBOX, Label = "All Sensors:", LabelID = "ALLSENSORS")]
		[RuleType(UIRuleType.DISABLED_IF, StringValue = "UseAlarmExpression", BoolValue = true)]
		public bool AllSensors { get; set; }

		[ControlType(UIControlType.TIME, Label = "Multiple Sensor Timeout:", LabelID = "MULTIPLESENSORTIMEOUT")]
		[RuleType(UIRuleType.DISABLED_IF, StringValue = "UseAlarmExpression", BoolValue = true)]
		public uint MultipleSensorTimeout { get; set; }

		[ControlType(UIControlType.COMBO_NODES, Label = "Multiple Sensor Point:", LabelID = "MULTIPLESENSORPOINT")]
		[RuleType(UIRuleType.COMBO_BOX, DataType = typeof(ISIOPoint))]
		public ISIOPoint MultipleSensorPoint { get; set; }

		[ControlType(UIControlType.LIST_NODES_SIMPLE, Label = "Adjacent Zone List:", LabelID = "ADJACENTZONELIST")]
		[RuleType(UIRuleType.COMBO_BOX, DataType = typeof(ISAlarmZone))]
		public List<ISAlarmZone> AdjacentZoneList { get; set; }

		[ControlType(UIControlType.LIST_NODES_SIMPLE, Label = "Tamper List:", LabelID = "TAMPERLIST")]
		[RuleType(UIRuleType.COMBO_BOX, DataType = typeof(ISIOPoint))]
		public List<ISIOPoint> TamperList { get; set; }

		[ControlType(UIControlType.COMBO_NODES, Label = "Tamper Point:", LabelID = "TAMPERPOINT")]
		[RuleType(UIRuleType.COMBO_BOX, DataType = typeof(ISIOPoint))]
		public ISIOPoint TamperPoint { get; set; }

		[ControlType(UIControlType.LIST_NODES_SIMPLE, Label = "Failure List:", LabelID = "FAILURELIST")]
		[RuleType(UIRuleType.COMBO_BOX, DataType = typeof(ISIOPoint))]
		public List<ISIOPoint> FailureList { get; set; }

		[ControlType(UIControlType.COMBO_NODES, Label = "Failure Point:", LabelID = "FAILUREPOINT")]
		[RuleType(UIRuleType.COMBO_BOX, DataType = typeof(ISIOPoint))]
		public ISIOPoint FailurePoint { get; set; }

		[ControlType(UIControlType.CHECKBOX, Label = "Include Sensor Failure Points:", LabelID = "INCLUDESENSORFAILUREPOINTS")]
		public bool IncludeSensorFailurePoints { get; set; }

		[ControlType(UIControlType.CHECKBOX, Label = "Disable On Zone Failure:", LabelID = "DISABLEONZONEFAILURE")]
		public bool DisableOnZoneFailure { get; set; }

		[ControlType(UIControlType.COMBO_NODES, Label = "Selected Counter Value:", LabelID = "SELECTEDCOUNTERVALUE")]
		[RuleType(UIRuleType.COMBO_BOX, DataType = typeof(ISCounterValue))]
		public ISIOPoint SelectedCounterValue { get; set; }

		[ControlType(UIControlType.CHECKBOX, Label = "Processing Timeouts in Seconds:", LabelID = "PROCESSINGTIMEOUTSINSECONDS")]
		public bool ProcessingTimeoutsInSeconds { get; set; }

		[ControlType(UIControlType.COMBO_NODES, Label = "Auto-Ack Point:", LabelID = "AUTOACKPOINT")]
		[RuleType(UIRuleType.COMBO_BOX, DataType = typeof(ISIOPoint))]
		public ISIOPoint AutoAckPoint { get; set; }

		[ControlType(UIControlType.TIME, Label = "Ack Timeout Value:", LabelID = "ACKTIMEOUTVALUE")]
		public uint AckTimeoutValue { get; set; }

		[ControlType(UIControlType.COMBO_NODES, Label = "Ack Timeout Counter:", LabelID = "ACKTIMEOUTCOUNTER")]
		[RuleType(UIRuleType.COMBO_BOX, DataType = typeof(ISCounter))]
		public ISCounter AckTimeoutCounter { get; set; }

		[ControlType(UIControlType.COMBO_NODES, Label = "Ack Timeout Point:", LabelID = "ACKTIMEOUTPOINT")]
		[RuleType(UIRuleType.COMBO_BOX, DataType = typeof(ISIOPoint))]
		public ISIOPoint AckTimeoutPoint { get; set; }

		[ControlType(UIControlType.COMBO_NODES, Label = "Auto-Process Point:", LabelID = "AUTOPROCESSPOINT")]
		[RuleType(UIRuleType.COMBO_BOX, DataType = typeof(ISIOPoint))]
		public ISIOPoint AutoProcessPoint { get; set; }

		[ControlType(UIControlType.TIME, Label = "Process Timeout Value:", LabelID = "PROCESSTIMEOUTVALUE")]
		public uint ProcessTimeoutValue { get; set; }

		[ControlType(UIControlType.COMBO_NODES, Label = "Process Timeout Counter:", LabelID = "PROCESSTIMEOUTCOUNTER")]
		[RuleType(UIRuleType.COMBO_BOX, DataType = typeof(ISCounter))]
		public ISCounter ProcessTimeoutCounter { get; set; }

		[ControlType(UIControlType.COMBO_NODES, Label = "Process Timeout Point:", LabelID = "PROCESSTIMEOUTPOINT")]
		[RuleType(UIRuleType.COMBO_BOX, DataType = typeof(ISIOPoint))]
		public ISIOPoint ProcessTimeoutPoint { get; set; }

		[ControlType(UIControlType.LIST_BOX, Label = "Camera View List:", LabelID = "CAMERAVIEWLIST")]
		[RuleType(UIRuleType.LIST_BOX, DataType = typeof(CameraView))]
		public List<CameraView> CameraViewList { get; set; }

		/// <summary>
		/// These ten arrays have no ControlType of their own and are edited through
		/// EventActionArrays. Validate also looks each one up by its property name.
		/// </summary>
		public ActionArray SelectedActions { get; set; }
		public ActionArray DeselectedActions { get; set; }
		public ActionArray AlarmActions { get; set; }
		public ActionArray MultipleAlarmActions { get; set; }
		public ActionArray AckActions { get; set; }
		public ActionArray ProcessActions { get; set; }
		public ActionArray TamperActions { get; set; }
		public ActionArray FailureActions { get; set; }
		public ActionArray AccessActions { get; set; }
		public ActionArray SecureActions { get; set; }

		/// <summary>
		/// Each COMBO_TITLE IntValue must equal the position the getter and setter below use for
		/// the matching array. Adding or reordering an array means changing all three places
		/// together.
		/// </summary>
		[ControlType(UIControlType.LIST_OF_COMBOS, Label = "Event Actions", LabelID = "EVENTACTIONS")]
		[RuleType(UIRuleType.COMBO_TITLE, StringValue = "Selected Actions", IntValue = 0)]
		[RuleType(UIRuleType.COMBO_TITLE, StringValue = "Deselected Actions", IntValue = 1)]
		[RuleType(UIRuleType.COMBO_TITLE, StringValue = "Alarm Actions", IntValue = 2)]
		[RuleType(UIRuleType.COMBO_TITLE, StringValue = "Multi-Alarm Actions", IntValue = 3)]
		[RuleType(UIRuleType.COMBO_TITLE, StringValue = "Ack Actions", IntValue = 4)]
		[RuleType(UIRuleType.COMBO_TITLE, StringValue = "Process Actions", IntValue = 5)]
		[RuleType(UIRuleType.COMBO_TITLE, StringValue = "Tamper Actions", IntValue = 6)]
		[RuleType(UIRuleType.COMBO_TITLE, StringValue = "Failure Actions", IntValue = 7)]
		[RuleType(UIRuleType.COMBO_TITLE, StringValue = "Access Actions", IntValue = 8)]
		[RuleType(UIRuleType.COMBO_TITLE, StringValue = "Secure Actions", IntValue = 9)]
		[RuleType(UIRuleType.SERVER_EDIT, ServerBased = true)]
		[DoNotSerialize]
		public ComboActionArray EventActionArrays
		{
			get
			{
				// A new container is built on every read, filled in the fixed order 0 to 9 that
				// matches the COMBO_TITLE indexes.
				ComboActionArray a = new ComboActionArray();
				a.Add(SelectedActions);
				a.Add(DeselectedActions);
				a.Add(AlarmActions);
				a.Add(MultipleAlarmActions);
				a.Add(AckActions);
				a.Add(ProcessActions);
				a.Add(TamperActions);
				a.Add(FailureActions);
				a.Add(AccessActions);
				a.Add(SecureActions);
				return a;
			}

			set
			{
				// The setter expects at least ten entries in the same order as the getter, with
				// index 0 for selected actions through index 9 for secure actions.
				SelectedActions = value[0];
				DeselectedActions = value[1];
				AlarmActions = value[2];
				MultipleAlarmActions = value[3];
				AckActions = value[4];
				ProcessActions = value[5];
				TamperActions = value[6];
				FailureActions = value[7];
				AccessActions = value[8];
				SecureActions = value[9];
			}
		}

		[ControlType(UIControlType.LIST_OF_COMBOS, Label = "Sensor Actions", LabelID = "SENSORACTIONS")]
		[RuleType(UIRuleType.SERVER_EDIT, ServerBased = true)]
		[RuleType(UIRuleType.DISABLED_IF, StringValue = "UseAlarmExpression", BoolValue = true)]
		[DoNotSerialize]
		public ComboActionArray SensorActionArrays
		{
			get
			{
				// Entries are laid out three per sensor in alarm, failure, disable order. With two
				// sensors, indexes 0 to 2 belong to the first sensor and 3 to 5 to the second,
				// which matches the titles built in GetComboValues.
				ComboActionArray a = new ComboActionArray();
				foreach (SensorData s in SensorList)
				{
					a.Add(s.AlarmActions);
					a.Add(s.FailureActions);
					a.Add(s.DisableActions);
				}
				return a;
			}

			set
			{
				// A running index consumes entries three at a time. If the value runs short, the
				// remaining sensors keep their arrays, and any extra entries are ignored. For
				// example, with two sensors and a count of 4, the second sensor takes only its
				// alarm actions from index 3.
				int i = 0;
				foreach (SensorData sd in SensorList)
				{
					if (i < value.Count) sd.AlarmActions = value[i++];
					if (i < value.Count) sd.FailureActions = value[i++];
					if (i < value.Count) sd.DisableActions = value[i++];
				}
			}
		}
		#endregion

		/// <summary>
		/// Excluded from serialization and never assigned in this class.
		/// </summary>
		[DoNotSerialize]
		public DateTime AlarmTime { get; set; }

		/// <summary>
		/// In sensor-list mode this is true as soon as one sensor with a non-null Sensor has an RTU
		/// parent reporting alarm locations. Expression mode always gives false.
		/// </summary>
		public bool HasAlarmLocations
		{
			get
			{
				if (!UseAlarmExpression)
				{
					foreach (SensorData sd in SensorList)
						if (sd.Sensor != null && sd.Sensor.RTUParent.HasAlarmLocations)
							return true;
				}

				return false;
			}
		}

		/// <summary>
		/// Every list and action array starts empty rather than null, so the getters, Validate and
		/// the evaluation methods can iterate without null checks. Every point and counter starts
		/// unset.
		/// </summary>
		public ISAlarmZone()
		{
			// *** Properties ***
			Name = "New Alarm Zone";
			UseAlarmExpression = false;
			AlarmExpression = new List<Expression>();
			SensorList = new List<SensorData>();
			AccessPoint = null;
			AlarmPoint = null;
			AutoSecureTimeout = 60;
			AutoSecureCounter = null;
			PreAlarmDelay = 0;
			PreAlarmPoint = null;
			AllSensors = false;
			MultipleSensorTimeout = 30;
			MultipleSensorPoint = null;
			AdjacentZoneList = new List<ISAlarmZone>();
			TamperList = new List<ISIOPoint>();
			TamperPoint = null;
			FailureList = new List<ISIOPoint>();
			FailurePoint = null;
			IncludeSensorFailurePoints = false;
			DisableOnZoneFailure = false;
			SelectedCounterValue = null;
			ProcessingTimeoutsInSeconds = true;
			AutoAckPoint = null;
			AckTimeoutValue = 30;
			AckTimeoutCounter = null;
			AckTimeoutPoint = null;
			AutoProcessPoint = null;
			ProcessTimeoutValue = 30;
			ProcessTimeoutCounter = null;
			ProcessTimeoutPoint = null;
			CameraViewList = new List<CameraView>();
			SelectedActions = new ActionArray();
			DeselectedActions = new ActionArray();
			AlarmActions = new ActionArray();
			MultipleAlarmActions = new ActionArray();
			AckActions = new ActionArray();
			ProcessActions = new ActionArray();
			TamperActions = new ActionArray();
			FailureActions = new ActionArray();
			AccessActions = new ActionArray();
			SecureActions = new ActionArray();
		}

		public override UIRuleType GetComboValues(PropertyInfo property, UIStringTable stringTable, out List<ComboItem> values)
		{
			// Builds one title per entry of SensorActionArrays, in the same three-per-sensor
			// order. The label is the sensor's name, or "Sensor N" with a 1-based N when no sensor
			// is set. For example, an unset second entry yields "Sensor 2 Alarm" at 3, "Sensor 2
			// Failure" at 4 and "Sensor 2 Disabled" at 5.
			if (property.Name == "SensorActionArrays")
			{
				int i = 0;
				values = new List<ComboItem>();
				foreach (SensorData s in SensorList)
				{
					// IndexOf returns the first matching entry, so a SensorData object placed in
					// the list twice gets the same number both times.
					string sx = string.Format("Sensor {0}", SensorList.IndexOf(s) + 1);
					if (s.Sensor != null)
						sx = s.Sensor.Name;
					values.Add(new ComboItem(sx + " Alarm", i++));
					values.Add(new ComboItem(sx + " Failure", i++));
					values.Add(new ComboItem(sx + " Disabled", i++));
				}
				// Tells the caller the values are titles; every other property falls through to
				// the base class.
				return UIRuleType.COMBO_TITLE;
			}
			else
				return base.GetComboValues(property, stringTable, out values);
		}

		public override bool IsValidAction(ActionType actionType)
		{
			// Accepts whatever the base object allows, plus the zone-specific action types listed
			// here.
			if (BaseIsValidAction(actionType))
				return true;
			else switch (actionType)
				{
					case ActionType.SelectZone:
					case ActionType.DeselectZone:
					case ActionType.AckZone:
					case ActionType.ProcessZone:
					case ActionType.AccessZone:
					case ActionType.SecureZone:
					case ActionType.TrainingZoneAlarm:
					case ActionType.TrainingZoneFail:
					case ActionType.TrainingZoneTamper:
					case ActionType.TrainingZoneNormal:
					case ActionType.TrainingZoneCameras:
					case ActionType.ClearZoneTamper:
					case ActionType.ClearZoneFailure:
						return true;
					default:
						return false;
				}
		}

		/// <summary>
		/// Lets this zone take part in expressions; the selection values come from
		/// GetEvaluationSelections and are interpreted by Evaluate.
		/// </summary>
		public override bool CanEvaluate { get { return true; } }

		public override List<ComboItem> GetEvaluationSelections(UIStringTable stringTable)
		{
			// Only four sensors can be addressed by selection, each with alarm, fail and disabled
			// states. Sensors beyond the fourth have no entry here.
			return new List<ComboItem>()
			{
				new ComboItem("N/A", (int)AlarmZoneSelectionType.NA),
				new ComboItem("Selected", (int)AlarmZoneSelectionType.Selected),
				new ComboItem("Accessed", (int)AlarmZoneSelectionType.Accessed),
				new ComboItem("Alarm", (int)AlarmZoneSelectionType.Alarm),
				new ComboItem("MultipleAlarm", (int)AlarmZoneSelectionType.MultipleAlarm),
				new ComboItem("Tamper", (int)AlarmZoneSelectionType.Tamper),
				new ComboItem("Failure", (int)AlarmZoneSelectionType.Failure),
				new ComboItem("AckTimeout", (int)AlarmZoneSelectionType.AckTimeout),
				new ComboItem("ProcessTimeout", (int)AlarmZoneSelectionType.ProcessTimeout),
				new ComboItem("Sensor1Alarm", (int)AlarmZoneSelectionType.Sensor1Alarm),
				new ComboItem("Sensor1Fail", (int)AlarmZoneSelectionType.Sensor1Fail),
				new ComboItem("Sensor1Disabled", (int)AlarmZoneSelectionType.Sensor1Disabled),
				new ComboItem("Sensor2Alarm", (int)AlarmZoneSelectionType.Sensor2Alarm),
				new ComboItem("Sensor2Fail", (int)AlarmZoneSelectionType.Sensor2Fail),
				new ComboItem("Sensor2Disabled", (int)AlarmZoneSelectionType.Sensor2Disabled),
				new ComboItem("Sensor3Alarm", (int)AlarmZoneSelectionType.Sensor3Alarm),
				new ComboItem("Sensor3Fail", (int)AlarmZoneSelectionType.Sensor3Fail),
				new ComboItem("Sensor3Disabled", (int)AlarmZoneSelectionType.Sensor3Disabled),
				new ComboItem("Sensor4Alarm", (int)AlarmZoneSelectionType.Sensor4Alarm),
				new ComboItem("Sensor4Fail", (int)AlarmZoneSelectionType.Sensor4Fail),
				new ComboItem("Sensor4Disabled", (int)AlarmZoneSelectionType.Sensor4Disabled),
			};
		}

		public override bool Evaluate(int selectionValue)
		{
			// Each zone-level case reads the State of its configured point and gives false when
			// the point is unset. Values that match no case also end in false.
			switch ((AlarmZoneSelectionType)selectionValue)
			{
				case AlarmZoneSelectionType.NA: return false;
				case AlarmZoneSelectionType.Selected: return SelectedCounterValue != null && SelectedCounterValue.State;
				case AlarmZoneSelectionType.Accessed: return AccessPoint != null && AccessPoint.State;
				case AlarmZoneSelectionType.Alarm: return AlarmPoint != null && AlarmPoint.State;
				case AlarmZoneSelectionType.MultipleAlarm: return MultipleSensorPoint != null && MultipleSensorPoint.State;
				case AlarmZoneSelectionType.Tamper: return TamperPoint != null && TamperPoint.State;
				case AlarmZoneSelectionType.Failure: return FailurePoint != null && FailurePoint.State;
				case AlarmZoneSelectionType.AckTimeout: return AckTimeoutPoint != null && AckTimeoutPoint.State;
				case AlarmZoneSelectionType.ProcessTimeout: return ProcessTimeoutPoint != null && ProcessTimeoutPoint.State;
				case AlarmZoneSelectionType.Sensor1Alarm:
				case AlarmZoneSelectionType.Sensor1Fail:
				case AlarmZoneSelectionType.Sensor1Disabled:
				case AlarmZoneSelectionType.Sensor2Alarm:
				case AlarmZoneSelectionType.Sensor2Fail:
				case AlarmZoneSelectionType.Sensor2Disabled:
				case AlarmZoneSelectionType.Sensor3Alarm:
				case AlarmZoneSelectionType.Sensor3Fail:
				case AlarmZoneSelectionType.Sensor3Disabled:
				case AlarmZoneSelectionType.Sensor4Alarm:
				case AlarmZoneSelectionType.Sensor4Fail:
				case AlarmZoneSelectionType.Sensor4Disabled:
					// The arithmetic relies on the twelve sensor values running consecutively from
					// Sensor1Alarm in alarm, fail, disabled triples. For example, Sensor3Fail is
					// Sensor1Alarm + 7, which gives i = 2 and j = 1, so the third entry's Failure
					// point is read.
					int i = (selectionValue - (int)AlarmZoneSelectionType.Sensor1Alarm) / 3;
					int j = (selectionValue - (int)AlarmZoneSelectionType.Sensor1Alarm) % 3;
					// A selection for a sensor the list does not have, such as Sensor4Alarm with
					// two sensors, breaks out and returns false.
					if (i < SensorList.Count)
					{
						SensorData sd = SensorList[i];
						switch (j)
						{
							case 0:
								// A latch, when configured, takes precedence over the raw sensor
								// state for the alarm selection.
								if (sd.Latch != null)
									return sd.Latch.State;
								return sd.Sensor != null && sd.Sensor.State;
							case 1: return sd.Failure != null && sd.Failure.State;
							case 2: return sd.Disable != null && sd.Disable.State;
						}
					}
					break;
			}
			return false;
		}

		public override bool IsEvaluationPoint(Expression expression, ISObject target)
		{
			// Uses the same selection mapping as Evaluate, but compares point identity with the
			// target instead of reading State. This lets a caller ask whether a change to the
			// target affects this expression.
			switch ((AlarmZoneSelectionType)expression.SelectionValue)
			{
				case AlarmZoneSelectionType.NA: return false;
				case AlarmZoneSelectionType.Selected: return SelectedCounterValue == target;
				case AlarmZoneSelectionType.Accessed: return AccessPoint == target;
				case AlarmZoneSelectionType.Alarm: return AlarmPoint == target;
				case AlarmZoneSelectionType.MultipleAlarm: return MultipleSensorPoint == target;
				case AlarmZoneSelectionType.Tamper: return TamperPoint == target;
				case AlarmZoneSelectionType.Failure: return FailurePoint == target;
				case AlarmZoneSelectionType.AckTimeout: return AckTimeoutPoint == target;
				case AlarmZoneSelectionType.ProcessTimeout: return ProcessTimeoutPoint == target;
				case AlarmZoneSelectionType.Sensor1Alarm:
				case AlarmZoneSelectionType.Sensor1Fail:
				case AlarmZoneSelectionType.Sensor1Disabled:
				case AlarmZoneSelectionType.Sensor2Alarm:
				case AlarmZoneSelectionType.Sensor2Fail:
				case AlarmZoneSelectionType.Sensor2Disabled:
				case AlarmZoneSelectionType.Sensor3Alarm:
				case AlarmZoneSelectionType.Sensor3Fail:
				case AlarmZoneSelectionType.Sensor3Disabled:
				case AlarmZoneSelectionType.Sensor4Alarm:
				case AlarmZoneSelectionType.Sensor4Fail:
				case AlarmZoneSelectionType.Sensor4Disabled:
					int i = (expression.SelectionValue - (int)AlarmZoneSelectionType.Sensor1Alarm) / 3;
					int j = (expression.SelectionValue - (int)AlarmZoneSelectionType.Sensor1Alarm) % 3;
					if (i < SensorList.Count)
					{
						SensorData sd = SensorList[i];
						switch (j)
						{
							// Both the latch and the raw sensor count for the alarm selection,
							// because Evaluate may read either one depending on whether a latch is
							// set.
							case 0: return sd.Latch == target || sd.Sensor == target;
							case 1: return sd.Failure == target;
							case 2: return sd.Disable == target;
						}
					}
					break;
			}
			return false;
		}

		public SensorData GetSensor(ISIOPoint point)
		{
			// Returns the first entry whose Sensor is the given point. It returns null in
			// expression mode or when nothing matches.
			if (!UseAlarmExpression)
			{
				foreach (SensorData sd in SensorList)
					if (sd.Sensor == point)
						return sd;
			}

			return null;
		}

		public bool PreAlarmDisabled
		{
			get
			{
				// In sensor mode the pre-alarm is disabled for an empty list or when every sensor
				// has a latch. One unlatched sensor enables it. In expression mode it is always
				// enabled.
				if (!UseAlarmExpression)
				{
					if (SensorList.Count == 0)
						return true;
					else
					{
						foreach (SensorData sensor in SensorList)
							if (sensor.Latch == null)
								return false;

						return true;
					}
				}
				else
					return false;
			}
		}

		public void GetLocationEnabledScreenObjects(ISObject parent, List<ISScreenObject> screenObjects)
		{
			// The parent itself is added when it is a polygon screen object bound to this zone.
			// The search then recurses depth-first into every child, appending to the caller's
			// list without removing duplicates.
			if (parent is ISPolyScreenObject && ((ISPolyScreenObject)parent).AlarmZone == this)
				screenObjects.Add((ISScreenObject)parent);

			foreach (ISObject o in parent)
				GetLocationEnabledScreenObjects(o, screenObjects);
		}

		/// <summary>
		/// Named as the ON_CHANGE handler by the rules on UseAlarmExpression and SensorList.
		/// </summary>
		public void OnChangeSensorList(object value)
		{
		}

		public override List<PropertyError> Validate()
		{
			// Starts from the base class errors; the base can return null, in which case a new
			// list is started.
			List<PropertyError> pel = base.Validate();
			if (pel == null)
				pel = new List<PropertyError>();

			// Errors from every sensor's arrays are filed under the SensorList property and told
			// apart only by their message prefix.
			PropertyInfo pi = GetType().GetProperty("SensorList");
			foreach (SensorData sd in SensorList)
			{
				ValidateActions(pi, "Alarm Actions: ", sd.AlarmActions, true, pel);
				ValidateActions(pi, "Failure Actions: ", sd.FailureActions, true, pel);
				ValidateActions(pi, "Disable Actions: ", sd.DisableActions, true, pel);
			}

			// Each zone-level array is validated against its own property, found by name through
			// reflection.
			ValidateActions(GetType().GetProperty("SelectedActions"), "", SelectedActions, true, pel);
			ValidateActions(GetType().GetProperty("DeselectedActions"), "", DeselectedActions, true, pel);
			ValidateActions(GetType().GetProperty("AlarmActions"), "", AlarmActions, true, pel);
			ValidateActions(GetType().GetProperty("MultipleAlarmActions"), "", MultipleAlarmActions, true, pel);
			ValidateActions(GetType().GetProperty("AckActions"), "", AckActions, true, pel);
			ValidateActions(GetType().GetProperty("ProcessActions"), "", ProcessActions, true, pel);
			ValidateActions(GetType().GetProperty("TamperActions"), "", TamperActions, true, pel);
			ValidateActions(GetType().GetProperty("FailureActions"), "", FailureActions, true, pel);
			ValidateActions(GetType().GetProperty("AccessActions"), "", AccessActions, true, pel);
			ValidateActions(GetType().GetProperty("SecureActions"), "", SecureActions, true, pel);

			// Null rather than an empty list means no errors, matching the convention of the base
			// result handled above.
			if (pel.Count > 0)
				return pel;
			else
				return null;			
		}
	}
}
