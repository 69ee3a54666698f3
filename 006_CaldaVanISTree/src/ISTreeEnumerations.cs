/*
 * Declares the shared enumerations of the CaldaVan.ISTree namespace, plus one interface with a
 * two-index indexer. The enumerations cover database settings, brands and modules, action kinds,
 * state selections for doors, call stations, alarm zones and expressions, view options, queue
 * buttons and columns, and drawing styles. Most members take implicit sequential values, so a
 * member's number follows from its position, and inserting or reordering members shifts every
 * later value. Several enums start at an explicit number so that their values coincide with a
 * block of ExprSelectionType. The byte and short base types limit the range a member's value may
 * reach.
 */
namespace CaldaVan.ISTree
{
    /// <summary>
    /// MSSQL is 0 and PostgreSQL is explicitly 2, so the value 1 has no name; casting 1 to this
    /// type gives a value for which Enum.IsDefined returns false and ToString returns "1".
    /// </summary>
    public enum DatabaseType
    {
        MSSQL,
        PostgreSQL = 2
    }

    /// <summary>
    /// None is 0, so a field of this type that is never assigned reads as None.
    /// </summary>
    public enum DatabaseAuthenticationType
    {
        None,
        Password,
        WindowsSSPI
    }

    public enum Brand
    {
        CaldaVan,
        MASC,
        Sentient,
        ObsaRex,
        SymeMexIS
    }

    /// <summary>
    /// Ten members numbered by position, from AccessControl at 0 to VisitorManagement at 9.
    /// </summary>
    public enum Module
    {
        AccessControl,
        Badging,
        Enterprise,
        EventFormatting,
        Fingerpring,
        ISMonCtrlAPI,
        LiveVideo,
        RedundantServers,
        RFIDTagEncoding,
        VisitorManagement
    }


    /// <summary>
    /// Continuously is 0, so a default value of this type means Continuously, not Once.
    /// </summary>
    public enum Repeats
    {
        Continuously,
        Once,
        OnceEachOccurrence
    }

    public enum SearchMethod
    {
        NoRecursion,
        DepthFirst,
        BreadthFirst
    }

    /// <summary>
    /// None is last, at 4, so the default value 0 of this type is CRLF rather than None.
    /// </summary>
    public enum Terminations
    {
        CRLF,
        CR,
        LF,
        TAP,
        None
    }

