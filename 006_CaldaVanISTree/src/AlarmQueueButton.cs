/*
 * Describes one button on the alarm queue: its type, caption and grid position, with attributes
 * telling the UI framework which editor to use for each property. ISIMLayout builds its default
 * button list through the four-argument constructor and checks Row and Column when it validates.
 */
using System;

using CaldaVan.UIFramework;

// ==========================================================================================
// This object defines a single alarm queue button that displays on an Alarm Queue IM.
// ==========================================================================================

namespace CaldaVan.ISTree
{
    [Layout(LayoutType.Generic, false)]
    public class AlarmQueueButton
    {
        // Button properties
        [ControlType(UIControlType.Combo, Label="Type", LabelID="BUTTONTYPE"), 
            RuleType(UIRuleType.IntValue, IntValue=0)]
        public AlarmQueueButtonEnum Type { get; set; }
        /// <summary>
        /// Label, Row and Column each carry a Hide rule tied to the Type property and its NONE
        /// value, and the IntValue rules number Type, Label, Row and Column 0 to 3.
        /// </summary>
        [ControlType(UIControlType.TextBox, Label="Label", LabelID="BUTTONLABEL"),
            RuleType(UIRuleType.Hide, StringValue="Type", IntValue=(int)AlarmQueueButtonEnum.NONE),
            RuleType(UIRuleType.IntValue, IntValue=1)]
        public string Label { get; set; }
        [ControlType(UIControlType.NumberBox, Label="Row", LabelID="BUTTONROW"),
            RuleType(UIRuleType.Hide, StringValue="Type", IntValue=(int)AlarmQueueButtonEnum.NONE),
            RuleType(UIRuleType.IntValue, IntValue=2)]
        public byte Row { get; set; }
        [ControlType(UIControlType.NumberBox, Label="Column", LabelID="BUTTONCOLUMN"),
            RuleType(UIRuleType.Hide, StringValue="Type", IntValue=(int)AlarmQueueButtonEnum.NONE),
            RuleType(UIRuleType.IntValue, IntValue=3)]
        public byte Column { get; set; }

        // Constructors
        public AlarmQueueButton()
        {
            // A new button starts at Row 0 and Column 0, which ISIMLayout.Validate rejects, so
            // both must be set to at least 1 before the layout validates.
            Type = AlarmQueueButtonEnum.NONE;
            Label = "";
            Row = 0;
            Column = 0;
        }
        public AlarmQueueButton(AlarmQueueButtonEnum typeIn, string labelIn, byte rowIn, byte columnIn)
        {
            Type = typeIn;
            Label = labelIn;
            Row = rowIn;
            Column = columnIn;
        }
    }
}
