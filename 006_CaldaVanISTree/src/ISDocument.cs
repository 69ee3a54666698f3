/*
 * Computes where a documentation node lives on disk. The Path getter joins the names of the node
 * and its ancestors until it reaches one of the project's two documentation roots. It then
 * prefixes either the install folder or this project's folder under the all-projects folder. The
 * path is rebuilt on every read, so it is excluded from serialization and writes to it are
 * discarded.
 */
using System.IO;

using CaldaVan.CommonUtil;
using CaldaVan.ZendeTro;
using CaldaVan.UIFramework;

namespace CaldaVan.ISTree
{
   [Layout(LayoutType.XML)]
   public class ISDocument : ISObject
   {
      [ControlType(UIControlType.ReadOnlyText, Label = "Document Path:", LabelID = "DOCUMENTPATH")]
      [RuleType(UIRuleType.VirtualProperty)]
      [DoNotSerialize]
      public string Path
      {
         get 
         {
            string path = Name;
            ISObject parent = Parent;
            // With no Project the loop never runs, so only the node's own Name is returned.
            while (parent != null && Project != null && parent != Project.Root_ApplicationDocumentation && parent != Project.Root_ProjectDocumentation)
            {
               // Add the next parent into the path
               path = System.IO.Path.Combine(parent.Name, path);
               parent = parent.Parent;
            }
            if (Project != null)
            {
               if (parent == Project.Root_ApplicationDocumentation)
                  path = System.IO.Path.Combine(ProductInfo.Current.InstallPath, "Documentation", path);
               else if (parent == Project.Root_ProjectDocumentation)
                  path = System.IO.Path.Combine(ProductInfo.Current.AllProjectsFolder, Project.Name, "Documentation", path);
            }
            return path;
         }
         set {}
      }

      public ISDocument()
      { 
      }

      public override bool CanDelete
      {
         get
         {
            // Deletion is refused while the parent placeholder is a static root.
            return ((ISPlaceholder)Parent).PlaceholderType != PlaceholderType.StaticRoot;
         }
      }

      public override bool CanAutoCreate<T>()
      {
         return false;
      }
   }
}
