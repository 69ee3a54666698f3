/*
 * Describes an on-screen control bound to a database field, whose editable properties reach the
 * property editor through ControlType and RuleType attributes. Position and size only forward to
 * the base screen object. Font and color live in the first entry of States, so all of these are
 * marked DoNotSerialize. The chosen control type decides whether the Values text is shown, and
 * CanBulkModify decides which bound fields allow bulk modification.
 */
namespace CaldaVan.ISTree
{
    using System;
    using System.Windows;
    using System.Windows.Media;
    using CommonUtil;
    using UIFramework;
    
    [Layout(LayoutType.TwoColumn)]
    public class ISDBFieldControl : ISScreenObject
    {
        #region Properties

        /// <summary>
        /// Overridden only to attach the editor attributes; the value itself lives in the base
        /// class, as for Top, Width and Height below.
        /// </summary>
        [DoNotSerialize]
        [ControlType( UIControlType.EditNumber, Label="X Position:", LabelID="XPOSITION" )]
        override public double Left
        {
            get { return base.Left; }
            set { base.Left = value; }
        }

        [DoNotSerialize]
        [ControlType( UIControlType.EditNumber, Label="Y Position:", LabelID="YPOSITION" )]
        override public double Top
        {
            get { return base.Top; }
            set { base.Top = value; }
        }

        [DoNotSerialize]
        [ControlType( UIControlType.EditNumber, Label="Width:", LabelID="WIDTH" )]
        override public double Width
        {
            get { return base.Width; }
            set { base.Width = value; }
        }

        [DoNotSerialize]
        [ControlType( UIControlType.EditNumber, Label="Height:", LabelID="HEIGHT" )]
        override public double Height
        {
            get { return base.Height; }
            set { base.Height = value; }
        }

        /// <summary>
        /// Font and Color read and write the label settings of the first state, so States must hold
        /// at least one entry whenever they are used.
        /// </summary>
        [DoNotSerialize]
        [ControlType( UIControlType.Font, Label="Label Font", LabelID="LABELFONT" )]
        public TextFormat Font
        {
            get { return States[0].LabelFont; }
            set { States[0].LabelFont = value; }
        }

        [DoNotSerialize]
        [ControlType( UIControlType.ColorPicker, Label="Color", LabelID="COLOR" )]
        public System.Windows.Media.Color Color
        {
            get { return States[0].LabelColor; }
            set { States[0].LabelColor = value; }
        }

        [ControlType( UIControlType.DropDownList, Label="Source Field", LabelID="DBFIELD" )]
        [RuleType( UIRuleType.DataType, DataType=typeof( ISDBField ) )]
        [RuleType( UIRuleType.ListOrder, IntValue=0 )]
        public ISDBField DBField { get; set; }

        [ControlType( UIControlType.DropDownList, Label="Database Grid:", LabelID="DBGRID" )]
        [RuleType( UIRuleType.DataType, DataType=typeof( ISDBGridControl ) )]
        public ISDBGridControl DBGrid { get; set; }

        /// <summary>
        /// Each StringValue rule pairs a shown label with the stored number, from Edit Text as 0 up
        /// to CheckBox as 4.
        /// </summary>
        [ControlType( UIControlType.ComboBox, Label="Control Type:", LabelID="CONTROLTYPE" )]
        [RuleType( UIRuleType.StringValue, StringValue="Edit Text", IntValue=0 )]
        [RuleType( UIRuleType.StringValue, StringValue="Multiline Text", IntValue=1 )]
        [RuleType( UIRuleType.StringValue, StringValue="Combo Box", IntValue=2 )]
        [RuleType( UIRuleType.StringValue, StringValue="Date/Time", IntValue=3 )]
        [RuleType( UIRuleType.StringValue, StringValue="CheckBox", IntValue=4 )]
        public DBControlType ControlType { get; set; }

        /// <summary>
        /// Hidden for the text, multiline, date/time and check box types, so among the five listed
        /// choices it appears only for Combo Box.
        /// </summary>
        [ControlType( UIControlType.EditText, Label="Values:", LabelID="VALUES" )]
        [RuleType( UIRuleType.Hide, StringValue="ControlType", IntValue=(int)DBControlType.EditText )]
        [RuleType( UIRuleType.Hide, StringValue="ControlType", IntValue=(int)DBControlType.MultilineText )]
        [RuleType( UIRuleType.Hide, StringValue="ControlType", IntValue=(int)DBControlType.DateTime )]
        [RuleType( UIRuleType.Hide, StringValue="ControlType", IntValue=(int)DBControlType.CheckBox )]
        public string Values { get; set; }

        /// <summary>
        /// Style is fixed: reading always gives DatabaseFieldControl, and setting any other style
        /// throws.
        /// </summary>
        override public ScreenObjectStyle Style
        {
          get { return ScreenObjectStyle.DatabaseFieldControl; }
          set
          {
            if( value != ScreenObjectStyle.DatabaseFieldControl )
              throw new ArgumentOutOfRangeException( "Style must be ScreenObjectStyle.DatabaseFieldControl" );
          }
        }
        
        override public bool IsCustomControl
        {
            get { return true; }
        }

        override public string ImageKey
        {
          get { return "ISDBFieldControl"; }
        }

        #endregion
        
        #region Constructor
        /// <summary>
        /// Starts unbound as an edit text control, with a drawing region of exactly two points at
        /// the origin.
        /// </summary>
        public ISDBFieldControl() : base(ScreenObjectStyle.DatabaseFieldControl)
        {
            this.Name = "New Database Field Control";
            this.DBField = null;
            this.DBGrid = null;
            this.ControlType = DBControlType.EditText;
            this.DrawingRegion.Clear();
            this.DrawingRegion.Add( new System.Windows.Point() );
            this.DrawingRegion.Add( new System.Windows.Point() );
        }
        #endregion

        #region Methods

        /// <summary>
        /// Needs a bound field that has a parent. A field under a parent named Card qualifies only
        /// if it is activate_date or deactivate_date, while fields under any other parent always
        /// qualify. For example, Card with deactivate_date gives true, and Card with any other
        /// field gives false.
        /// </summary>
        public bool CanBulkModify
        {
            get
            {
                return (DBField != null && ((DBField.Parent.Name != "Card" || DBField.FieldName == "activate_date")
                    || DBField.FieldName == "deactivate_date"));
            }
        }

        #endregion Methods
    }
}
