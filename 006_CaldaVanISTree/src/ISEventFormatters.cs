/*
 * Holds the TAP paging setup for event formatters: a default pager number plus rows that map a
 * source object to a pager number. It also creates ISEventFormatter children. GetTAPPagerNumber
 * resolves the number for a given object.
 */
using System;
using System.Collections.Generic;
using CaldaVan.CommonUtil;
using CaldaVan.UIFramework;

namespace CaldaVan.ISTree
{
	[Layout(LayoutType.OneColumnScrolledLabelAlignedLeft, false)]
	public class TAPConfigData
	{
		[ControlType(UIControlType.NumericEdit, Label = "Pager #", LabelID = "TAPPAGERNUM")]
		[RuleType(UIRuleType.Required, IntValue = 0)]				// Required
		[RuleType(UIRuleType.Range, IntValue = 100)]
		public string PagerNumber { get; set; }

		[ControlType(UIControlType.TreeCombo, Label = "Source", LabelID = "TAPSOURCE")]
		[RuleType(UIRuleType.Required, IntValue = 1)]				// Required
		public ISObject Source { get; set; }

		public TAPConfigData()
		{
		}
	}

	[Layout(LayoutType.StandardScrolled, false)]
	public class ISEventFormatters : ISObject
	{
		#region Properties
		[ControlType(UIControlType.TextBox, Label = "Default Pager #:", LabelID = "DEFAULTTAPPAGERNUM")]
		public string DefaultPagerNumber { get; set; }

		[ControlType(UIControlType.List, Label = "TAP Configuration:", LabelID = "TAPCONFIGLIST")]
		[RuleType(UIRuleType.ColumnDataType, DataType = typeof(TAPConfigData))]	// List column type identifier
		[RuleType(UIRuleType.ListCommand, StringValue = "CanAdd")]
		[RuleType(UIRuleType.ListCommand, StringValue = "CanDelete")]
		public List<TAPConfigData> TAPConfig { get; set; }
		#endregion

		#region Constructors
		public ISEventFormatters()
			: base()
		{
			Name = "Event Formatters";
			// Used whenever the target is null or matches no TAPConfig row.
			DefaultPagerNumber = "100";
			TAPConfig = new List<TAPConfigData>();
		}
		#endregion

		#region Common Overrides and New Methods
		public override ISObject CreateChild()
		{
			return new ISEventFormatter();
		}

		public override bool CanDelete
		{
			get
			{
				return true;
			}
		}

		public override bool CanAdd
		{
			get
			{
				return true;
			}
		}
		#endregion

		#region Save Validation
		/// <summary>
		/// Adds no checks of its own; it only turns an empty base result into null.
		/// </summary>
		public override List<PropertyError> Validate()
		{
			List<PropertyError> errors = base.Validate();
			if (errors == null)
				errors = new List<PropertyError>();

			return errors.Count > 0 ? errors : null;
		}
		#endregion

		#region Custom Methods
		public string GetTAPPagerNumber(ISObject target)
		{
			if (target != null)
			{
				// The first row whose Source equals the target, or for which
				// target.IsChildOf(Source) is true, wins. Row order therefore sets priority when
				// rows overlap.
				foreach (TAPConfigData data in TAPConfig)
					if (data.Source == target || target.IsChildOf(data.Source))
						return data.PagerNumber;
			}

			return DefaultPagerNumber;
		}
		#endregion
	}
}
