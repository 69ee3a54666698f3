using System;
using System.Collections.Generic;
using System.Linq;
using CaldaVan.ZendeTro;
using CaldaVan.UIFramework;
using CaldaVan.CommonUtil;
using System.Reflection;

namespace CaldaVan.ISTree
{
    /// <summary>
    /// Abstract base for all drivers. It holds the enable flag, the assigned panels and computers,
    /// send-queue timing and logging options. It also provides the enabled/disabled filter.
    /// </summary>
    [Layout(LayoutType.Grid, false)]
    public abstract class ISDriver : ISObject
    {
        public abstract string GetDisplayName();

        public abstract string GetRTUName();

        public abstract List<string> CommDLLs
        {
            get;
        }

        /// <summary>
        /// The rules name NoCommMethod and NoPanels by string, so those property names must stay in
        /// step with these attributes.
        /// </summary>
        [ControlType(UIControlType.Check, Label = "Enabled:", LabelID = "ENABLED")]
        [RuleType(UIRuleType.MustBeFalse, StringValue = "NoCommMethod", BoolValue = true)]
        [RuleType(UIRuleType.MustBeFalse, StringValue = "NoPanels", BoolValue = true)]
        public bool IsEnabled
        {
            get; set;
        }

        [ControlType(UIControlType.EditableList, Label = "Panel List:", LabelID = "PANELLIST")]
        [RuleType(UIRuleType.Exists, DataType = typeof(ISRTU))]
        public virtual List<ISRTU> RTUList
        {
            get; set;
        }

        [ControlType(UIControlType.EditableList, Label = "Computer List:", LabelID = "COMPUTERLIST")]
        [RuleType(UIRuleType.Exists, DataType = typeof(ISComputer))]
        public virtual List<ISComputer> ComputerList
        {
            get; set;
        }

        [ControlType(UIControlType.TextBox, Label = "Send Q Retries:", LabelID = "SENDQRETRIES")]
        public int Retries
        {
            get; set;
        }

        [ControlType(UIControlType.TextBox, Label = "Send Q Timeout:", LabelID = "SENDQTIMEOUT")]
        public int Timeout
        {
            get; set;
        }

        [ControlType(UIControlType.TextBox, Label = "Send Q Interval:", LabelID = "SENDQINTERVAL")]
        public int Interval
        {
            get; set;
        }

        [ControlType(UIControlType.Check, Label = "Default Retry Start Delay:", LabelID = "DEFAULTRETRYSTARTDELAY")]
        public bool DefaultRetryStartDelay
        {
            get; set;
        }

        [ControlType(UIControlType.TextBox, Label = "Retry Start Delay: ", LabelID = "RETRYSTARTDELAY")]
        public int RetryStartDelay
        {
            get; set;
        }


        /// <summary>
        /// Get the name of the camera IVia implementation
        /// </summary>
        public virtual string GetCameraImplementationName()
        {
            return null;
        }

        /// <summary>
        /// Get the name of the IVia implementation
        /// </summary>
        public virtual string GetImplementationName()
        {
            return null;
        }

        /// <summary>
        /// filter the device names by removing those with installed licensing limits
        /// </summary>
        public virtual void FilterDevices(List<string> devices)
        {
        }

        /// <summary>
        /// return how many devices of the given name can be added to the system
        /// int.MaxValue if unlimited
        /// </summary>
        public virtual int AddLimit(string device)
        {
            return int.MaxValue;
        }


        // Driver Configuration Logging

        /// <summary>
        /// This identifies whether source test mode will be initialized and activated.
        /// </summary>
        [DoNotSerialize]
        public bool TestModeEnabled
        {
            get; set;
        }

        /// <summary>
        /// This identifies whether engine msgs will be sent and written to file.
        /// </summary>
        public bool EngineMsgsEnabled
        {
            get; set;
        }

        /// <summary>
        /// This identifies whether driver msgs will be sent and written to file.
        /// </summary>
        public bool DriverMsgsEnabled
        {
            get; set;
        }

