using System.Windows;
using CaldaVan.UIFramework;
using IC = CaldaVan.ZendeTro;

namespace CaldaVan.ISTree
{
    /// <summary>
    ///     Applied to table fields (in the ISTree)
    /// </summary>
    [Layout(LayoutType.Custom_Border)]
    public class ISDBField : ISObject
    {
        /// <summary>
        ///     Name of the SQL database field
        /// </summary>
        [ControlType(UIControlType.TextEntryControl, Label = "Field Name:", LabelID = "FIELDNAME")]
        [RuleType(UIRuleType.Editable, StringValue = "IsInternal", BoolValue = true)]
        [RuleType(UIRuleType.Editable, StringValue = "IsCustom", BoolValue = true)]
        public string FieldName { get; set; }

        /// <summary>
        ///     Indicates the data type of the database field
        /// </summary>
        [ControlType(UIControlType.ComboBoxControl, Label = "Field Type:", LabelID = "FIELDTYPE")]
        [RuleType(UIRuleType.Editable, StringValue = "IsInternal", BoolValue = true)]
        [RuleType(UIRuleType.Editable, StringValue = "IsCustom", BoolValue = true)]
        //binary
        [RuleType(UIRuleType.Validation_Int32, StringValue = "GUID", IntValue = (int)IC.FieldType.Guid)]
        // string
        [RuleType(UIRuleType.Validation_Int32, StringValue = "String", IntValue = (int)IC.FieldType.String)]
        //boolean            
        [RuleType(UIRuleType.Validation_Int32, StringValue = "Boolean", IntValue = (int)IC.FieldType.Boolean)]
        //numeric
        [RuleType(UIRuleType.Validation_Int32, StringValue = "Byte", IntValue = (int)IC.FieldType.Byte)]
        [RuleType(UIRuleType.Validation_Int32, StringValue = "Int16", IntValue = (int)IC.FieldType.Int16)]
        [RuleType(UIRuleType.Validation_Int32, StringValue = "Int32", IntValue = (int)IC.FieldType.Int32)]
        [RuleType(UIRuleType.Validation_Int32, StringValue = "Int64", IntValue = (int)IC.FieldType.Int64)]
        [RuleType(UIRuleType.Validation_Int32, StringValue = "Decimal", IntValue = (int)IC.FieldType.Decimal)]
        [RuleType(UIRuleType.Validation_Int32, StringValue = "Single", IntValue = (int)IC.FieldType.Single)]
        [RuleType(UIRuleType.Validation_Int32, StringValue = "Double", IntValue = (int)IC.FieldType.Double)]
        //datetime
        [RuleType(UIRuleType.Validation_Int32, StringValue = "Date", IntValue = (int)IC.FieldType.Date)]
        [RuleType(UIRuleType.Validation_Int32, StringValue = "DateTime", IntValue = (int)IC.FieldType.DateTime)]
        [RuleType(UIRuleType.Validation_Int32, StringValue = "TimeSpan", IntValue = (int)IC.FieldType.TimeSpan)]
        //Other
        [RuleType(UIRuleType.Validation_Int32, StringValue = "Binary", IntValue = (int)IC.FieldType.Binary)]
        public IC.FieldType FieldType { get; set; }

