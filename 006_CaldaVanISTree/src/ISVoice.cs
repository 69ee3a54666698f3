using System;
using System.Collections.Generic;
using System.Linq;
using CaldaVan.CommonUtil;
using CaldaVan.UIFramework;
using System.Reflection;

namespace CaldaVan.ISTree
{
    /// <summary>
    /// Editor object for text-to-speech settings, with a button that plays a test phrase.
    /// </summary>
    [Layout(LayoutType.HorizontalScrollWithButtons, false)]
    public class ISVoice : ISObject
    {
        [ControlType(UIControlType.Checkbox, Label = "Enabled:", LabelID = "ENABLED")]
        public bool Enabled { get; set; }
        /// <summary>
        /// The editor limits volume to 0 to 100, and the default is full volume.
        /// </summary>
        [RuleType(UIRuleType.Min, IntValue = 0)]
        [RuleType(UIRuleType.Max, IntValue = 100)]
        [ControlType(UIControlType.Edit, Label = "Volume:", LabelID = "VOLUME")]
        public int Volume { get; set; }
        /// <summary>
        /// The editor limits rate to -10 to 10, and 0 is the normal speed.
        /// </summary>
        [RuleType(UIRuleType.Min, IntValue = -10)]
        [RuleType(UIRuleType.Max, IntValue = 10)]
        [ControlType(UIControlType.Edit, Label = "Rate:", LabelID = "RATE")]
        public int Rate { get; set; }
        /// <summary>
        /// The choices come from GetComboValues rather than from a rule attribute.
        /// </summary>
        [ControlType(UIControlType.Combo, Label = "Voice:", LabelID = "VOICE")]
        public string Voice { get; set; }
        [ControlType(UIControlType.Edit, Label = "Test Phrase:", LabelID = "TESTPHRASE")]
        public string Phrase { get; set; }
        /// <summary>
        /// The playback delegate comes from the UI. If none is given, the button does nothing, and
        /// it always returns null.
        /// </summary>
        [ControlType(UIControlType.Button, Label = "Test", LabelID = "TEST")]
        public object Test(ButtonData data)
        {
            if (data.PlayVoice != null)
                data.PlayVoice(Volume, Rate, Voice, Phrase);
            return null;
        }

        /// <summary>
        /// The tree reuses the sound icon for voice objects.
        /// </summary>
        public override string ImageKey
        {
            get
            {
                return "ISSound";
            }
        }

        //
        // Constructors
        //
        public ISVoice()
        {
            Name = "New Voice";
            Phrase = "This is a test of the Text To Speech engine.";
            Volume = 100;
            Rate = 0;
            // "Default" must match one of the combo values added in GetComboValues, so that the
            // initial selection exists.
            Voice = "Default";
        }

        //
        // Public methods
        //
        /// <summary>
        /// Populates the rule-type of the property, and loads any string/value pairs to be displayed in a combobox if the rule-type specified is ComboItem.
        /// </summary>
        /// <param name="property">The Property to process ComboItems for.</param>
        /// <param name="stringTable">The string table to use to localize the ComboItems.</param>
        /// <param name="values">A collection of string/value pairs to initialize the ComboItems with.</param>
        /// <returns>The rule-type of the property.</returns>
        public override UIRuleType GetComboValues(PropertyInfo property, UIStringTable stringTable, out List<ComboItem> values)
        {
            // The match is on the property name string, so renaming Voice would quietly send it to
            // the base combo handling.
            if (property.Name == "Voice")
            {
                values = new List<ComboItem>();
                values.Add(new ComboItem("Default", "Default"));
                values.Add(new ComboItem("Mary", "Mary"));
                values.Add(new ComboItem("Mary (for Telephone)", "Mary (for Telephone)"));
                values.Add(new ComboItem("Mike", "Mike"));
                values.Add(new ComboItem("Mike (for Telephone)", "Mike (for Telephone)"));
                // The list is sorted after it is filled, so the order of the Add calls does not
                // decide the display order.
                values.Sort();
                return UIRuleType.Select;
            }
            else
                return base.GetComboValues(property, stringTable, out values);
        }
    }
}
