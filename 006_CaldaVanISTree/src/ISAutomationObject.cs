/*
 * Models an automation I/O point with an editable list of active expressions. Its only
 * auto-created companion is a screen object whose click actions are stripped.
 */
using System;
using System.Collections.Generic;
using CaldaVan.CommonUtil;
using CaldaVan.UIFramework;

namespace CaldaVan.ISTree
{
    [Layout(LayoutType.Property, false)]
    public class ISAutomationObject:ISIOPoint
    {
        #region Properties

        [ControlType(UIControlType.ActiveExpressionEditor, LabelID = "ACTIVEEXPRESSION", Label = "Active Expression:")]
        public List<Expression> ActiveExpression
        {
            get;
            set;
        }
        public override String ImageKey
        {
            get
            {
                return "Default";
            }
        }
        #endregion
        #region Constructors
        public ISAutomationObject()
        {
            Name = "New Automation Object";
            ActiveExpression = new List<Expression>();
        }
        #endregion
        #region Methods
        /// <summary>
        /// Only ISScreenObject may be auto-created; AutoCreate returns null for any other type.
        /// </summary>
        public override Boolean CanAutoCreate<T>()
        {
            return (typeof(T) == typeof(ISScreenObject));
        }

        /// <summary>
        /// Takes the screen object built by the base class and empties the mouse-down actions of
        /// its first two states, which must exist.
        /// </summary>
        public override T AutoCreate<T>()
        {
            if (typeof(T) == typeof(ISScreenObject))
            {
                ISScreenObject newObject = base.AutoCreate<ISScreenObject>();
                newObject.States[0].MouseDownActionArray.Clear();
                newObject.States[1].MouseDownActionArray.Clear();
                return newObject as T;
            }
            return default(T);
        }

        /// <summary>
        /// Only actions accepted by the shared base check are valid.
        /// </summary>
        public override Boolean IsValidAction(ActionType actionType)
        {
            return base.BaseIsValidAction(actionType);
        }
        #endregion
    }
}
