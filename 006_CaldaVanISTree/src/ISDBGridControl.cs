using System;
using System.Collections.Generic;
using System.Windows;
using CaldaVan.CommonUtil;
using CaldaVan.UIFramework;
using ColumnInfo = CaldaVan.ZendeTro.ColumnInfo;

namespace CaldaVan.ISTree
{
    /// <summary>
    ///     Displays an "autocreated" grid control from a select query
    /// </summary>
    [Layout(LayoutType.Custom_Border)]
    public class ISDBGridControl : ISScreenObject
    {
        /// <summary>
        ///     X Position, in scaled points, that the object is located
        /// </summary>
        [DoNotSerialize, ControlType(UIControlType.NumberBoxControl, Label = "X Position:", LabelID="XPOSITION")]
        public override double Left
        {
            get { return base.Left; }
            set { base.Left = value; }
        }

        /// <summary>
        ///     Y Position, in scaled points, that the object is located
        /// </summary>
        [DoNotSerialize, ControlType(UIControlType.NumberBoxControl, Label = "Y Position:", LabelID="YPOSITION")]
        public override double Top
        {
            get { return base.Top; }
            set { base.Top = value; }
        }

        /// <summary>
        ///     Width, in scaled points, that the object spans horizontally
        /// </summary>
        [DoNotSerialize, ControlType(UIControlType.NumberBoxControl, Label = "Width:", LabelID="WIDTH")]
        public override double Width
        {
            get { return base.Width; }
            set { base.Width = value; }
        }

        /// <summary>
        ///     Height, in scaled points, that the object spans vertically
        /// </summary>
        [DoNotSerialize, ControlType(UIControlType.NumberBoxControl, Label = "Height:", LabelID="HEIGHT")]
        public override double Height
        {
            get { return base.Height; }
            set { base.Height = value; }
        }

        [ControlType(UIControlType.ListControl, Label = "Database Fields", LabelID = "DBFIELDS")]
        [RuleType(UIRuleType.List, DataType = typeof (DBField))]
        [RuleType(UIRuleType.Actions, StringValue = "CanAdd")]
        [RuleType(UIRuleType.Actions, StringValue = "CanDelete")]
        public List<DBField> DBFields { get; set; }

        [ControlType(UIControlType.CheckBoxControl, Label = "Show Query For Edit", LabelID = "SHOWQUERY")]
        public bool ShowQuery { get; set; }

        /// <summary>
        ///     The style of the screen object, this must be set to DatabaseGrid or an exception will be thrown
        /// </summary>
        public override ScreenObjectStyle Style
        {
            // Fixed so that the grid can never be rendered as another screen object style.
            get { return ScreenObjectStyle.DatabaseGrid; }
            set
            {
                // Any other style throws; the getter always returns DatabaseGrid, so setting it to
                // DatabaseGrid has no effect.
                if (value != ScreenObjectStyle.DatabaseGrid)
                    throw new ArgumentOutOfRangeException(@"Style must be ScreenObjectStyle.DatabaseGrid");
            }
        }

        public override bool IsCustomControl
        {
            get { return true; }
        }

        public override string ImageKey
        {
            get { return "ISDBGridControl"; }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public ISDBGridControl()
            : base(ScreenObjectStyle.DatabaseGrid)
        {
            Name = "New Database Grid";
            DBFields = new List<DBField>();
            ShowQuery = false;
            
            // The region is reset to exactly two points, which the grid's position and size are
            // taken from.
            DrawingRegion.Clear();
            DrawingRegion.Add(new Point());
            DrawingRegion.Add(new Point());
        }

        /// <summary>
        /// </summary>
        /// <param name="actionType"></param>
        /// <returns></returns>
        public override bool IsValidAction(ActionType actionType)
        {
            if (this.BaseIsValidAction(actionType))
                return true;
          
            switch (actionType)
            {
                case ActionType.MoveFirst:
                case ActionType.MovePrevious:
                case ActionType.MoveNext:
                case ActionType.MoveLast:
                case ActionType.RecordAdd:
                case ActionType.RecordChange:
                case ActionType.RecordDelete:
                case ActionType.RecordCancel:
                case ActionType.RecordSave:
                case ActionType.RecordBulkModify:
                case ActionType.RecordSearch:
                case ActionType.FilterNew:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Finds the table that is the main table for this grid
        /// </summary>
        public ISDBTable Table
        {
            // The main table is the parent of the first entry that has a field set; a field whose
            // parent is not an ISDBTable yields null.
            get
            {
                // look at all fields to find one that has a db field
                foreach (DBField field in DBFields)
                {
                    if (field.Field != null)
                        return field.Field.Parent as ISDBTable;
                }

                // Returned when the list is empty or no entry has a field set.
                return null;
            }
        }

        /// <summary>
        /// Returns one column per entry with a field set, in list order, then any primary keys of
        /// the main table not already listed.
        /// </summary>
        public List<ColumnInfo> GetColumns()
        {
            List<ColumnInfo> cols = new List<ColumnInfo>();

            // look at all fields 
            foreach (DBField field in DBFields)
            {
                // Entries with no field are skipped, so they add no column.
                if (field.Field != null)
                    cols.Add(new ColumnInfo(field.Field.FieldName, field.Field.FieldType, 0, true, false, 0));
            }


            // Add in an id column too
            if (Table != null)
            {
                // Table is a property that walks DBFields again each time it is read.
                foreach (ISDBField field in Table)
                {
                    if (!field.IsPrimaryKey) continue;

                    // Primary keys are appended so each row can be identified, even when the user
                    // did not choose to show the key column.
                    bool found = false;
                    foreach (DBField dbField in DBFields)
                        found |= (field == dbField.Field);
                    if (!found)
                        cols.Add(new ColumnInfo(field.FieldName, field.FieldType, 0, true, false, 0));
                }
            }
            return cols;
        }
    }
}
