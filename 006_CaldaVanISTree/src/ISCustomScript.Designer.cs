using System;
using System.Collections.Generic;
using System.Reflection;
using UIFramework = CaldaVan.UIFramework;
using CommonUtil = CaldaVan.CommonUtil;

namespace CaldaVan.ISTree
{
	/// <summary>
	/// The CustomScript
	/// </summary>
	[UIFramework.Layout(UIFramework.LayoutType.Vertical, false)]
	public class ISCustomScript : ISIOPoint
	{
		/// <summary>
		/// The number of segments
		/// </summary>
		[UIFramework.ControlType(UIFramework.UIControlType.ReadWriteNumeric, Label = "# of Segments:", LabelID = "NUMSEGMENTS")]
		[UIFramework.RuleType(UIFramework.UIRuleType.ReadOnly)]
		[CommonUtil.DoNotSerialize]
		public uint NumSegments
		{
			get { return (uint)Segments.Count; }
			set { /*Do nothing.*/ }
		}

		/// <summary>
		/// The timeout interval
		/// </summary>
		[UIFramework.ControlType(UIFramework.UIControlType.Combo, Label = "Timeout Interval:", LabelID = "TIMEOUTINTERVAL")]
		public TimeoutInterval TimeoutInterval { get; set; }

		/// <summary>
		/// The base timeout
		/// </summary>
		[UIFramework.ControlType(UIFramework.UIControlType.ReadWriteNumeric, Label = "Base Timeout:", LabelID = "BASETIMEOUT")]
		public uint BaseTimeout { get; set; }

		/// <summary>
		/// The base timeout counter
		/// </summary>
		[UIFramework.ControlType(UIFramework.UIControlType.Selector, Label = "Base Timeout Counter:", LabelID = "BASETIMEOUTCOUNTER")]
		[UIFramework.RuleType(UIFramework.UIRuleType.DataTypeFilter, DataType = typeof(ISCounter))]
		public ISCounter BaseTimeoutCounter { get; set; }

		/// <summary>
		/// The current segment counter
		/// </summary>
		[UIFramework.ControlType(UIFramework.UIControlType.Selector, Label = "Current Segment Counter:", LabelID = "CURRENTSEGMENTCOUNTER")]
		[UIFramework.RuleType(UIFramework.UIRuleType.DataTypeFilter, DataType = typeof(ISCounter))]
		public ISCounter CurrentSegmentCounter { get; set; }

		/// <summary>
		/// The paused Point
		/// </summary>
		[UIFramework.ControlType(UIFramework.UIControlType.Selector, Label = "Paused Point:", LabelID = "PAUSEDPOINT")]
		[UIFramework.RuleType(UIFramework.UIRuleType.DataTypeFilter, DataType = typeof(ISIOPoint))]
		public ISIOPoint PausedPoint { get; set; }

		/// <summary>
		/// Whether this CustomScript recurs
		/// </summary>
		[UIFramework.ControlType(UIFramework.UIControlType.ReadWriteCheckBox, Label = "Recurring:", LabelID = "RECURRING")]
		public bool Recurring { get; set; }

		/// <summary>
		/// Whether this CustomScript runs at startup
		/// </summary>
		[UIFramework.ControlType(UIFramework.UIControlType.ReadWriteCheckBox, Label = "Startup:", LabelID = "STARTUP")]
		public bool Startup { get; set; }

		/// <summary>
		/// The segments
		/// </summary>
		[UIFramework.ControlType(UIFramework.UIControlType.Table, Label = "Segments:", LabelID = "SEGMENTS")]
		[UIFramework.RuleType(UIFramework.UIRuleType.TableDataType, DataType = typeof(Segment))]
		[UIFramework.RuleType(UIFramework.UIRuleType.Style, StringValue = "CanAdd")]
		[UIFramework.RuleType(UIFramework.UIRuleType.Style, StringValue = "CanDelete")]
		[UIFramework.RuleType(UIFramework.UIRuleType.OnModified, StringValue = "OnChangeSegments")]
		public List<Segment> Segments { get; set; }

		/// <summary>
		/// Gets or sets the segment actions.
		/// </summary>
		/// <value>
		/// The segment actions.
		/// </value>
		[UIFramework.ControlType(UIFramework.UIControlType.ReadWriteEmbedded, Label = "Segment Actions", LabelID = "SEGMENTACTIONS")]
		[UIFramework.RuleType(UIFramework.UIRuleType.UpdateOnModified, ServerBased = true)]
		[CommonUtil.DoNotSerialize]
		public ComboActionArray SegmentActionArrays
		{
			get
			{
				var retVal = new ComboActionArray();
				foreach (Segment segment in Segments)
					retVal.Add(segment.Actions);
				return retVal;
			}
			set
			{
				for (int i = 0; i < Segments.Count; i++)
					if (value.Count > i)
						Segments[i].Actions = value[i];
					else
						Segments[i].Actions = new ActionArray();
			}
		}