    /// <summary>
    /// All 218 members take implicit values from None at 0 to RecordSearch at 217, which fits the
    /// short base type. For example, RunMacro1 through RunMacro8 are 19 through 26. A member added
    /// anywhere but the end renumbers every member after it.
    /// </summary>
    public enum ActionType : short
    {
        None,
        Display,
        Play,
        PushScreen,
        PopScreen,
        SetOn,
        SetOff,
        Pulse,
        Toggle,
        OpenDlg,
        ResetDlg,
        ForceOn,
        ForceOff,
        ClearForce,
        Shunt,
        Unshunt,
        PopUp,
        PopOff,
        Macro,
        RunMacro1,
        RunMacro2,
        RunMacro3,
        RunMacro4,
        RunMacro5,
        RunMacro6,
        RunMacro7,
        RunMacro8,
        CleanScreen,
        ShuntAlarm,
        ClearShunt,
        ShuntSet,
        GroupSet,
        GroupSetAll,
        GroupClearAll,
        GroupSetOn,
        GroupSetOff,
        SetOnPush,
        LiveCompare,
        PopUpVideo,
        PopOffVideo,
        PopUpCamera,
        PressButton,
        ReleaseButton,
        StartRecordEvent,
        StopRecordEvent,
        IntercomCall,
        IntercomSet,
        ForceMask,
        MaskComputer,
        LoadProgram,
        MoveFirst,
        MovePrevious,
        MoveNext,
        MoveLast,
        RecordAdd,
        RecordChange,
        RecordDelete,
        RecordCancel,
        RecordSave,
        SwitchInputs,
        LiveVideo,
        NetworkVideo,
        PlayVideo,
        PauseVideo,
        StopVideo,
        Open,
        Lock,
        Unlock,
        Normal,
        Arm,
        Disarm,
        NoZone,
        SelectEvent,
        AckEvent,
        ClearEvent,
        CurrentEvent,
        UpEvent,
        DownEvent,
        AckAllEvent,
        ClearAllEvent,
        StartTimerXXX,
        StopTimerXXX,
        SendCommand,
        IncrementCounter,
        DecrementCounter,
        ResetCounter,
        StartTimer,
        KillTimer,
        ForceTimer,
        LoadZero,
        LoadLow,
        LoadHigh,
        LoadMax,
        AddPreset,
        FlipOutput,
        AutoDecrementSecond,
        AutoDecrementMinute,
        ClearAutoIncrementDecrement,
        AutoIncrementSecond,
        AutoIncrementMinute,
        OverrideTPControl,
        SuspendTPControl,
        RestoreTPControl,
        FailOver,
        StartRecording,
        StopRecording,
        VirtualizePanel,
        UnvirtualizePanel,
        OnlineDriver,
        OfflineDriver,
        ForceRoutingMask,
        LockWorkstation,
        UnlockWorkstation,
        ZoneReport,
        MusterReport,
        StartMustering,
        StopMustering,
        Page,
        OverrideInterlock,
        LockDoor,
        UnlockDoor,
        PulseDoor,
        SwitchEntryCamera,
        SwitchExitCamera,
        ConnEntryIntercom,
        DiscEntryIntercom,
        ConnExitIntercom,
        DiscExitIntercom,
        StartEntryAlarm,
        StopEntryAlarm,
        StartExitAlarm,
        StopExitAlarm,
        ShuntDoorForced,
        UnshuntDoorForced,
        ShuntDOTL,
        UnshuntDOTL,
        ShuntDUTL,
        UnshuntDUTL,
        FilterNew,
        FilterBy,
        MatchExact,
        MatchPartial,
        PopUpQueue,
        SortBy,
        MatchPartialEnd,
        MatchPartialAny,
        MatchLessThan,
        MatchLessOrEqual,
        MatchGreaterThan,
        MatchGreaterOrEqual,
        FilterSet,
        MatchNotEqual,
        RunReport,
        PrintReport,
        DownloadHolidays,
        DownloadTimeZones,
        DownloadAccess,
        DownloadCards,
        DownloadSettings,
        DownloadComplete,
        DownloadFirmware,
        Authenticate,
        PopOffQueue,
        TempUnlockDoor,
        TempPulse,
        RecordBulkModify,
        PopUpDialog,
        SelectCallStation,
        DeselectCallStation,
        DisableCallStation,
        EnableCallStation,
        AckCallIn,
        ProcessCallIn,
        BulkModify,
        SelectTopEvent,
        StartScript,
        StopScript,
        PauseScript,
        ResumeScript,
        SelectZone,
        DeselectZone,
        AckZone,
        ProcessZone,
        AccessZone,
        SecureZone,
        PreviousScreen,
        SwitchLang,
        TrainingSetOn,
        TrainingSetOff,
        TrainingPulse,
        TrainingZoneAlarm,
        TrainingZoneFail,
        TrainingZoneTamper,
        TrainingZoneNormal,
        TrainingZoneCameras,
        Validate,
        DisplayNext,
        DisplayPrev,
        /// <summary>
        /// If through EndIf hold the consecutive values 198 to 206.
        /// </summary>
        If,
        IfNot,
        AndIf,
        AndIfNot,
        OrIf,
        OrIfNot,
        XorIf,
        Else,
        EndIf,
        ClearZoneTamper,
        ClearZoneFailure,
        PopUpOperatorInstr,
        PopOffOperatorInstr,
        PopUpTraining,
        PopOffTraining,
        PopUpSchedules,
        PopOffSchedules,
        PopUpRunModeCardMod,
        PopOffRunModeCardMod,
        /// <summary>
        /// RecordSearch is 217; members appended after it leave all earlier values unchanged.
        /// </summary>
        RecordSearch
    }

