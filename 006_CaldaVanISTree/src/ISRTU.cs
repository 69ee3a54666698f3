/*
 * Models a panel (RTU) node in the project tree as a base class whose virtual members give default
 * answers that derived panel types override. SpecialRTUType decides whether the node is an
 * ordinary panel (None) or a container for system objects such as timers or counters. That one
 * value drives the image keys, whether children can be added or deleted, which placeholder group
 * CreateChild makes, and whether the panel takes part in expression evaluation. The
 * download-required flags are updated from messages through UpdateDownloadRequired. Driver finds
 * the owning driver by scanning the project's root drivers for an RTU with the same ID.
 */
using System;
using System.Collections.Generic;
using CaldaVan.UIFramework;
using CaldaVan.CommonUtil;
using CaldaVan.ZendeTro;

namespace CaldaVan.ISTree
{
    [Layout(UIFramework.LayoutType.StackedItemControl, false)]
    public class ISRTU : ISObject
    {
        /// <summary>
        /// None means an ordinary panel. Any other value turns this RTU into a container for system
        /// objects, which enables CanAdd and CanDeleteChild, disables CanEvaluate, and selects the
        /// image keys and the placeholder type used by CreateChild.
        /// </summary>
        public SpecialRTUType SpecialRTUType { get; set; }

        //Used to upload the event buffer from specified time for the panel. only used for events not read by the driver.
        [ControlType(UIControlType.PageDouble, Label = "Event buffer delta (min):", LabelID = "EVENTBUFFERDELTA")]
        public ushort EventBufferDelta { get; set; }

        #region Virtual RTU constants - No longer used, but can't be removed because the data's already serialized on customer machines.

        [ControlType(UIControlType.ComboEditPoint, Label = "Virtual Point:", LabelID = "VIRTUALPOINT")]
        [RuleType(UIRuleType.ValidationType, DataType = typeof(ISIOPoint))]
        public ISIOPoint VirtualPoint { get; set; }

        #endregion

        #region Virtual RTU

        [ControlType(UIControlType.CheckBox, Label = "Virtual:", LabelID = "VIRTUAL")]
        public bool Virtual { get; set; }

        #endregion

        [ControlType(UIControlType.Label, Label = "Firmware Version:", LabelID = "FIRMWAREVERSION")]
        [RuleType(UIRuleType.NonEditable)]
        public string FirmwareVersion { get; set; }

        #region RTU downloads.

        /// <summary>
        /// UpdateDownloadRequired sets exactly one of these flags per DownloadType message; each
        /// flag has a public setter as well.
        /// </summary>
        public bool DownloadHolidaysRequired { get; set; }

        public bool DownloadTimeZonesRequired { get; set; }

        public bool DownloadAccessEntriesRequired { get; set; }

        public bool DownloadSettingsRequired { get; set; }

        public bool DownloadCardsRequired { get; set; }

        public bool DownloadCompleteRequired { get; set; }

        public bool DownloadFirmwareRequired { get; set; }

        #endregion

        /// <summary>
        /// The base panel reports zero IO points, readers and cameras; derived panel classes
        /// override these counts.
        /// </summary>
        public virtual int IOCount { get { return 0; } }

        public virtual int ReaderCount { get { return 0; } }

        public virtual int CameraCount { get { return 0; } }

        #region Panel card format definition.

        /// <summary>
        /// The base returns a new empty list on each call, while PersonnelColumns returns null, so
        /// callers must handle both an empty result and a null one.
        /// </summary>
        public virtual List<ColumnInfo> CardColumns { get { return new List<ColumnInfo>(); } }

        #endregion

        #region Card Info lists.

        public virtual List<ColumnInfo> PersonnelColumns { get { return null; } }

        #endregion

        public virtual bool HasAlarmLocations { get { return false; } }

        /// <summary>
        /// With no status point the panel counts as online; otherwise a status point whose State is
        /// true means offline. For example, State true gives Online false.
        /// </summary>
        public virtual bool Online { get { return PanelStatusPoint == null ? true : !PanelStatusPoint.State; } }

        /// <summary>
        /// Matching is by ID rather than by reference, and the first driver listing a matching RTU
        /// wins. The scan visits every RTU of every root driver, and the result is null when no
        /// driver lists this panel.
        /// </summary>
        public ISDriver Driver
        {
            get
            {
                //	Resolve the driver from the list of RTUs of the
                //	project's root drivers.
                foreach (ISDriver driver in Project.Root_Drivers)
                    foreach (ISRTU rtu in driver.RTUList)
                        if (rtu.ID == ID)
                            return driver;

                return null;
            }
        }

