/*
 * Represents one user-view permission entry: an option value, an optional parent entry and an
 * allowed flag. ToString maps each option to a display label, and Visible says whether an option
 * is shown. ToStringWithParent joins the parent's label and this label so that CompareTo can order
 * entries by that path. Entries that share an Option compare equal whatever their parents.
 */
using System;
using System.Collections.Generic;

using CaldaVan.ISTree;

namespace CaldaVan.ISTree
{
    public class UserViewOption : IComparable
    {
        public UserViewOptions Option { get; set; }
        /// <summary>
        /// Only the parent's own label is used in ToStringWithParent and its Parent is not
        /// followed, so paths are at most two levels deep.
        /// </summary>
        public UserViewOption Parent { get; set; }
        public bool Allowed { get; set; }

        /// <summary>
        /// Leaves Option at the enum's zero value, Parent null and Allowed false, for setup
        /// property by property.
        /// </summary>
        public UserViewOption()
        {
        }

        public UserViewOption(UserViewOptions option, UserViewOption parent, bool allowed)
        {
            this.Option = option;
            this.Parent = parent;
            this.Allowed = allowed;
        }

        /// <summary>
        /// Equal options return 0 before any string work. Otherwise the two qualified labels are
        /// compared with string.CompareTo, which is culture-sensitive. For example, "Design View"
        /// sorts before "Design View\User Maintenance" because a prefix orders first, so a
        /// top-level entry precedes its children. The argument must be a non-null UserViewOption,
        /// or the cast or the member access throws.
        /// </summary>
        public int CompareTo(Object other) 
        {
            if (Option == ((UserViewOption)other).Option) return 0;
            return ToStringWithParent().CompareTo(((UserViewOption)other).ToStringWithParent());
        }

        /// <summary>
        /// Depends only on Option; Allowed and Parent play no part. Nine listed options and every
        /// unlisted value return false.
        /// </summary>
        public bool Visible
        {
            get
            {
                switch (Option)
                {
                    case UserViewOptions.Live: return true;
                    case UserViewOptions.LiveShowTree: return false;
                    case UserViewOptions.LiveShowTreePointSetting: return false;
                    case UserViewOptions.Design: return true;
                    case UserViewOptions.DesignUserMaint: return true;
                    case UserViewOptions.AccessManagement: return true;
                    case UserViewOptions.AccessManagementTokenAdd: return true;
                    case UserViewOptions.AccessManagementTokenEdit: return true;
                    case UserViewOptions.AccessManagementPhotoMaint: return true;
                    case UserViewOptions.AccessManagementTokenDelete: return true;
                    case UserViewOptions.AccessManagementTokenAccess: return true;
                    case UserViewOptions.AccessManagementTokenCardGroups: return false;
                    case UserViewOptions.AccessManagementTokenBadge: return true;
                    case UserViewOptions.AccessManagementTokenAction: return false;
                    case UserViewOptions.AccessManagementTokenActivity: return true;
                    case UserViewOptions.AccessManagementTokenVehicle: return true;
                    case UserViewOptions.AccessManagementTokenVisitor: return false;
                    case UserViewOptions.AccessManagementHolidayMaint: return true;
                    case UserViewOptions.AccessManagementTimeZoneMaint: return true;
                    case UserViewOptions.AccessManagementAccessSetMaint: return true;
                    case UserViewOptions.PointStatus: return false;
                    case UserViewOptions.PointStatusSimulation: return false;
                    case UserViewOptions.Documentation: return true;
                    case UserViewOptions.Reporting: return true;
                    case UserViewOptions.HardwareManagement: return true;
                    case UserViewOptions.HardwareManagementConfig: return true;
                    case UserViewOptions.Activity: return true;
                    case UserViewOptions.ScheduledEvents: return true;
                    case UserViewOptions.ScheduledEventsConfig: return true;
                    case UserViewOptions.VideoManagement: return true;
                    case UserViewOptions.VideoSearch: return false;
                    case UserViewOptions.UserPrograms: return false;
                    case UserViewOptions.Exit: return true;
                    case UserViewOptions.Accutech: return true;
                    case UserViewOptions.AccutechHideTagList: return true;
                    case UserViewOptions.AccutechHidePhoto: return true;
                    // Enum values with no case here stay hidden until one is added.
                    default: return false;

                }
            }
        }

