using System;
using CaldaVan.CommonUtil;

namespace CaldaVan.ZendeTro
{
    #region Class CallStationMessage

    /// <summary>Call Station message object to change the call station's state.</summary>
    [Message, AllowSendEngine]
    public class CallStationMessage : ISMessageBase
    {
        /// <summary>Allowed actions within the ISDash system.</summary>
        /// <remarks>Not all values are valid for all sources (e.g., modules send other modules AckCallIn and ProcessCallIn to control called workstations).</remarks>
        public enum CallStationAction : int
        {
            /// <summary>Call station is selected in the user interface.</summary>
            Select = 0,
            /// <summary>Call station is deselected in the user interface.</summary>
            Deselect = 1,
            /// <summary>Disable the call station.</summary>
            Disable = 2,
            /// <summary>Enable the call station.</summary>
            Enable = 3,
            /// <summary>Acknowledge a call-in by the call-in module to the workstation module.</summary>
            AckCallIn = 4,
            /// <summary>Tell the workstation module to begin the call-in process.</summary>
            ProcessCallIn = 5
        }

        /// <summary>The MessageBase.Type value for messages of this class.</summary>
        public const short MessageType = 1054;

        /// <summary>Gets the unique sender ID for routing the messages.</summary>
        public System.Guid SessionID { get; private set; }
        /// <summary>Gets the Call Station ID of the message to be modified.</summary>
        public uint CallStationID { get; private set; }
        /// <summary>Gets the Action/state to modify the Call Station to.</summary>
        public CallStationAction Action { get; private set; }

        /// <summary>Initializes a new instance of the CallStationMessage class.</summary>
        /// <param name="sessionID">Source session ID for the message.</param>
        /// <param name="callStationID">Number of the Call Station to affect.</param>
        /// <param name="action">The action to attempt upon the call station.</param>
        public CallStationMessage(System.Guid sessionID, uint callStationID, CallStationAction action)
        {
            // The payload has a fixed layout: a 16-byte Guid, a 4-byte station ID and a 1-byte
            // action, 21 bytes in all.
            Type = MessageType;

            SessionID = sessionID;
            CallStationID = callStationID;
            Action = action;

            using (System.IO.MemoryStream stream = new System.IO.MemoryStream())
            {
                using (System.IO.BinaryWriter writer = new System.IO.BinaryWriter(stream))
                {
                    writer.Write(sessionID.ToByteArray());
                    writer.Write(callStationID);
                    // The action is written as a byte even though the enum is based on int, so
                    // only values from 0 to 255 survive the round trip.
                    writer.Write((byte)action);

                    Data = stream.ToArray();
                }
            }
        }

        /// <summary>Initializes a new instance of the CallStationMessage class from a generic MessageBase object.</summary>
        /// <param name="message">Base the new instance on this message.</param>
        /// <remarks>
        /// <para>
        /// The standard MessageBase class may need only a string message (sometimes, FileInfo, Object, or string).
        /// </para>
        /// </remarks>
        public CallStationMessage(CaldaVan.CommonUtil.MessageBase message)
            : base(message)
        {
            using (System.IO.MemoryStream dataStream = new System.IO.MemoryStream(Data))
            {
                using (System.IO.BinaryReader dataReader = new System.IO.BinaryReader(dataStream))
                {
                    SessionID = new Guid(dataReader.ReadBytes(16));
                    CallStationID = dataReader.ReadUInt32();
                    // The cast is unchecked, so a byte that matches no enum member becomes an
                    // undefined CallStationAction rather than an error.
                    Action = (CallStationAction)dataReader.ReadByte();
                }
            }
        }

        /// <summary>Returns a string representation of the object as defined by debug-oriented serialization (callstack, message name, and state).</summary>
        public override string ToString()
        {
            return "CallStation: Session: " + SessionID + " [" + CallStationID + "]: " + Action;
        }
    }
    #endregion

    #region Class AuthenticateMessage

    /// <summary>Authentication response message object to respond with requested permissions.</summary>
    [Message]
    public class AuthenticateMessage : ISMessageBase
    {
        /// <summary>The MessageBase.Type value for messages of this class.</summary>
        public const short MessageType = 1066;

        /// <summary>Gets the unique sender ID for routing the messages.</summary>
        public System.Guid SessionID { get; private set; }
        /// <summary>Gets the user mask ID that ISMessenger should use to authenticate the user.</summary>
        public uint UserMaskID { get; private set; }
        /// <summary>Gets the list of actions/permissions that the user wants to be verified against the authentication domain.</summary>
        public System.Collections.Generic.List<uint> Actions { get; private set; }

        /// <summary>Initializes a new instance of the AuthenticateMessage class.</summary>
        /// <param name="sessionID">SessionID of the Client/CaldaVan Object that is requesting the authentication.</param>
        /// <param name="userMaskID">User ID Mask that identifies the user.
        /// This can be UserMaskIdPublic for publicly available actions.  This can be UserIDSchedule
        /// if schedule-based authentication is desired.</param>
        /// <param name="actions">Actions or functions to verify are allowed or denied given the client settings.</param>
        public AuthenticateMessage(System.Guid sessionID, uint userMaskID, System.Collections.Generic.List<uint> actions)
        {
            Type = MessageType;

            SessionID = sessionID;
            UserMaskID = userMaskID;
            Actions = actions;

            using (System.IO.MemoryStream stream = new System.IO.MemoryStream())
            {
                using (System.IO.BinaryWriter writer = new System.IO.BinaryWriter(stream))
                {
                    writer.Write(sessionID.ToByteArray());
                    writer.Write(userMaskID);
                    // The count is written before the values so the reader knows how many 4-byte
                    // uints follow. A null actions list throws here.
                    int count = actions.Count;
                    writer.Write(count);
                    for (int index = 0; index < actions.Count; index++)
                        writer.Write(actions[index]);

                    Data = stream.ToArray();
                }
            }
        }

        /// <summary>Initializes a new instance of the AuthenticateMessage class from a generic MessageBase object.</summary>
        /// <param name="message">Base the new instance on this message.</param>
        /// <remarks>
        /// <para>
        /// The standard MessageBase class may need only a string message (sometimes, FileInfo, Object, or string).
        /// </para>
        /// </remarks>
        public AuthenticateMessage(CaldaVan.CommonUtil.MessageBase message)
            : base(message)
        {
            using (System.IO.MemoryStream dataStream = new System.IO.MemoryStream(Data))
            {
                using (System.IO.BinaryReader dataReader = new System.IO.BinaryReader(dataStream))
                {
                    SessionID = new Guid(dataReader.ReadBytes(16));
                    UserMaskID = dataReader.ReadUInt32();
                    Actions = new System.Collections.Generic.List<uint>();
                    // A zero or negative count gives an empty list, because the loop does not run.
                    int actCount = dataReader.ReadInt32();
                    for (int i = 0; i < actCount; i++)
                        Actions.Add(dataReader.ReadUInt32());
                }
            }
        }

        /// <summary>Returns a string representation of the object as defined by debug-oriented serialization (callstack, message name, and state).</summary>
        public override string ToString()
        {
            string str = "Authenticate: Session: " + SessionID;
            // uint.MaxValue is treated as "no user mask" and left out of the text.
            if (UserMaskID != uint.MaxValue)
                str += " [" + UserMaskID + "]: ";
            return str;
        }
    }
    #endregion
}
