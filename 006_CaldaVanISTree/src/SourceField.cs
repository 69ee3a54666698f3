/*
 * Holds a database field and a separator string, with attributes that tell the UI framework which
 * control, label and rules to use for each property.
 */
namespace CaldaVan.ISTree { 
	using System;
	using System.Windows.Controls;
	using CaldaVan.UIFramework;

	/// <summary>
	/// It's used to store the database field
	/// </summary>
	[Layout(0)]
	public class SourceField {
	
		#region Property
		[ControlType(UIControlType.META_Database_Field, Label="Database Field", LabelID="SOURCEDBFIELD")]
		[RuleType(UIRuleType.ObjectType, DataType=typeof(ISDBField))]
		[RuleType(UIRuleType.DefaultValue, IntValue=0)]
		public ISDBField DatabaseField { get; set; }

		[ControlType(UIControlType.String, Label="Separator", LabelID = "SEPARATOR")]
		[RuleType(UIRuleType.DefaultValue, IntValue = 1)]
		public string Separator { get; set; }
		#endregion

		#region Constructor

		/// <summary>
		/// Delegates to Init, so a new instance starts with no field and an empty separator.
		/// </summary>
		public SourceField() {
			Init();
		}

		/// <summary>
		/// The separator defaults to an empty string, matching what Init sets.
		/// </summary>
		public SourceField(ISDBField databaseField, string separator = "") {
			this.DatabaseField = databaseField;
			this.Separator = separator;
		}
		#endregion

		#region Method
		/// <summary>
		/// Can be called again later to return an instance to its default state.
		/// </summary>
		public void Init(){
			this.DatabaseField = null;
			this.Separator = "";
		}
		#endregion
	}
}
