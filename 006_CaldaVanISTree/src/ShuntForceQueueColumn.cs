/*
 * Describes one column of the shunt/force queue: which value it shows, its header text, its
 * justification and its width. ISIMLayout creates eight default columns through the four-argument
 * constructor, all left-justified, with widths from 85 to 270.
 */
using System;

using CaldaVan.UIFramework;

// ==========================================================================================
// This object defines a single Shunt Force column on an Alarm Queue IM.
// ==========================================================================================

namespace CaldaVan.ISTree
{
    [Layout(LayoutType.Generic, false)]
    public class ShuntForceQueueColumn
    {
        // Columns properties
        [ControlType(UIControlType.Combo, Label="Type", LabelID="COLTYPE"),
            RuleType(UIRuleType.IntValue, IntValue=0)]
        public ShuntForceQueueColumnEnum Type { get; set; }
        /// <summary>
        /// Label, Just and Width each carry a Hide rule keyed to Type and its NONE value, and the
        /// IntValue rules number the four properties 0 to 3.
        /// </summary>
        [ControlType(UIControlType.TextBox, Label="Label", LabelID="COLLABEL"),
            RuleType(UIRuleType.Hide, StringValue="Type", IntValue=(int)ShuntForceQueueColumnEnum.NONE),
            RuleType(UIRuleType.IntValue, IntValue=1)]
        public string Label { get; set; }
        [ControlType(UIControlType.Combo, Label="Justification", LabelID="JUSTIFICATION"),
            RuleType(UIRuleType.Hide, StringValue="Type", IntValue=(int)ShuntForceQueueColumnEnum.NONE),
            RuleType(UIRuleType.IntValue, IntValue=2)]
        public HorizJust Just { get; set; }
        [ControlType(UIControlType.NumberBox, Label="Width", LabelID="COLWIDTH"),
            RuleType(UIRuleType.Hide, StringValue="Type", IntValue=(int)ShuntForceQueueColumnEnum.NONE),
            RuleType(UIRuleType.IntValue, IntValue=3)]
        public short Width { get; set; }

        // Contructors
        public ShuntForceQueueColumn()
        {
            // A column made with this constructor has type NONE, an empty label, left
            // justification and a width of 50; Width is a short, so it cannot hold values above
            // 32767.
            Type = ShuntForceQueueColumnEnum.NONE;
            Label = "";
            Just = HorizJust.Left;
            Width = 50;
        }
        public ShuntForceQueueColumn(ShuntForceQueueColumnEnum typeIn, string labelIn, HorizJust justIn, short widthIn)
        {
            Type = typeIn;
            Label = labelIn;
            Just = justIn;
            Width = widthIn;
        }
    }
}
