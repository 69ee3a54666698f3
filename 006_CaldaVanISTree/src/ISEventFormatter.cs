/*
 * Holds the settings of an event formatter node and the text replacement rows it owns. The
 * attributes map each property to an editor control. The message templates, termination, point and
 * database filter lists, replacements, failure point and TCP/IP address, port and timeout are only
 * stored here. The constructor gives every template and list a non-null value, GetComboValues
 * supplies the Termination choices, and Validate adds a check that each database filter names a
 * field.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using CaldaVan.UIFramework;

namespace CaldaVan.ISTree
{
    /// <summary>
    /// One search/replacement pair, shown as a single grid row, with a flag for matching whole
    /// words only. Nothing in this class applies the replacement.
    /// </summary>
    [LayoutAttribute(LayoutType.Default, false)]
    public class TextReplacement
    {
        [ControlTypeAttribute(UIControlType.EditBox, Label="Original Text", LabelID="SEARCHTEXT"),
        RuleTypeAttribute(UIRuleType.GridOrder, IntValue=0)]
        public string Search { get; set; }

        [ControlTypeAttribute(UIControlType.EditBox, Label = "Replacement Text", LabelID = "REPLACEMENTTEXT"),
        RuleTypeAttribute(UIRuleType.GridOrder, IntValue = 1)]
        public string Replacement { get; set; }

        [ControlTypeAttribute(UIControlType.CheckBox, Label="Match Whole Word?", LabelID="MATCHWHOLEWORD"),
        RuleTypeAttribute(UIRuleType.GridOrder, IntValue = 2)]
        public bool MatchWholeWord { get; set; }
    }

    [LayoutAttribute(LayoutType.OneSection, false)]
    public class ISEventFormatter : ISObject
    {
        [ControlTypeAttribute(UIControlType.EditBox, Label = "File Path:", LabelID = "FILEPATH")]
        public string FilePath { get; set; }

        [ControlTypeAttribute(UIControlType.EditBox, Label = "Valid Card Read:", LabelID = "VALIDCARDREAD")]
        public string ValidCardRead { get; set; }

        [ControlTypeAttribute(UIControlType.EditBox, Label = "Invalid Card Reas:", LabelID = "INVALIDCARDREAD")]
        public string InvalidCardRead { get; set; }

        [ControlTypeAttribute(UIControlType.EditBox, Label = "Card Modification:", LabelID = "CARDMODIFICATION")]
        public string CardModification { get; set; }

        [ControlTypeAttribute(UIControlType.EditBox, Label = "I/O Evens:", LabelID = "IOEVENT")]
        public string IOEvent { get; set; }

        [ControlTypeAttribute(UIControlType.Combo, Label = "Termination:", LabelID = "TERMINATION")]
        public Terminations Termination { get; set; }

        /// <summary>
        /// FilterList is a GridView limited to ISIOPoint objects. The two SortedGrid lists below
        /// instead name their row type through ItemType and let the user add and delete rows.
        /// </summary>
        [ControlTypeAttribute(UIControlType.GridView, Label = "Filter List:", LabelID = "FILTERLIST"),
        RuleTypeAttribute(UIRuleType.ObjectType, DataType = typeof(ISIOPoint))]
        public List<ISIOPoint> FilterList { get; set; }

        [ControlTypeAttribute(UIControlType.SortedGrid, Label = "Database Filter List:", LabelID = "DBFILTERLIST"),
        RuleTypeAttribute(UIRuleType.ItemType, DataType = typeof(DBFilter)),
        RuleTypeAttribute(UIRuleType.Permission, StringValue="CanAdd"),
        RuleTypeAttribute(UIRuleType.Permission, StringValue="CanDelete")]
        public List<DBFilter> DBFilterList { get; set; }

        [ControlTypeAttribute(UIControlType.SortedGrid, Label = "Text Replacement:", LabelID = "STRINGREPLACEMENT"),
        RuleTypeAttribute(UIRuleType.ItemType, DataType = typeof(TextReplacement)),
        RuleTypeAttribute(UIRuleType.Permission, StringValue = "CanAdd"),
        RuleTypeAttribute(UIRuleType.Permission, StringValue = "CanDelete")]
        public List<TextReplacement> ReplacementDictionary { get; set; }

        [ControlTypeAttribute(UIControlType.CompoundItem, Label = "Failure Point:", LabelID = "FAILUREPOINT"),
        RuleTypeAttribute(UIRuleType.ItemType, DataType = typeof(ISIOPoint))]
        public ISIOPoint FailurePoint { get; set; }

        [ControlTypeAttribute(UIControlType.EditBox, Label = "Address:", LabelID = "OUTPUTTCPIPADDRESS")]
        public string Address { get; set; }

        /// <summary>
        /// The min and max rules keep the editor value between 0 and 65535, the UInt16 range, even
        /// though the property itself is an int.
        /// </summary>
        [ControlTypeAttribute(UIControlType.Numeric, Label = "Port:", LabelID = "OUTPUTTCPIPPORT"),
        RuleTypeAttribute(UIRuleType.MinValue, IntValue = (System.UInt16.MinValue)),
        RuleTypeAttribute(UIRuleType.MaxValue, IntValue = (System.UInt16.MaxValue))]
        public int Port { get; set; }

        [ControlTypeAttribute(UIControlType.Numeric, Label = "Timeout:", LabelID = "OUTPUTTCPIPTIMEOUT"),
        RuleTypeAttribute(UIRuleType.MinValue, IntValue = 0)]
        public int Timeout { get; set; }

        /// <summary>
        /// Address, Port and Timeout are not set here, so they start as null, 0 and 0. FailurePoint
        /// is set to null explicitly.
        /// </summary>
        public ISEventFormatter()
        {
            Name = "New Event Formatter";
            FilePath = "";
            ValidCardRead = "";
            InvalidCardRead = "";
            CardModification = "";
            IOEvent = "";
            FilterList = new List<ISIOPoint>();
            DBFilterList = new List<DBFilter>();
            ReplacementDictionary = new List<TextReplacement>();
            FailurePoint = null;
            Termination = Terminations.CRLF;
        }

        /// <summary>
        /// Answers the editor's request for combo entries. For Termination it builds five display
        /// strings mapped to Terminations values and returns Populate. Any other property goes to
        /// the base implementation, which must fill values itself.
        /// </summary>
        public override UIRuleType GetComboValues(PropertyInfo property, UIStringTable stringTable, out List<ComboItem> values)
        {
            switch (property.Name)
            {
                case "Termination":
                    values = new List<ComboItem>();
                    values.Add(new ComboItem("Carriage Return/Line Feed", Terminations.CRLF));
                    values.Add(new ComboItem("Carriage Return", Terminations.CR));
                    values.Add(new ComboItem("Line Feed", Terminations.LF));
                    values.Add(new ComboItem("TAP", Terminations.TAP));
                    values.Add(new ComboItem("None", Terminations.None));
                    return UIRuleType.Populate;
            }
            return base.GetComboValues(property, stringTable, out values);
        }

        public override List<PropertyError> Validate()
        {
            List<PropertyError> errorList = base.Validate();

            // The base check may return null when it found nothing, so a fresh list is made to
            // collect errors.
            if (errorList == null)
                errorList = new List<PropertyError>();

            // Each filter without a field adds its own error, so two such rows give two identical
            // messages, both tied to the DBFilterList property.
            foreach (DBFilter item in DBFilterList)
            {
                if (item.Field == null)
                {
                    PropertyInfo pi = GetType().GetProperty("DBFilterList");
                    errorList.Add(new PropertyError("All Database Filter List entries must have a database field.", pi, null, null));
                }
            }

            // Returns null instead of an empty list when nothing failed, the same convention this
            // method handles from base.Validate.
            if (errorList.Count > 0)
                return errorList;
            return null;
        }
    }
}
