/*
 * Defines an alarm priority used to sort and present alarms in a popup queue: a queue color, an
 * acknowledge-required sound with its playback rules, and options for auto-selecting alarms and
 * bringing the client to the front. Repeat is an unserialized view computed from the two stored
 * sound flags, PlaySoundContinuously and PlayOnceEachOcccurrence. GetComboValues supplies the
 * choices for Repeat and for two boolean settings that the editor shows as combo boxes.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows;
using System.Windows.Media;

using CaldaVan.UIFramework;
using CaldaVan.CommonUtil;

namespace CaldaVan.ISTree
{
    /// <summary>
    /// A priority for sorting alarms in a popup queue.
    /// </summary>
    [Layout(LayoutType.Tree)]
    public class ISPriority : ISObject
    {
        [ControlType(UIControlType.ColorPicker, Label = "Color In Queue:", LabelID = "QUEUECOLOR")]
        public Color QueueColor { get; set; }
        [ControlType(UIControlType.ObjectPicker, Label = "Sound:", LabelID = "ACKREQUIREDSOUND"), RuleType(UIRuleType.DataType, DataType = typeof(ISSound))]
        public ISSound AckRequiredSound { get; set; }
        /// <summary>
        /// The sound options are tied to AckRequiredSound through ReferencedBy rules.
        /// </summary>
        [ControlType(UIControlType.YesNo, Label = "Play Continuously:", LabelID = "PLAYCONTINUOUSLY")]
        [RuleType(UIRuleType.ReferencedBy, StringValue = "AckRequiredSound")]
        public bool PlaySoundContinuously { get; set; }
        /// <summary>
        /// This flag is also tied to PlaySoundContinuously with BoolValue true.
        /// </summary>
        [ControlType(UIControlType.YesNo, Label = "Place Once Each Occurrence:", LabelID = "PLAYONCEEACHOCCURRENCE")]
        [RuleType(UIRuleType.ReferencedBy, StringValue = "AckRequiredSound"), RuleType(UIRuleType.ReferencedBy, StringValue = "PlaySoundContinuously", BoolValue = true)]
        public bool PlayOnceEachOcccurrence { get; set; }
        [ControlType(UIControlType.YesNo, Label = "Auto Select:", LabelID = "AUTOSELECT")]
        public Boolean AutoSelect { get; set; }
		
		[ControlType(UIControlType.YesNo, Label = "Bring Client To Front:", LabelID = "BRINGCLIENTTOFRONT")]
		public Boolean BringClientToFront { get; set; }
        [CommonUtil.DoNotSerialize]
        [ControlType(UIControlType.ComboBox, Label = "Repeat:", LabelID = "REPEAT")]
        public Repeats Repeat
        {
            get
            {
                // Continuously takes precedence when both flags are true, and Once means neither
                // flag is set.
                if (PlaySoundContinuously)
                    return ISTree.Repeats.Continuously;
                else if (PlayOnceEachOcccurrence)
                    return ISTree.Repeats.OnceEachOccurrence;
                else
                    return ISTree.Repeats.Once;
            }
            set
            {
                // The setter rewrites both flags, so each Repeats value round-trips. For example,
                // setting OnceEachOccurrence makes PlaySoundContinuously false and
                // PlayOnceEachOcccurrence true, and the getter then returns OnceEachOccurrence;
                // setting Once clears both.
                PlaySoundContinuously = (value == Repeats.Continuously);
                PlayOnceEachOcccurrence = (value == Repeats.OnceEachOccurrence);
            }
        }
        /// <summary>
        /// This boolean is shown as a combo box whose two labels come from GetComboValues.
        /// </summary>
        [ControlType(UIControlType.ComboBox, Label = "Play For:", LabelID = "PLAYFOR")]
        [RuleType(UIRuleType.ReferencedBy, StringValue = "AckRequiredSound")]
        public bool PlayForAnyAlarm { get; set; }
        [ControlType(UIControlType.ComboBox, Label = "Play When:", LabelID = "PLAYWHEN")]
        [RuleType(UIRuleType.ReferencedBy, StringValue = "AckRequiredSound")]
        public bool PlayWhenHigherPriorityExist { get; set; }

        /// <summary>
        /// By default a new priority plays its sound continuously and brings the client to the
        /// front.
        /// </summary>
        public ISPriority() : base()
        {
            Name = "New Priority";
            QueueColor = Colors.Black;
            AckRequiredSound = null;
            PlaySoundContinuously = true;
            AutoSelect = false;
            BringClientToFront = true;
            PlayForAnyAlarm = false;
            PlayWhenHigherPriorityExist = false;
        }
        /// <summary>
        /// Chains to the parameterless constructor first, so AutoSelect, BringClientToFront and
        /// PlayOnceEachOcccurrence keep their defaults.
        /// </summary>
        public ISPriority(string name, Color queueColor, ISSound ackRequiredSound = null, bool playContinuously = true,
            bool playForAnyAlarm = false, bool playWhenHigherExist = false) : this()
        {
            Name = name;
            QueueColor = queueColor;
            AckRequiredSound = ackRequiredSound;
            PlaySoundContinuously = playContinuously;
            PlayForAnyAlarm = playForAnyAlarm;
            PlayWhenHigherPriorityExist = playWhenHigherExist;
        }

        public override UIRuleType GetComboValues(PropertyInfo property, UIStringTable stringTable, out List<ComboItem> values)
        {
            // Each case fills the combo list with label and value pairs and returns Show; other
            // properties go to the base implementation.
            switch (property.Name)
            {
                case "PlayForAnyAlarm":
                    values = new List<ComboItem>();
                    values.Add(new ComboItem("Ack Required Alarms Only", false));
                    values.Add(new ComboItem("Any Alarm", true));
                    return UIRuleType.Show;

                case "PlayWhenHigherPriorityExist":
                    values = new List<ComboItem>();
                    values.Add(new ComboItem("Highest Priority Alarm Only", false));
                    values.Add(new ComboItem("Higher Priority Alarms Exist", true));
                    return UIRuleType.Show;

                // The combo values are Repeats members, which the Repeat setter then maps onto the
                // two stored flags.
                case "Repeat":
                    values = new List<ComboItem>();
                    values.Add(new ComboItem("Continuously", Repeats.Continuously));
                    values.Add(new ComboItem("Once", Repeats.Once));
                    values.Add(new ComboItem("Once Each Occurrence", Repeats.OnceEachOccurrence));
                    return UIRuleType.Show;

                default:
                    return base.GetComboValues(property, stringTable, out values);
            }
        }
    }
}