    /// <summary>
    /// NA starts at 26, so the members run from 26 to 46 and equal AlarmZoneNA through
    /// AlarmZoneSensor4Disabled in ExprSelectionType; for example, Tamper and AlarmZoneTamper are
    /// both 31. The value 0 has no name here.
    /// </summary>
    public enum AlarmZoneSelectionType : byte
    {
        NA=26,
        Selected,
        Accessed,
        Alarm,
        MultipleAlarm,
        Tamper,
        Failure,
        AckTimeout,
        ProcessTimeout,
        Sensor1Alarm,
        Sensor1Fail,
        Sensor1Disabled,
        Sensor2Alarm,
        Sensor2Fail,
        Sensor2Disabled,
        Sensor3Alarm,
        Sensor3Fail,
        Sensor3Disabled,
        Sensor4Alarm,
        Sensor4Fail,
        Sensor4Disabled
    }

    /// <summary>
    /// None at 0 is the default and differs from No, which is 2.
    /// </summary>
    public enum BulkUpdateValue : byte
    {
        None, Yes, No
    }

    public enum ButtonGeneralCommandType
    {
        None, Speak, Backup
    }

    /// <summary>
    /// NA starts at 17, so the members run from 17 to 25 and match CallStationNA through
    /// CallStationSecondaryCallIn in ExprSelectionType; for example, CallIn and CallStationCallIn
    /// are both 18.
    /// </summary>
    public enum CallStationSelectionType
    {
        NA=17,
        CallIn,
        Active,
        AckTimeout,
        ProcessTimeout,
        Disabled,
        Selected,
        Tamper,
        SecondaryCallIn
    }

    public enum UserTypeEnum : byte
    {
        Internal,
        LocalMachineUser,
        LocalMachineGroup,
        DomainUser,
        DomainGroup,
    }

    /// <summary>
    /// Open starts at 1, so the members run from 1 to 16 and equal Open through ExitICConn in
    /// ExprSelectionType. Here 0 has no name, while in ExprSelectionType it is None.
    /// </summary>
    public enum DoorSelectionType
    {
        Open = 1,
        Closed,
        Locked,
        Unlocked,
        Forced,
        OpenTooLong,
        UnlockedTooLong,
        CommFailure,
        EntryAlarm,
        EntryICCallIn,
        EntryICBusy,
        EntryICConn,
        ExitAlarm,
        ExitICCallIn,
        ExitICBusy,
        ExitICConn
    }

    public enum DoorType
    {
        NormalDoor,
        APBDoor,
        MusterDoor
    }

    /// <summary>
    /// Eleven classes numbered 0 to 10 by position, with names used as they stand.
    /// </summary>
    public enum DriverClass
    {
        AccessControl,
        Alarm,
        CommonControl,
        CustomProtocol,
        FireAlarmControl,
        Intercom_IPTelephony,
        Miscellaneous,
        PLC_OPC,
        Perimeter,
        RFID,
        Video,
    }

    /// <summary>
    /// Enabled is 1 and Disabled is 2, so the default value 0 is neither.
    /// </summary>
    public enum DriverSelectionType
    {
        Enabled = 1,
        Disabled
    }

    public enum ExprOperatorType : byte
    {
        None,
        Or,
        And,
        XOr,
        Not
    }

    /// <summary>
    /// Not is 3 here but 4 in ExprOperatorType, so casting between the two enums does not carry Not
    /// across.
    /// </summary>
    public enum ExprQualifierType : byte
    {
        None, ACK, Shunt, Not
    }

