/*
 * Describes a named segment with a timeout, an optional timeout counter, a disable point with an
 * inversion flag, and an action array. Milliseconds converts the timeout to milliseconds using
 * settings of the ISCustomScript passed in.
 */
using System;
using CaldaVan.UIFramework;

namespace CaldaVan.ISTree
{
    [Layout(LayoutType.ListVertical, false)]
    public class Segment
    {
        [ControlType(UIControlType.TextBox, Label = "Name", LabelID = "NAME")]
        [RuleType(UIRuleType.Index, IntValue = 0)]
        public string Name
        {
            get;
            set;
        }

        [ControlType(UIControlType.TextBoxRequired, Label = "Timeout", LabelID = "TIMEOUT")]
        [RuleType(UIRuleType.Index, IntValue = 1)]
        public int Timeout
        {
            get;
            set;
        }

        [ControlType(UIControlType.IOPoint, Label = "Timeout Counter", LabelID = "TIMEOUTCOUNTER")]
        [RuleType(UIRuleType.DataType, DataType = typeof(ISCounter))]
        [RuleType(UIRuleType.Index, IntValue = 2)]
        public ISCounter TimeoutCounter
        {
            get;
            set;
        }

        [ControlType(UIControlType.IOPoint, Label = "Disabled Point", LabelID = "DISABLEDPOINT")]
        [RuleType(UIRuleType.DataType, DataType = typeof(ISIOPoint))]
        [RuleType(UIRuleType.Index, IntValue = 3)]
        public ISIOPoint DisabledPoint
        {
            get;
            set;
        }

        [ControlType(UIControlType.CheckBox, Label = "Disable Inverted", LabelID = "DISABLEINVERTED")]
        [RuleType(UIRuleType.Index, IntValue = 4)]
        public bool DisableInverted
        {
            get;
            set;
        }

        public ActionArray Actions
        {
            get;
            set;
        }

        /// <summary>
        /// Starts from Timeout, or from the script's BaseTimeout when Timeout is -1, lets a set
        /// TimeoutCounter's CurrentValue replace either, then scales by the script's interval:
        /// Timeout -1 with BaseTimeout 5 and Seconds gives 5000, and with Minutes 300000; any other
        /// interval leaves the number unchanged.
        /// </summary>
        public UInt32 Milliseconds(ISCustomScript customScript)
        {
            UInt32 timeout = (UInt32)(Timeout == -1 ? (int)customScript.BaseTimeout : Timeout);

            if (TimeoutCounter != null)
                timeout = TimeoutCounter.CurrentValue;

            if (customScript.TimeoutInterval == TimeoutInterval.Seconds)
                timeout *= 1000;
            else if(customScript.TimeoutInterval == TimeoutInterval.Minutes)
                timeout *= 60 * 1000;

            return timeout;
        }

        public Segment()
        {
            Name = "New Segment";
            // -1 makes Milliseconds fall back to the script's BaseTimeout.
            Timeout = -1;
            TimeoutCounter = null;
            DisabledPoint = null;
            DisableInverted = false;
            // Actions starts as an empty array rather than null.
            Actions = new ActionArray();
        }
    }
}
