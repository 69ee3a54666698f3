/*
 * Represents a screen object that shows database field values, built from an ordered list of
 * source fields and a row of query data. Its frame, border, color, font and label-alignment
 * properties all read and write the first entry of States, which the Style setter creates when
 * States is null. FindValue finds a field's value in a row by matching column names, and falls
 * back to the field's name when there is no row or no matching column. GetDisplayValue either
 * returns a single string field's value as it is, or joins every field's value and separator into
 * one string.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using System.Xml.Serialization;

using CaldaVan.CommonUtil;
using CaldaVan.UIFramework;
using CaldaVan.ZendeTro;

namespace CaldaVan.ISTree
{
    /// <summary>
    /// Custom user control definition
    /// </summary>
    [Layout(LayoutType.Left)]
    public class ISDBFieldDisplay : ISScreenObject
    {        
        #region Screen Object Properties

        /// <summary>
        /// Get/Set Left
        /// </summary>
        [DoNotSerialize()]
        [ControlType(UIControlType.Number, Label = "X Position:", LabelID = "XPOSITION")]
        public override double Left
        {
            // Only forwards to the base value, so setting it here acts exactly like setting the
            // base property. The override gives the property its own attributes, so the editor
            // shows it as a number labelled X Position and it is left out of serialization.
            get
            {
                return base.Left;
            }
            set
            {
                base.Left = value;
            }
        }

        /// <summary>
        /// Get/Set Top
        /// </summary>
        [DoNotSerialize()]
        [ControlType(UIControlType.Number, Label = "Y Position:", LabelID = "YPOSITION")]
        public override double Top
        {
            // Forwards to the base value in the same way as Left, under the Y Position label.
            get
            {
                return base.Top;
            }
            set
            {
                base.Top = value;
            }
        }

        /// <summary>
        /// Get/Set Width
        /// </summary>
        [DoNotSerialize()]
        [ControlType(UIControlType.Number, Label = "Width:", LabelID = "WIDTH")]
        public override double Width
        {
            // Forwards to the base value. Because the constructor sets the second DrawingRegion
            // point to zero, the size is stored through the base property rather than in that
            // point.
            get
            {
                return base.Width;
            }
            set
            {
                base.Width = value;
            }
        }

        /// <summary>
        /// Get/Set Height
        /// </summary>
        [DoNotSerialize()]
        [ControlType(UIControlType.Number, Label = "Height:", LabelID = "HEIGHT")]
        public override double Height
        {
            // Forwards to the base value in the same way as Width.
            get
            {
                return base.Height;
            }
            set
            {
                base.Height = value;
            }
        }

        /// <summary>
        /// Get/Set fiels to display
        /// </summary>
        [ControlType(UIControlType.List, Label = "Source Fields:", LabelID = "SOURCEFIELDS")]
        [RuleType(UIRuleType.ListType, DataType = typeof(SourceField))]
        [RuleType(UIRuleType.Boolean, StringValue = "CanAdd")]
        [RuleType(UIRuleType.Boolean, StringValue = "CanDelete")]
        public List<SourceField> SourceFields
        {
            // Holds the ordered fields whose values GetDisplayValue joins. The constructor sets it
            // to an empty list, and GetDisplayValue reads Count and iterates the list, so it must
            // not be set to null.
            get;
            set;
        }

        /// <summary>
        /// Get/Set DB Grid control the field is associated with
        /// </summary>
        [ControlType(UIControlType.Pick, Label = "Database Grid:", LabelID = "DBGRID")]
        [RuleType(UIRuleType.Pick, DataType = typeof(ISDBGridControl))]
        public ISDBGridControl DBGrid
        {
            // Starts as null in the constructor. FindValue and GetDisplayValue do not read it;
            // they receive their columns and row from the caller.
            get;
            set;
        }

        /// <summary>
        /// Get/Set data values for display object
        /// </summary>
        [ControlType(UIControlType.LongText, Label = "Values:", LabelID = "DISPLAYVALUES")]
        public string Values
        {
            get;
            set;
        }

        /// <summary>
        /// Set the style property
        /// </summary>
        [ControlType(UIControlType.ComboBox, Label = "Frame Style:", LabelID="FRAMESTYLE")]
        [RuleType(UIRuleType.ComboBoxValue, StringValue = "No Frame", IntValue = (byte)ScreenObjectStyle.DBFieldNoFrame)]
        [RuleType(UIRuleType.ComboBoxValue, StringValue = "Frame", IntValue = (byte)ScreenObjectStyle.DBFieldFrame)]
        [RuleType(UIRuleType.ComboBoxValue, StringValue = "Rectangle", IntValue = (byte)ScreenObjectStyle.DBFieldRectangle)]
        [RuleType(UIRuleType.ComboBoxValue, StringValue = "RoundedRect", IntValue = (byte)ScreenObjectStyle.DBFieldRoundedRect)]
        [RuleType(UIRuleType.ComboBoxValue, StringValue = "Ellipse", IntValue = (byte)ScreenObjectStyle.DBFieldEllipse)]
        public override ScreenObjectStyle Style
        {
            get
            {
                return base.Style;
            }
            set
            {
                // The base style is stored first, so the getter returns the new value even though
                // the lines below also change the first state.
                base.Style = value;
                // When States is null, a list with one initialized state is created, so every
                // States[0] accessor in this class has an entry to use. If States is already
                // non-null, it must already hold at least one entry, or the indexing below throws.
                if (States == null)
                {
                    States = new List<ObjectState>();
                    ObjectState objectState = new ObjectState();
                    // Init is called before the state is added, so the fill style set below is
                    // written on top of the state's defaults rather than left for later code to
                    // fill in.
                    objectState.Init();                    
                    States.Add(objectState);
                }                
                // Both sides are compared as bytes. Example: DBFieldNoFrame gives NoFill. Frame,
                // Rectangle, RoundedRect and Ellipse all give SolidFill, so setting the style
                // switches the interior fill on or off.
                States[0].FillStyle = (byte)value == (byte)ScreenObjectStyle.DBFieldNoFrame ? FillStyles.NoFill : FillStyles.SolidFill;
            }
        }

        /// <summary>
        /// Get/Set out width
        /// </summary>
        [DoNotSerialize()]
        [ControlType(UIControlType.Number, Label = "Outside Width:", LabelID = "OUTSIDEWIDTH")]
        [RuleType(UIRuleType.ControlEnable, StringValue = "Style", IntValue = (byte)ScreenObjectStyle.DBFieldNoFrame)]
        public byte OutsideWidth
        {
            get
            {
                // Like the other border, color, font and justification properties below, the value
                // lives in the first state rather than on this object. It is excluded from
                // serialization here and persists only through whatever saves States.
                return States[0].OutsideBorderWidth;
            }
            set
            {
                States[0].OutsideBorderWidth = value;
            }
        }

        /// <summary>
        /// Get/Set if out border is raised
        /// </summary>
        [DoNotSerialize()]
        [ControlType(UIControlType.CheckBox, Label = "Outside Raised:", LabelID = "OUTRAISED")]
        [RuleType(UIRuleType.ControlEnable, StringValue = "Style", IntValue = (byte)ScreenObjectStyle.DBFieldNoFrame)]
        [RuleType(UIRuleType.ControlEnable, StringValue = "Style", IntValue = (byte)ScreenObjectStyle.DBFieldRectangle)]
        [RuleType(UIRuleType.ControlEnable, StringValue = "Style", IntValue = (byte)ScreenObjectStyle.DBFieldRoundedRect)]
        [RuleType(UIRuleType.ControlEnable, StringValue = "Style", IntValue = (byte)ScreenObjectStyle.DBFieldEllipse)]
        public bool OutsideRaised
        {
            get
            {
                // Reads the same first state as OutsideWidth, so it throws if States is null or
                // empty.
                return States[0].IsOutsideRaised;
            }
            set
            {
                States[0].IsOutsideRaised = value;
            }
        }

        /// <summary>
        /// Get/Set middle width
        /// </summary>
        [DoNotSerialize()]
        [ControlType(UIControlType.Number, Label = "Middle Width:", LabelID = "MIDDLEWIDTH")]
        [RuleType(UIRuleType.ControlEnable, StringValue = "Style", IntValue = (byte)ScreenObjectStyle.DBFieldNoFrame)]
        [RuleType(UIRuleType.ControlEnable, StringValue = "Style", IntValue = (byte)ScreenObjectStyle.DBFieldRectangle)]
        [RuleType(UIRuleType.ControlEnable, StringValue = "Style", IntValue = (byte)ScreenObjectStyle.DBFieldRoundedRect)]
        [RuleType(UIRuleType.ControlEnable, StringValue = "Style", IntValue = (byte)ScreenObjectStyle.DBFieldEllipse)]
        public byte MiddleWidth
        {
            get
            {
                // The middle width is the second of the three border widths kept in the first
                // state.
                return States[0].MiddleBorderWidth;
            }
            set
            {
                States[0].MiddleBorderWidth = value;
            }
        }

        /// <summary>
        /// Get/Set inside width
        /// </summary>
        [DoNotSerialize()]
        [ControlType(UIControlType.Number, Label = "Inside Width:", LabelID = "INSIDEWIDTH")]
        [RuleType(UIRuleType.ControlEnable, StringValue = "Style", IntValue = (byte)ScreenObjectStyle.DBFieldNoFrame)]
        [RuleType(UIRuleType.ControlEnable, StringValue = "Style", IntValue = (byte)ScreenObjectStyle.DBFieldRectangle)]
        [RuleType(UIRuleType.ControlEnable, StringValue = "Style", IntValue = (byte)ScreenObjectStyle.DBFieldRoundedRect)]
        [RuleType(UIRuleType.ControlEnable, StringValue = "Style", IntValue = (byte)ScreenObjectStyle.DBFieldEllipse)]
        public byte InsideWidth
        {
            get
            {
                // The inside width is the third of the three border widths kept in the first
                // state.
                return States[0].InsideBorderWidth;
            }
            set
            {
                States[0].InsideBorderWidth = value;
            }
        }

        /// <summary>
        /// Get/Set if inside border is raised
        /// </summary>
        [DoNotSerialize()]
        [ControlType(UIControlType.CheckBox, Label = "Inside Raised:", LabelID = "OUTSIDERAISED")]
        [RuleType(UIRuleType.ControlEnable, StringValue = "Style", IntValue = (byte)ScreenObjectStyle.DBFieldNoFrame)]
        [RuleType(UIRuleType.ControlEnable, StringValue = "Style", IntValue = (byte)ScreenObjectStyle.DBFieldRectangle)]
        [RuleType(UIRuleType.ControlEnable, StringValue = "Style", IntValue = (byte)ScreenObjectStyle.DBFieldRoundedRect)]
        [RuleType(UIRuleType.ControlEnable, StringValue = "Style", IntValue = (byte)ScreenObjectStyle.DBFieldEllipse)]
        public bool InsideRaised
        {
            get
            {
                // Reads the raised flag for the inside border. It is independent of
                // IsOutsideRaised, so each border can be raised or sunk separately.
                return States[0].IsInsideRaised;
            }
            set
            {
                States[0].IsInsideRaised = value;
            }
        }

        /// <summary>
        /// Get/Set interior color
        /// </summary>
        [DoNotSerialize()]
        [ControlType(UIControlType.Color, Label = "Interior Color:", LabelID = "INTERIORCOLOR")]
        [RuleType(UIRuleType.ControlEnable, StringValue = "Style", IntValue = (byte)ScreenObjectStyle.DBFieldNoFrame)]
        public Color InteriorColor
        {
            get
            {
                // The interior color is stored in the first state. The Style setter chooses NoFill
                // for the no-frame style, and the setter here does not change that choice.
                return States[0].InteriorColor;
            }
            set
            {
                States[0].InteriorColor = value;
            }
        }

        /// <summary>
        /// Get/Set highlight color
        /// </summary>
        [DoNotSerialize()]
        [ControlType(UIControlType.Color, Label = "Highlight Color:", LabelID = "HIGHLIGHTCOLOR")]
        [RuleType(UIRuleType.ControlEnable, StringValue = "Style", IntValue = (byte)ScreenObjectStyle.DBFieldNoFrame)]
        public Color HighlightColor
        {
            get
            {
                // The highlight color is stored in the first state, next to ShadowColor.
                return States[0].HighlightColor;
            }
            set
            {
                States[0].HighlightColor = value;
            }
        }

        /// <summary>
        /// Get/Set shadow color
        /// </summary>
        [DoNotSerialize()]
        [ControlType(UIControlType.Color, Label = "Shadow Color:", LabelID = "SHADOWCOLOR")]
        [RuleType(UIRuleType.ControlEnable, StringValue = "Style", IntValue = (byte)ScreenObjectStyle.DBFieldNoFrame)]
        [RuleType(UIRuleType.ControlEnable, StringValue = "Style", IntValue = (byte)ScreenObjectStyle.DBFieldRectangle)]
        [RuleType(UIRuleType.ControlEnable, StringValue = "Style", IntValue = (byte)ScreenObjectStyle.DBFieldRoundedRect)]
        [RuleType(UIRuleType.ControlEnable, StringValue = "Style", IntValue = (byte)ScreenObjectStyle.DBFieldEllipse)]
        public Color ShadowColor
        {
            get
            {
                // The shadow color is stored in the first state, next to HighlightColor.
                return States[0].ShadowColor;
            }
            set
            {
                States[0].ShadowColor = value;
            }
        }

        /// <summary>
        /// Get/Set Font
        /// </summary>
        [DoNotSerialize()]
        [ControlType(UIControlType.Font, Label = "Font", LabelID = "FONT")]
        public TextFormat Font
        {
            get
            {
                // The font lives on the state's label settings, so changing it changes the label
                // text drawn for the first state.
                return States[0].LabelFont;
            }
            set
            {
                States[0].LabelFont = value;
            }
        }

        /// <summary>
        /// Get/Set label color
        /// </summary>
        [DoNotSerialize()]
        [ControlType(UIControlType.Color, Label = "Label Color", LabelID = "LABELCOLOR")]
        public Color LabelColor
        {
            get
            {
                // The label color is read from the first state's label settings.
                return States[0].LabelColor;
            }
            set
            {
                States[0].LabelColor = value;
            }
        }

        /// <summary>
        /// Get/set horizontal justification of label
        /// </summary>
        [DoNotSerialize()]
        [ControlType(UIControlType.ComboBox, Label = "H-Justification:", LabelID = "HJUST")]
        public HorizontalAlignment LabelHorizJust
        {
            get
            {
                // Horizontal justification is kept with the label settings of the first state.
                return States[0].LabelHorizJust;
            }
            set
            {
                States[0].LabelHorizJust = value;
            }
        }

        /// <summary>
        /// Get/set vertical justification of label
        /// </summary>
        [DoNotSerialize()]
        [ControlType(UIControlType.ComboBox, Label = "V-Justification:", LabelID = "VJUST")]
        public VerticalAlignment LabelVertJust
        {
            get
            {
                // Vertical justification is kept with the label settings of the first state.
                return States[0].LabelVertJust;
            }
            set
            {
                States[0].LabelVertJust = value;
            }
        }
        #endregion

        #region IDrawable Properties

        /// <summary>
        /// Get image to draw on layout
        /// </summary>
        public override string ImageKey
        {
            get
            {
                // A fixed key, so every instance draws the same layout image whatever its style or
                // fields.
                return "ISDBFieldDisplay";
            }
        }

        #endregion

        #region Construction/Finalization

        /// <summary>
        /// Constructor
        /// </summary>
        public ISDBFieldDisplay()
            : base(ScreenObjectStyle.DBFieldRectangle)
        {
            // The base constructor receives DBFieldRectangle, so a new object starts with the
            // rectangle style.
            Name = "New Database Field Display";           
            // An empty list makes GetDisplayValue return "" until fields are added, instead of
            // throwing on a null list.
            SourceFields = new List<SourceField>();

            // The object starts with no grid. Nothing in the shown methods requires one.
            DBGrid = null;            

            //put width and height in the right place
            DrawingRegion.Clear();
            // After the clear, the region holds exactly two points, both at (0,0). Code that reads
            // the second point gets zeros and not the real size.
            DrawingRegion.Add(new Point()); //origin
            DrawingRegion.Add(new Point()); //width, height = 0 (not used)
        }

        #endregion

        /// <summary>
        /// Utility function to get the field value
        /// </summary>
        /// <param name="sourceField">SourceField</param>
        /// <param name="columns">List of ColumnInfo</param>
        /// <param name="row">Row of data</param>
        /// <returns></returns>
        public object FindValue(SourceField sourceField, List<ColumnInfo> columns, List<object> row)
        {
            //if no row data, just show the database field name            
            if (sourceField.DatabaseField != null && row != null)
            {
                // This is a linear scan, and the first column whose Name equals the field's
                // FieldName wins. The index k is reused on row, so row must line up with columns
                // and be at least as long. Example: with columns [Id, City] and FieldName "City",
                // the result is row[1].
                for (int k = 0; k < columns.Count; k++)
                    if (columns[k].Name == sourceField.DatabaseField.FieldName)
                    {
                        // The cell itself may be null. GetDisplayValue then adds no text for it,
                        // but it still adds that field's separator.
                        return row[k];
                    }
            }
            // Reached when there is no row or no column matched. It returns the field's Name
            // rather than its FieldName, so an editor without data shows labels in place of
            // values. A field with no DatabaseField gives null.
            if (sourceField.DatabaseField != null)
                return sourceField.DatabaseField.Name;
            else
                return null;
        }

        /// <summary>
        /// Get the display value based on multiple source fields for this object
        /// </summary>
        /// <param name="columns">List of ColumnInfo</param>
        /// <param name="row">One row of data</param>
        /// <returns></returns>
        public object GetDisplayValue(List<ColumnInfo> columns, List<object> row)
        {            
            //special case is if only one field and it's a string; just display it            
            if (this.SourceFields.Count == 1 && this.SourceFields[0].DatabaseField != null && this.SourceFields[0].DatabaseField.FieldType == ZendeTro.FieldType.String)
            {
                // The single string field's value comes back as it is, not turned into a string,
                // and its separator is not appended. Example: one String field with the value
                // "Oslo" returns "Oslo" even if its separator is ", ".
                return FindValue(this.SourceFields[0], columns, row);
            }

            //the first one does not have a separator
            String value = "";
           
            // Every field adds its value and then its own separator, including the last field.
            // Example: values "Smith" and "John" with separators ", " and "" give "Smith, John". A
            // second separator of " " would leave a trailing space.
            foreach (SourceField sourceField in this.SourceFields)
            {
                object o = FindValue(sourceField, columns, row);
                // A null result, from a missing DatabaseField or a null cell, adds no text, but
                // the separator on the next line is still appended.
                if (o != null)
                {
                    // ToString decides the text for non-string values such as numbers or dates,
                    // using whatever formatting that type gives by default.
                    value += o.ToString();
                }
                value += sourceField.Separator;
            }             
            // An empty SourceFields list returns "". The result is always a string here, unlike
            // the single-field path above.
            return value;
        }       
    }
}
