using System.Collections.Generic;
using UIFramework = CaldaVan.UIFramework;

namespace CaldaVan.ISTree
{
	/// <summary>
	/// DistributionList
	/// </summary>
	[UIFramework.Layout(UIFramework.LayoutType.Vertical, false)]
	public class ISDistributionList : ISObject
	{
		/// <summary>
		/// Email List
		/// </summary>
		[UIFramework.ControlType(UIFramework.UIControlType.TableText, Label = "Email List:", LabelID = "EMAILLIST")]
		[UIFramework.RuleType(UIFramework.UIRuleType.TableDataType, DataType = typeof(string))]
		public List<string> EmailList { get; set; }
		/// <summary>
		/// Constructor
		/// </summary>
		public ISDistributionList()
		{
		    Name = "New Distribution List";
			EmailList = new List<string>();
		}
	}
}
