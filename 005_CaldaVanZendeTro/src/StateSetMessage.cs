using System;
using System.IO;
using CaldaVan.CommonUtil;

namespace CaldaVan.ZendeTro
{
    /// <summary>Message to set state, such as point load.  This message is for sending to server and clients.</summary>
    /// <remarks>
    /// This version also includes card holder information.
    /// </remarks>
    [Message]
    [AllowSendEngine]
    public class StateSetMessage : ISMessageBase
    {
        /// <summary>Type of message, used when receiving - should be constant for all messages of same type.</summary>
        public const short MessageType = 1015;

        /// <summary>Time of state change.</summary>
        public DateTime Time { get; private set; }

        /// <summary>Identifier of target point object to set state.</summary>
        public uint PointId { get; private set; }

        /// <summary>Boolean state value to set.</summary>
        public bool State { get; private set; }

        /// <summary>Type of state being set.</summary>
        public enum StateType : byte
        {
            State,
            Force,
            Shunt
        }

        /// <summary>Type of state.</summary>
        public StateType SetType { get; private set; }

        /// <summary>Reason for state change.</summary>
        public string Status { get; private set; }

        /// <summary>Identifier of card associated with state change, if no card value is UInt64.MaxValue.</summary>
        public ulong CardNumber { get; private set; }

        /// <summary>Identifier of card associated with state change, if no card value is zero.</summary>
        public ulong SiteCode { get; private set; }

        /// <summary>Card format, 26 bit assumed if zero.</summary>
        public byte Format { get; private set; }

        /// <summary>Create message from parameters.</summary>
        /// <param name="time">Time of state change.</param>
        /// <param name="pointID">Identifier of target point object to set state.</param>
        /// <param name="state">Boolean state value to set.</param>
        /// <param name="status">Reason for state change.</param>
        /// <param name="cardNumber">Identifier of card associated with state change, if no card set to UInt64.MaxValue.</param>
        /// <param name="siteCode">Identifier of card associated with state change, if no card set to zero.</param>
        /// <param name="format">Identifier of card format, if no card or unknown format set to zero or 26 (assumed).</param>
        /// <param name="cardholderName">Name of cardholder associated with card code.</param>
        public StateSetMessage(
            DateTime time,
            uint pointID,
            bool state,
            StateType setType = StateType.State,
            string status = "",
            ulong cardNumber = ulong.MaxValue,
            ulong siteCode = 0, 
            byte format = 26,
            string cardholderName = null,
            bool notInDatabase = false,
            Guid tokenID = default(Guid))
        {
            // The defaults mark "no card": a card number of ulong.MaxValue, a site code of 0 and a
            // format of 26. HasCardInfo tests exactly these three values.
            Type = MessageType; // Set base message type

            // Initialize message components
            Time = time;
            PointId = pointID;
            State = state;
            SetType = setType;
            Status = status;
            CardNumber = cardNumber;
            SiteCode = siteCode;
            Format = format;
            // A null name is stored as empty because BinaryWriter.Write(string) throws on null.
            // Status gets no such guard, so a null status throws during serialisation.
            CardholderName = cardholderName ?? string.Empty;
            NotInDatabase = notInDatabase;
            TokenID = tokenID;

            // Serialisation is kept in a separate method so it can be called again after the
            // settable properties below are changed. Data is not refreshed otherwise.
            ToBytes();
        }

        /// <summary>
        /// Writes the message values into the data byte array.
        /// </summary>
        public void ToBytes()
        {
            // Write data into byte array
            using (MemoryStream stream = new MemoryStream())
            {
                using (BinaryWriter message = new BinaryWriter(stream))
                {
                    // The field order here is the wire contract. The parsing constructor reads the
                    // fields in exactly this sequence, with two length-prefixed strings making the
                    // offsets variable.
                    message.Write(Time.ToFileTimeUtc());
                    message.Write(PointId);
                    message.Write(State);
                    message.Write((byte)SetType);
                    message.Write(Status);
                    message.Write(CardNumber);
                    message.Write(SiteCode);
                    message.Write(Format);
                    message.Write(CardholderName);
                    message.Write(NotInDatabase);
                    // The token always takes 16 bytes, and default(Guid) is sent for no token.
                    message.Write(TokenID.ToByteArray());

                    Data = stream.ToArray();
                }
            }
        }

        /// <summary>
        /// Create a new message by parsing data in received message.
        /// </summary>
        /// <param name="message">Received message of type StateSetMessage.MessageType</param>
        public StateSetMessage(MessageBase message) : base(message)
        {
            using (MemoryStream stream = new MemoryStream(Data))
            {
                using (BinaryReader reader = new BinaryReader(stream))
                {
                    long ticks = reader.ReadInt64();
                    // The time comes back as UTC whatever its original Kind was.
                    Time = DateTime.FromFileTimeUtc(ticks);
                    PointId = reader.ReadUInt32();
                    State = reader.ReadBoolean();
                    SetType = (StateType)reader.ReadByte();
                    Status = reader.ReadString();
                    CardNumber = reader.ReadUInt64();
                    SiteCode = reader.ReadUInt64();
                    Format = reader.ReadByte();
                    CardholderName = reader.ReadString();
                    NotInDatabase = reader.ReadBoolean();
                    // The GUID is read last, so a payload without these trailing fields throws
                    // EndOfStreamException.
                    TokenID = new Guid(reader.ReadBytes(16));
                }
            }
        }

        /// <summary>Get a string containing all the values in the message.</summary>
        /// <returns>String containing values in message.</returns>
        public override string ToString()
        {
            string message = string.Format("StateSet: Point: {0} {1}: {2}", PointId, SetType, State);
            if (HasCardInfo)
            {
                message += string.Format(" (C:{0} S:{1} F:{2}", CardNumber, SiteCode, Format);
                if (!string.IsNullOrEmpty(CardholderName))
                    message += ", " + CardholderName;
                message += ")";
            }
            return message;
        }
        
        /// <summary>Determine if message has card information.</summary>
        public bool HasCardInfo
        {
            get
            {
                // A card is present if any one of the three fields differs from its default. For
                // example, a site code of 5 with the default card number still counts as card
                // information.
                return CardNumber != ulong.MaxValue || SiteCode != 0 || Format != 26;
            }
        }

        /// <summary>
        /// Cardholder name associated with state change.
        /// </summary>
        public string CardholderName { get; set; }

        /// <summary>
        /// True if card is not in the database.
        /// </summary>
        public bool NotInDatabase { get; set; }

        /// <summary>
        /// TokenId associated with state change.
        /// </summary>
        public Guid TokenID { get; set; }
    }
}