        /// <summary>
        ///     The size of the SQL database field
        /// </summary>
        [ControlType(UIControlType.NumberBoxControl, Label = "Field Size:", LabelID = "FIELDSIZE")]
        [RuleType(UIRuleType.Editable, StringValue = "IsInternal", BoolValue = true)]
        [RuleType(UIRuleType.Editable, StringValue = "IsCustom", BoolValue = true)]
        [RuleType(UIRuleType.Editable, StringValue = "FieldType", IntValue = (int)IC.FieldType.Guid)]
        [RuleType(UIRuleType.Editable, StringValue = "FieldType", IntValue = (int)IC.FieldType.Boolean)]
        [RuleType(UIRuleType.Editable, StringValue = "FieldType", IntValue = (int)IC.FieldType.Byte)]
        [RuleType(UIRuleType.Editable, StringValue = "FieldType", IntValue = (int)IC.FieldType.Int16)]
        [RuleType(UIRuleType.Editable, StringValue = "FieldType", IntValue = (int)IC.FieldType.Int32)]
        [RuleType(UIRuleType.Editable, StringValue = "FieldType", IntValue = (int)IC.FieldType.Int64)]
        [RuleType(UIRuleType.Editable, StringValue = "FieldType", IntValue = (int)IC.FieldType.Decimal)]
        [RuleType(UIRuleType.Editable, StringValue = "FieldType", IntValue = (int)IC.FieldType.Single)]
        [RuleType(UIRuleType.Editable, StringValue = "FieldType", IntValue = (int)IC.FieldType.Double)]
        [RuleType(UIRuleType.Editable, StringValue = "FieldType", IntValue = (int)IC.FieldType.Date)]
        [RuleType(UIRuleType.Editable, StringValue = "FieldType", IntValue = (int)IC.FieldType.DateTime)]
        [RuleType(UIRuleType.Editable, StringValue = "FieldType", IntValue = (int)IC.FieldType.TimeSpan)]
        [RuleType(UIRuleType.Editable, StringValue = "FieldType", IntValue = (int)IC.FieldType.Binary)]
        public int FieldSize { get; set; }

        /// <summary>
        /// Editable only for internal, non-custom fields, and only for the field types listed
        /// below; Byte and Binary are not among them.
        /// </summary>
        [ControlType(UIControlType.ComboBoxControl, Label = "Special Field Type:", LabelID = "SPECIALFIELDTYPE")]
        [RuleType(UIRuleType.Validation_Int32, StringValue = "None", IntValue = (int)IC.SpecialFieldType.None)]
        [RuleType(UIRuleType.Validation_Int32, StringValue = "Photo", IntValue = (int)IC.SpecialFieldType.Photo)]
        [RuleType(UIRuleType.Validation_Int32, StringValue = "Signature", IntValue = (int)IC.SpecialFieldType.Signature)]
        [RuleType(UIRuleType.Validation_Int32, StringValue = "Fingerprint", IntValue = (int)IC.SpecialFieldType.Fingerprint)]
        [RuleType(UIRuleType.Editable, StringValue = "IsInternal", BoolValue = true)]
        [RuleType(UIRuleType.Editable, StringValue = "IsCustom", BoolValue = false)]
        [RuleType(UIRuleType.Editable, StringValue = "FieldType", IntValue = (int)IC.FieldType.Guid)]
        [RuleType(UIRuleType.Editable, StringValue = "FieldType", IntValue = (int)IC.FieldType.String)]
        [RuleType(UIRuleType.Editable, StringValue = "FieldType", IntValue = (int)IC.FieldType.Boolean)]
        [RuleType(UIRuleType.Editable, StringValue = "FieldType", IntValue = (int)IC.FieldType.Int16)]
        [RuleType(UIRuleType.Editable, StringValue = "FieldType", IntValue = (int)IC.FieldType.Int32)]
        [RuleType(UIRuleType.Editable, StringValue = "FieldType", IntValue = (int)IC.FieldType.Int64)]
        [RuleType(UIRuleType.Editable, StringValue = "FieldType", IntValue = (int)IC.FieldType.Decimal)]
        [RuleType(UIRuleType.Editable, StringValue = "FieldType", IntValue = (int)IC.FieldType.Single)]
        [RuleType(UIRuleType.Editable, StringValue = "FieldType", IntValue = (int)IC.FieldType.Double)]
        [RuleType(UIRuleType.Editable, StringValue = "FieldType", IntValue = (int)IC.FieldType.Date)]
        [RuleType(UIRuleType.Editable, StringValue = "FieldType", IntValue = (int)IC.FieldType.DateTime)]
        [RuleType(UIRuleType.Editable, StringValue = "FieldType", IntValue = (int)IC.FieldType.TimeSpan)]
        public IC.SpecialFieldType SpecialFieldType { get; set; }

        /// <summary>
        /// Indicates whether this field is internal.  Internal fields can change between upgrade releases.
        /// </summary>
        [ControlType(UIControlType.CheckBoxControl, Label = "Internal:", LabelID = "ISINTERNAL")]
        [RuleType(UIRuleType.Editable)]
        public bool IsInternal { get; set; }

