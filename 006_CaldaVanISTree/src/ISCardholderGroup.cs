/*
 * Holds the settings of a cardholder group node: an APB violation threshold, a violation type, an
 * action point and a list of BulkCardUpdate rows. The attributes describe each setting to the UI
 * framework, and the constructor gives every setting a starting value, including an empty list.
 */
using System;
using System.Windows;
using CaldaVan.UIFramework;
using System.Collections.Generic;

namespace CaldaVan.ISTree
{
    [Layout(LayoutType.TableHorizontal, false)]
    public class ISCardholderGroup : ISObject
    {
        [ControlType(UIControlType.TextBoxRequired, Label = "APB Violation Threshold:", LabelID="APBVIOLATIONTHRESHOLD")]
        public uint APBViolationThreshold
        {
            get;
            set;
        }

        /// <summary>
        /// The three StringValue rules map the combo texts Hard, Deny and Revoke to 0, 1 and 2.
        /// </summary>
        [ControlType(UIControlType.ComboList, Label = "APB Threshold Violation Action:", LabelID="APBTHRESHOLDVIOLATIONACTION")]
        [RuleType(UIRuleType.StringValue, StringValue="Hard", IntValue=0)]
        [RuleType(UIRuleType.StringValue, StringValue="Deny", IntValue=1)]
        [RuleType(UIRuleType.StringValue, StringValue="Revoke", IntValue=2)]
        public APBThresholdViolationType APBThresholdViolationType
        {
            get;
            set;
        }

        [ControlType(UIControlType.IOPoint, Label = "Action Point:", LabelID="ACTIONPOINT")]
        public ISIOPoint ActionPoint
        {
            get;
            set;
        }

        /// <summary>
        /// Returns the fixed key "ISTimer" whatever the node's state.
        /// </summary>
        public override string ImageKey
        {
            get { return "ISTimer"; }
        }

        /// <summary>
        /// The ListType rule makes each entry a BulkCardUpdate, and the two ListFunction rules name
        /// CanAdd and CanDelete as functions for the list.
        /// </summary>
        [ControlType(UIControlType.List, Label = "Bulk Card Update", LabelID="BULKCARDUPDATE")]
        [RuleType(UIRuleType.ListType, DataType=typeof(BulkCardUpdate))]
        [RuleType(UIRuleType.ListFunction, StringValue="CanAdd")]
        [RuleType(UIRuleType.ListFunction, StringValue="CanDelete")]
        public List<BulkCardUpdate> BulkCardUpdateList 
        {
            get;
            set;
        }

        public ISCardholderGroup()
        {
            Name = "New Cardholder Group";
            APBViolationThreshold = 0;
            APBThresholdViolationType = APBThresholdViolationType.HardViolation;
            ActionPoint = null;

            // Created empty here so a freshly built group starts with a non-null list.
            BulkCardUpdateList = new List<BulkCardUpdate>();
        }

    }
}
