/*
 * Camera node of the IS tree, created with the name "New Camera", accepting only the actions the
 * shared base check allows.
 */
using System.Xml.Serialization;

using CaldaVan.CommonUtil;
using CaldaVan.UIFramework;

namespace CaldaVan.ISTree
{
    [Layout(LayoutType.Standard)]
    public class ISCamera : ISIOPoint
    {
        public ISCamera()
        {
            Name = "New Camera";
        }
        
        public override bool IsValidAction(ActionType actionType)
        {
            return BaseIsValidAction(actionType);
        }
    }
}
