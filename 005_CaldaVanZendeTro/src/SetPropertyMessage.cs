using System;
using System.IO;
// ReSharper disable RedundantNameQualifier
using CaldaVan.CommonUtil;

namespace CaldaVan.ZendeTro
{
    /// <summary>Message to signal server to set some object a property.</summary>
    /// <remarks>
    /// Access point selection only, also at the moment a Boolean value may be provided.
    /// </remarks>
    [Message]
    [AllowSendEngine]
    public class SetPropertyMessage : ISMessageBase
    {
        /// <summary>Type of message, used when receiving - should be constant for all messages of same type.</summary>
        public const short MessageType = 1048;

        /// <summary>Associated session identifier.</summary>
        public Guid SessionID { get; private set; }

        /// <summary>Identifier of target object to interface with database.</summary>
        /// <remarks>
        /// RTU or Point database Id.
        /// </remarks>
        public uint TargetID { get; private set; }

        /// <summary>Property name on which to interact.</summary>
        public string PropertyName { get; private set; }

        /// <summary>Target state requested.</summary>
        public bool NewValue { get; private set; }

        /// <summary>Gets the concurrency target (contextual thread locker).</summary>
        public override object Target { get { return TargetID; } }

        /// <summary>Create message from parameters.</summary>
        /// <param name="sessionID">Associated session identifier.</param>
        /// <param name="targetID">Database Id of target object to interface with.</param>
        /// <param name="propertyName">Name of the property to be set.</param>
        /// <param name="newValue">New Boolean value for the property.</param>
        public SetPropertyMessage(Guid sessionID, uint targetID, string propertyName, bool newValue)
        {
            Type = MessageType; // Set base message type

            // Initialize message components
            SessionID = sessionID;
            TargetID = targetID;
            PropertyName = propertyName;
            NewValue = newValue;

            // write data into byte array
            using (MemoryStream stream = new MemoryStream())
            {
                using (BinaryWriter message = new BinaryWriter(stream))
                {
                    message.Write(sessionID.ToByteArray());
                    message.Write(targetID);
                    // The property name is length-prefixed, so the bool that follows sits at an
                    // offset that depends on the name. A null name throws.
                    message.Write(propertyName);
                    // Only a Boolean value can be carried, so any other property type cannot be
                    // expressed in this message.
                    message.Write(newValue);

                    Data = stream.ToArray();
                }
            }
        }

        /// <summary>Create a new message by parsing data in received message.</summary>
        /// <param name="message">Received message of type SetPropertyMessage.MessageType</param>
        public SetPropertyMessage(MessageBase message) : base(message)
        {
            using (MemoryStream stream = new MemoryStream(Data))
            {
                using (BinaryReader reader = new BinaryReader(stream))
                {
                    // The reads follow the writer's order: GUID, uint, length-prefixed string,
                    // bool.
                    SessionID = new Guid(reader.ReadBytes(16));
                    TargetID = reader.ReadUInt32();
                    PropertyName = reader.ReadString();
                    NewValue = reader.ReadBoolean();
                }
            }
        }

        /// <summary>Get a string containing all the values in the message.</summary>
        /// <returns>String containing values in message.</returns>
        public override string ToString()
        {
            return string.Format("SetProperty: Session: {0} Target: {1} Property: {2} NewState: {3}", SessionID, TargetID, PropertyName, NewValue);
        }
    }
}
