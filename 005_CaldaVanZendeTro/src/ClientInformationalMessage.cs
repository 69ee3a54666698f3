using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using CaldaVan.CommonUtil;

namespace CaldaVan.ZendeTro
{
    /// <summary>Message to warn user that downloading is in progress and certain functions will be unavailable.</summary>
    [Message]
    [AllowSendEngine]
    public class ClientInformationalMessage : ISMessageBase
    {
        /// <summary>Type of message, used when receiving - should be constant for all messages of same type.</summary>
        public const short MessageType = 1035;

        /// <summary>Session identifier.</summary>
        public Guid SessionID {get; private set;}

        /// <summary>Informational message string.</summary>
        public string Message {get; private set;}

        /// <summary>True to use speech synthesis.</summary>
        public bool Speak {get; private set;}

        /// <summary>Create message from parameters.</summary>
        /// <param name="sessionID">Session identifier.</param>
        /// <param name="message">Informational message string.</param>
        /// <param name="speak">Set true to use speech synthesis.</param>
        public ClientInformationalMessage(Guid sessionID, string message, bool speak = true)
        {
            Type = MessageType; // Set base message type

            // Initialize message components
            SessionID = sessionID;
            Message = message;
            Speak = speak;

            // write data into byte array
            using (MemoryStream stream = new MemoryStream())
            {
                using (BinaryWriter writer = new BinaryWriter(stream))
                {
                    writer.Write(sessionID.ToByteArray());
                    // BinaryWriter.Write(string) puts a 7-bit-encoded length before the UTF-8
                    // bytes, and ReadString relies on that prefix. A null message throws here.
                    writer.Write(message);
                    // The bool takes one byte after the string, so the layout varies in length and
                    // must be read strictly in this order.
                    writer.Write(speak);

                    Data = stream.ToArray();
                }
            }
        }

        /// <summary>Create a new message by parsing data in received message.</summary>
        /// <param name="message">Received message of type MessageType.</param>
        public ClientInformationalMessage(MessageBase message) : base(message)
        {
            using (MemoryStream stream = new MemoryStream(Data))
            {
                using (BinaryReader reader = new BinaryReader(stream))
                {
                    // The field order must mirror the writer: GUID, then length-prefixed string,
                    // then bool.
                    SessionID = new Guid(reader.ReadBytes(16));
                    Message = reader.ReadString();
                    // ReadBoolean treats any nonzero byte as true.
                    Speak = reader.ReadBoolean();
                }
            }
        }

        /// <summary>Get a string containing all the values in the message.</summary>
        /// <returns>String containing values in message.</returns>
        public override string ToString()
        {
            return string.Format("ClientInformational: SessionID: {0} Message: {1} Speak: {2}", SessionID, Message, Speak);
        }
    }
}
