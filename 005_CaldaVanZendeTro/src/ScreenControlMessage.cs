using System;
using System.IO;
using System.Windows;
// ReSharper disable RedundantNameQualifier
using CaldaVan.CommonUtil;

namespace CaldaVan.ZendeTro
{
    /// <summary>Message to pop to screen.</summary>
    [Message]
    public class ScreenControlMessage : ISMessageBase
    {
        /// <summary>Type of message, used when receiving - should be constant for all messages of same type.</summary>
        public const short MessageType = 3006;

        /// <summary>
        /// Handle changing interface screens.
        /// </summary>
        public enum ScreenControlType : byte
        {
            /// <summary>
            /// The enum is written as one byte, so the members keep their implicit values 0 to 5.
            /// Reordering them changes the meaning on the wire.
            /// </summary>
            Display,
            PopUp,
            PopUpDialog,
            PopOff,
            PopUpQueue,
            PopOffQueue,
        }

        /// <summary>Screen to pop-up.</summary>
        public uint TargetID { get; private set; }

        /// <summary>Screen control type, popup by default.</summary>
        public ScreenControlType ControlType { get; private set; }

        /// <summary>Screen top left x-coordinate.</summary>
        public int PopUpX { get; private set; }

        /// <summary>Screen top left y-coordinate.</summary>
        public int PopUpY { get; private set; }

        /// <summary>Create message from parameters.</summary>
        /// <param name="targetID">Screen ID to activate.</param>
        /// <param name="controlType">Screen control action.</param>
        /// <param name="popUpX">Top left x-coordinate.</param>
        /// <param name="popUpY">Top left y-coordinate.</param>
        public ScreenControlMessage(uint targetID, ScreenControlType controlType, int popUpX = 0, int popUpY = 0)
        {
            Type = MessageType;

            TargetID = targetID;
            ControlType = controlType;
            PopUpX = popUpX;
            PopUpY = popUpY;

            using (MemoryStream stream = new MemoryStream())
            {
                using (BinaryWriter data = new BinaryWriter(stream))
                {
                    // The payload is a fixed 13 bytes: a 4-byte target, a 1-byte control type, and
                    // two 4-byte coordinates.
                    data.Write(targetID);
                    data.Write((byte)controlType);
                    // Coordinates are signed, so negative offsets round-trip. They default to 0,0
                    // when the caller omits them.
                    data.Write(popUpX);
                    data.Write(popUpY);

                    Data = stream.ToArray();
                }
            }
        }

        /// <summary>Create a new message by parsing received message.</summary>
        /// <param name="message">Received message of type MessageType</param>
        public ScreenControlMessage(MessageBase message)
            : base(message)
        {
            using (MemoryStream stream = new MemoryStream(Data))
            {
                using (BinaryReader data = new BinaryReader(stream))
                {
                    TargetID = data.ReadUInt32();
                    // The byte is cast without range checking, so an unknown control type parses
                    // without error.
                    ControlType = (ScreenControlType)data.ReadByte();

                    PopUpX = data.ReadInt32();
                    PopUpY = data.ReadInt32();
                }
            }
        }

        /// <summary>Get a string containing all the values in the message.</summary>
        /// <returns>String containing values in message.</returns>
        public override string ToString()
        {
            return string.Format("ScreenControl: {0} [{1}] ({2},{3})", ControlType, TargetID, PopUpX, PopUpY);
        }
    }
}