        [ControlType(UIControlType.CheckBoxControl, Label = "Custom:", LabelID = "ISCUSTOM")]
        [RuleType(UIRuleType.Editable)]
        public bool IsCustom { get; set; }

        /// <summary>
        /// Indicates whether this field is read-only.
        /// </summary>
        [ControlType(UIControlType.CheckBoxControl, Label = "Read-only:", LabelID = "ISREADONLY")]
        [RuleType(UIRuleType.Editable)]
        public bool IsReadOnly { get; set; }

        /// <summary>
        /// Indicates whether this field is a foreign key.  A foreign key is a field that exists in one table as
        /// the primary key of a second.
        /// </summary>
        [ControlType(UIControlType.CheckBoxControl, Label = "Foreign Key:", LabelID = "ISFOREIGNKEY")]
        [RuleType(UIRuleType.Editable)]
        public bool IsForeignKey { get; set; }

        /// <summary>
        /// Indicates whether the value in this field is nullable.
        /// </summary>
        [ControlType(UIControlType.CheckBoxControl, Label = "Allow Null:", LabelID = "ISNULLABLE")]
        [RuleType(UIRuleType.Editable)]
        public bool IsNullable { get; set; }

        [ControlType(UIControlType.NumberBoxControl, Label = "Field Precision:", LabelID = "FIELDPRECISION")]
        [RuleType(UIRuleType.Editable)]
        public int FieldPrecision { get; set; }

        /// <summary>
        /// Indicates whether this field is a primary key.  A primary key is a database uniqueness constraint
        /// which defines the field as the unique identifier for a row of a table.
        /// </summary>
        [ControlType(UIControlType.CheckBoxControl, Label = "Primary Key:", LabelID = "ISPRIMARYKEY")]
        [RuleType(UIRuleType.Editable)]
        public bool IsPrimaryKey { get; set; }

        /// <summary>
        /// Indicates whether this field is required.
        /// </summary>
        [ControlType(UIControlType.CheckBoxControl, Label = "Required:", LabelID = "ISREQUIRED")]
        [RuleType(UIRuleType.Editable, StringValue = "FieldType", IntValue = (int)IC.FieldType.Guid)]
        [RuleType(UIRuleType.Editable, StringValue = "FieldType", IntValue = (int)IC.FieldType.Boolean)]
        [RuleType(UIRuleType.Editable, StringValue = "FieldType", IntValue = (int)IC.FieldType.Byte)]
        [RuleType(UIRuleType.Editable, StringValue = "FieldType", IntValue = (int)IC.FieldType.Int16)]
        [RuleType(UIRuleType.Editable, StringValue = "FieldType", IntValue = (int)IC.FieldType.Int32)]
        [RuleType(UIRuleType.Editable, StringValue = "FieldType", IntValue = (int)IC.FieldType.Int64)]
        [RuleType(UIRuleType.Editable, StringValue = "FieldType", IntValue = (int)IC.FieldType.Decimal)]
        [RuleType(UIRuleType.Editable, StringValue = "FieldType", IntValue = (int)IC.FieldType.Single)]
        [RuleType(UIRuleType.Editable, StringValue = "FieldType", IntValue = (int)IC.FieldType.Double)]
        [RuleType(UIRuleType.Editable, StringValue = "FieldType", IntValue = (int)IC.FieldType.Date)]
        [RuleType(UIRuleType.Editable, StringValue = "FieldType", IntValue = (int)IC.FieldType.DateTime)]
        [RuleType(UIRuleType.Editable, StringValue = "FieldType", IntValue = (int)IC.FieldType.TimeSpan)]
        public bool IsRequired { get; set; }

        /// <summary>
        /// If this is a foreign key, this property should point to the table that the key is pointing to.
        /// </summary>
        public ISDBTable ForeignKeyTargetTable { get; set; }

        /// <summary>
        /// If this is a foreign key, this property should point to the target field that the key is pointing to.
        /// </summary>
        public ISDBField ForeignKeyTargetField { get; set; }

