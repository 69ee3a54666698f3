/*
 * Models an area node that holds RTU nodes and carries a threat level. It reuses the placeholder
 * icons, showing the expanded one while open or selected, and allows adding, deleting and RTU
 * drops.
 */
using System;
using CaldaVan.CommonUtil;
using CaldaVan.UIFramework;
namespace CaldaVan.ISTree
{
    [Layout(LayoutType.Property, false)]
    public class ISArea:ISObject
    {
        #region Properties
        [ControlType(UIControlType.Integer, LabelID = "THREATLEVEL", Label = "Threat Level:")]
        public UInt32 ThreatLevel
        {
            get;
            set;
        }
        /// <summary>
        /// Areas can always be added and deleted, with no parent or child count checks.
        /// </summary>
        public override Boolean CanAdd
        {
            get
            {
                return true;
            }
        }

        public override Boolean CanDelete
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Both default keys forward to ISPlaceholder, so areas and placeholders show the same
        /// icons.
        /// </summary>
        public static String DefaultImageKey
        {
            get
            {
                return ISPlaceholder.DefaultImageKey;
            }
        }
        public static String DefaultExpandedImageKey
        {
            get
            {
                return ISPlaceholder.DefaultExpandedImageKey;
            }
        }

        public override String ImageKey
        {
            get
            {
                return Expanded ? DefaultExpandedImageKey : DefaultImageKey;
            }
        }
        /// <summary>
        /// The selected node always shows the expanded icon, whatever Expanded holds.
        /// </summary>
        public override String SelectedImageKey
        {
            get
            {
                return DefaultExpandedImageKey;
            }
        }

        public override String PropertyPageImageKey
        {
            get
            {
                return DefaultImageKey;
            }
        }
        #endregion
        #region Constructors

        public ISArea()
        {
            Name = "New Area";
            ThreatLevel = 0;
        }
        #endregion
        #region Methods
        public override Boolean IsValidAction(ActionType actionType)
        {
            return base.IsValidAction(actionType);
        }

        /// <summary>
        /// True only when DropTarget is an ISRTU or derives from it; any other node type is
        /// refused.
        /// </summary>
        public override Boolean CanDrop(ISObject DropTarget)
        {
            return (DropTarget is ISRTU || DropTarget.GetType().IsSubclassOf(typeof(ISRTU)));
        }
        #endregion
    }
}
