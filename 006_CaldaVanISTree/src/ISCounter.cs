/*
 * Defines a counter point that holds a current value, threshold, limits and change amount as
 * editable settings, and owns ISCounterValue children numbered upward by CreateChild. GetLabel
 * picks between the node name, the name of the first child whose State is true, and the current
 * value. AutoCreate builds a screen widget with a label, a value box whose label object is this
 * counter, and plus and minus buttons whose mouse-down actions play a click sound and then
 * increment or decrement the counter. IsValidAction adds the counter actions to those the base
 * accepts.
 */
#region Using

using System;
using System.Windows;
using System.Windows.Media;
using CaldaVan.UIFramework;

#endregion

namespace CaldaVan.ISTree
{
    [Layout(LayoutType.TableHorizontal, false)]    
    public class ISCounter : ISIOPoint
    {
        #region Counter Values

        [ControlType(UIControlType.CheckBox, Label = "Use Node Name for Label:", LabelID="USENODENAMEFORLABEL")]
        public bool UseNodeNameForLabel
        {
            get;
            set;
        }

        [ControlType(UIControlType.CheckBox, Label = "Use Value Node Name for Label:", LabelID="USEVALUENODENAMEFORLABEL")]
        public bool UseValNodeNameForLabel
        {
            get;
            set;
        }

        [ControlType(UIControlType.TextBoxRequired, Label = "Change Amount:", LabelID="CHANGEAMOUNT")]
        public uint ChangeAmount
        {
            get;
            set;
        }

        [ControlType(UIControlType.TextBoxRequired, Label = "Current Value:", LabelID="CURRENTVALUE")]
        public uint CurrentValue
        {
            get;
            set;
        }

        [ControlType(UIControlType.TextBoxRequired, Label = "Threshold Value:", LabelID="THRESHOLDVALUE")]
        public uint ThresholdValue
        {
            get;
            set;
        }

        [ControlType(UIControlType.IOPoint, Label = "Threshold Counter:", LabelID="THRESHOLDCOUNTER")]
        [RuleType(UIRuleType.DataType, DataType = typeof(ISCounter))]
        public ISCounter ThresholdCounter
        {
            get;
            set;
        }
        /// <summary>
        /// Yields the linked counter's CurrentValue when ThresholdCounter is set, otherwise the
        /// fixed ThresholdValue; with ThresholdValue 100 and a linked counter at 7 the result is 7.
        /// </summary>
        public uint Threshold
        {
            get
            {
                return (ThresholdCounter != null ? ThresholdCounter.CurrentValue : ThresholdValue);
            }
        }

        [ControlType(UIControlType.TextBoxRequired, Label = "Maximum Value:", LabelID="MAXIMUMVALUE")]
        public uint MaxValue
        {
            get;
            set;
        }

        [ControlType(UIControlType.TextBoxRequired, Label = "Minimum Value:", LabelID="MINIMUMVALUE")]
        public uint MinValue
        {
            get;
            set;
        }

        [ControlType(UIControlType.CheckBox, Label = "Fixed Threshold:", LabelID="FIXEDTHRESHOLD")]
        public bool FixedThreshold
        {
            get;
            set;
        }

        [ControlType(UIControlType.CheckBox, Label = "Ignore Overflow:", LabelID="IGNOREOVERFLOW")]
        public bool IgnoreOverflow
        {
            get;
            set;
        }

        [ControlType(UIControlType.CheckBox, Label = "Is High Above Threshold:", LabelID="ISHIGHTHRESHOLD")]
        public bool IsHighAboveThreshold
        {
            get;
            set;
        }

        #endregion


        /// <summary>
        /// Always reports a value, since a counter always carries CurrentValue.
        /// </summary>
        public override bool HasValue
        {
            get { return true; }
        }

        /// <summary>
        /// Threshold and MaxValue start at uint.MaxValue and MinValue at 0, so a new counter spans
        /// the full uint range, and ChangeAmount starts at 1.
        /// </summary>
        public ISCounter()
        {
            Name = "New Counter";
            ChangeAmount = 1;
            CurrentValue = 0;
            ThresholdValue = uint.MaxValue;
            ThresholdCounter = null;
            MaxValue = uint.MaxValue;
            MinValue = 0;
            FixedThreshold = true;
            IgnoreOverflow = true;
            IsHighAboveThreshold = true;
            UseNodeNameForLabel = false;
            UseValNodeNameForLabel = false;
        }

        public override bool CanAdd
        {
            get { return true; }
        }

        public override bool CanAddMultiple
        {
            get { return true; }
        }

        /// <summary>
        /// Numbers a new child one above the largest CounterValue among current children,
        /// regardless of their order: children 1, 4 and 2 give 5, and no children give 1. The name
        /// is set to the same number as text.
        /// </summary>
        public override ISObject CreateChild()
        {
            ISCounterValue cv = new ISCounterValue();

            uint total = 0;
            // The typed foreach casts each child to ISCounterValue, so a child of any other type
            // throws InvalidCastException.
            foreach (ISCounterValue child in Children)
                total = Math.Max(child.CounterValue, total);

            cv.CounterValue = total + 1;
            cv.Name = cv.CounterValue.ToString();

            return cv;
        }

