/*
 * Carries one card-reader event between processes as a binary message of type 0x0410. The public
 * constructor stores the event fields and at once encodes them into Data through ToBytes. The
 * constructor taking a MessageBase decodes Data back into the same properties in the same field
 * order, so the two must change together. IsValidRead and IsValidReadType sort read outcomes into
 * granted and refused, StatusText turns an outcome into display text, and ToString builds a
 * one-line log summary.
 */
namespace CaldaVan.ZendeTro
{
    using System;
    using System.IO;
    using CaldaVan.CommonUtil;

	[Message]
    [AllowSendEngine]
    public class CardReadMessage : ISMessageBase
    {
        public const short MessageType = 0x0410;

        public uint ReaderID { get; private set; }
        public DateTime Time { get; private set; }
        /// <summary>
        /// ReadType, CardholderName, NotInDatabase and TokenID have public setters, but changing
        /// them leaves Data as it was; call ToBytes again afterwards so the encoded bytes match the
        /// properties.
        /// </summary>
        public CardReadType ReadType { get; set; }
        public ulong CardNumber { get; private set; }
        public ulong SiteCode { get; private set; }
        public byte Format { get; private set; }
        public String CardholderName { get; set; }
        public bool NotInDatabase { get; set; }
        public Guid TokenID { get; set; }

        #region Constructors
        /// <summary>
        /// Encodes right away, so CardholderName must not be null, because
        /// BinaryWriter.Write(string) throws ArgumentNullException and that escapes this
        /// constructor. Time must also lie within Windows file time, which starts in 1601 UTC, or
        /// ToFileTimeUtc throws.
        /// </summary>
        public CardReadMessage(DateTime time, uint readerID, CardReadType readType, ulong cardNumber, ulong siteCode, byte format, String cardholderName, bool notInDatabase = false, Guid tokenID = new Guid())
        {
            Type = MessageType;

            Time = time;
            ReaderID = readerID;
            ReadType = readType;
            CardNumber = cardNumber;
            SiteCode = siteCode;
            Format = format;
            CardholderName = cardholderName;
            NotInDatabase = notInDatabase;
            TokenID = tokenID;

            // Data is filled here from the values just set, so a newly built message needs no
            // further call before it is sent.
            ToBytes();
        }
        #endregion

        /// <summary>
        /// A read counts as valid only when the card was found in the database and its outcome is a
        /// granted type; for example, AccessGranted with NotInDatabase true gives false.
        /// </summary>
        public bool IsValidRead
        {
            get
            {
                return !NotInDatabase ? IsValidReadType(ReadType) : false;
            }
        }

