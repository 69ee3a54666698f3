/*
 * Describes a host address, port and enabled flag that are edited through attribute-driven UI
 * controls, plus two runtime status values that are kept out of serialization.
 */
using System;
using CaldaVan.CommonUtil;
using CaldaVan.UIFramework;

namespace CaldaVan.ISTree
{
    [Layout(LayoutType.HorizontalScrollWithButtons, false)]
    public class ISClientMgrService : ISObject
    {
        [ControlType(UIControlType.Edit, Label = "Host Address:", LabelID = "HOSTADDRESS")]
        public string HostAddress { get; set; }
        /// <summary>
        /// The port is a UInt16, so the Min 0 and Max 65535 rules span the type's whole range; the
        /// default 9601 falls within it.
        /// </summary>
        [ControlType(UIControlType.Text, Label = "Host Port:", LabelID = "HOSTPORT")]
        [RuleType(UIRuleType.Min, IntValue = 0)]
        [RuleType(UIRuleType.Max, IntValue = 65535)]
        public UInt16 HostPort { get; set; }
        [ControlType(UIControlType.Checkbox, Label = "Enabled:", LabelID = "ENABLED")]
        public bool Enabled { get; set; }

        /// <summary>
        /// LastAttemptTime and IsOnline are marked DoNotSerialize; the constructor starts them at
        /// DateTime.MinValue and false.
        /// </summary>
        [DoNotSerialize]
        public DateTime LastAttemptTime { get; set; }
        [DoNotSerialize]
        public bool IsOnline { get; set; }

        public ISClientMgrService()
        {
            Name = "New Workstation Service";
            HostAddress = "127.0.0.1";
            HostPort = 9601;
            Enabled = false;
            LastAttemptTime = DateTime.MinValue;
            IsOnline = false;
        }
    }
}
