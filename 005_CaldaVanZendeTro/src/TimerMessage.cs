using System.IO;
// ReSharper disable RedundantNameQualifier
using CaldaVan.CommonUtil;

namespace CaldaVan.ZendeTro
{
    /// <summary>Message to process either a client or server timer action.</summary>
    [Message]
    [AllowSendEngine]
    public class TimerMessage : ISMessageBase
    {
        /// <summary>Type of message, used when receiving - should be constant for all messages of same type.</summary>
        public const short MessageType = 1018;

        /// <summary>Timer command action.</summary>
        public enum CommandType : byte
        {
            /// <summary>
            /// The command is sent as one byte, with Start = 0, Kill = 1 and Force = 2. Order
            /// matters for the receiver.
            /// </summary>
            Start,
            Kill,
            Force
        }

        /// <summary>Associate session.</summary>
        public System.Guid SessionID { get; private set; }
        
        /// <summary>Timer node identifier.</summary>
        public uint TimerID { get; private set; }

        /// <summary>Timer command (start, kill, force).</summary>
        public CommandType Command { get; private set; }
        
        /// <summary>Boolean flag to allow timer duration override.</summary>
        public bool OverrideDuration { get; private set; }

        /// <summary>Timer duration in seconds (when overriding loaded value).</summary>
        public uint Duration { get; private set; }

        /// <summary>Create message from parameters.</summary>
        /// <param name="sessionID">Interface (panel, screen, page, or server), associated session identifier.  Empty for ISserver.</param>
        /// <param name="timerID">Database (node) identifier of timer.</param>
        /// <param name="command">Timer command action.</param>
        /// <param name="overrideDuration">Flag to indicate timer duration is to be overridden.</param>
        /// <param name="duration">Timer duration in seconds when overriding the stored value.</param>
        public TimerMessage(System.Guid sessionID, uint timerID, CommandType command, bool overrideDuration = false, uint duration = 0)
        {
            Type = MessageType; // Set base message type

            // Initialize message components
            SessionID = sessionID;
            TimerID = timerID;
            Command = command;
            OverrideDuration = overrideDuration;
            Duration = duration;

            // write data into byte array
            using (MemoryStream stream = new MemoryStream())
            {
                using (BinaryWriter writer = new BinaryWriter(stream))
                {
                    // The payload is a fixed 26 bytes. An empty GUID marks the server as the
                    // sender.
                    writer.Write(sessionID.ToByteArray());
                    writer.Write(timerID);
                    writer.Write((byte)command);
                    writer.Write(overrideDuration);
                    // The duration is always written, even when overrideDuration is false. It is
                    // then 0 by default, and receivers should go by the flag.
                    writer.Write(duration);

                    Data = stream.ToArray();
                }
            }
        }

        /// <summary>Create a new message by parsing data in received message.</summary>
        /// <param name="message">Received message of type TimerMessage.MessageType</param>
        public TimerMessage(MessageBase message) : base(message)
        {
            using (MemoryStream stream = new MemoryStream(Data))
            {
                using (BinaryReader reader = new BinaryReader(stream))
                {
                    SessionID = new System.Guid(reader.ReadBytes(16));
                    TimerID = reader.ReadUInt32();
                    Command = (CommandType) reader.ReadByte();
                    OverrideDuration = reader.ReadBoolean();
                    Duration = reader.ReadUInt32();
                }
            }
        }

        /// <summary>Get a string containing all the values in the message.</summary>
        /// <returns>String containing values in message.</returns>
        public override string ToString()
        {
            string message = string.Format("Session: {0} Timer: ID: {1} Command: {2}", SessionID, TimerID, Command);
            // The duration is shown only when the override flag is set, mirroring how it is meant
            // to be used.
            if (OverrideDuration)
                message = message + " Duration: " + Duration;

            return message;
        }
    }
}
