/*
 * Declares the namespace's shared enumerations: error severities, download kinds, attachment and
 * card-read results, connection and field types, history event kinds, click kinds, database match
 * operations and response flags. Four of them are byte-backed with explicit hex values, so each
 * member fits in a single byte.
 */
namespace CaldaVan.ZendeTro
{
	using System;

	#region Global enums
	
	/// <summary>
	/// Values run from 0 for Exception to 5 for Debug, so numeric order matches the listed order.
	/// </summary>
	public enum DBErrorLevel
	{
		Exception = 0,
		Warning = 1,
		Notice = 2,
		Info = 3,
		Log = 4,
		Debug = 5
	}

	public enum DownloadType : byte
	{
		None = 0x00,
		Firmware = 0x01,
		Settings = 0x02,
		Cards = 0x03,
		TimeZones = 0x04,
		Holidays = 0x05,
		Access = 0x06,
		Complete = 0x07,
		AutoDetect = 0x08,
		Reset = 0x09,
		Time = 0x0A,
		SetID = 0x0B,
		AssignedCards = 0x0C
	}
	
	/// <summary>
	/// No member is 0, so default(AttachmentStatus) is an unnamed value rather than any listed
	/// status.
	/// </summary>
	public enum AttachmentStatus : byte
	{
		Success = 0x01,
		NoDriverDLL = 0x02,
		NoCommDLL = 0x03,
		UnknownFailure = 0xFF
	}

	/// <summary>
	/// Values run without gaps from 0x00 to 0x32; Unknown sits apart at 0xFF, the byte maximum.
	/// </summary>
	public enum CardReadType : byte
	{
		ValidRead = 0x00,
		CardNotAssigned = 0x01,
		InvalidSiteCode = 0x02,
		ParityError = 0x03,
		TimezoneViolation = 0x04,
		PinNotEntered = 0x05,
		InvalidPin = 0x06,
		ValidPin = 0x07,
		TwoManViolation = 0x08,
		TwoManTimeout = 0x09,
		Reserved = 0x0A,
		GuardCard = 0x0B,
		TimezoneViolationReader = 0x0C,
		CardNotInDatabase = 0x0D,
		PassbackViolation = 0x0E,
		AccessGranted = 0x0F,
		CardInactive = 0x10,
		CardExpired = 0x11,
		InvalidReader = 0x12,
		EventLockout = 0x13,
		CostGTCredit = 0x14,
		EscortRequired = 0x15,
		NotAnEscort = 0x16,
		TMPORAuth1 = 0x17,
		TMPORAuth2 = 0x18,
		PinRetryErr = 0x19,
		AuthTimeout = 0x1A,
		ParkEntryErr = 0x1B,
		ParkExitErr = 0x1C,
		BuildingEntryErr = 0x1D,
		BuildingExitErr = 0x1E,
		DeptEntryErr = 0x1F,
		DeptExitErr = 0x20,
		SoftEntryExitErr = 0x21,
		Duress = 0x22,
		AuthAndEscorted = 0x23,
		AuthEscort = 0x24,
		InvalidFloorButton = 0x25,
		FloorButtonPressed = 0x26,
		AccessGrantedUnused = 0x27,
		ExceededThreshold = 0x28,
		InterlockViolation = 0x29,
		ValidKeypadCommandUse = 0x2A,
		InvalidKeypadCommand = 0x2B,
		InvalidKeypadValidation = 0x2C,
		InvalidKeypadUse = 0x2D,
		DisabledReader = 0x2E,
		LowBatteryStrength = 0x2F,
		ExitPointAlarm = 0x30,
		Loiter = 0x31,
		BandAlarm = 0x32,
		Unknown = 0xFF
	}

	public enum ConnectionType : byte
	{
		Unknown		= 0x00,
		Client		= 0x01,
		Driver		= 0x02
	}

	/// <summary>
	/// No explicit values are given, so None is 0 and the default, and inserting a member shifts
	/// the values of every later one.
	/// </summary>
	public enum FieldType
	{
		None,
		Unknown,
		Guid,
		String,
		Boolean,
		Byte,
		Int16,
		Int32,
		Int64,
		Decimal,
		Single,
		Double,
		DateTime,
		TimeSpan,
		Binary,
		Date
	}

	public enum SpecialFieldType
	{
		None,
		Photo,
		Signature,
		Fingerprint
	}

	public enum HistoryEventType
	{
		/// <summary>
		/// No Event
		/// </summary>
		None,
		/// <summary>
		/// Card
		/// </summary>
		Card,
		/// <summary>
		/// Input / Output
		/// </summary>
		IO,
		/// <summary>
		/// Exception
		/// </summary>
		Exception,
		/// <summary>
		/// Download
		/// </summary>
		Download,
		/// <summary>
		/// Client
		/// </summary>
		Client,
		/// <summary>
		/// Alarm
		/// </summary>
		Alarm
	}

	public enum ObjectClickType
	{
		MouseDown,
		MouseUp,
		MouseEnter,
		MouseLeave
	}

	public enum DbOperation
	{
		AllEqual,
		AnyLike,
		MultiAllLike
	}

	[Flags]
	public enum DBMessageResponseFlags
	{
		None = 0,
		NoClientReportingOnSuccess = 1
	}
	
	#endregion
}
