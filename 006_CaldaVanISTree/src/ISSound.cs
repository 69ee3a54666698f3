using CaldaVan.CommonUtil;
using CaldaVan.UIFramework;

namespace CaldaVan.ISTree
{
    /// <summary>
    /// A sound file in the tree; the Play action plays it.
    /// </summary>
    [LayoutAttribute(LayoutType.OneSection, false)]
    public class ISSound : ISObject
    {
        [ControlTypeAttribute(UIControlType.File, Label = "Sound Path:", LabelID = "SOUNDPATH"),
        RuleTypeAttribute(UIRuleType.HiddenIf),
        DoNotSerializeAttribute]
        public string Path
        {
            // Built from the parent names up to one of the two sound roots: application sounds
            // lie under InstallPath\Sounds, project sounds under AllProjectsFolder\<project>\Sounds.
            // With no Project, only the relative name chain is returned.
            get
            {
                string sPath = Name;
                ISObject runner = Parent;
                while (runner != null && Project != null && runner != Project.Root_ApplicationSounds && runner != Project.Root_ProjectSounds)
                {
                    sPath = System.IO.Path.Combine(runner.Name, sPath);
                    runner = runner.Parent;
                }
                if (Project != null)
                {
                    if (runner == Project.Root_ApplicationSounds)
                        sPath = System.IO.Path.Combine(ProductInfo.Current.InstallPath, "Sounds", sPath);
                    else if (runner == Project.Root_ProjectSounds)
                        sPath = System.IO.Path.Combine(ProductInfo.Current.AllProjectsFolder, Project.Name, "Sounds", sPath);
                }
                return sPath;
            }
            // The path is always derived from the tree, so sets are ignored.
            set
            {
            }
        }

        public ISSound()
        {
            Name = "New Sound";
        }

        /// <summary>
        /// This assumes the parent is an ISPlaceholder. Sounds directly under a static root cannot
        /// be deleted.
        /// </summary>
        public override bool CanDelete
        {
            get { return ((ISPlaceholder)Parent).PlaceholderType != PlaceholderType.StaticRoot; }
        }

        public override bool IsValidAction(ActionType actionType)
        {
            return actionType == ActionType.Play || BaseIsValidAction(actionType);
        }
    }
}