        /// <summary>
        /// For None the default branch tests the runtime type. IsSubclassOf is false when the
        /// runtime type equals the tested type, so only classes derived from those three types get
        /// the matching key; anything else gets "ISRTU".
        /// </summary>
        public override string ImageKey
        {
            get
            {
                switch (SpecialRTUType)
                {
                    case SpecialRTUType.Timers:
                        return "ISTimer";
                    case SpecialRTUType.Counters:
                        return "ISCounter";
                    case SpecialRTUType.VirtualPoints:
                        return "ISIOPoint";
                    case SpecialRTUType.SystemTimePeriods:
                        return "ISTimePeriod";
                    case SpecialRTUType.SystemSchedules:
                        return "ISSystemSchedule";
                    case SpecialRTUType.ScheduledEvents:
                        return "ISScheduledEvent";
                    case SpecialRTUType.AutomationObjects:
                        return "ISAutomationObject";
                    case SpecialRTUType.CustomScripts:
                        return "ISCustomScript";
                    case SpecialRTUType.SystemNotificationPoints:
                        return "ISAlarmPoint";
                    default:
                        if (GetType().IsSubclassOf(typeof(ISAccessPanelRTU)))
                            return "ISAccessPanelRTU";
                        else if (GetType().IsSubclassOf(typeof(ISVideoRTU))) 
                            return "ISVideoRTU";
                        else if (GetType().IsSubclassOf(typeof(ISIntercomRTU)))
                            return "ISIntercomRTU";
                        else
                            return "ISRTU";
                }
            }
        }

        /// <summary>
        /// A counter value gets its own key whatever the RTU type; otherwise the mapping is the
        /// same as ImageKey, with "ISIOPoint" as the fallback.
        /// </summary>
        public virtual string IOPointImageKey(ISIOPoint point)
        {
            if (point is ISCounterValue)
                return "ISCounterValue";
            else
                switch (SpecialRTUType)
                {
                    case SpecialRTUType.Timers:
                        return "ISTimer";
                    case SpecialRTUType.Counters:
                        return "ISCounter";
                    case SpecialRTUType.VirtualPoints:
                        return "ISIOPoint";
                    case SpecialRTUType.SystemTimePeriods:
                        return "ISTimePeriod";
                    case SpecialRTUType.SystemSchedules:
                        return "ISSystemSchedule";
                    case SpecialRTUType.ScheduledEvents:
                        return "ISScheduledEvent";
                    case SpecialRTUType.AutomationObjects:
                        return "ISAutomationObject";
                    case SpecialRTUType.CustomScripts:
                        return "ISCustomScript";
                    case SpecialRTUType.SystemNotificationPoints:
                        return "ISAlarmPoint";
                    default:
                        return "ISIOPoint";
                }
        }

        /// <summary>
        /// Null means the base panel supplies no specific key for placeholders; derived panels can
        /// override this.
        /// </summary>
        public virtual string PlaceholderImageKey(ISPlaceholder placeholder)
        {
            // return default.
            return null;
        }

        public ISRTU()
            : base()
        {
            Name = "New Panel";
            SpecialRTUType = SpecialRTUType.None;
            FirmwareVersion = "<none>";
        }

        /// <summary>
        /// Chaining to this() applies the defaults first, so only the special type differs from a
        /// plain new panel.
        /// </summary>
        public ISRTU(SpecialRTUType specialRTUType)
            : this()
        {
            SpecialRTUType = specialRTUType;
        }

        /// <summary>
        /// The value is computed from SpecialRTUType, so it is excluded from serialization.
        /// </summary>
        [DoNotSerialize()]
        public override bool CanAdd
        {
            get
            {
                // Only special RTUs can have child objects added.
                return SpecialRTUType != SpecialRTUType.None;
            }
        }

        public virtual bool CanDeleteChild(ISObject child)
        {
            // Only special RTUs can have their child objects deleted.
            return SpecialRTUType != SpecialRTUType.None;
        }

        public virtual bool SupportsAction(ActionType action)
        {
            // Standard RTUs do not support any actions.
            return false;
        }

        /// <summary>
        /// The base reports that no download is needed and leaves the list null, so callers must
        /// check the return value before using downloadTypes.
        /// </summary>
        public virtual bool DownloadRequiredUpdateCheck(ISObject obj, bool added, bool deleted, out List<DownloadType> downloadTypes)
        {
            downloadTypes = null;
            return false;
        }

