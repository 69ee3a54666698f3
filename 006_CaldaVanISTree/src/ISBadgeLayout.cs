/*
 * Badge sides reuse ISScreen unchanged apart from the default name; ISBadge names them Front and
 * Back.
 */
using CaldaVan.CommonUtil;
using CaldaVan.UIFramework;
namespace CaldaVan.ISTree
{
    [Layout(LayoutType.Property, false)]
    public class ISBadgeLayout:ISScreen
    {
        #region Constructors
        public ISBadgeLayout()
        {
            Name = "New Badge Layout";
        }
        #endregion
    }
}
