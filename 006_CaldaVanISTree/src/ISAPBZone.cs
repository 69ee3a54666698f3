/*
 * Models an anti-passback zone node whose attributes drive its generated property page.
 * MusteringZone chooses which links apply: Visible rules show APBType and EmergencyPoint when it
 * is true and ExteriorAPBZone when it is false.
 */
using System;
using CaldaVan.CommonUtil;
using CaldaVan.UIFramework;

namespace CaldaVan.ISTree
{
    [Layout(LayoutType.Property, false)]
    public class ISAPBZone : ISObject
    {
        #region Properties
        [ControlType(UIControlType.Bool, LabelID = "MUSTERINGZONE", Label = "Mustering Zone:")]
        public Boolean MusteringZone
        {
            get;
            set;
        }

        /// <summary>
        /// The Enumerate rules pair the combo entries Hard and Soft with the integer values 0 and
        /// 1.
        /// </summary>
        [ControlType(UIControlType.IntComboEditor, LabelID = "ANTIPASSBACKTYPE", Label = "APB Type:")]
        [RuleType(UIRuleType.Enumerate, StringValue = "Hard", IntValue = 0)]
        [RuleType(UIRuleType.Enumerate, StringValue = "Soft", IntValue = 1)]
        [RuleType(UIRuleType.Visible, StringValue="MusteringZone", BoolValue=true)]
        public APBType APBType
        {
            get;
            set;
        }

        /// <summary>
        /// The Type rule limits the pick to other ISAPBZone nodes.
        /// </summary>
        [ControlType(UIControlType.Type, LabelID = "EXTERIORAPBZONE", Label = "Exterior Zone:")]
        [RuleType(UIRuleType.Type, DataType = typeof(ISAPBZone))]
        [RuleType(UIRuleType.Visible, StringValue="MusteringZone", BoolValue=false)]
        public ISAPBZone ExteriorAPBZone
        {
            get;
            set;
        }

        [ControlType(UIControlType.Type, LabelID = "EMERGENCYPOINT", Label = "Emergency Point:")]
        [RuleType(UIRuleType.Type, DataType = typeof(ISIOPoint))]
        [RuleType(UIRuleType.Visible, StringValue = "MusteringZone", BoolValue = true)]
        public ISIOPoint EmergencyPoint
        {
            get;
            set;
        }
        #endregion
        #region Constructors
        /// <summary>
        /// A new zone starts as a non-mustering hard zone with no exterior zone or emergency point
        /// linked.
        /// </summary>
        public ISAPBZone()
        {
            Name = "New APB Zone";
            MusteringZone = false;
            APBType = APBType.Hard_AntiPassback;
            ExteriorAPBZone = null;
            EmergencyPoint = null;
        }

        #endregion
        #region Methods
        /// <summary>
        /// Runs the shared base check first and adds ZoneReport on top, so ZoneReport is valid for
        /// a zone even when that check rejects it.
        /// </summary>
        public override bool IsValidAction(ActionType actionType)
        {
            if (base.BaseIsValidAction(actionType)) return true;
            else
                if (actionType == ActionType.ZoneReport) return true;
            return false;
        }
        #endregion
    }
}