    /// <summary>
    /// Values fall into blocks: None at 0, door states 1 to 16, call-station states 17 to 25,
    /// alarm-zone states 26 to 46, panel states 47 to 56 and interlock states 57 to 59. Values 60
    /// to 99 have no name, and the Accutech block runs from 100 to 107, within the byte range.
    /// </summary>
    public enum ExprSelectionType : byte
    {
        None,
        Open,
        Closed,
        Locked,
        Unlocked,
        Forced,
        OpenTooLong,
        UnlockedTooLong,
        CommFailure,
        EntryAlarm,
        EntryICCallIn,
        EntryICBusy,
        EntryICConn,
        ExitAlarm,
        ExitICCallIn,
        ExitICBusy,
        ExitICConn,
        CallStationNA,
        CallStationCallIn,
        CallStationActive,
        CallStationAckTimeout,
        CallStationProcessTimeout,
        CallStationDisabled,
        CallStationSelected,
        CallStationTamper,
        CallStationSecondaryCallIn,
        AlarmZoneNA,
        AlarmZoneSelected,
        AlarmZoneAccessed,
        AlarmZoneAlarm,
        AlarmZoneMultipleAlarm,
        AlarmZoneTamper,
        AlarmZoneFailure,
        AlarmZoneAckTimeout,
        AlarmZoneProcessTimeout,
        AlarmZoneSensor1Alarm,
        AlarmZoneSensor1Fail,
        AlarmZoneSensor1Disabled,
        AlarmZoneSensor2Alarm,
        AlarmZoneSensor2Fail,
        AlarmZoneSensor2Disabled,
        AlarmZoneSensor3Alarm,
        AlarmZoneSensor3Fail,
        AlarmZoneSensor3Disabled,
        AlarmZoneSensor4Alarm,
        AlarmZoneSensor4Fail,
        AlarmZoneSensor4Disabled,
        PanelVirtual,
        PanelDriverOffline,
        PanelHardwareFault,
        PanelDownloadHolidays,
        PanelDownloadTimeZones,
        PanelDownloadAccess,
        PanelDownloadCards,
        PanelDownloadSettings,
        PanelDownloadComplete,
        PanelDownloadFirmware,
        InterlockUnsecure,
        InterlockOverridden,
        InterlockAlarmDisabled,
        /// <summary>
        /// The explicit 100 restarts the numbering, so members added before this line leave the
        /// Accutech values at 100 to 107 as long as the earlier block stays below 100.
        /// </summary>
        AccutechReset=100,
        AccutechSupervision,
        AccutechLoiter,
        AccutechLoiterBypass,
        AccutechAjar,
        AccutechExit,
        AccutechLockedDown,
        AccutechBandRemoval
    }

    /// <summary>
    /// Full is 0 and therefore the default; the int base type is the same as an enum's default.
    /// </summary>
    public enum CaldaVanModel : int
    {
        Full,
        Lite,
        IntelliTrack
    }

    public enum PointType : byte
    {
        IO,
        Monitor,
        Keyboard,
        Camera,
        Preset,
    }

    /// <summary>
    /// None at 0 is the default; SystemNotificationPoints is 9.
    /// </summary>
    public enum SpecialRTUType : byte
    {
        None,
        Timers,
        Counters,
        VirtualPoints,
        SystemTimePeriods,
        SystemSchedules,
        ScheduledEvents,
        AutomationObjects,
        CustomScripts,
        SystemNotificationPoints
    }

    /// <summary>
    /// Numbering starts at 1, and the blank lines only group members without changing their values.
    /// For example, AccessManagement is 6, PointStatus 21, Exit 33 and AccutechHidePhoto 36. The
    /// value 0 has no name.
    /// </summary>
    public enum UserViewOptions
    {
        Live = 1,
        LiveShowTree,
        LiveShowTreePointSetting,
        Design,
        DesignUserMaint,

