/*
 * Defines a named user level object, and a pairing of one user level with an optional IO point for
 * the property editor. ConditionalUserLevel leaves AllowedPoint null when no point is given.
 */
namespace CaldaVan.ISTree
{
    using CaldaVan.CommonUtil;
    using UIFramework;

    [Layout(LayoutType.TwoColumn)]
    public class ISUserLevel : ISObject
    {
        #region Constructor
        /// <summary>
        /// Only gives new levels a default name; all other state comes from ISObject.
        /// </summary>
        public ISUserLevel()
        {
            this.Name = "New User Level";
        }
        #endregion Constructor

    } //end class

    [Layout(LayoutType.OneColumn)]
    public class ConditionalUserLevel
    {
        [ControlType(UIControlType.ComboBox, Label = "User Level", LabelID = "CONDITIONALUSERLEVEL")]
        [RuleType(UIRuleType.ItemDataType, DataType=typeof( ISUserLevel ) )]
        [RuleType(UIRuleType.ListItemSort, IntValue = 150)]
        [RuleType(UIRuleType.ListOrder, IntValue=0)]
        public ISUserLevel UserLevel { get; set; }

        [ControlType(UIControlType.DropDownList, Label = "Allowed Point (Optional)", LabelID = "CONDITIONALALLOWEDPOINT")]
        [RuleType(UIRuleType.DataType, DataType = typeof(ISIOPoint))]
        [RuleType(UIRuleType.ListOrder, IntValue = 1)]
        public ISIOPoint AllowedPoint { get; set; }

        public ConditionalUserLevel()
        {
        }

        public ConditionalUserLevel(ISUserLevel userLevel, ISIOPoint allowedPoint = null)
        {
            UserLevel = userLevel;
            AllowedPoint = allowedPoint;
        } //end
    } //end class
} //end namespace
