using CaldaVan.UIFramework;

namespace CaldaVan.ISTree
{
	/// <summary>
	/// Root of alarm zones; children are always alarm zone groups.
	/// </summary>
	[Layout(LayoutType.StandardScrolled, false)]
	public class ISAlarmZones : ISObject
	{
		#region Properties
		[ControlType(UIControlType.TreeCombo, Label = "Control Alarm Outputs Point: ", LabelID = "CONTROLALARMOUTPUTS")]
		[RuleType(UIRuleType.DataType, DataType = typeof(ISIOPoint))]
		public ISIOPoint ControlAlarmOutputs { get; set; }
		#endregion

		#region Constructors
		public ISAlarmZones()
			: base()
		{
			Name = "Alarm Zones";
		}
		#endregion

		#region UI Only
		#region Images Methods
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
		public override bool CanAdd
		{
			get
			{
				return true;
			}
		}

		public override ISObject CreateChild()
		{
			return new ISAlarmZoneGroup();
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
			if (BaseIsValidAction(actionType))
				return true;

			switch (actionType)
			{
				// Zone actions accepted in addition to the base actions, so a command can target
				// the whole root.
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
