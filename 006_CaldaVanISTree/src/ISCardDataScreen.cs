/*
 * Card-data screen type that starts named "New Cards Screen" and reports the default screen image
 * key.
 */
using System.Windows;
using CaldaVan.UIFramework;
using CaldaVan.CommonUtil;
using CaldaVan.ZendeTro;

namespace CaldaVan.ISTree
{
    [LayoutAttribute(LayoutType.Scrolled)]
    public class ISCardDataScreen : ISScreen
    {
        /// <summary>
        /// The static form lets the key be read without an instance.
        /// </summary>
        public static string PlaceholderImageKey { get { return(ISScreen.DefaultImageKey); } }

        public override string ImageKey { get { return(ISScreen.DefaultImageKey); } }

        public ISCardDataScreen()
        {
            this.Name = "New Cards Screen";
        }
    }
}
