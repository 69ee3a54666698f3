/*
 * A timer point that starts named "New Timer", can auto-create only an ISScreenObject, and accepts
 * timer actions on top of the base actions. AutoCreate repeats CanAutoCreate's type test, so any
 * other T yields default.
 */
using System;

using CaldaVan.UIFramework;

namespace CaldaVan.ISTree
{
    [LayoutAttribute(LayoutType.Horizontal, false)]
    public class ISTimer : ISIOPoint
    {
        public ISTimer()
            : base()
        {
            this.Name = "New Timer";
        }

        public override bool CanAutoCreate<T>()
        {
            return typeof(T) == typeof(ISScreenObject);
        }
        public override T AutoCreate<T>()
        {
            if (typeof(T) == typeof(ISScreenObject))
            {
                ISScreenObject screenObj = base.AutoCreate<ISScreenObject>();
                // Needs the base-built object to have at least two states, each with two or more
                // mouse-down actions; slot 1 of state 0 starts the timer and slot 1 of state 1
                // forces it.
                screenObj.States[0].MouseDownActionArray[1].Action = ActionType.StartTimer;
                screenObj.States[1].MouseDownActionArray[1].Action = ActionType.ForceTimer;
                return (object)screenObj as T;
            }
            else
            {
                return default(T);
            }
        }

        public override bool IsValidAction(ActionType actionType)
        {
            if (BaseIsValidAction(actionType)) return true;

            switch (actionType)
            {
                case ActionType.StartTimer:
                case ActionType.KillTimer:
                case ActionType.ForceTimer:
                    return true;
                default:
                    break;
            }
            return false;
        }

    }
}