        AccessManagement,
        AccessManagementTokenAdd,
        AccessManagementTokenEdit,
        AccessManagementPhotoMaint,
        AccessManagementTokenDelete,
        AccessManagementTokenAccess,
        AccessManagementTokenCardGroups,
        AccessManagementTokenBadge,
        AccessManagementTokenAction,
        AccessManagementTokenActivity,
        AccessManagementTokenVehicle,
        AccessManagementTokenVisitor,
        AccessManagementHolidayMaint,
        AccessManagementTimeZoneMaint,
        AccessManagementAccessSetMaint,

        PointStatus,
        PointStatusSimulation,

        Documentation,
        Reporting,
        HardwareManagement,
        HardwareManagementConfig,
        Activity,

        ScheduledEvents,
        ScheduledEventsConfig,

        VideoManagement,
        VideoSearch,

        UserPrograms,

        Exit,

        Accutech,
        AccutechHideTagList,
        AccutechHidePhoto
    }

    /// <summary>
    /// None at 0 is the default; AckClearAndClose is 4.
    /// </summary>
    public enum AckOperation : int
    {
        None,
        AckOnly,
        AckAndClose,
        AckAndClear,
        AckClearAndClose,
    }

    public enum ClearOperation : int
    {
        None,
        ClearOnly,
        ClearAndClose,
    }

    /// <summary>
    /// Center is 2 here and in VertJust, with Left and Right at 0 and 1.
    /// </summary>
    public enum HorizJust : byte
    {
        Left,
        Right,
        Center
    }

    /// <summary>
    /// Top is 0 and Bottom is 1, matching Left and Right in HorizJust by number.
    /// </summary>
    public enum VertJust : byte
    {
        Top,
        Bottom,
        Center
    }

    public enum APBThresholdViolationType : byte
    {
        HardViolation, DenyAccess, RevokeAccess
    }

    /// <summary>
    /// Hard_AntiPassback is 0, so the default value of this type is the hard variant.
    /// </summary>
    public enum APBType : int
    {
        Hard_AntiPassback, Soft_AntiPassback
    }

    /// <summary>
    /// Members run from 1 to 13 and are numbered differently from UserViewOptions; for example,
    /// DesignView is 2 while Design is 4. A numeric cast between the two enums therefore does not
    /// map matching views.
    /// </summary>
    public enum ViewTypeEnum : byte
    {
        LiveView = 1, DesignView, AccessManagementView,
        PointStatusView, DocumentationView, ReportingView,
        HardwareManagementView, ActivityView, ScheduledEventsView,
        VideoManagementView, VideoSearchView, UserProgramsView,
        AccutechView
    }

    public enum PolyLineStyle
    {
        Solid, Dash, Dot, DashDot, DashDotDot
    }

    public enum HeaderStyles
    {
        Name, Custom, None
    }

    /// <summary>
    /// Name is 0 and the default; None is last, at 7.
    /// </summary>
    public enum BodyStyles
    {
        Name, ValueName, LabelObjectText, StateText, OperatorInstructions, Notes, Custom, None
    }

    public enum FillStyles : byte
    {
        NoFill, SolidFill, GradientFill, TextureFill
    }

    public enum DropShadowStyles : byte
    {
        TopLeft, TopRight, BottomLeft, BottomRight
    }

    /// <summary>
    /// NONE is last, at 8, after the eight real buttons numbered 0 to 7.
    /// </summary>
    public enum AlarmQueueButtonEnum : byte
    {
        Select,
        Action,
        Up,
        Down,
        Ack,
        AckAll,
        Clear,
        ClearAll,
        NONE
    }

    public enum ShuntForceQueueButtonEnum : byte
    {
        Up,
        Down,
        ClearForce,
        ClearAllForces,
        ClearShunt,
        ClearAllShunts,
        NONE
    }

