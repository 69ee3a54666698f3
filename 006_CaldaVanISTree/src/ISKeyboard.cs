/*
 * Keyboard node of the IS tree, created with the name "New Keyboard", accepting only the actions
 * the shared base check allows.
 */
using System.Xml.Serialization;

using CaldaVan.CommonUtil;
using CaldaVan.UIFramework;

namespace CaldaVan.ISTree
{
    [Layout(LayoutType.Standard)]
    public class ISKeyboard : ISIOPoint
    {
        public ISKeyboard()
        {
            Name = "New Keyboard";
        }

        public override bool IsValidAction(ActionType actionType)
        {
            return BaseIsValidAction(actionType);
        }
    }
}
