/*
 * Configures an alarm popup queue: its window position and size, IM layout, two indicator points,
 * and a filter list of RTUs and points, with attributes that drive the property editor.
 * FilteredOut and HasUnfilteredAlarms decide which alarms the queue shows by resolving each
 * alarm's PointID in the project tree and matching it against FilterList. AutoCreate turns a
 * dropped queue into a screen object that fires PopUpQueue on this queue. Validate requires an
 * IMLayout, and UpgradeNecessaryCheck assigns one from the project's IM layouts when it is
 * missing.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Reflection;
using System.Windows;
using System.Windows.Media;

using CaldaVan.CommonUtil;
using CaldaVan.ZendeTro;
using CaldaVan.UIFramework;

namespace CaldaVan.ISTree
{
    /// <summary>
    /// A set of RTU priorities to be ordered into a queue.
    /// </summary>
    [Layout(LayoutType.Tree)]
    public class ISPopupQueue : ISObject
    {
        [ControlType(UIControlType.YesNo, Label = "Card Swipes Only:", LabelID = "CARDSWIPESONLY")]
        public bool CardSwipesOnly { get; set; }
        [ControlType(UIControlType.YesNo, Label = "Show Title Bar:", LabelID = "SHOWTITLEBAR")]
        public bool ShowTitleBar { get; set; }
        /// <summary>
        /// IMLayout and AutoPopoffWhenEmpty are linked to CardSwipesOnly by ReferencedBy rules with
        /// BoolValue true, yet Validate requires IMLayout whatever CardSwipesOnly holds.
        /// </summary>
        [ControlType(UIControlType.ObjectPicker, Label = "IM Layout:", LabelID = "IMLAYOUT"),
        RuleType(UIRuleType.DataType, DataType = typeof(ISIMLayout)), RuleType(UIRuleType.ReferencedBy, StringValue = "CardSwipesOnly", BoolValue = true)]
        public ISIMLayout IMLayout { get; set; }
        [ControlType(UIControlType.YesNo, Label = "Auto Popup:", LabelID = "AUTOPOPUP")]
        public bool AutoPopup { get; set; }
        [ControlType(UIControlType.YesNo, Label = "Auto Popoff when empty:", LabelID = "AUTOPOPOFFWHENEMPTY"), RuleType(UIRuleType.ReferencedBy, StringValue = "CardSwipesOnly", BoolValue = true)]
        public bool AutoPopoffWhenEmpty { get; set; }
        /// <summary>
        /// Position and size are stored as short values; the constructor sets the queue to 0,0 with
        /// a size of 1024 by 200.
        /// </summary>
        [ControlType(UIControlType.Number, Label = "X Position:", LabelID = "XPOSITION")]
        public short PopupX { get; set; }
        [ControlType(UIControlType.Number, Label = "Y Position:", LabelID = "YPOSITION")]
        public short PopupY { get; set; }
        [ControlType(UIControlType.Number, Label = "Width:", LabelID = "WIDTH")]
        public short Width { get; set; }
        [ControlType(UIControlType.Number, Label = "Height:", LabelID = "HEIGHT")]
        public short Height { get; set; }
        /// <summary>
        /// Both indicator points are left null by the constructor.
        /// </summary>
        [ControlType(UIControlType.ObjectPicker, Label = "'Ack Required Alarm In Queue' Point:", LabelID = "ACKREQUIREDPOINT"),
        RuleType(UIRuleType.DataType, DataType = typeof(ISIOPoint))]
        public ISIOPoint AckRequiredInQueuePoint { get; set; }
        [ControlType(UIControlType.ObjectPicker, Label = "'Higher Priority Alarm Available' Point:", LabelID = "HIGHERPRIORITYPOINT"),
        RuleType(UIRuleType.DataType, DataType = typeof(ISIOPoint))]
        public ISIOPoint HigherPriorityAvailablePoint { get; set; }

        /// <summary>
        /// The StringValue names the IsValidDrop method below, which decides what the editor
        /// accepts into this list. An empty list disables filtering.
        /// </summary>
        [ControlType(UIControlType.ListPicker, Label = "Filter List:", LabelID = "FILTERLIST"),
        RuleType(UIRuleType.DataType, StringValue = "IsValidDrop")]
        public List<ISObject> FilterList { get; set; }

        /// <summary>
        /// ISPlaceholder reads this static key through reflection, so popup queue placeholders
        /// share the IM layout icon.
        /// </summary>
        public static string PlaceholderImageKey { get { return ISIMLayout.DefaultImageKey; } }
        public override string ImageKey { get { return ISIMLayout.DefaultImageKey; } }


        public ISPopupQueue() : base()
        {
            Name = "New Popup Queue";
            IMLayout = null;
            AutoPopup = false;
            PopupX = 0;
            PopupY = 0;
            Width = 1024;
            Height = 200;
            FilterList = new List<ISObject>();
        }

        /// <summary>
        /// Returns whether an object of the given type can be automatically created when dropped.
        /// </summary>
        public override bool CanAutoCreate<T>()
        {
            // Only screen objects can be auto-created from a queue, so a placeholder CanDrop call
            // onto a queue succeeds for that DataType.
            return (typeof(T) == typeof(ISScreenObject));
        }
        /// <summary>
        /// Automatically creates an object of the given type when dropped.
        /// </summary>
        public override T AutoCreate<T>()
        {
            // Builds a 75 by 25 light gray object whose first state is labeled with this queue and
            // whose mouse-down action pops up this queue.
            if (typeof(T) == typeof(ISScreenObject))
            {
                ISScreenObject so = new ISScreenObject();
                so.Name = Name;
                so.DrawingRect = new Rect(0, 0, 75, 25);
                ObjectState oState = so.States[0];
                oState.Name = "Popup Queue";
                oState.FillStyle = FillStyles.SolidFill;
                oState.InteriorColor = Colors.LightGray;
                oState.LabelObject = this;
                oState.LabelColor = Colors.Black;
                oState.LabelFont = ISProject.GetDefaultFont();
                oState.MouseDownActionArray.Add(new ActionItem(ActionType.PopUpQueue, this));
                return so as T;
            }
            // Any other requested type yields null.
            return null;
        }

        /// <summary>
        /// Returns whether the given ActionType is valid for this object.
        /// </summary>
        public override bool IsValidAction(ActionType actionType)
        {
            switch (actionType)
            {
                case ActionType.PopUpQueue:
                case ActionType.PopOffQueue:
                    return true;

                default:
                    return false;
            }
        }

        /// <summary>
        /// Returns whether the given alarm is filtered out of this popup queue.
        /// </summary>
        public bool FilteredOut(AlarmData alarm)
        {
            // With no filters every alarm is shown. Once a filter exists, an alarm whose point is
            // not found in the tree is hidden. Otherwise the alarm is kept when its point is a
            // filter entry or lies below one; for example, with an RTU in the list, an IO point
            // under that RTU passes IsChildOf.
            if (FilterList.Count == 0)
                return false;
            ISObject alarmPoint = Project.FindNodeByID(alarm.PointID);
            if (alarmPoint == null)
                return true;
            foreach (ISObject filterPoint in FilterList)
                if (filterPoint == alarmPoint || alarmPoint.IsChildOf(filterPoint))
                    return false;
            return true;
        }

        /// <summary>
        /// Returns whether the given alarm list has at least one unfiltered alarm.
        /// </summary>
        public bool HasUnfilteredAlarms(ObservableCollection<AlarmData> alarmList)
        {
            // Stops at the first alarm that is not filtered out; an empty list gives false.
            foreach (AlarmData alarm in alarmList)
                if (!FilteredOut(alarm)) 
                    return true;
            return false;
        }

        public bool IsValidDrop(PropertyInfo property, Object drop)
        {
            // Only FilterList accepts drops, and it takes RTUs, IO points, or any object whose
            // direct parent is an RTU.
            if (property.Name == "FilterList")
            {
                if (drop is ISRTU || drop is ISIOPoint)
                    return true;
                if (drop is ISObject && ((ISObject)drop).Parent is ISRTU)
                    return true;
            }
            return false;
        }

        public override List<PropertyError> Validate()
        {
            // A null result from the base method is treated as an empty list.
            List<PropertyError> errors = base.Validate();
            if (errors == null)
                errors = new List<PropertyError>();
            PropertyInfo pi = GetType().GetProperty("IMLayout");
            if (IMLayout == null)
                errors.Add(new PropertyError("An IM Layout is required.", pi));

            // Returns null rather than an empty list when there are no errors.
            if (errors.Count > 0)
                return errors;
            return null;
        }

        public override List<ISObject> UpgradeNecessaryCheck()
        {
            base.UpgradeNecessaryCheck();
            // Older projects without a layout get the first IM layout; nothing is assigned if that
            // root is empty.
            if (Project != null && IMLayout == null && Project.Root_IMLayouts.Count > 0)
                IMLayout = Project.Root_IMLayouts[0] as ISIMLayout;
            // Returns null whether or not a layout was assigned.
            return null;
        }
    }
}
