/*
 * Shows the attribute-driven UI framework on two small classes whose ControlType attributes carry
 * label IDs and texts. Main first builds the string table from this assembly and prints it. It
 * then loads Door's property page and binds each control to one Door instance through
 * PropertyData, printing the label looked up by LabelID and the current value. Number fields are
 * first set to their MaxValue rule, and combo boxes also print their choices and selected index.
 */
using System;
using System.Collections.Generic;
using System.IO;
using CaldaVan.UIFramework;

namespace CaldaVan.UIFrameworkExample
{
    public enum LockMode { Secured, Unlocked, Scheduled }

    [Layout(LayoutType.PropertyPage)]
    public class Reader
    {
        /// <summary>
        /// Main reads the MaxValue rule back from this property and writes it, so Address prints as
        /// 32.
        /// </summary>
        [ControlType(UIControlType.EditNumber, Label = "Reader Address", LabelID = "READERADDRESS")]
        [RuleType(UIRuleType.MinValue, IntValue = 1)]
        [RuleType(UIRuleType.MaxValue, IntValue = 32)]
        public byte Address { get; set; }
    }

    [Layout(LayoutType.PropertyPage)]
    public class Door
    {
        [ControlType(UIControlType.EditText, Label = "Door Name", LabelID = "DOORNAME")]
        public string Name { get; set; }

        /// <summary>
        /// An enum shown as a combo box; its choices come from RuleTypeAttribute.GetComboValues in
        /// Main.
        /// </summary>
        [ControlType(UIControlType.ComboBox, Label = "Lock Mode", LabelID = "LOCKMODE")]
        public LockMode Lock { get; set; }

        public Reader Reader { get; set; }
    }

    /// <summary>
    /// Builds the string table of the classes above, then loads Door's property page (embedded
    /// under "Property Pages") and shows each control with its label and value.
    /// </summary>
    internal class Program
    {
        private static void Main()
        {
            UIStringTable labels = new UIStringTable();
            labels.LoadDefaults(typeof(Program).Assembly);
            foreach (string id in labels.Keys)
                Console.WriteLine("{0} = {1}", id, labels[id]);

            Door door = new Door { Name = "Front Door", Lock = LockMode.Scheduled, Reader = new Reader() };
            UIMasterControl page = UIPropertyPage.LoadPropertyPage(typeof(Door));
            string file = UIPropertyPage.Filename(typeof(Door));
            Console.WriteLine("Door page, {0} controls, from {1}", page.Controls.Count, File.Exists(file) ? file : "the embedded resource");
            foreach (UIControl control in page.Controls)
            {
                // PropertyData follows the control's property path starting at the door.
                // LastProperty is the final property on that path, and its attributes supply the
                // rules and the label ID.
                PropertyData data = new PropertyData(control, door);
                if (control.UIControlType == UIControlType.EditNumber)
                    data.SetValue(door, RuleTypeAttribute.MaxValue(data.LastProperty));
                ControlTypeAttribute controlType = ControlTypeAttribute.GetControlType(data.LastProperty);
                Console.WriteLine("{0,-28} {1} = {2}", data, labels[controlType.LabelID], data.GetValue(door));
                if (control.UIControlType == UIControlType.ComboBox)
                {
                    List<ComboItem> items;
                    // GetComboValues fills items with the choices and returns the rule type.
                    // GetSelectedIndex needs that rule type to turn door.Lock (Scheduled) into a
                    // position in items.
                    UIRuleType comboType = RuleTypeAttribute.GetComboValues(labels, data.LastProperty, door, out items);
                    Console.WriteLine("    choices: {0}; selected {1}", string.Join(", ", items), RuleTypeAttribute.GetSelectedIndex(comboType, items, door.Lock));
                }
            }
        }
    }
}