        /// <summary>
        /// This identifies whether translation msgs will be sent and written to file.
        /// </summary>
        public bool TranslationMsgsEnabled
        {
            get; set;
        }

        /// <summary>
        /// This identifies whether comm msgs will be sent and written to file.
        /// </summary>
        public bool CommMsgsEnabled
        {
            get; set;
        }

        /// <summary>
        /// This identifies whether msgs will go to the output window even if debug it off
        /// </summary>
        public bool MsgsToOutputDebugEnabled
        {
            get; set;
        }

        /// <summary>
        /// This identifies whether msgs will go to the file.
        /// </summary>
        public bool MsgsToFileEnabled
        {
            get; set;
        }

        /// <summary>
        /// whether or not to delete the file every time the driver starts up
        /// </summary>
        public bool DeleteAtStartup
        {
            get; set;
        }

        /// <summary>
        /// only used if MsgsToFileEnabled is TRUE
        /// </summary>
        public string OutputFilename
        {
            get; set;
        }

        /// <summary>
        /// This identifies the time of the last official connection attempt to the driver.
        /// </summary>
        [DoNotSerialize]
        public DateTime LastAttemptTime
        {
            get; set;
        }

        /// <summary>
        /// This identifies whether the driver is currently connected.
        /// 
        /// There is an issue with this - it only applies to the connection to the driver 
        /// and not any underlying device communications with the field devices - by default
        /// it is all the same, as a connection is not maintained
        /// </summary>
        public virtual bool IsOnline
        {
            get; set;
        }

        // For devices, this is true by default, so that comm methods and sub/associated drivers are required.
        // For non-device drivers, it may not be true, like there is no comm method or sub/associated driver required, so it is false.
        public virtual bool CommMethodRequired
        {
            get { return true; }
        }

        // no need for a UI, this is just to create a rule that the comm method list of this driver should not be empty
        public bool NoCommMethod
        {
            get { return CommMethodRequired && (Children.Count == 0 && CommDLLs != null); }
        }

        /// <summary>
        /// Read by the MustBeFalse rule on IsEnabled. With an empty panel list this is true.
        /// </summary>
        public bool NoPanels
        {
            get { return RTUList.Count == 0; }
        }

        #region overridable properties

        public static string DefaultImageKey
        {
            get { return "ISDriver"; }
        }

        // derived driver classes must override this or many common tools will break
        public virtual LicenseInfoMessage.DriverClasses DriverClass
        {
            get { return LicenseInfoMessage.DriverClasses.To_Be_Determined; }
        }

        // derived drivers may want to override this to better describe the kind of device used in the RTUs list
        public virtual string GenericPanelType
        {
            get { return "Panel"; }
        }

        // most drivers use this, a few do not so they will override this
        public virtual bool HasMessages
        {
            get { return true; }
        }

        public virtual bool HasDriverServiceDriver
        {
            get { return true; }
        }

        public virtual bool ValidRTU(string rtuEntry)
        {
            return true;
        }

        // drivers which do not have RTUs need to override this and return false
        public virtual bool HasRTUs
        {
            get { return true; }
        }

        #endregion

        /// <summary>
        /// Defaults are set here, so every derived driver starts from the same values before its
        /// own constructor runs.
        /// </summary>
        protected ISDriver()
        {
            Init();
        }

        /// <summary>
        /// Public so a driver can be reset. Calling it again renames the driver to "New Driver" and
        /// replaces both lists with new empty ones, dropping any assigned panels and computers.
        /// </summary>
        public void Init()
        {
            // parent constructor
            Name = "New Driver";

            // general type constructor                  
            RTUList = new List<ISRTU>();
            ComputerList = new List<ISComputer>();
            // Send-queue defaults. Derived drivers and the UI may change them after construction.
            Retries = 3;
            Timeout = 1000;
            Interval = 250;
            DefaultRetryStartDelay = true;
            RetryStartDelay = 15;

            EngineMsgsEnabled = false;
            DriverMsgsEnabled = false;
            TranslationMsgsEnabled = false;
            CommMsgsEnabled = false;
            MsgsToOutputDebugEnabled = false;
            MsgsToFileEnabled = false;
            // All message logging starts off, but the log file is deleted at startup by default.
            DeleteAtStartup = true;
        }

