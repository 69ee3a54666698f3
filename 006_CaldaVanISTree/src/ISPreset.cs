/*
 * Preset node of the IS tree, created with the name "New Preset", accepting only the actions the
 * shared base check allows.
 */
using System.Xml.Serialization;

using CaldaVan.CommonUtil;
using CaldaVan.UIFramework;

namespace CaldaVan.ISTree
{
    [Layout(LayoutType.Standard)]
    public class ISPreset : ISIOPoint
    {
        public ISPreset()
        {
            Name = "New Preset";
        }

        public override bool IsValidAction(ActionType actionType)
        {
            return BaseIsValidAction(actionType);
        }
    }
}