        /// <summary>
        /// Lists the outcomes that mean the holder was let in or authenticated; every other value,
        /// including numbers that CardReadType does not define, gives false.
        /// </summary>
        public static bool IsValidReadType(CardReadType readType)
        {
            switch (readType)
            {
                case CardReadType.ValidRead:
                case CardReadType.ValidPin:
                case CardReadType.GuardCard:
                case CardReadType.AccessGranted:
                case CardReadType.AuthAndEscorted:
                case CardReadType.AuthEscort:
                case CardReadType.AccessGrantedUnused:
                case CardReadType.ValidKeypadCommandUse:
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Maps each read outcome to its display label; Unknown and any value without a case, such
        /// as a decoded byte that matches no member, fall to "Unknown".
        /// </summary>
        public String StatusText
        {
            get
            {
                switch (ReadType)
                {
                    case CardReadType.ValidRead:
                        return "Valid Read";
                    case CardReadType.CardNotAssigned:
                        return "Card Not Assigned";
                    case CardReadType.InvalidSiteCode:
                        return "Invalid Site Code";
                    case CardReadType.ParityError:
                        return "Parity Error";
                    case CardReadType.TimezoneViolation:
                        return "Time Zone Violation";
                    case CardReadType.PinNotEntered:
                        return "PIN Not Entered";
                    case CardReadType.InvalidPin:
                        return "Invalid PIN";
                    case CardReadType.ValidPin:
                        return "Valid PIN";
                    case CardReadType.TwoManViolation:
                        return "Two Man Violation";
                    case CardReadType.TwoManTimeout:
                        return "Two Man Timeout";
                    case CardReadType.Reserved:
                        return "Reserved";
                    case CardReadType.GuardCard:
                        return "Guard Card";
                    case CardReadType.TimezoneViolationReader:
                        return "Time Zone Violation Reader";
                    case CardReadType.CardNotInDatabase:
                        return "Card Not In Panel Database/Downloaded";
                    case CardReadType.PassbackViolation:
                        return "Passback Violation";
                    case CardReadType.AccessGranted:
                        return "Access Granted";
                    case CardReadType.CardInactive:
                        return "Card Inactive";
                    case CardReadType.CardExpired:
                        return "Card Expired";
                    case CardReadType.InvalidReader:
                        return "Invalid Reader";
                    case CardReadType.EventLockout:
                        return "Event Lockout";
                    case CardReadType.CostGTCredit:
                        return "Cost > Credit";
                    case CardReadType.EscortRequired:
                        return "Escort Required";
                    case CardReadType.NotAnEscort:
                        return "Not an Escort";
                    case CardReadType.TMPORAuth1:
                        return "TMPOR Auth 1";
                    case CardReadType.TMPORAuth2:
                        return "TMPOR Auth 2";
                    case CardReadType.PinRetryErr:
                        return "Pin Retry Err";
                    case CardReadType.AuthTimeout:
                        return "Auth Timeout";
                    case CardReadType.ParkEntryErr:
                        return "Park Entry Error";
                    case CardReadType.ParkExitErr:
                        return "Park Exit Error";
                    case CardReadType.BuildingEntryErr:
                        return "Building Entry Error";
                    case CardReadType.BuildingExitErr:
                        return "Building Exit Error";
                    case CardReadType.DeptEntryErr:
                        return "Department Entry Error";
                    case CardReadType.DeptExitErr:
                        return "Department Exit Error";
                    case CardReadType.SoftEntryExitErr:
                        return "Soft Entry/Exit Error";
                    case CardReadType.Duress:
                        return "Duress";
                    case CardReadType.AuthAndEscorted:
                        return "Authorized and Escorted";
                    case CardReadType.AuthEscort:
                        return "Authorized Escort";
                    case CardReadType.InvalidFloorButton:
                        return "Invalid Floor Button";
                    case CardReadType.FloorButtonPressed:
                        return "Floor Button Pressed";
                    case CardReadType.AccessGrantedUnused:
                        return "Access Granted, Unused";
                    case CardReadType.ExceededThreshold:
                        return "Exceeded Threshold";
                    case CardReadType.InterlockViolation:
                        return "Interlock Violation";
                    case CardReadType.ValidKeypadCommandUse:
                        return "Valid Keypad Command Use";
                    case CardReadType.InvalidKeypadCommand:
                        return "Invalid Keypad Command";
                    case CardReadType.InvalidKeypadValidation:
                        return "Invalid Keypad Validation";
                    case CardReadType.InvalidKeypadUse:
                        return "Invalid Keypad Use";
                    case CardReadType.DisabledReader:
                        return "Disabled Reader";
                    case CardReadType.LowBatteryStrength:
                        return "Low Battery Strength";
                    case CardReadType.ExitPointAlarm:
                        return "Exit Point Alarm";
                    case CardReadType.Loiter:
                        return "Loiter";
                    case CardReadType.BandAlarm:
                        return "Band Alarm";
                    case CardReadType.Unknown:
                    default:
                        return "Unknown";
                }
            }
        }

        #region Conversions
        /// <summary>
        /// Layout in order: Int64 UTC file time, UInt32 reader, one read-type byte, UInt64 card
        /// number, UInt64 site code, one format byte, length-prefixed UTF-8 name, one boolean byte,
        /// then a 16-byte token. The fixed fields take 47 bytes, so a name "Ann" (one prefix byte
        /// plus three) gives 51 bytes in all.
        /// </summary>
        public void ToBytes()
        {
            using (MemoryStream ms = new MemoryStream())
            {
                using (var bw = new BinaryWriter(ms))
                {
                    bw.Write(Time.ToFileTimeUtc());
                    bw.Write(ReaderID);
                    // Only one byte is written, so ReadType must lie in 0 to 255 to come back
                    // unchanged.
                    bw.Write((byte)ReadType);
                    bw.Write(CardNumber);
                    bw.Write(SiteCode);
                    bw.Write(Format);
                    bw.Write(CardholderName);
                    bw.Write(NotInDatabase);
                    // Guid.ToByteArray gives exactly 16 bytes, the count the decoder reads back
                    // with ReadBytes(16).
                    bw.Write(TokenID.ToByteArray());

                    Data = ms.ToArray();
                }
            }
        }

        /// <summary>
        /// Decodes Data in exactly the order ToBytes writes it. A payload cut short throws: either
        /// EndOfStreamException from the reader, or ArgumentException from the Guid constructor
        /// when fewer than 16 token bytes remain. Bytes after the token are ignored.
        /// </summary>
        public CardReadMessage(MessageBase message)
            : base(message)
        {
            using (var ms = new MemoryStream(Data))
            {
                using (var br = new BinaryReader(ms))
                {
                    long timestamp = br.ReadInt64();
                    // FromFileTimeUtc returns Kind Utc, so a local time given to the public
                    // constructor comes back here as the same instant expressed in UTC.
                    Time = DateTime.FromFileTimeUtc(timestamp);
                    ReaderID = br.ReadUInt32();
                    ReadType = (CardReadType)br.ReadByte();
                    CardNumber = br.ReadUInt64();
                    SiteCode = br.ReadUInt64();
                    Format = br.ReadByte();
                    CardholderName = br.ReadString();
                    NotInDatabase = br.ReadBoolean();
                    TokenID = new Guid(br.ReadBytes(16));
                }
            }
        }
        #endregion

        /// <summary>
        /// The date uses a two-digit year and a 24-hour clock with no leading zero on the hour; the
        /// separators follow the current culture.
        /// </summary>
        public override string ToString()
        {
            String cardRead = String.Format("CardRead: {0:MM/dd/yy H:mm:ss} ReaderID: {1}  Type: {2} Card #: {3} Site Code: {4} Format: {5}",
                 Time, ReaderID, ReadType, CardNumber, SiteCode, Format);

            // An empty name leaves the Name part out of the summary entirely.
            if (CardholderName != String.Empty)
                cardRead += " Name: " + CardholderName;
            if (NotInDatabase)
                cardRead += " ** Not In Database **";

            return cardRead;
        }
    }
}