        /// <summary>
        /// Copies only the logging options from updateWith. IsEnabled, the panel and computer
        /// lists, and the send-queue settings are not copied here.
        /// </summary>
        public override void Update(ISObject updateWith)
        {
            base.Update(updateWith);

            ISDriver ud = updateWith as ISDriver;

            EngineMsgsEnabled = ud.EngineMsgsEnabled;
            DriverMsgsEnabled = ud.DriverMsgsEnabled;
            TranslationMsgsEnabled = ud.TranslationMsgsEnabled;
            CommMsgsEnabled = ud.CommMsgsEnabled;
            MsgsToOutputDebugEnabled = ud.MsgsToOutputDebugEnabled;
            MsgsToFileEnabled = ud.MsgsToFileEnabled;
            DeleteAtStartup = ud.DeleteAtStartup;
            OutputFilename = ud.OutputFilename;
        }

        public virtual string GetDefault(string commType, string name)
        {
            return "";
        }

        /// <summary>
        /// Only bringing the driver online or offline is allowed. Every other action is refused.
        /// </summary>
        public override bool IsValidAction(ActionType actionType)
        {
            switch (actionType)
            {
                case ActionType.OnlineDriver:
                    return true;
                case ActionType.OfflineDriver:
                    return true;
                default:
                    return false;
            }
        }

        public override List<PropertyError> Validate()
        {
            List<PropertyError> PEList = base.Validate();

            if (PEList == null)
                PEList = new List<PropertyError>();

            // Errors are attached to the RTUList property, so the UI reports them against the
            // panel list.
            PropertyInfo pi = this.GetType().GetProperty("RTUList");

            foreach (ISRTU rtu in RTUList)
            {
                // Each panel in this driver's list is checked against every other root driver. The
                // ID test skips this driver's own entry. A panel found in two other drivers adds
                // two errors.
                foreach (ISDriver d in Project.Root_Drivers)
                {
                    if ((d.ID != this.ID) && d.RTUList.Contains(rtu))
                        PEList.Add(new PropertyError(String.Format("{0} is already assigned to the Panel List for {1}", rtu, d), pi, null, null));
                }
            }

            // Callers get null, not an empty list, when there are no errors. This holds even when
            // base.Validate returned an empty list.
            if (PEList.Count > 0)
                return PEList;

            return null;
        }

        public override bool CanEvaluate
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// The int values here must match the casts in Evaluate. Otherwise a selection matches
        /// nothing.
        /// </summary>
        public override List<ComboItem> GetEvaluationSelections(UIStringTable stringTable)
        {
            List<ComboItem> selections = new List<ComboItem>();
            selections.Add(new ComboItem("Enabled", (int)DriverSelectionType.Enabled));
            selections.Add(new ComboItem("Disabled", (int)DriverSelectionType.Disabled));
            return selections;
        }

        public override bool Evaluate(int selectionValue)
        {
            switch ((DriverSelectionType)selectionValue)
            {
                case DriverSelectionType.Enabled:
                    return this.IsEnabled;

                case DriverSelectionType.Disabled:
                    return !this.IsEnabled;

                // Any value that is not Enabled or Disabled returns false, so the driver is left
                // out of the filter.
                default:
                    return false;
            }
        }


        public override List<ISObject> UpgradeNecessaryCheck()
        {
            // base class
            base.UpgradeNecessaryCheck();

            // new to 4.0 - if there is no output filename - created by XML upgrade - use the one from previous releases
            if (String.IsNullOrEmpty(OutputFilename))
                OutputFilename = $"[{ID}] {Name}.txt";

            // Always returns null, whether or not the file name was filled in.
            return null;
        }
    }
}
