/*
 * Represents one numbered value under a counter, with a label that is either its node name or its
 * CounterValue, and a screen widget adapted from the base point's widget. ValueName includes the
 * parent's name.
 */
#region Using

using System.Windows;
using CaldaVan.UIFramework;

#endregion

namespace CaldaVan.ISTree
{
    [Layout(LayoutType.TableHorizontal, false)]    
    public class ISCounterValue : ISIOPoint
    {
        #region Counter Values

        [ControlType(UIControlType.CheckBox, Label = "Use Node Name for Label:", LabelID="USENODENAMEFORLABEL")]
        public bool UseNodeNameForLabel
        {
            get;
            set;
        }

        [ControlType(UIControlType.TextBoxRequired, Label = "Counter Value:", LabelID="COUNTERVALUE")]
        public uint CounterValue
        {
            get;
            set;
        }

        #endregion

        public ISCounterValue()
        {
            Name = "New Counter Value";
            UseNodeNameForLabel = false;
            CounterValue = 0;
        }

        public override bool CanAutoCreate<T>()
        {
            return (typeof(T) == typeof(ISScreenObject));
        }

        /// <summary>
        /// Reuses the base widget at 20 by 20, replaces the second mouse-down action of state 0
        /// with ResetCounter and clears state 1's mouse-down actions, so the base widget must have
        /// at least two states and two state-0 mouse-down actions.
        /// </summary>
        public override T AutoCreate<T>()
        {
            if (typeof(T) == typeof(ISScreenObject))
            {
                ISScreenObject auto = base.AutoCreate<ISScreenObject>();
                auto.Size = new Size(20, 20);
                auto.States[0].MouseDownActionArray[1].Action = ActionType.ResetCounter;
                auto.States[1].MouseDownActionArray.Clear();
                return auto as T;
            }

            return null;
        }

        public override string GetLabel()
        {
            return (UseNodeNameForLabel ? Name : CounterValue.ToString());
        }

        /// <summary>
        /// Joins ID, parent name and own name, e.g. ID 7 under a parent named Doors with name 3
        /// gives "[7] Doors\3".
        /// </summary>
        public override string ValueName
        {
            get
            {
                return "[" + ID + "] " + Parent.Name + "\\" + Name;
            }
        }

        public override bool IsValidAction(ActionType actionType)
        {
            if (BaseIsValidAction(actionType))
                return true;

            switch (actionType)
            {
                case ActionType.ResetCounter:
                    return true;
            }
            return false;
        }
    }
}
