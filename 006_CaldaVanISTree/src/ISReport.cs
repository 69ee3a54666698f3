/*
 * Represents a report entry in the project tree. It derives a file path from the entry's position
 * under one of two report roots, and it allows only the report-running action. Its children are
 * report-settings objects bound to that path.
 */
using CaldaVan.CommonUtil;
using CaldaVan.UIFramework;
using System.Collections.Generic;
using System.IO;

namespace CaldaVan.ISTree
{
    [Layout(LayoutType.OneColumn)]
    public class ISReport : ISObject
    {
        [ControlType(UIControlType.ReadOnlyTextBox, Label = "Report Path:", LabelID = "REPORTPATH")]
        [RuleType(UIRuleType.Null)]
        [DoNotSerialize]
        public virtual string Path
        {
            get
            {
                string result = Name;
                ISObject parent = Parent;
                // Joins ancestor names until reaching the application or project reports root. For
                // example, report "Daily" in folder "Ops" under project "Site" gives
                // AllProjectsFolder\Site\Reports\Ops\Daily. With no Project, only Name is
                // returned.
                while (parent != null && Project != null && Project.Root_ApplicationReports != parent && Project.Root_ProjectReports != parent)
                {
                    result = System.IO.Path.Combine(parent.Name, result);
                    parent = parent.Parent;
                }
                if (Project != null)
                {
                    if (Project.Root_ApplicationReports == parent)
                        result = System.IO.Path.Combine(ProductInfo.Current.InstallPath, "Reports", result);
                    else if (Project.Root_ProjectReports == parent)
                        result = System.IO.Path.Combine(ProductInfo.Current.AllProjectsFolder, Project.Name, "Reports",
                            result);
                }
                return result;
            }
            // Assignments are ignored because the path is always derived from the tree.
            set { }
        }

        public ISReport()
        {
        }

        public override bool CanDelete
        {
            // Reports directly under a static-root placeholder cannot be deleted; the cast expects
            // the parent to be an ISPlaceholder.
            get { return !((ISPlaceholder) Parent).PlaceholderType.Equals(PlaceholderType.StaticRoot); }
        }

        public override bool CanAdd
        {
            get { return true; }
        }

        public override ISObject CreateChild()
        {
            // New settings are bound to this report's current Path, starting with an empty setting
            // list.
            var iSReportSettings = new ISReportSettings(Path, new List<ReportSetting>());
            iSReportSettings.Name = "New " + Name + " Settings";
            return iSReportSettings;
        }

        public override bool IsValidAction(ActionType actionType)
        {
            // Only RunReport is allowed; every other action is rejected.
            switch (actionType)
            {
                default:
                    return false;
                case ActionType.RunReport:
                    return true;
            }
        }
    }
}
