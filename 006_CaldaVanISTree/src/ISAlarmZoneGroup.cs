/*
 * Defines a group node in the alarm zone tree that holds alarm zones as children, shows the alarm
 * zone image, and names the output and counter points linked to the group. IsValidAction accepts
 * the base actions plus the zone acknowledge, process, access, secure, clear-tamper and
 * clear-failure actions.
 */
using CaldaVan.UIFramework;

namespace CaldaVan.ISTree
{
	[Layout(LayoutType.StandardScrolled, false)]
	public class ISAlarmZoneGroup : ISObject
	{
		#region Properties
		[ControlType(UIControlType.TreeCombo, Label = "Control Alarm Outputs Point: ", LabelID = "CONTROLALARMOUTPUTS")]
		[RuleType(UIRuleType.DataType, DataType = typeof(ISIOPoint))]
		public ISIOPoint ControlAlarmOutputs { get; set; }

		[ControlType(UIControlType.TreeCombo, Label = "Control All Outputs Point: ", LabelID = "CONTROLALLOUTPUTS")]
		[RuleType(UIRuleType.DataType, DataType = typeof(ISIOPoint))]
		public ISIOPoint ControlAllOutputs { get; set; }

		[ControlType(UIControlType.TreeCombo, Label = "Control Access Outputs Point: ", LabelID = "CONTROLACCESSOUTPUTS")]
		[RuleType(UIRuleType.DataType, DataType = typeof(ISIOPoint))]
		public ISIOPoint ControlAccessOutputs { get; set; }

		[ControlType(UIControlType.TreeCombo, Label = "Selected Counter Val: ", LabelID = "SELECTEDCOUNTERVAL")]
		[RuleType(UIRuleType.DataType, DataType = typeof(ISCounterValue))]
		public ISIOPoint SelectedCounterVal { get; set; }
		#endregion

		#region Constructors
		public ISAlarmZoneGroup()
			: base()
		{
			Name = "New Alarm Zone Group";
		}
		#endregion

		#region UI Only
		#region Images Methods
		/// <summary>
		/// Shares the alarm zone image key rather than using one of its own.
		/// </summary>
		public override string ImageKey
		{
			get
			{
				return "ISAlarmZone";
			}
		}
		#endregion
		#endregion

		#region Common Overrides and New Methods
		/// <summary>
		/// Always allows adding; CreateChild supplies an ISAlarmZone for each new child.
		/// </summary>
		public override bool CanAdd
		{
			get
			{
				return true;
			}
		}

		public override ISObject CreateChild()
		{
			return new ISAlarmZone();
		}
		#endregion

		#region ISObject Actions
		/// <summary>
		/// Returns true or false, depending on if the specified action type is valid for this object
		/// </summary>
		/// <param name="actionType">The action type in question</param>
		/// <returns>True if valid, false otherwise</returns>
		public override bool IsValidAction(ActionType actionType)
		{
			// Base actions are checked first, so the switch only adds the zone commands; any other
			// action type returns false.
			if (BaseIsValidAction(actionType))
				return true;

			switch (actionType)
			{
				case ActionType.AckZone:
				case ActionType.ProcessZone:
				case ActionType.AccessZone:
				case ActionType.SecureZone:
				case ActionType.ClearZoneTamper:
				case ActionType.ClearZoneFailure:
					return true;
			}

			return false;
		}
		#endregion
	}
}