        /// <summary>
        /// Checks three sources in order: the node name when UseNodeNameForLabel is set, then, when
        /// UseValNodeNameForLabel is set, the Name of the first child value whose State is true,
        /// and otherwise the current value as text, e.g. "42".
        /// </summary>
        public override string GetLabel()
        {
            if (UseNodeNameForLabel)
                return Name;

            if (UseValNodeNameForLabel)
            {
                foreach (ISCounterValue cntValue in Children)
                    if (cntValue.State)
                        return cntValue.Name;
            }

            // if not use node name, return CurrentValue, conditions for ISIOPoint.GetLabel() base are ignored
            return CurrentValue.ToString();
        }

        /// <summary>
        /// Only screen objects can be auto-created, matching the single branch in AutoCreate.
        /// </summary>
        public override bool CanAutoCreate<T>()
        {
            return (typeof(T) == typeof(ISScreenObject));
        }

        /// <summary>
        /// Returns null for any T other than ISScreenObject; for it, builds a 245 by 30 rectangle
        /// holding four children laid out left to right.
        /// </summary>
        public override T AutoCreate<T>()
        {
            if (typeof(T) == typeof(ISScreenObject))
            {
                //Find the setup an action to play click sound on plus/minus button click
                ISSound click = Project.Root_ApplicationSounds.FindChild<ISSound>("Click.wav", true, false);

                //setup a rectangle as the background of everything
                ISScreenObject background = new ISScreenObject();
                background.Name = Name;
                background.Style = ScreenObjectStyle.Rectangle;

                //Set region
                background.SetRectRegion(0, 0, (245), (30));
                background.States[0].HighlightColor = Colors.Black;
                background.States[0].OutsideBorderWidth = 1;

                //setup a rectangle to hold the text label
                ISScreenObject label = new ISScreenObject();
                label.Name = "Label";
                // Reading SetRectRegion arguments as x, y, width, height, the label spans x 5 to
                // 165 (width 100 + 50 + 10), leaving a 5-unit gap before the value box at 170; the
                // plus button at 195 and minus at 220, each 20 wide, end at 240, 5 inside the
                // background's 245 width.
                label.SetRectRegion(5, 5, (100 + 50 + 10), (20));
                label.Style = ScreenObjectStyle.NoFrame;
                label.States[0].LabelHorizJust = HorizontalAlignment.Right;
                label.States[0].LabelVertJust = VerticalAlignment.Center;
                label.States[0].Label = Name + ":";
                background.Add(label);

                //setup a rectangle to hold the value text
                ISScreenObject value = new ISScreenObject();
                value.Name = "Value";
                value.SetRectRegion(170, 5, (20), (20));
                value.Style = ScreenObjectStyle.Rectangle;
                value.States[0].OutsideBorderWidth = 0;
                value.States[0].MiddleBorderWidth = 0;
                value.States[0].InsideBorderWidth = 0;
                value.States[0].LabelHorizJust = HorizontalAlignment.Left;
                value.States[0].LabelVertJust = VerticalAlignment.Center;
                // The value box takes this counter as its label object rather than fixed text.
                value.States[0].LabelObject = this;
                background.Add(value);

                //setup a rectangle to hold the increment object
                ISScreenObject plus = new ISScreenObject();
                plus.Name = "+";
                plus.SetRectRegion(195, 5, (20), (20));
                plus.Style = ScreenObjectStyle.Button;
                plus.States[0].Label = "+";
                plus.States[0].LabelHorizJust = HorizontalAlignment.Center;

                //setup action point on the plus screen object
                plus.States[0].MouseDownActionArray.Add(new ActionItem(ActionType.Play, click));
                // The Play action was added just above at index 0, so this counter step sits at
                // index 1 and follows the click sound; the minus button repeats the same order.
                plus.States[0].MouseDownActionArray.Add(new ActionItem(ActionType.IncrementCounter, this));

                background.Add(plus);

                //setup a rectangle to hold the decrement object
                ISScreenObject minus = new ISScreenObject();
                minus.Name = "-";
                minus.SetRectRegion(220, 5, (20), (20));
                minus.Style = ScreenObjectStyle.Button;
                minus.States[0].Label = "-";
                minus.States[0].LabelColor = Colors.Black;
                minus.States[0].LabelHorizJust = HorizontalAlignment.Center;

                //setup action point on the minus screen object
                minus.States[0].MouseDownActionArray.Add(new ActionItem(ActionType.Play, click));
                minus.States[0].MouseDownActionArray.Add(new ActionItem(ActionType.DecrementCounter, this));

                background.Add(minus);

                // T is ISScreenObject in this branch, so the as cast returns the background
                // itself.
                return background as T;
            }

            return null;
        }

        /// <summary>
        /// Beyond what the base accepts, only the eight counter actions listed, from
        /// IncrementCounter to AutoIncrementMinute, return true.
        /// </summary>
        public override bool IsValidAction(ActionType actionType)
        {
            if (BaseIsValidAction(actionType))
                return true;

            switch (actionType)
            {
                case ActionType.IncrementCounter:
                case ActionType.DecrementCounter:
                case ActionType.ResetCounter:
                case ActionType.AutoDecrementSecond:
                case ActionType.AutoDecrementMinute:
                case ActionType.ClearAutoIncrementDecrement:
                case ActionType.AutoIncrementSecond:
                case ActionType.AutoIncrementMinute:
                    return true;
            }
            return false;
        }
    }
}
