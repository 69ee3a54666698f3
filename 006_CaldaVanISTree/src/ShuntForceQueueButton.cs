/*
 * Describes one button on the shunt/force queue: its type, caption and grid position, with
 * attributes telling the UI framework which editor to use for each property. ISIMLayout builds six
 * default buttons through the four-argument constructor, laid out in a three-row, two-column grid.
 */
using System;

using CaldaVan.UIFramework;

// ==========================================================================================
// This object defines a single shunt/force queue button that displays on an Alarm Queue IM.
// ==========================================================================================

namespace CaldaVan.ISTree
{
    [Layout(LayoutType.Generic, false)]
    public class ShuntForceQueueButton
    {
        // Button properties
        [ControlType(UIControlType.Combo, Label="Type", LabelID="BUTTONTYPE"),
            RuleType(UIRuleType.IntValue, IntValue=0)]
        public ShuntForceQueueButtonEnum Type { get; set; }
        /// <summary>
        /// Label, Row and Column each carry a Hide rule keyed to the Type property with the same
        /// integer value, and the IntValue rules number the four properties 0 to 3.
        /// </summary>
        [ControlType(UIControlType.TextBox, Label="Label", LabelID="BUTTONLABEL"),
            RuleType(UIRuleType.Hide, StringValue="Type", IntValue=8),
            RuleType(UIRuleType.IntValue, IntValue=1)]
        public string Label { get; set; }
        [ControlType(UIControlType.NumberBox, Label="Row", LabelID="BUTTONROW"),
            RuleType(UIRuleType.Hide, StringValue="Type", IntValue=8),
            RuleType(UIRuleType.IntValue, IntValue=2)]
        public byte Row { get; set; }
        [ControlType(UIControlType.NumberBox, Label="Column", LabelID="BUTTONCOLUMN"),
            RuleType(UIRuleType.Hide, StringValue="Type", IntValue=8),
            RuleType(UIRuleType.IntValue, IntValue=3)]
        public byte Column { get; set; }

        // Constructors
        public ShuntForceQueueButton()
        {
            // A new button has type NONE, an empty label, and Row and Column of 0; as bytes, Row
            // and Column range from 0 to 255.
            Type = ShuntForceQueueButtonEnum.NONE;
            Label = "";
            Row = 0;
            Column = 0;
        }
        public ShuntForceQueueButton(ShuntForceQueueButtonEnum typeIn, string labelIn, byte rowIn, byte columnIn)
        {
            Type = typeIn;
            Label = labelIn;
            Row = rowIn;
            Column = columnIn;
        }
    }
}
