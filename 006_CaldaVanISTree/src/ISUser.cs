/*
 * Defines a user in the project tree whose properties carry attributes telling the UI framework
 * which editor control, label and rules to use for each field. The password is held only in
 * encrypted form. Each logon is resolved per computer from a list of conditional logons, falling
 * back to a default. The constructor runs Init, which fills defaults and then calls
 * UpgradeNecessaryCheck to build one view option for each UserViewOptions value. GetViewOption,
 * AllowedView, GetComboValues, OnChangeUserViewOptions and Validate all read that option list, so
 * it must be complete before any of them is called.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;

using CaldaVan.UIFramework;
using CaldaVan.CommonUtil;

namespace CaldaVan.ISTree
{
    public class ISUser : ISObject
    {
        /// <summary>
        /// Returning true asks the base ISObject machinery to treat this object's Name as something
        /// to encrypt; how that is done lives in the base class.
        /// </summary>
        public override bool EncryptName()
        { return true; }

		[ControlType(UIControlType.RadioButtons, Label = "Type:", LabelID = "USERTYPE")]
        [RuleType(UIRuleType.ComboBoxValue, StringValue = "Private", IntValue = (int)UserTypeEnum.Internal)]
        [RuleType(UIRuleType.ComboBoxValue, StringValue = "Domain User", IntValue = (int)UserTypeEnum.DomainUser)]
        [RuleType(UIRuleType.ComboBoxValue, StringValue = "Domain Group", IntValue = (int)UserTypeEnum.DomainGroup)]
       public UserTypeEnum UserType { get; set; }
        
        /// <summary>
        /// The Invisible rules hide the password field whenever UserType is DomainUser or
        /// DomainGroup, so only Private users show it.
        /// </summary>
        [ControlType(UIControlType.TextBox, Label = "Password:", LabelID = "PASSWORD")]
        [RuleType(UIRuleType.Readonly, StringValue = "Masked")]
        [RuleType(UIRuleType.Invisible, StringValue = "UserType", IntValue = (int)UserTypeEnum.DomainUser)]
        [RuleType(UIRuleType.Invisible, StringValue = "UserType", IntValue = (int)UserTypeEnum.DomainGroup)]
        [DoNotSerialize()]
        public string Password {
            // Nothing is stored for this property itself: each get decrypts EncryptedPassword with
            // ISCryptPhrase, and each set replaces EncryptedPassword with a fresh encryption of
            // the given text.
            get { return Decrypt(EncryptedPassword, ISCryptPhrase); }
            set { EncryptedPassword = Encrypt(value, ISCryptPhrase); }
           }

        /// <summary>
        /// This is the only field that keeps the password; Password is marked DoNotSerialize and is
        /// computed from it on every read.
        /// </summary>
        public string EncryptedPassword { get; set; }

        [ControlType(UIControlType.TextBox, Label = "Login Card:", LabelID = "LOGINCARD")]
        [RuleType(UIRuleType.ComboBoxValue, StringValue = "Domain Group", IntValue = 4L)]
        public string LoginCard { get; set; }

		[ControlType(UIControlType.Select, Label = "Set high to log user off:", LabelID = "LOGOFFPOPINT")]
		[RuleType(UIRuleType.FilteredList, DataType=typeof(ISIOPoint))]
		public ISIOPoint LogoffPoint { get; set; }

		[ControlType(UIControlType.Select, Label = "Voice:", LabelID = "VOICE")]
		[RuleType(UIRuleType.FilteredList, DataType=typeof(ISVoice))]
		public ISVoice Voice { get; set; }

        [ControlType(UIControlType.Group, Label = "Default Logon Properties:", LabelID = "DEFAULTLOGON")]
        [RuleType(UIRuleType.Expandable, DataType = typeof(ConditionalLogon))]
        public ConditionalLogon DefaultLogon { get; set; }

        [ControlType(UIControlType.List, Label = "Conditional Logon:", LabelID = "CONDITIONALLOGON")]
        [RuleType(UIRuleType.Expandable, DataType = typeof(ConditionalLogon))]
        [RuleType(UIRuleType.Readonly, StringValue = "CanAdd")]
        [RuleType(UIRuleType.Readonly, StringValue = "CanDelete")]
        public List<ConditionalLogon> ConditionalLogons { get; set; }

        [ControlType(UIControlType.CheckedList, Label = "User View Options:", LabelID = "USERVIEWOPTIONS")]
        [RuleType(UIRuleType.Readonly, StringValue = "Sorted")]
        [RuleType(UIRuleType.Readonly, StringValue = "CheckedProperty", DataValue = "Allowed")]
        [RuleType(UIRuleType.OnChange, StringValue = "OnChangeUserViewOptions")]
        public List<UserViewOption> ViewOptions { get; set; }

		[ControlType(UIControlType.FilteredList, Label = "Card Data Pages:", LabelID = "CARDDATAPAGES")]
		[RuleType(UIRuleType.FilteredList, DataType = typeof(ISCardDataScreen))]
		public List<ISCardDataScreen> CardPages { get; set; }

        /// <summary>
        /// The user can be deleted only while Parent reports a Count above 1.
        /// </summary>
        public override Boolean CanDelete
        {
            get { return Parent.Count > 1; }
        }

        public static string DefaultImageKey { get { return "ISUser"; } }

        public ISUser() { Init(); }

        /// <summary>
        /// The steps run in a fixed order. DefaultLogon and ViewOptions must exist before the final
        /// UpgradeNecessaryCheck call, because that call reads DefaultLogon.IMLayout and adds to
        /// ViewOptions.
        /// </summary>
        public void Init()
        {
            Name = "New User";
            DefaultLogon = new ConditionalLogon();
            DefaultLogon.View = ViewTypeEnum.AccessManagementView;
            DefaultLogon.Init();
            UserType = UserTypeEnum.Internal;
            // Assigning through the property runs Encrypt, so EncryptedPassword is filled here as
            // well.
            Password = "password";
            LoginCard = "0";
            LogoffPoint = null;
            Voice = null;
            ConditionalLogons = new List<ConditionalLogon>();
            ViewOptions = new List<UserViewOption>();
            CardPages = new List<ISCardDataScreen>();

            // With ViewOptions still empty, this call adds one entry per UserViewOptions value
            // handled in its switch.
            UpgradeNecessaryCheck();
        }

        /// <summary>
        /// Returns the existing entry when index is inside the list. Otherwise it creates and
        /// initialises a new logon and inserts it at that index. List.Insert accepts only 0 to
        /// Count, so index equal to Count appends, while a negative index or one above Count throws
        /// ArgumentOutOfRangeException. With 3 entries, index 3 appends a fourth and index 5
        /// throws.
        /// </summary>
        public ConditionalLogon FindOrCreateLogonStuct(int index)
        {
            if (index >= 0 && index < ConditionalLogons.Count)
                return ConditionalLogons[index];
            else
            {
                ConditionalLogon logon = new ConditionalLogon();
                logon.Init();
                ConditionalLogons.Insert(index, logon);
                return logon;
            }
        }

        /// <summary>
        /// Only validation and the If, AndIf, OrIf and XorIf condition actions, plus their negated
        /// forms except XorIf, return true; every other action type returns false.
        /// </summary>
        public override Boolean IsValidAction(ActionType actionType)
        {
            BaseIsValidAction(actionType);

            switch (actionType)
            {
            case ActionType.Validate:
            case ActionType.If:
            case ActionType.IfNot:
            case ActionType.AndIf:
            case ActionType.AndIfNot:
            case ActionType.OrIf:
            case ActionType.OrIfNot:
            case ActionType.XorIf:
                return true;
            default:
                return false;
            }
        }

        /// <summary>
        /// Scans the list in order and returns the first conditional logon whose Client compares
        /// equal to the given computer. If none matches, it returns DefaultLogon, so the result is
        /// never taken from outside these two sources.
        /// </summary>
        public ConditionalLogon CurrentLogon(ISComputer computer)
        {
            foreach(ConditionalLogon each in ConditionalLogons)
                if (each.Client == computer)
                    return each;

            return DefaultLogon;
        }

        /// <summary>
        /// A mask forced on the computer wins over any logon settings. The computer argument is
        /// dereferenced, so it must not be null.
        /// </summary>
        public ISUserMask CurrentMask(ISComputer computer)
        {
            if (computer.ForcedUserMask != null)
                return computer.ForcedUserMask;
            
            return CurrentLogon(computer).UserMask;
        }

        /// <summary>
        /// Linear search that returns the first entry with the given Option, or null when the
        /// option has not been added yet.
        /// </summary>
        public UserViewOption FindViewOption(UserViewOptions option)
        {
            foreach(var each in ViewOptions)
                if (each.Option == option)
                    return each;
            
            return null;
        }

        /// <summary>
        /// Two overrides come before the stored setting. Live is always false in the Lite edition,
        /// and VideoManagement is always false without the Camera license module. Unlike
        /// AllowedView, this does not check Visible, and an option missing from the list reads as
        /// false.
        /// </summary>
        public Boolean GetViewOption(UserViewOptions option)
        {
            if (IsCaldaVanLite && option == UserViewOptions.Live)
                return false;
            if (!Project.License.LicenseModules.Contains(ZendeTro.LicenseInfoMessage.Modules.Camera) &&
                option == UserViewOptions.VideoManagement)
                return false;

            UserViewOption found = FindViewOption(option);
            
            if (found != null) return found.Allowed;
            return false;
        }

        /// <summary>
        /// An option that is not in the list is ignored silently, so nothing is added here;
        /// UpgradeNecessaryCheck is what creates entries.
        /// </summary>
        public void SetViewOption(UserViewOptions option, bool allowed)
        {
            UserViewOption found = FindViewOption(option);
            
            if (found != null) found.Allowed = allowed;
        }

        public override List<ISObject> UpgradeNecessaryCheck()
        {
            base.UpgradeNecessaryCheck();

            // Project is null while the constructor runs Init, so a new user gets its layout only
            // on a later call once it has a Project. With Root_IMLayouts empty, or entry 0 not an
            // ISIMLayout, the layout stays null and Validate reports it.
            if (Project != null && DefaultLogon.IMLayout == null && Project.Root_IMLayouts.Count > 0)
                DefaultLogon.IMLayout = Project.Root_IMLayouts[0] as ISIMLayout;

            // Enumerates every UserViewOptions value in declaration order and adds only those not
            // already present, so running it again on a loaded user just fills gaps. A child
            // option such as LiveShowTree takes its parent from FindViewOption, which finds the
            // parent only if it is already in the list. The parent must therefore have been
            // present before or added earlier in this loop, or the child gets a null parent. Enum
            // values with no case get no entry.
            foreach(UserViewOptions option in (UserViewOptions[])Enum.GetValues(typeof(UserViewOptions)))
                if (FindViewOption(option) == null)
                switch (option)
                {
                // Top-level options pass null as their parent; children pass the entry they hang
                // under.
                case UserViewOptions.Live:
                    ViewOptions.Add(new UserViewOption(option, null, true));
                    break;
                case UserViewOptions.LiveShowTree:
                    // LiveShowTreePointSetting below chains one level further, under LiveShowTree,
                    // making a three-level hierarchy beneath Live.
                    ViewOptions.Add(new UserViewOption(option, FindViewOption(UserViewOptions.Live), false));
                    break;
                case UserViewOptions.LiveShowTreePointSetting:
                    ViewOptions.Add(new UserViewOption(option, FindViewOption(UserViewOptions.LiveShowTree), false));
                    break;
                case UserViewOptions.Design:
                    ViewOptions.Add(new UserViewOption(option, null, false));
                    break;
                case UserViewOptions.DesignUserMaint:
                    ViewOptions.Add(new UserViewOption(option, FindViewOption(UserViewOptions.Design), false));
                    break;
                case UserViewOptions.AccessManagement:
                    ViewOptions.Add(new UserViewOption(option, null, true));
                    break;
                case UserViewOptions.AccessManagementTokenAdd:
                    // Every AccessManagement child from here through AccessSetMaint uses the same
                    // parent lookup and the same false last argument.
                    ViewOptions.Add(new UserViewOption(option, FindViewOption(UserViewOptions.AccessManagement), false));
                    break;
                case UserViewOptions.AccessManagementTokenEdit:
                    ViewOptions.Add(new UserViewOption(option, FindViewOption(UserViewOptions.AccessManagement), false));
                    break;
                case UserViewOptions.AccessManagementPhotoMaint:
                    ViewOptions.Add(new UserViewOption(option, FindViewOption(UserViewOptions.AccessManagement), false));
                    break;
                case UserViewOptions.AccessManagementTokenDelete:
                    ViewOptions.Add(new UserViewOption(option, FindViewOption(UserViewOptions.AccessManagement), false));
                    break;
                case UserViewOptions.AccessManagementTokenAccess:
                    ViewOptions.Add(new UserViewOption(option, FindViewOption(UserViewOptions.AccessManagement), false));
                    break;
                case UserViewOptions.AccessManagementTokenCardGroups:
                    ViewOptions.Add(new UserViewOption(option, FindViewOption(UserViewOptions.AccessManagement), false));
                    break;
                case UserViewOptions.AccessManagementTokenBadge:
                    ViewOptions.Add(new UserViewOption(option, FindViewOption(UserViewOptions.AccessManagement), false));
                    break;
                case UserViewOptions.AccessManagementTokenAction:
                    ViewOptions.Add(new UserViewOption(option, FindViewOption(UserViewOptions.AccessManagement), false));
                    break;
                case UserViewOptions.AccessManagementTokenActivity:
                    ViewOptions.Add(new UserViewOption(option, FindViewOption(UserViewOptions.AccessManagement), false));
                    break;
                case UserViewOptions.AccessManagementTokenVehicle:
                    ViewOptions.Add(new UserViewOption(option, FindViewOption(UserViewOptions.AccessManagement), false));
                    break;
                case UserViewOptions.AccessManagementTokenVisitor:
                    ViewOptions.Add(new UserViewOption(option, FindViewOption(UserViewOptions.AccessManagement), false));
                    break;
                case UserViewOptions.AccessManagementHolidayMaint:
                    ViewOptions.Add(new UserViewOption(option, FindViewOption(UserViewOptions.AccessManagement), false));
                    break;
                case UserViewOptions.AccessManagementTimeZoneMaint:
                    ViewOptions.Add(new UserViewOption(option, FindViewOption(UserViewOptions.AccessManagement), false));
                    break;
                case UserViewOptions.AccessManagementAccessSetMaint:
                    ViewOptions.Add(new UserViewOption(option, FindViewOption(UserViewOptions.AccessManagement), false));
                    break;
                case UserViewOptions.PointStatus:
                    ViewOptions.Add(new UserViewOption(option, null, false));
                    break;
                case UserViewOptions.PointStatusSimulation:
                    ViewOptions.Add(new UserViewOption(option, FindViewOption(UserViewOptions.PointStatus), false));
                    break;
                case UserViewOptions.Documentation:
                    ViewOptions.Add(new UserViewOption(option, null, true));
                    break;
                case UserViewOptions.Reporting:
                    ViewOptions.Add(new UserViewOption(option, null, true));
                    break;
				case UserViewOptions.HardwareManagement:
                    ViewOptions.Add(new UserViewOption(option, null, true));
					break;
				case UserViewOptions.HardwareManagementConfig:
                    ViewOptions.Add(new UserViewOption(option, FindViewOption(UserViewOptions.HardwareManagement), false));
					break;
                case UserViewOptions.Activity:
                    ViewOptions.Add(new UserViewOption(option, null, true));
                    break;
                case UserViewOptions.ScheduledEvents:
                    ViewOptions.Add(new UserViewOption(option, null, false));
                    break;
                case UserViewOptions.ScheduledEventsConfig:
                    ViewOptions.Add(new UserViewOption(option, FindViewOption(UserViewOptions.ScheduledEvents), false));
                    break;
                case UserViewOptions.VideoManagement:
                    ViewOptions.Add(new UserViewOption(option, null, false));
                    break;
                case UserViewOptions.VideoSearch:
                    ViewOptions.Add(new UserViewOption(option, null, false));
                    break;
                case UserViewOptions.UserPrograms:
                    ViewOptions.Add(new UserViewOption(option, null, false));
                    break;
                case UserViewOptions.Exit:
                    ViewOptions.Add(new UserViewOption(option, null, true));
                    break;
                // Accutech is placed at position 1, right after the first entry, rather than at
                // the end like the rest. List.Insert at 1 needs at least one entry already in the
                // list.
                case UserViewOptions.Accutech:
                    ViewOptions.Insert(1, new UserViewOption(option, null, false));
                    break;
                case UserViewOptions.AccutechHideTagList:
                    ViewOptions.Add(new UserViewOption(option, FindViewOption(UserViewOptions.Accutech), false));
                    break;
                case UserViewOptions.AccutechHidePhoto:
                    ViewOptions.Add(new UserViewOption(option, FindViewOption(UserViewOptions.Accutech), false));
                    break;
                }
            // The result is always null, whether or not options were added.
            return null;
        }

        /// <summary>
        /// After the view options change, the default view must still be one the user may open. If
        /// it is not, the first allowed view is picked. With no view allowed, it is left as it is.
        /// The value argument is not used.
        /// </summary>
        public void OnChangeUserViewOptions(object value)
        {
            // Items is filled by the override below with only the views this user may currently
            // open.
            List<CaldaVan.UIFramework.ComboItem> Items;

            // Passing the View property of ConditionalLogon makes the override take its "View"
            // branch; a new string table is enough because that branch ignores it.
            GetComboValues(typeof(ConditionalLogon).GetProperty("View"), new CaldaVan.UIFramework.UIStringTable(), out Items);
            bool bFound = false;
            foreach (CaldaVan.UIFramework.ComboItem item in Items)
                bFound |= (ViewTypeEnum)item.Value == DefaultLogon.View;
            if (!bFound && Items.Count > 0)
                DefaultLogon.View = (ViewTypeEnum)Items[0].Value;
        }

        /// <summary>
        /// An option counts only when it exists, is Visible and is Allowed, so a hidden option
        /// never opens a view even if it is checked.
        /// </summary>
        public Boolean AllowedView(UserViewOptions option)
        {
            var viewOption = FindViewOption(option);

            return viewOption != null && viewOption.Visible && viewOption.Allowed;
        }

        /// <summary>
        /// The match is on the property name alone, so any property called View gets this list. All
        /// others go to the base implementation.
        /// </summary>
        public override UIRuleType GetComboValues(PropertyInfo property, UIStringTable stringTable, out List<ComboItem> values)
        {
            if (property.Name == "View")
            {
                // Views are added in alphabetical order of their labels, and that order decides
                // which view OnChangeUserViewOptions picks as the fallback.
                values = new List<ComboItem>();
                    
                if (AllowedView(UserViewOptions.AccessManagement))
                    values.Add(new ComboItem("Access Management View", ViewTypeEnum.AccessManagementView));
                // The Lite edition excludes Accutech and Live from the list even when the option
                // allows them.
                if (AllowedView(UserViewOptions.Accutech) && !IsCaldaVanLite)
                    values.Add(new ComboItem("Accutech View", ViewTypeEnum.AccutechView));
                if (AllowedView(UserViewOptions.Activity))
                    values.Add(new ComboItem("Activity View", ViewTypeEnum.ActivityView));
                if (AllowedView(UserViewOptions.Design))
                    values.Add(new ComboItem("Design View", ViewTypeEnum.DesignView));
                if (AllowedView(UserViewOptions.Documentation))
                    values.Add(new ComboItem("Documentation View", ViewTypeEnum.DocumentationView));
                if (AllowedView(UserViewOptions.HardwareManagement))
                    values.Add(new ComboItem("Hardware Management View", ViewTypeEnum.HardwareManagementView));
                if (AllowedView(UserViewOptions.Live) && !IsCaldaVanLite)
                    values.Add(new ComboItem("Live View", ViewTypeEnum.LiveView));
                if (AllowedView(UserViewOptions.PointStatus))
                    values.Add(new ComboItem("Point Status View", ViewTypeEnum.PointStatusView));
                if (AllowedView(UserViewOptions.Reporting))
                    values.Add(new ComboItem("Reports View", ViewTypeEnum.ReportingView));
                if (AllowedView(UserViewOptions.ScheduledEvents))
					values.Add(new ComboItem("Scheduled Events View", ViewTypeEnum.ScheduledEventsView));
                if (AllowedView(UserViewOptions.UserPrograms))
                    values.Add(new ComboItem("User Programs View", ViewTypeEnum.UserProgramsView));
                if (AllowedView(UserViewOptions.VideoManagement))
                    values.Add(new ComboItem("Video View", ViewTypeEnum.VideoManagementView));
                if (AllowedView(UserViewOptions.VideoSearch))
                    values.Add(new ComboItem("Video Search View", ViewTypeEnum.VideoSearchView));
                    
                // The return value tells the caller the list holds combo box values; an empty list
                // is still returned this way when no view is allowed.
                return UIRuleType.ComboBoxValue;
            }
            else
                return base.GetComboValues(property, stringTable, out values);
        }

        public override List<PropertyError> Validate()
        {
            // The base result may be null, so it is replaced with an empty list before this class
            // adds its own errors.
            List<PropertyError> errors = base.Validate();
            if (errors == null)
                errors = new List<PropertyError>();

            if (DefaultLogon.IMLayout == null)
            {
                // The error points at the IMLayout property of ConditionalLogon, found through the
                // declared type of DefaultLogon.
                PropertyInfo propertyDefaultLogon = GetType().GetProperty("DefaultLogon");
                PropertyInfo propertyIMLayout = propertyDefaultLogon.PropertyType.GetProperty("IMLayout");
                errors.Add(new PropertyError("A default IM Layout is required.", propertyIMLayout, null, null));
            }

            if (IsCaldaVanLite)
            {
                // This dereferences the Live entry directly, so it depends on
                // UpgradeNecessaryCheck having added it.
                if (FindViewOption(UserViewOptions.Live).Allowed)
                {
                    PropertyInfo propertyViewOptions = GetType().GetProperty("ViewOptions");
                    errors.Add(new PropertyError("Live View is not allowed in this version.", propertyViewOptions, null, null));
                }
            }

            // The VideoManagement entry is also dereferenced without a null check, and Project
            // must be set for the license lookup.
            if (!Project.License.LicenseModules.Contains(ZendeTro.LicenseInfoMessage.Modules.Camera) &&
                FindViewOption(UserViewOptions.VideoManagement).Allowed)
            {
                PropertyInfo propertyViewOptions = GetType().GetProperty("ViewOptions");
                errors.Add(new PropertyError("Video View is not enabled in the license.", propertyViewOptions, null, null));
            }

            // No errors are reported as null rather than as an empty list, so callers test for
            // null.
            if (errors.Count > 0)
                return errors;

            return null;
        }   
    }
}