    /// <summary>
    /// None sits in the middle at 11, with OriginalDate at 12 and OriginalTime at 13 after it, so
    /// None is not an upper bound on the real columns.
    /// </summary>
    public enum AlarmQueueColumnEnum : byte
    {
        Description,
        Status,
        Priority,
        Date,
        Time,
        Count,
        Card,
        AckedBy,
        Screen,
        Zone,
        ZoneGroup,
        None,
        OriginalDate,
        OriginalTime
    }

    /// <summary>
    /// NONE is 8, after the eight columns numbered 0 to 7.
    /// </summary>
    public enum ShuntForceQueueColumnEnum : byte
    {
        Panel,
        PointType,
        PointName,
        AlarmShunted,
        PointShunted,
        ForcedOn,
        ForcedOff,
        ForcedNormal,
        NONE
    }

    public enum EmailActionType : byte
    {
        EmailOnHigh,
        EmailOnLow,
        EmailOnChange,
    }

    public enum PointSelectionType
    {
        State,
        Forced,
        Shunted
    }

    /// <summary>
    /// The 32 members run from NoFrame at 0 to PolyCircuitLine at 31. For example, PolyLine is 16,
    /// Polygon 17 and DatabaseFieldControl 18.
    /// </summary>
    public enum ScreenObjectStyle : byte
    {
        NoFrame, Button, Rectangle, RoundedRect, Ellipse, Triangle, Diamond,
        Pentagon, Hexagon, Octagon, Arrow, FourPointedStar, FivePointedStar,
        Cube, Cylinder, CircleSlash, PolyLine, Polygon, DatabaseFieldControl,
        DatabaseFieldDisplay, DatabaseGrid, DatabaseSideBySide, CardActivity,
        ScreenList, VideoDisplay, DBFieldNoFrame, DBFieldFrame, DBFieldRectangle,
        DBFieldRoundedRect, DBFieldEllipse, SharedStyle, PolyCircuitLine
    }

    /// <summary>
    /// Nine styles numbered 0 to 8, with FromCenter last.
    /// </summary>
    public enum GradientStyles : byte
    {
        Horizontal,
        HorizontalTriBand,
        Vertical,
        VerticalTriBand,
        DiagonalUp,
        DiagonalUpTriBand,
        DiagonalDown,
        DiagonalDownTriBand,
        FromCenter
    }

    public enum TourType : byte
    {
        Sequenced, Random
    }

    public enum Position : byte
    {
        Top, Bottom, Right, Left
    }

    public enum ScreenActions
    {
        OnDisplay,
        OnDismiss
    }

    /// <summary>
    /// Exit is 0 and therefore the default.
    /// </summary>
    public enum ShutdownActions
    {
        Exit,
        Logout,
        AutoRetry
    }

    public enum BackupSchedule : byte
    {
        Daily, Weekly, Monthly
    }

    public enum GenProtoNodeType
    {
        General,
        IO,
        Camera,
        IntercomStation,
        Label,
        Preset
    }

    /// <summary>
    /// None is 0 and the default; ListOnly is 7.
    /// </summary>
    public enum PlaceholderType : byte
    {
        None, StaticRoot, Root, RootWithGroups, Group, RootWithFolders, Folder, ListOnly
    }

    public enum TimeoutInterval
    {
        Milliseconds, Seconds, Minutes
    }

    public enum DBControlType
    {
        EditText, MultilineText, ComboBox, DateTime, CheckBox
    }

    /// <summary>
    /// Nine operators numbered 0 to 8, from Equals to GreaterThanOrEqual.
    /// </summary>
    public enum DBFilterOp
    {
        Equals, NotEqual, StartsWith, EndsWith, Contains,
        LessThan, LessThanOrEqual, GreaterThan, GreaterThanOrEqual
    }

    /// <summary>
    /// Implementers expose items addressed by two integers, an array index and an action index, and
    /// both getting and setting are required.
    /// </summary>
    public interface IComboActionInterface
    {
        ActionItem this[int arrayIndex, int actionIndex] { get; set; }
    }
}
