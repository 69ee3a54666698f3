/*
 * Defines a reader point that accepts only the base point's actions, reports access entries by
 * default and uses its own tree icon.
 */
using CaldaVan.CommonUtil;
using CaldaVan.UIFramework;

namespace CaldaVan.ISTree
{
   [Layout(LayoutType.XML)]
   public class ISReader : ISIOPoint
   {
      public override string ImageKey
      {
         get { return "ISReader"; }
      }

      public ISReader()
         : base()
      {
         Name = "New Reader";
      }

      public virtual bool HasAccessEntries
      {
         get { return true; }
      }

      #region IObjectExpression

      public override bool IsValidAction(ActionType actionType)
      {
         return BaseIsValidAction(actionType);
      }

      #endregion IObjectExpression
   }
}