        /// <summary>
        /// Indicates whether this element can be deleted
        /// </summary>
        public override bool CanDelete
        {
            // Only custom fields can be deleted; built-in ones stay in the tree.
            get { return IsCustom; }
        }

        /// <summary>
        /// Name of the image used in tree controls
        /// </summary>
        public static string DefaultImageKey
        {
            get { return "ISDBField"; }
        }

        /// <summary>
        /// Name of the image used in tree controls
        /// </summary>
        public override string ImageKey
        {
            get
            {
                // Primary key is tested before foreign key, so a field flagged as both always
                // shows the primary-key image.
                if (IsPrimaryKey)
                    return "ISDBField_primary_key";
                else if (IsForeignKey)
                    return "ISDBField_foreign_key";
                else
                {
                    switch (this.FieldType)
                    {
                        case IC.FieldType.String: return "ISDBField_text";
                        case IC.FieldType.Boolean: return "ISDBField_boolean";
                        // Guid is grouped with the numeric types here, so it gets the numeric
                        // icon even though IsNumeric does not count it.
                        case IC.FieldType.Guid:
                        case IC.FieldType.Byte:
                        case IC.FieldType.Decimal:
                        case IC.FieldType.Double:
                        case IC.FieldType.Int16:
                        case IC.FieldType.Int32:
                        case IC.FieldType.Int64:
                        case IC.FieldType.Single:
                            return "ISDBField_numeric";
                        case IC.FieldType.Date:
                        case IC.FieldType.TimeSpan:
                        case IC.FieldType.DateTime:
                            return "ISDBField_date";
                        case IC.FieldType.Binary:
                            // A Binary field shows the image icon only for Photo or Signature; Fingerprint
                            // and None fall through to the generic binary icon.
                            if (SpecialFieldType == IC.SpecialFieldType.Photo || SpecialFieldType == IC.SpecialFieldType.Signature)
                                return "ISDBField_image";
                            else
                                return "ISDBField_binary";
                        // Reached for any FieldType value not listed above, which returns the
                        // plain field image key.
                        default:
                            return DefaultImageKey;
                    }
                }
            }
        }

        /// <summary>
        /// True only for String; every other type, including Binary, reports false.
        /// </summary>
        public bool IsAlpha
        {
            get
            {
                return this.FieldType == IC.FieldType.String;
            }
        }

        public bool IsNumeric
        {
            get
            {
                // Guid, Boolean, the date types and Binary are excluded, so only the seven listed
                // types count as numeric.
                return this.FieldType == IC.FieldType.Byte   ||
                       this.FieldType == IC.FieldType.Decimal||
                       this.FieldType == IC.FieldType.Double ||
                       this.FieldType == IC.FieldType.Int16  ||
                       this.FieldType == IC.FieldType.Int32  ||
                       this.FieldType == IC.FieldType.Int64  ||
                       this.FieldType == IC.FieldType.Single;
            }
        }

        /// <summary>
        ///     Constructor
        /// </summary>
        public ISDBField()
        {
            Name = "New DB Field";
            // New fields default to nullable; only the full constructor clears this, and only for
            // primary keys.
            IsNullable = true;
        }

        /// <summary>
        ///     Constructor
        /// </summary>
        /// <param name="name"></param>
        /// <param name="fieldName"></param>
        /// <param name="fieldType"></param>
        /// <param name="fieldSize"></param>
        /// <param name="isInternal"></param>
        /// <param name="isReadOnly"></param>
        /// <param name="isForeignKey"></param>
        /// <param name="isPrimaryKey"></param>
        /// <param name="specialFieldType"></param>
        public ISDBField(string name, string fieldName, IC.FieldType fieldType, int? fieldSize = null, bool isInternal = false,
                         bool isReadOnly = false, bool isForeignKey = false, bool isPrimaryKey = false,
                         IC.SpecialFieldType specialFieldType = IC.SpecialFieldType.None, bool isCustom = false)
        {
            Name = name;
            FieldName = fieldName;
            FieldType = fieldType;
            // When no size is given, the default for the type is looked up, so a caller passing 0
            // keeps 0 rather than getting the default.
            FieldSize = fieldSize ?? GetDefaultFieldSize(fieldType);
            IsInternal = isInternal;
            IsReadOnly = isReadOnly;
            IsForeignKey = isForeignKey;
            IsPrimaryKey = isPrimaryKey;
            SpecialFieldType = specialFieldType;
            IsCustom = isCustom;
            IsNullable = true;

            // A primary key is forced non-nullable after the other flags are set; the
            // parameterless constructor leaves IsNullable true.
            if (isPrimaryKey)
            {
                IsNullable = false;
            }
        }

