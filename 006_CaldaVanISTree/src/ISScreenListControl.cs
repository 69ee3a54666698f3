/*
 * Holds configuration objects edited through attribute-driven forms. A screen list names screens
 * and sets auto-switch timing, with per-screen overrides. A control places such a list on a screen
 * with a fixed ScreenList style. The project setup holds backup, card, mail and visibility
 * options. ActionHidden and RootHidden are checklist entries keyed by an action or a tree root.
 * ISSetup looks entries up by key, adds missing ones in UpgradeNecessaryCheck and answers hidden
 * queries from their Checked flags. Validation flags backup settings left at their defaults unless
 * the warning is disabled.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CaldaVan.CommonUtil;
using CaldaVan.UIFramework;
using System.ComponentModel;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using System.Threading;
using CaldaVan.ZendeTro;

namespace CaldaVan.ISTree
{
	/// <summary>
	/// One row of ISScreenList.AutoSwitchOverrideList, pairing a screen with its own timeout and
	/// timeout counter.
	/// </summary>
	[Layout(LayoutType.Default)]
	public class ScreenSwitchOverride
	{
		[ControlType(UIControlType.Selector, Label = "Screen", LabelID = "OVERRIDESCREEN")]
		[RuleType(UIRuleType.Self, DataType = typeof(ISScreen))]
		[RuleType(UIRuleType.ValidateDuplicates, IntValue = 0)]
		public ISScreen Screen { get; set; }

		[ControlType(UIControlType.Numeric, Label = "Timeout", LabelID = "OVERRIDETIMEOUT")]
		[RuleType(UIRuleType.ValidateDuplicates, IntValue = 1)]
		public int Timeout { get; set; }

		[ControlType(UIControlType.Selector, Label = "Timeout Counter", LabelID = "OVERRIDETIMEOUTCOUNTER")]
		[RuleType(UIRuleType.Self, DataType = typeof(ISCounter))]
		[RuleType(UIRuleType.ValidateDuplicates, IntValue = 2)]
		public ISCounter TimeoutCounter { get; set; }

		public ScreenSwitchOverride()
		{
			// A new override starts with Timeout -1 instead of the int default of 0.
			Timeout = -1;
		}
	}

	/// <summary>
	/// A screen list picks either a screen-group placeholder or explicit screens, plus auto-switch
	/// timing, an optional counter, overrides and a user selection point.
	/// </summary>
	[Layout(LayoutType.XML)]
   public class ISScreenList : ISObject
   {
      [ControlType(UIControlType.Selector, Label = "Screen Group:", LabelID="SCREEN GROUP")]
      [RuleType(UIRuleType.Self, DataType = typeof(ISPlaceholder), PlaceholderType = typeof(ISScreen))]
      public ISPlaceholder ScreenGroup { get; set; }

      [ControlType(UIControlType.SelectorList, Label = "List of Screens", LabelID = "LISTOFSCREENS")]
      [RuleType(UIRuleType.Self, DataType = typeof(ISScreen))]
		public List<ISScreen> ListOfScreens { get; set; }

		[ControlType(UIControlType.Checkbox, Label = "Sort Screen List Alphabetically:", LabelID = "SORTSCREENLIST")]
		public bool SortScreenList { get; set; }

		[ControlType(UIControlType.Numeric, Label = "Auto Switch Timeout (in sec):", LabelID="AUTOSWITCHTIMEOUT")]
		public UInt32 AutoSwitchTimeout { get; set; }

      [ControlType(UIControlType.Selector, Label = "Auto Switch Timeout Counter:", LabelID = "AUTOSWITCHTIMEOUTCOUNTER")]
      [RuleType(UIRuleType.Self, DataType = typeof(ISCounter))]
      public ISCounter AutoSwitchTimeoutCounter { get; set; }

		[ControlType(UIControlType.TableList, Label = "Auto Switch Override List:", LabelID = "AUTOSWITCHOVERRIDELIST")]
		[RuleType(UIRuleType.TableType, DataType = typeof(ScreenSwitchOverride))]
		[RuleType(UIRuleType.Behavior, StringValue = "CanAdd")]
		[RuleType(UIRuleType.Behavior, StringValue = "CanDelete")]
		public List<ScreenSwitchOverride> AutoSwitchOverrideList { get; set; }

      [ControlType(UIControlType.Selector, Label = "User Selection Point:", LabelID = "USERSELECTIONPOINT")]
      [RuleType(UIRuleType.Self, DataType = typeof(ISIOPoint))]
      public ISIOPoint UserSelectionPoint { get; set; }

		public override string ImageKey
      {
         get { return "ISScreenListControl"; }
      }

      /// <summary>
      /// Both lists are created here, so they are never null on a new object; sorting is on and the
      /// auto-switch timeout is 10 seconds by default.
      /// </summary>
      public ISScreenList()
      {
         Name              = "New Screen List";
			 SortScreenList      = true;
			 AutoSwitchTimeout = 10;
          ListOfScreens     = new List<ISScreen>();
			 AutoSwitchOverrideList = new List<ScreenSwitchOverride>();
      }

      #region IObjectExpression

      /// <summary>
      /// Accepts only display, push and pop screen, start and stop script, and next and previous
      /// display. Unlike the IO points, it does not consult BaseIsValidAction.
      /// </summary>
      public override bool IsValidAction(ActionType actionType)
      {
         switch (actionType)
         {
            case ActionType.Display:
            case ActionType.PushScreen:
            case ActionType.PopScreen:
            case ActionType.StartScript:
				case ActionType.StopScript:
				case ActionType.DisplayNext:
				case ActionType.DisplayPrev:
               return true;
         }
         return false;
      }

      #endregion IObjectExpression
	}

	/// <summary>
	/// A screen object that shows an ISScreenList in rows and columns; its style is fixed and it
	/// reports itself as a custom control.
	/// </summary>
	[Layout(LayoutType.XML)]
	public class ISScreenListControl : ISScreenObject
	{
		/// <summary>
		/// The position and size overrides only forward to the base class. Their effect comes from
		/// the attributes: each value gets a labelled numeric editor and is marked DoNotSerialize
		/// on this type.
		/// </summary>
		[DoNotSerialize]
		[ControlType(UIControlType.Numeric, Label = "X Position:", LabelID = "XPOSITION")]
		public override double Left
		{
			get { return base.Left; }
			set { base.Left = value; }
		}

		[DoNotSerialize]
		[ControlType(UIControlType.Numeric, Label = "Y Position:", LabelID = "YPOSITION")]
		public override double Top
		{
			get { return base.Top; }
			set { base.Top = value; }
		}

		[DoNotSerialize]
		[ControlType(UIControlType.Numeric, Label = "Width:", LabelID = "WIDTH")]
		public override double Width
		{
			get { return base.Width; }
			set { base.Width = value; }
		}

		[DoNotSerialize]
		[ControlType(UIControlType.Numeric, Label = "Height:", LabelID = "HEIGHT")]
		public override double Height
		{
			get { return base.Height; }
			set { base.Height = value; }
		}

		[ControlType(UIControlType.Selector, Label = "Screen List:", LabelID = "SCREENLIST")]
		[RuleType(UIRuleType.Self, DataType = typeof(ISScreenList))]
		public ISScreenList ScreenList { get; set; }

		[ControlType(UIControlType.Numeric, Label = "Number of Rows:", LabelID = "NUMROWS")]
		public int NumRows { get; set; }

		[ControlType(UIControlType.Numeric, Label = "Number of Columns:", LabelID = "NUMCOLUMNS")]
		public int NumColumns { get; set; }

		[ControlType(UIControlType.FontPicker, Label = "Font", LabelID = "FONT")]
		public TextFormat Font { get; set; }

		[ControlType(UIControlType.Selector, Label = "Click Sound:", LabelID = "CLICKSOUND")]
		[RuleType(UIRuleType.Self, DataType = typeof(ISSound))]
		public ISSound ClickSound { get; set; }

		/// <summary>
		/// Reads always return ScreenList; setting ScreenList does nothing and any other style
		/// throws ArgumentOutOfRangeException.
		/// </summary>
		public override ScreenObjectStyle Style
		{
			get { return ScreenObjectStyle.ScreenList; }
			set
			{
				if (value != ScreenObjectStyle.ScreenList)
					throw new ArgumentOutOfRangeException("Style must be ScreenObjectStyle.ScreenList");
			}
		}

		public override bool IsCustomControl
		{
			get { return true; }
		}

		public override string ImageKey
		{
			get { return "ISScreenListControl"; }
		}

		/// <summary>
		/// The base is built with the ScreenList style, matching the fixed Style getter, and the
		/// font starts from the project default.
		/// </summary>
		public ISScreenListControl()
			: base(ScreenObjectStyle.ScreenList)
		{
			Name = "New ScreenList Control";
			Font = ISProject.GetDefaultFont();
		}
	}

	/// <summary>
	/// A checklist entry for one action. Checked means the action is hidden, as IsActionHidden
	/// reads it. Visible decides whether the entry itself is offered and is refreshed in
	/// UpgradeNecessaryCheck.
	/// </summary>
	[Layout(LayoutType.Default, HasApply=true)]
	public class ActionHidden : IComparable
	{
		public ActionType Action { get; set; }
		public bool Checked { get; set; }
		public bool Visible { get; set; }

		public ActionHidden()
		{ 
			// Entries made by the parameterless constructor start visible and unchecked.
			Visible = true;
		}

		public ActionHidden(ActionType action, bool isChecked, bool visible = true)
		{
			Action  = action;
			Checked = isChecked;
			Visible = visible;
		}

		/// <summary>
		/// Entries for the same action are equal. Others order by the action's name text, not its
		/// numeric value, which gives alphabetical order. other must be an ActionHidden for the
		/// cast to succeed.
		/// </summary>
		public int CompareTo(object other)
		{
			if (Action == ((ActionHidden)other).Action)
				return 0;
			else
				return Action.ToString().CompareTo(((ActionHidden)other).Action.ToString());
		}

		public override string ToString()
		{
			return Action.ToString();
		}
	}

	/// <summary>
	/// A checklist entry for one tree root; Checked means that root is hidden.
	/// </summary>
	[Layout(LayoutType.Default)]
	public class RootHidden : IComparable
	{
		public ISObject Root { get; set; }
		public bool     Checked { get; set; }

		public RootHidden()
		{
		}

		public RootHidden(ISObject root, bool isChecked)
		{
			Root = root;
			Checked = isChecked;
		}

		/// <summary>
		/// The same root object compares equal. Otherwise entries order by Name, so two different
		/// roots with the same name also compare as 0.
		/// </summary>
		public int CompareTo(object other)
		{
			if (Root == ((RootHidden)other).Root)
				return 0;
			else
				return Root.Name.CompareTo(((RootHidden)other).Root.Name);
		}

		public override string ToString()
		{
			return Root.Name;
		}
	}

	/// <summary>
	/// Project-wide settings object; it can be neither added nor deleted in the tree.
	/// </summary>
	[Layout(LayoutType.XML)]
	public class ISSetup : ISObject
	{
		[ControlType(UIControlType.Numeric, Label="Base Port Number:", LabelID="BASEPORT")]
		public UInt16 BasePort { get; set; }

		[ControlType(UIControlType.Checkbox, Label="Backup Project File:", LabelID="BACKUPPROJECT")]
		public bool BackupProjectFile { get; set; }

		[ControlType(UIControlType.Checkbox, Label = "Backup Database:", LabelID = "BACKUPDATABASE")]
		public bool BackupDatabase { get; set; }
      
		[ControlType(UIControlType.PathEditor, Label = "Backup Directory:", LabelID = "BACKUPDIRECTORY")]
		public string BackupDirectory { get; set; }

		[ControlType(UIControlType.ComboBox, Label = "Backup Schedule:", LabelID = "BACKUPSCHEDULE")]
		[RuleType(UIRuleType.EnumValue, StringValue = "Daily",   IntValue = (int)BackupSchedule.Daily)]
		[RuleType(UIRuleType.EnumValue, StringValue = "Weekly",  IntValue = (int)BackupSchedule.Weekly)]
		[RuleType(UIRuleType.EnumValue, StringValue = "Monthly", IntValue = (int)BackupSchedule.Monthly)]
		public BackupSchedule BackupSchedule { get; set; }
      
		[ControlType(UIControlType.TimePicker, Label = "Backup Time:", LabelID="BACKUPTIME")]
		public DateTime BackupTime { get; set; }

      /// <summary>
      /// A backup needs saved changes. With unsaved edits it reports an error and stops; otherwise
      /// it sends the Backup command when a handler is attached. It returns null in every case.
      /// </summary>
      [ControlType(UIControlType.Button, Label ="Backup Now", LabelID="BACKUPNOW")]
      public object BackupNow(ButtonData data)
      {
         if (data.UnsavedChanges)
         {
            data.Error("Please save your changes before backing up.");
            return null;
         }

         if (data.GeneralCommand != null)
				data.GeneralCommand(ButtonGeneralCommandType.Backup, null);

         return null;
      }

		[ControlType(UIControlType.Checkbox, Label="Disable Backup Warning:", LabelID = "BACKUPDISABLEWARNING")]
		public bool DisableBackupWarning { get; set; }

		[ControlType(UIControlType.Checkbox, Label="Perform 'Check Cards' at Midnight:", LabelID="PERFORMCHECKCARDS")]
		public bool PerformCheckCards { get; set; }

		[ControlType(UIControlType.Checkbox, Label = "Auto-enable auto-disabled cards:", LabelID = "AUTOENABLECARDS")]
		public bool AutoEnableCards { get; set; }

		[ControlType(UIControlType.Checkbox, Label = "Filter card database records by Operator Level:", LabelID = "OPERATORLEVEL")]
		public bool FilterCardDatabase { get; set; }

		[ControlType(UIControlType.Checkbox, Label = "Multi-ID:", LabelID = "MULTIID")]
		public bool MultiID { get; set; }

		[ControlType(UIControlType.Checkbox, Label="Global Time Zones:", LabelID="GLOBALTIMEZONES")]
		public bool GlobalTimeZones { get; set; }

		[ControlType(UIControlType.List, Label="Hidden Actions:", LabelID="HIDDENACTIONS")]
		[RuleType(UIRuleType.Behavior, StringValue="Sorted")]
		[RuleType(UIRuleType.Behavior, StringValue = "CheckedProperty", DataValue ="Checked")]
		[RuleType(UIRuleType.Behavior, StringValue = "VisibleProperty", DataValue = "Visible")]
        [RuleType(UIRuleType.VirtualProperty, StringValue="IsCaldaVanLite", BoolValue=true)]
		public List<ActionHidden> HiddenActions { get; set; }

		[ControlType(UIControlType.List, Label="Hidden Tree Nodes:", LabelID="HIDDENROOTS")]
		[RuleType(UIRuleType.Behavior, StringValue = "Sorted")]
		[RuleType(UIRuleType.Behavior, StringValue = "CheckedProperty", DataValue ="Checked")]
      [RuleType(UIRuleType.VirtualProperty, StringValue="IsCaldaVanLite", BoolValue=true)]
		public List<RootHidden> HiddenRoots { get; set; }

		[ControlType(UIControlType.TextField, Label="SMTP Server:", LabelID="SMTPSERVER")]
		public string SMTPServer { get; set; }

		[ControlType(UIControlType.Numeric, Label="SMTP Port:", LabelID="SMTPPORT")]
		public int SMTPPort { get; set; }

		[ControlType(UIControlType.Checkbox, Label="Enable SSL:", LabelID="ENABLESSL")]
		public bool EnableSSL { get; set; }

		[ControlType(UIControlType.TextField, Label="SMTP Username:", LabelID="SMTPUSERNAME")]
		public string SMTPUsername { get; set; }

		[ControlType(UIControlType.TextField, Label="SMTP Password:", LabelID="SMTPPASSWORD")]
		[RuleType(UIRuleType.Behavior, StringValue="Masked")]
		public string SMTPPassword { get; set; }

      public override bool CanAdd
      {
         get { return false; }
      }

      public override bool CanDelete
      {
         get { return false; }
      }

      /// <summary>
      /// Sets the defaults: base port 9600, SMTP port 587, midnight card checks on, multi-ID and
      /// global time zones on, and backup values from DefaultBackupSetttings. The hidden lists
      /// start empty and are filled by UpgradeNecessaryCheck.
      /// </summary>
      public ISSetup()
		{
			Name                        = "Setup";

			BasePort                    = 9600;

			DefaultBackupSetttings();

			PerformCheckCards           = true;
			AutoEnableCards             = false;
			FilterCardDatabase          = false;
			MultiID                     = true;
			GlobalTimeZones             = true;

			SMTPPort                    = 587;

			HiddenActions               = new List<ActionHidden>();
			HiddenRoots                 = new List<RootHidden>();
		}
		
      /// <summary>
      /// These are exactly the values BackupSetupComplete treats as unconfigured, and the warning
      /// is re-enabled, so afterwards Validate reports the backup error again.
      /// </summary>
      public void DefaultBackupSetttings()
		{
			BackupProjectFile           = true;
			BackupDatabase              = true;
			BackupDirectory             = "Backups";
			BackupSchedule              = BackupSchedule.Weekly;
			BackupTime                  = new DateTime(2000, 1, 1, 1, 0, 0);
			DisableBackupWarning        = false; 
		}

		public bool BackupSetupComplete
		{
			get
			{
				// Reads as DisableBackupWarning || !(four defaults) || time differs. It is false
				// only when the warning is enabled and all five backup values equal their
				// defaults. Example: defaults with BackupSchedule set to Daily make the inner AND
				// false, so the result is true. BackupTime is compared as a full DateTime, date
				// part included.
				return (DisableBackupWarning || !(BackupProjectFile   == true                   &&
												  BackupDatabase      == true                   &&
												  BackupDirectory     == "Backups"              &&
												  BackupSchedule      == BackupSchedule.Weekly) ||
												  BackupTime          != new DateTime(2000, 1, 1, 1, 0, 0));
			}
		}

		public ActionHidden GetActionHidden(ActionType action)
		{
			// A linear scan that returns the first entry for the action, or null if there is none.
			foreach (ActionHidden child in HiddenActions)
			{
				if (child.Action == action)
					return child;
			}
			return null;
		}

		public void SetActionHidden(ActionType action, bool value)
		{
			// Does nothing when no entry exists; entries are created only by
			// UpgradeNecessaryCheck.
			var actionHidden = GetActionHidden(action);
			if (actionHidden != null)
				actionHidden.Checked = value;
		}

		public bool IsActionHidden(ActionType action)
		{
			// An action with no entry counts as not hidden.
			var actionHidden = GetActionHidden(action);
			if (actionHidden != null)
				return actionHidden.Checked;
			return false;
		}

		/// <summary>
		/// In Lite mode with the WIFI module licensed, the images root gets null even if an entry
		/// exists. IsRootHidden then reports false, and SetRootHidden leaves the entry unchanged.
		/// </summary>
		public RootHidden GetRootHidden(ISObject root)
		{
			// Always allow images root to be show in CaldaVan Lite if the client's license is for Wi-Fi readers
         if (root == Project.Root_Images && IsCaldaVanLite && Project.License.LicenseModules.Contains(LicenseInfoMessage.Modules.WIFI))
            return null;
   
			foreach (RootHidden child in HiddenRoots)
			{
				if (child.Root == root)
					return child;
			}
			return null;
		}

		public void SetRootHidden(ISObject root, bool value)
		{
			var rootHidden = GetRootHidden(root);
			if (rootHidden != null)
				rootHidden.Checked = value;
		}

		public bool IsRootHidden(ISObject root)
		{
			var rootHidden = GetRootHidden(root);
			if (rootHidden != null)
            return rootHidden.Checked;
         return false;
      }

		public override List<ISObject> UpgradeNecessaryCheck()
		{
			base.UpgradeNecessaryCheck();

			// Adds an unchecked, visible entry for each ActionType value except None that has no
			// entry yet.
			foreach (ActionType action in (ActionType [])Enum.GetValues(typeof(ActionType)))
				if (action != ActionType.None && GetActionHidden(action) == null)
					HiddenActions.Add(new ActionHidden(action, false, true));

			// Each entry's Visible flag is reset from the project's own action hiding, so it is
			// recomputed on every call.
			foreach (ActionHidden child in HiddenActions)
				child.Visible = !Project.IsActionHidden(child.Action);

			// Adds an unchecked entry for each non-null project root except the setup root when
			// GetRootHidden finds none.
			foreach (ISObject root in Project.Roots())
				if (root != null && root != Project.Root_Setup && GetRootHidden(root) == null)
					HiddenRoots.Add(new RootHidden(root, false));

			return null;
		}

		public override List<PropertyError> Validate()
		{
			List<PropertyError> errors = base.Validate();
			if (errors == null)
				errors = new List<PropertyError>();

			// The backup error is attached to DisableBackupWarning, the checkbox that silences it.
			// The method returns null when there are no errors.
			System.Reflection.PropertyInfo prop = this.GetType().GetProperty("DisableBackupWarning");
			if (!BackupSetupComplete)
				errors.Add(new PropertyError("Backup has not been configured. Please do so now. If you wish to use the default settings (not recommended), check  Disable Backup Warning.", prop));

			if (errors.Count > 0)
				return errors;
         
         return null;
		}
	}
}