        public virtual bool DownloadRequiredCheck(ISIOPoint point)
        {
            return false;
        }

        public virtual object CardInfo(List<ColumnInfo> columns, List<object> values, List<int> accessEntries)
        {
            //	CardInfo is used to encode a card information for the device in question.
            //	Used by the panel property page to move card info between the the client
            //	and the server... the derived class is responsible for encoding/decoding
            //	this object.

            return null;
        }

        /// <summary>
        /// Maps the special type to a child object type and a group label. Counters, for example,
        /// yields a list-only placeholder for ISCounter named "New Counter Group". VirtualPoints
        /// and SystemNotificationPoints both use ISIOPoint, and an ordinary panel gets null.
        /// </summary>
        public override ISObject CreateChild()
        {
            // Placeholders are created for special RTUs.
            string groupName = "";
            Type type = null;
            switch (SpecialRTUType)
            {
                case SpecialRTUType.Timers:
                    type = typeof(ISTimer);
                    groupName = "Timer";
                    break;
                case SpecialRTUType.Counters:
                    type = typeof(ISCounter);
                    groupName = "Counter";
                    break;
                case SpecialRTUType.VirtualPoints:
                    type = typeof(ISIOPoint);
                    groupName = "Virtual Point";
                    break;
                case SpecialRTUType.SystemTimePeriods:
                    type = typeof(ISSystemTimePeriod);
                    groupName = "System Time Period";
                    break;
                case SpecialRTUType.SystemSchedules:
                    type = typeof(ISSystemSchedule);
                    groupName = "System Schedule";
                    break;
                case SpecialRTUType.ScheduledEvents:
                    type = typeof(ISScheduledEvent);
                    groupName = "Scheduled Event";
                    break;
                case SpecialRTUType.AutomationObjects:
                    type = typeof(ISAutomationObject);
                    groupName = "Automation Object";
                    break;
                case SpecialRTUType.CustomScripts:
                    type = typeof(ISCustomScript);
                    groupName = "Custom Script";
                    break;
                case SpecialRTUType.SystemNotificationPoints:
                    type = typeof(ISIOPoint);
                    groupName = "System Notification Points";
                    break;
            }
            if (type == null)
                return null;
            ISPlaceholder ph = new ISPlaceholder(PlaceholderType.ListOnly, type);
            ph.Name = "New " + groupName + " Group";
            // The new group starts with an empty member list.
            ph.Children = new List<ISObject>();
            return ph;
        }

        /// <summary>
        /// Each call builds a new list holding the single vendor "System Tools".
        /// </summary>
        public virtual List<string> Vendors
        {
            get
            {
                List<string> vendors = new List<string>();
                vendors.Add("System Tools");

                return vendors;
            }
        }

        /// <summary>
        /// The base ignores the vendor argument and returns the four device names that CreateRTU
        /// recognises.
        /// </summary>
        public virtual List<string> GetDevices(string vendor)
        {
            List<string> devices = new List<string>();
            devices.Add("Virtual Points");
            devices.Add("Automation Objects");
            devices.Add("Counters");
            devices.Add("Timers");

            return devices;
        }

        /// <summary>
        /// The device string alone selects the special type, and the project and driver arguments
        /// are not used here. For example, "Counters" yields a Counters RTU named "Counters".
        /// </summary>
        public virtual ISRTU CreateRTU(string vendor, string device, ISProject project, ISDriver driver = null)
        {
            ISRTU rtu = null;
            if (device == "Virtual Points")
                rtu = new ISRTU(SpecialRTUType.VirtualPoints);
            else if (device == "Automation Objects")
                rtu = new ISRTU(SpecialRTUType.AutomationObjects);
            else if (device == "Counters")
                rtu = new ISRTU(SpecialRTUType.Counters);
            else if (device == "Timers")
                rtu = new ISRTU(SpecialRTUType.Timers);

            rtu.Name = device;

            return rtu;
        }

        /// <summary>
        /// The base panel reports that it is server-side.
        /// </summary>
        public virtual bool IsServerSideRTU
        {
            get { return true; }
        }

        /// <summary>
        /// Because the base returns null here, Online is always true for panels that do not
        /// override this.
        /// </summary>
        public virtual ISIOPoint PanelStatusPoint
        {
            get { return null; }
        }

        public virtual bool CanDownload(DownloadType type)
        {
            return false;
        }