        /// <summary>
        /// Builds a row made of a label and an input control, wrapped in a parent screen object;
        /// returns default(T) when T cannot hold an ISScreenObject.
        /// </summary>
        public override T AutoCreate<T>()
        {
            if (this.CanAutoCreate<T>() == false)
            {
                return default(T);
            }

            //autocreate a control
            var label = new ISScreenObject
            {
                Name = "Label - " + this.Name,
                Style = ScreenObjectStyle.NoFrame
            };
            label.States[0].LabelHorizJust = System.Windows.HorizontalAlignment.Left;
            label.States[0].LabelVertJust = System.Windows.VerticalAlignment.Center;
            label.States[0].Label = this.Name + ":";
            // The label spans x 5 to 65, leaving a 5-point gap before the control that starts at x
            // 70.
            label.SetRectRegion(5, 0, 60, 23);

            var ctrl = new ISDBFieldControl
            {
                Name = "Control - " + this.Name,
                DBField = this
            };
            // Boolean maps to a check box and Date or DateTime to a date picker; every other type
            // keeps whatever ControlType the new control starts with.
            if (this.FieldType == IC.FieldType.Boolean)
                ctrl.ControlType = DBControlType.CheckBox;
            else if (this.FieldType == IC.FieldType.Date || this.FieldType == IC.FieldType.DateTime)
                ctrl.ControlType = DBControlType.DateTime;
            // A check box is 23 wide, square with the row height; other controls are 175 wide.
            ctrl.SetRectRegion(70, 0, ctrl.ControlType == DBControlType.CheckBox ? 23: 175, 23);

            var parent = new ISScreenObject
            {
                Name = this.Name,
                Style = ScreenObjectStyle.NoFrame,
                Children = { label, ctrl }
            };
            // Parent width is the control's right edge plus a 5-point margin, e.g. 70 + 175 + 5 =
            // 250, or 70 + 23 + 5 = 98 for a check box.
            parent.SetRectRegion(0, 0, (int)(ctrl.Left + ctrl.Width + 5), 23);
            return parent as T;
            
        }

        public override bool CanAutoCreate<T>()
        {
            // Holds when T is ISScreenObject or one of its base types, so the "as T" cast in
            // AutoCreate cannot yield null.
            return typeof(T).IsAssignableFrom(typeof(ISScreenObject));
        }

        /// <summary>
        ///     Gets the default size of the field
        /// </summary>
        /// <param name="fieldType"></param>
        /// <returns></returns>
        public static int GetDefaultFieldSize(IC.FieldType fieldType)
        {
            return IC.ColumnInfo.GetDefaultFieldSize(fieldType);
        }

        public IC.ColumnInfo ToColumnInfo()
        {
            // Precision is always passed as 0 here; FieldPrecision is not carried into the column
            // info.
            return new IC.ColumnInfo(this.FieldName, this.FieldType, this.FieldSize, this.IsNullable, this.IsReadOnly, 0);
        }

        /// <summary>
        /// </summary>
        /// <param name="actionType"></param>
        /// <returns></returns>
        public override bool IsValidAction(ActionType actionType)
        {
            // Actions allowed by the base class are accepted first; this switch only adds the
            // field-specific ones.
            if (this.BaseIsValidAction(actionType))
                return true;
          
            switch (actionType)
            {
                case ActionType.FilterBy:
                case ActionType.PauseScript:
                case ActionType.ResumeScript:
                case ActionType.SortBy:
                    return true;
                default:
                    return false;
            }
        }
    }
}