		/// <summary>
		/// Gets the name of the image that represents this type of ISObject in the tree
		/// </summary>
		public override string ImageKey
		{
			get { return "Default"; }
		}

		/// <summary>
		/// constructor
		/// </summary>
		public ISCustomScript()
		{
			Name = "New CustomScript";
			NumSegments = 1;
			TimeoutInterval = TimeoutInterval.Milliseconds;
			BaseTimeout = 10;
			BaseTimeoutCounter = null;
			CurrentSegmentCounter = null;
			PausedPoint = null;
			Recurring = false;
			Startup = false;
			Segments = new List<Segment> { new Segment() };
		}

		/// <summary>
		/// Fills the combo box values.
		/// </summary>
		/// <param name="property">The property.</param>
		/// <param name="stringTable">The StringTable</param>
		/// <param name="values">The values.</param>
		/// <returns>the ComboBoxType</returns>
		public override UIFramework.UIRuleType GetComboValues(PropertyInfo property, UIFramework.UIStringTable stringTable, out List<UIFramework.ComboItem> values)
		{
			if (property.Name == "SegmentActionArrays")
			{
				int i = 0;
				values = new List<UIFramework.ComboItem>();
				foreach (var segment in Segments)
					values.Add(new UIFramework.ComboItem(segment.Name, i++));
				return UIFramework.UIRuleType.Value;
			}
			return base.GetComboValues(property, stringTable, out values);
		}

		/// <summary>
		/// Whether this ISObject can auto-create an object of the given type
		/// </summary>
		/// <typeparam name="T">The type of Object to be auto-created</typeparam>
		/// <returns>True if the type can be auto-created</returns>
		public override bool CanAutoCreate<T>()
		{
			return typeof(T) == typeof(ISScreenObject);
		}

		/// <summary>
		/// Calls AutoCreate for this ISObject
		/// </summary>
		/// <typeparam name="T">The type of Object to be auto-created</typeparam>
		/// <returns>The result of the call to AutoCreate</returns>
		public override T AutoCreate<T>()
		{
			if (typeof(T) == typeof(ISScreenObject))
			{
				var retVal = base.AutoCreate<ISScreenObject>();
				retVal.States[0].MouseDownActionArray[1].Action = ActionType.StartScript;
				retVal.States[1].MouseDownActionArray[1].Action = ActionType.StopScript;
				return retVal as T;
			}
			return null;
		}

		/// <summary>
		/// Boolean on whether or not this object can perform the given action.
		/// </summary>
		/// <param name="actionType">Action to check</param>
		/// <returns></returns>
		public override bool IsValidAction(ActionType actionType)
		{
			if (BaseIsValidAction(actionType))
				return true;

			switch (actionType)
			{
				case ActionType.StartScript:
				case ActionType.StopScript:
				case ActionType.PauseScript:
				case ActionType.ResumeScript:
					return true;
			}
			return false;
		}

		/// <summary>
		/// Overriden method of ISObject class used to validate additional properties
		/// other than the property grid.
		/// </summary>
		/// <returns>List of Property Error's or null of none found.</returns>
		public override List<UIFramework.PropertyError> Validate()
		{
			List<UIFramework.PropertyError> retVal = base.Validate();
			if (retVal == null)
				retVal = new List<UIFramework.PropertyError>();

			var propInfo = GetType().GetProperty("SegmentActionArrays");
			foreach (var segment in Segments)
				ValidateActions(propInfo, segment.Name + ": ", segment.Actions, true, retVal);

			if (retVal.Count > 0)
				return retVal;
			return null;
		}

		/// <summary>
		/// Called when changing the segments, this gives each segment that has none an empty action
		/// array, so SegmentActionArrays holds one per segment.
		/// </summary>
		/// <param name="value"></param>
		public void OnChangeSegments(object value)
		{
			List<Segment> data = (List<Segment>)value;
			foreach (Segment segment in data)
				if (segment.Actions == null)
					segment.Actions = new ActionArray();
		}

		/// <summary>
		/// Always returns true.
		/// </summary>
		/// <param name="property">Name of the property that needs to be evaluated.</param>
		/// <param name="comboItem">Combo Item to check against.</param>
		/// <returns></returns>
		public override bool GridType(string property, UIFramework.ComboItem comboItem)
		{
			return true;
		}
	}
}