        /// <summary>
        /// Labels are not unique: HardwareManagementConfig and ScheduledEventsConfig both give
        /// "Configuration", so only ToStringWithParent tells them apart, and only when their
        /// parents differ.
        /// </summary>
        public override string ToString()
        {
            switch (Option)
            {
                case UserViewOptions.Live: return "Live View";
                case UserViewOptions.LiveShowTree: return "Show Tree";
                case UserViewOptions.LiveShowTreePointSetting: return "Point Setting";
                case UserViewOptions.Design: return "Design View";
                case UserViewOptions.DesignUserMaint: return "User Maintenance";
                case UserViewOptions.AccessManagement: return "Access Management View";
                case UserViewOptions.AccessManagementTokenAdd: return "Card Add";
                case UserViewOptions.AccessManagementTokenEdit: return "Card Edit";
                case UserViewOptions.AccessManagementPhotoMaint: return "Photo Maintenance";
                case UserViewOptions.AccessManagementTokenDelete: return "Card Delete";
                case UserViewOptions.AccessManagementTokenAccess: return "Access Tab";
                case UserViewOptions.AccessManagementTokenCardGroups: return "Card Groups Tab";
                case UserViewOptions.AccessManagementTokenBadge: return "Badge Tab";
                case UserViewOptions.AccessManagementTokenAction: return "Action Tab";
                case UserViewOptions.AccessManagementTokenActivity: return "Activity Tab";
                case UserViewOptions.AccessManagementTokenVehicle: return "Vehicle Tab";
                case UserViewOptions.AccessManagementTokenVisitor: return "Visitor Tab";
                case UserViewOptions.AccessManagementHolidayMaint: return "Holiday Maintenance";
                case UserViewOptions.AccessManagementTimeZoneMaint: return "Time Zone Maintenance";
                case UserViewOptions.AccessManagementAccessSetMaint: return "Access Set Maintenance";
                case UserViewOptions.PointStatus: return "Point Status View";
                case UserViewOptions.PointStatusSimulation: return "Simulation";
                case UserViewOptions.Documentation: return "Documentation View";
                case UserViewOptions.Reporting: return "Reports View";
                case UserViewOptions.HardwareManagement: return "Hardware Management View";
                case UserViewOptions.HardwareManagementConfig: return "Configuration";
                case UserViewOptions.Activity: return "Activity View";
                case UserViewOptions.ScheduledEvents: return "Scheduled Events View";
                case UserViewOptions.ScheduledEventsConfig: return "Configuration";
                case UserViewOptions.VideoManagement: return "Video View";
                case UserViewOptions.VideoSearch: return "Video Search View";
                case UserViewOptions.UserPrograms: return "User Programs View";
                case UserViewOptions.Exit: return "Exit";
                case UserViewOptions.Accutech: return "Accutech View";
                case UserViewOptions.AccutechHideTagList: return "Hide Tag List";
                case UserViewOptions.AccutechHidePhoto: return "Hide Photo";
                // Values without a case share this label, so two such entries compare equal in
                // CompareTo when their parents' labels match too.
                default: return "Unknown View Option";
            }
        }

        /// <summary>
        /// Builds a path with a single backslash, such as "Design View\User Maintenance" for a
        /// DesignUserMaint entry under a Design parent; with no parent it is just the entry's own
        /// label.
        /// </summary>
        public string ToStringWithParent()
        {
            if (Parent == null) return ToString(); else return Parent.ToString() + "\\" +  ToString();
        }
    }
}
