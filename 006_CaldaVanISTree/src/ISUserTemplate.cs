using System.Collections.Generic;
using CaldaVan.ZendeTro;
using CaldaVan.UIFramework;

namespace CaldaVan.ISTree
{
    public class ISUserTemplate : ISUser
    {
        /// <summary>
        /// Same key as ImageKey, readable without an instance.
        /// </summary>
        public static string PlaceholderImageKey { get { return ISUser.DefaultImageKey; } }

        /// <summary>
        /// Always the default user image, whatever key the base user would give.
        /// </summary>
        public override string ImageKey
        {
            get
            {
                return ISUser.DefaultImageKey;
            }
        }

        public ISUserTemplate()
        {
            Init();
        }

        public override List<CaldaVan.UIFramework.PropertyError> Validate()
        {
            //no validation for now, but allow this to go on to basic props validation
            return base.Validate();
        }
    }
}
