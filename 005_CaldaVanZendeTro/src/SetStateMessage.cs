using System;
using System.IO;
// ReSharper disable RedundantNameQualifier
using CaldaVan.CommonUtil;

namespace CaldaVan.ZendeTro
{
    /// <summary>Message to set panel point state.</summary>
    [Message]
    [AllowSendEngine]
    public class SetStateMessage : ISMessageBase
    {
        /// <summary>Type of message, used when receiving - should be constant for all messages of same type.</summary>
        public const short MessageType = 1014;

        /// <summary>Types of state to set.</summary>
        /// <remarks>
        /// Access control states.
        /// </remarks>
        public enum StateType : byte
        {
            /// <summary>
            /// The enum is written as one byte and the panel depends on these implicit values, 0 to
            /// 24, so new members must go at the end.
            /// </summary>
            On,
            Off,
            Toggle,
            SubState,
            ForceOn,
            ForceOff,
            ClearForce,
            Shunt,
            ClearShunt,
            LoadZero,
            LoadLow,
            LoadHigh,
            LoadMax,
            AddPreset,
            FlipOutput,
            Increment,
            Decrement,
            AutoDecrementSecond,
            AutoDecrementMinute,
            ClearAutoIncrementDecrement,
            AutoIncrementSecond,
            AutoIncrementMinute,
            OverrideTPControl,
            SuspendTPControl,
            RestoreTPControl
        }

        /// <summary>Time requested.</summary>
        public DateTime Time { get; private set; }

        /// <summary>RTU identifier.</summary>
        public uint RTUId { get; private set; }

        /// <summary>RTU's group number.</summary>
        public ushort Group { get; private set; }

        /// <summary>RTU's point number.</summary>
        public ushort Point { get; private set; }

        /// <summary>Type of state to set (on, off, toggle).</summary>
        public StateType State { get; private set; }

        /// <summary>RTU's point sub state number when required, ushort.MaxValue indicates not applicable.</summary>
        public ushort SubState { get; private set; }

        /// <summary>Boolean flag indicating if the output is to be momentary.</summary>
        public bool Momentary { get; private set; }

        /// <summary>Momentary delay in seconds.</summary>
        public uint Delay { get; private set; }

        /// <summary>Gets the concurrency target (contextual thread locker).</summary>
        public override object Target { get { return RTUId; } }

        /// <summary>Create message from parameters.</summary>
        /// <param name="time">Time requested.</param>
        /// <param name="rtuID">RTU identifier.</param>
        /// <param name="group">RTU's group number.</param>
        /// <param name="point">RTU's point number.</param>
        /// <param name="state">Type of state to set (on, off, toggle).</param>
        public SetStateMessage(DateTime time, uint rtuID, ushort group, ushort point, StateType state, ushort subState = ushort.MaxValue, bool momentary = false, uint delay = uint.MaxValue)
        {
            Type = MessageType; // Set base message type

            // Initialize message components
            Time = time;
            RTUId = rtuID;
            Group = group;
            Point = point;
            State = state;
            SubState = subState;
            Momentary = momentary;
            Delay = delay;

            // write data into byte array
            using (MemoryStream stream = new MemoryStream())
            {
                using (BinaryWriter message = new BinaryWriter(stream))
                {
                    // The time is sent as a UTC file time, so a local DateTime is converted to UTC
                    // on the way out and comes back with Kind set to Utc. A time before 1601
                    // throws.
                    message.Write(time.ToFileTimeUtc());
                    message.Write(rtuID);
                    message.Write(group);
                    message.Write(point);
                    // The payload is a fixed 26 bytes: 8 for the time, 4 for the RTU, 2 each for
                    // group and point, 1 for the state, 2 for the substate, 1 for the momentary
                    // flag and 4 for the delay.
                    message.Write((byte)state);
                    message.Write(subState);
                    message.Write(momentary);
                    message.Write(delay);

                    Data = stream.ToArray();
                }
            }
        }

        /// <summary>Create a new message by parsing data in received message.</summary>
        /// <param name="message">Received message of type SetStateMessage.MessageType</param>
        public SetStateMessage(MessageBase message) : base(message)
        {
            using (MemoryStream stream = new MemoryStream(Data))
            {
                using (BinaryReader reader = new BinaryReader(stream))
                {
                    long time = reader.ReadInt64();
                    // FromFileTimeUtc throws for a negative value, so corrupt time bytes fail here
                    // before the rest of the fields are read.
                    Time = DateTime.FromFileTimeUtc(time);
                    RTUId = reader.ReadUInt32();
                    Group = reader.ReadUInt16();
                    Point = reader.ReadUInt16();
                    State = (StateType)reader.ReadByte();
                    SubState = reader.ReadUInt16();
                    Momentary = reader.ReadBoolean();
                    Delay = reader.ReadUInt32();
                }
            }
        }

        /// <summary>Get a string containing all the values in the message.</summary>
        /// <returns>String containing values in message.</returns>
        public override string ToString()
        {
            // The momentary delay is shown only when Momentary is set, and the substate only when
            // it is not ushort.MaxValue.
            return string.Format("SetState: RTU: {0} ({1}, {2}) {3}State: {4}{5}",
                RTUId, Group, Point, Momentary ? string.Format("Momentary ({0})", Delay) : "", State,
                SubState != ushort.MaxValue ? string.Format("SubState: {0}", SubState) : "");
        }
    }
}