        /// <summary>
        /// Plain virtual auto-properties with no logic; derived panels may override them.
        /// </summary>
        public virtual bool DriverOnline { get; set; }
        public virtual bool PanelActive { get; set; }

        /// <summary>
        /// Copies NewState into the flag that matches the message's DownloadType; any other type
        /// leaves every flag unchanged.
        /// </summary>
        public void UpdateDownloadRequired(DownloadRequiredUpdateMessage msg)
        {
            switch (msg.DownloadType)
            {
                case DownloadType.Holidays: DownloadHolidaysRequired = msg.NewState; break;
                case DownloadType.TimeZones: DownloadTimeZonesRequired = msg.NewState; break;
                case DownloadType.Access: DownloadAccessEntriesRequired = msg.NewState; break;
                case DownloadType.Settings: DownloadSettingsRequired = msg.NewState; break;
                case DownloadType.Cards: DownloadCardsRequired = msg.NewState; break;
                case DownloadType.Complete: DownloadCompleteRequired = msg.NewState; break;
                case DownloadType.Firmware: DownloadFirmwareRequired = msg.NewState; break;
            }
        }

        #region Evaluation
        /// <summary>
        /// Only ordinary panels take part in evaluation; special containers do not.
        /// </summary>
        public override bool CanEvaluate { get { return SpecialRTUType == SpecialRTUType.None; } }

        /// <summary>
        /// For an ordinary panel the choices are a blank entry (value 0), Virtual and Driver
        /// Offline, with values cast from ExprSelectionType. Special RTUs defer to the base list.
        /// </summary>
        public override List<UIFramework.ComboItem> GetEvaluationSelections(UIFramework.UIStringTable stringTable)
        {
            if (SpecialRTUType == SpecialRTUType.None)
                return new List<UIFramework.ComboItem>() { new UIFramework.ComboItem("", 0), new UIFramework.ComboItem("Virtual", (int)ExprSelectionType.PanelVirtual),
                    new UIFramework.ComboItem("Driver Offline", (int)ExprSelectionType.PanelDriverOffline)};
            else
                return base.GetEvaluationSelections(stringTable);
        }

        /// <summary>
        /// Maps a selection to Virtual, to the negation of Online, or to HardwareFault. Special
        /// RTUs, unmatched values and any exception thrown by those getters all produce false.
        /// </summary>
        public override bool Evaluate(int selectionValue)
        {
            if (SpecialRTUType == SpecialRTUType.None)
                try
                {
                    switch ((ExprSelectionType)selectionValue)
                    {
                        case ExprSelectionType.PanelVirtual:
                            return Virtual;
                        case ExprSelectionType.PanelDriverOffline:
                            return !Online;
                        case ExprSelectionType.PanelHardwareFault:
                            return HardwareFault;
                    }
                }
                catch (Exception e) { }

            return false;
        }
        #endregion

        /// <summary>
        /// Special-message handling defaults: the base cannot process a message, returns empty
        /// confirmation text, and returns a null result from Process.
        /// </summary>
        public virtual bool CanProcess(PanelSpecialMessage message)
        {
            return false;
        }

        public virtual string ConfirmProcess(PanelSpecialMessage message)
        {
            return string.Empty;
        }

        public virtual Dictionary<string, object> Process(PanelSpecialMessage message)
        {
            return null;
        }

        /// <summary>
        /// The base never reports a hardware fault, so the PanelHardwareFault selection evaluates
        /// false unless this is overridden.
        /// </summary>
        public virtual bool HardwareFault { get { return false; } }

        /// <summary>
        /// Intercom defaults: no messages returned, and stations are never busy or connected.
        /// </summary>
        public virtual List<CommonUtil.MessageBase> Intercom(ISObject intercomStation, ISComputer computer, bool connect)
        {
            return null;
        }

        public virtual bool IntercomBusy(ISObject intercom)
        {
            return false;
        }

        public virtual bool IntercomConnected(ISObject intercom)
        {
            return false;
        }

        #region Whole RTU status.
        /// <summary>
        /// The base ignores the general-info message and returns false.
        /// </summary>
        public virtual bool ProcessGeneralInfo(RTUGeneralInfoMessage generalInfo)
        {
            return false;
        }
        #endregion

        #region Acceptance Testing
        /// <summary>
        /// The base reports that the holiday group is not used by this panel.
        /// </summary>
        public virtual bool HolidayGroupInUse(ISHolidayGroup holidayGroup)
        {
            return false;
        }
        #endregion
    }
}
