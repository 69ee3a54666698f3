/*
 * Models a badge whose children are its layout sides: at most two, created as Front and then Back.
 */
using System;
using System.Linq;
using CaldaVan.CommonUtil;
using CaldaVan.UIFramework;
namespace CaldaVan.ISTree
{
    [Layout(LayoutType.Property, false)]
    public class ISBadge:ISObject
    {
        #region Constructors
        public ISBadge()
        {
            Name = "New Badge";
        }
        #endregion
        #region Properties
        /// <summary>
        /// Deletion needs a parent whose Count is above 1, so a lone badge cannot be removed.
        /// </summary>
        public override Boolean CanDelete
        {
            get
            {
                return Parent != null && Parent.Count > 1;
            }
        }
        public override Boolean CanAdd
        {
            get
            {
                return Children.Count < 2;
            }
        }
        #endregion
        #region Methods
        /// <summary>
        /// The first child is a 338 by 214 Front; a second copies the Front's width and height into
        /// a Back. The method does not add the layout to Children.
        /// </summary>
        public override ISObject CreateChild()
        {
            ISBadgeLayout badgeLayout = new ISBadgeLayout();
            if (Children.Count == 0)
            {
                badgeLayout.Name = "Front";
                badgeLayout.Width = 338d;
                badgeLayout.Height = 214d;
            }
            else
            {
                badgeLayout.Name = "Back";
                badgeLayout.Width = (Children[0] as ISBadgeLayout).Width;
                badgeLayout.Height = (Children[0] as ISBadgeLayout).Height;
            }
            return badgeLayout;
        }
        #endregion
    }
}
