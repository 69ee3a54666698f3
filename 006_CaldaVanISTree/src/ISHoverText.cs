/*
 * Configures the text shown when hovering over a tree object: a header and a body, each chosen by
 * a style that includes a custom-text option, plus optional extra text. GetHeader and GetBody
 * build the strings for a given object at display time. GetComboValues supplies the style choices
 * to the editor.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Reflection;
using CaldaVan.CommonUtil;
using CaldaVan.ZendeTro;
using CaldaVan.UIFramework;

namespace CaldaVan.ISTree
{
	[Layout(LayoutType.StandardScrolled, false)]
	public class ISHoverText : ISObject
	{
		#region Properties
		[ControlType(UIControlType.Combo, Label = "Header Style:", LabelID = "ISHOVERTEXTHEADERSTYLE")]
		public HeaderStyles HeaderStyle { get; set; }

		[ControlType(UIControlType.TextBox, Label = "Custom Header:", LabelID = "ISHOVERTEXTCUSTOMHEADER")]
		[RuleType(UIRuleType.Visible, StringValue = "HeaderStyle", IntValue = 0)]
		[RuleType(UIRuleType.Visible, StringValue = "HeaderStyle", IntValue = 2)]
		public string CustomHeader { get; set; }

		[ControlType(UIControlType.Combo, Label = "Body Style:", LabelID = "ISHOVERTEXTBODYSTYLE")]
		public BodyStyles BodyStyle { get; set; }

		[ControlType(UIControlType.NoteEdit, Label = "Custom Body:", LabelID = "ISHOVERTEXTCUSTOMBODY")]
		[RuleType(UIRuleType.Visible, StringValue = "BodyStyle", IntValue = 0)]
		[RuleType(UIRuleType.Visible, StringValue = "BodyStyle", IntValue = 1)]
		[RuleType(UIRuleType.Visible, StringValue = "BodyStyle", IntValue = 2)]
		[RuleType(UIRuleType.Visible, StringValue = "BodyStyle", IntValue = 3)]
		[RuleType(UIRuleType.Visible, StringValue = "BodyStyle", IntValue = 4)]
		[RuleType(UIRuleType.Visible, StringValue = "BodyStyle", IntValue = 7)]
		[RuleType(UIRuleType.Visible, StringValue = "BodyStyle", IntValue = 5)]
		public string CustomBody { get; set; }

		[ControlType(UIControlType.Check, Label = "Show Extra:", LabelID = "ISHOVERTEXTSHOWEXTRA")]
		public bool ShowExtra { get; set; }
		#endregion

		#region Constructors
		public ISHoverText()
			: base()
		{
			Name = "New Hover Text";
			// New hover texts show the object's name as the header and, for points, the operator
			// instructions as the body.
			HeaderStyle = HeaderStyles.Name;
			BodyStyle = BodyStyles.OperatorInstructions;
		}
		#endregion

		#region Virtual Methods
		public string GetHeader(ISObject hoverObject)
		{
			// The None style, like any value not handled here, yields an empty header.
			switch (HeaderStyle)
			{
				case HeaderStyles.Name:
					return hoverObject.Name;

				case HeaderStyles.Custom:
					return CustomHeader;
			}

			return string.Empty;
		}

		public string GetBody(ISObject hoverObject, ObservableCollection<AlarmData> alarmList)
		{
			// Only point objects carry queue labels and operator instructions, so those two styles
			// give an empty body for any other object.
			ISIOPoint point = hoverObject as ISIOPoint;
			string str = string.Empty;
			switch (BodyStyle)
			{
				case BodyStyles.Name:
					str = hoverObject.Name;
					break;

				case BodyStyles.ValueName:
					str = hoverObject.ValueName;
					break;
				
				case BodyStyles.LabelObjectText:
					str = hoverObject.GetLabel();
					break;
				
				case BodyStyles.Notes:
					str = hoverObject.Notes;
					break;

				case BodyStyles.Custom:
					str = CustomBody;
					break;

				case BodyStyles.StateText:
					// The point's current State picks the text: true shows HighQueueLabel, false
					// shows LowQueueLabel.
					if (point != null)
						str = point.State ? point.HighQueueLabel : point.LowQueueLabel;
					break;

				case BodyStyles.OperatorInstructions:
					if (point != null)
						str = point.OperatorInstructions;
					break;
			}

			// The display of extra information has been requested
			if (ShowExtra)
			{
				// Extra text goes on its own line after the body. If the body is empty the result
				// starts with a newline, and empty extra text adds nothing. For body "Door 1" and
				// extra "2 alarms", the result is "Door 1", a newline, then "2 alarms".
				string extra = hoverObject.GetExtraHoverText(alarmList);
				if (!string.IsNullOrEmpty(extra))
					str += System.Environment.NewLine + extra;
			}

			return str;
		}
		#endregion

		#region Virtual Overrides
		/// <summary>
		/// Both style combos list their choices in display order and return EditableComboText;
		/// every other property falls back to the base implementation.
		/// </summary>
		public override UIRuleType GetComboValues(PropertyInfo property, UIStringTable stringTable, out List<ComboItem> values)
		{
			switch (property.Name)
			{
				#region Header Style
				case "HeaderStyle":
					values = new List<ComboItem>();
					values.Add(new ComboItem("Name", HeaderStyles.Name));
					values.Add(new ComboItem("Custom", HeaderStyles.Custom));
					values.Add(new ComboItem("None", HeaderStyles.None));
					return UIRuleType.EditableComboText;
					#endregion

				#region Body Style
				case "BodyStyle":
					values = new List<ComboItem>();
					values.Add(new ComboItem("Name", BodyStyles.Name));
					values.Add(new ComboItem("[ID] Name", BodyStyles.ValueName));
					values.Add(new ComboItem("Label Object Text", BodyStyles.LabelObjectText));
					values.Add(new ComboItem("Queue Label", BodyStyles.StateText));
					values.Add(new ComboItem("Operator Instructions", BodyStyles.OperatorInstructions));
					values.Add(new ComboItem("Notes", BodyStyles.Notes));
					values.Add(new ComboItem("Custom", BodyStyles.Custom));
					values.Add(new ComboItem("None", BodyStyles.None));
					return UIRuleType.EditableComboText;
					#endregion

				default:
					return base.GetComboValues(property, stringTable, out values);
			}
		}
		#endregion
	}
}
