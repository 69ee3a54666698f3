/*
 * Monitor node of the IS tree, created with the name "New Monitor", accepting only the actions the
 * shared base check allows.
 */
using System.Xml.Serialization;

using CaldaVan.CommonUtil;
using CaldaVan.UIFramework;

namespace CaldaVan.ISTree
{
    [Layout(LayoutType.Standard)]
    public class ISMonitor : ISIOPoint
    {
        public ISMonitor()
        {
            Name = "New Monitor";
        }

        public override bool IsValidAction(ActionType actionType)
        {
            return BaseIsValidAction(actionType);
        }
    }
}
