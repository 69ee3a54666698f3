using System;
using CaldaVan.CommonUtil;
using CaldaVan.UIFramework;

namespace CaldaVan.ISTree
{
    /// <summary>
    /// Top level of the System Layout: a site holds areas, which hold the panels. It can be added
    /// and deleted freely and shares its icons with ISPlaceholder.
    /// </summary>
    [Layout(LayoutType.Property, false)]
    public class ISSite : ISObject
    {
        #region Properties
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

        public ISSite()
        {
            Name = "New Site";
        }
        #endregion
        #region Methods
        /// <summary>
        /// The children of a site are areas.
        /// </summary>
        public override ISObject CreateChild()
        {
            return new ISArea();
        }
        #endregion
    }
}
