/*
 * Defines engine command messages for backup, file retrieval, door control, mask forcing,
 * workstation locking and running an action. Each has a value constructor that sets Type and
 * writes its fields into Data with a BinaryWriter. Each also has a MessageBase constructor that
 * reads Data back in the same order and widths. All of them start with a session GUID.
 * GetFileMessage alone has a variable-length body, and it checks the declared length against the
 * bytes left before reading that body.
 */
using System;
using System.IO;
using CaldaVan.CommonUtil;

namespace CaldaVan.ZendeTro
{
    /// <summary>
    /// Its payload is only the session GUID, so Data is exactly 16 bytes.
    /// </summary>
    [Message]
    [AllowSendEngine]
    public class BackupMessage : ISMessageBase
    {
        public const short MessageType = 1070;

        public Guid SessionID { get; private set; }

        public BackupMessage(Guid sessionID)
        {
            Type = MessageType;

            SessionID = sessionID;

            using (var ms = new MemoryStream())
            {
                using (var bw = new BinaryWriter(ms))
                {
                    bw.Write(sessionID.ToByteArray());
                    Data = ms.ToArray();
                }
            }
        }

        public BackupMessage(MessageBase message)
            : base(message)
        {
            using (var ms = new System.IO.MemoryStream(Data))
            {
                using (var br = new System.IO.BinaryReader(ms))
                {
                    SessionID = new Guid(br.ReadBytes(16));
                }
            }
        }

        public override string ToString()
        {
            return "Backup: Session: " + SessionID;
        }
    }

    /// <summary>
    /// Carries a file's bytes, identified by FileID, along with the session.
    /// </summary>
    [Message]
    [AllowSendEngine]
    public class GetFileMessage : ISMessageBase
    {
        public const short MessageType = 1047;

        public Guid SessionID { get; private set; }

        public uint FileID { get; private set; }

        public MemoryStream Contents { get; private set; }

        public GetFileMessage(Guid sessionID, uint fileID, MemoryStream contents)
        {
            Type = MessageType;

            SessionID = sessionID;
            FileID = fileID;
            Contents = contents;

            using (var ms = new MemoryStream())
            {
                using (var bw = new BinaryWriter(ms))
                {
                    bw.Write(sessionID.ToByteArray());
                    bw.Write(fileID);
                    // The length goes out as an 8-byte long followed by the raw bytes, and a null
                    // stream is written as length zero. ToArray copies the whole stream regardless
                    // of its Position. A 10-byte file gives 16 + 4 + 8 + 10 = 38 bytes.
                    if (contents != null)
                    {
                        bw.Write(contents.Length);
                        bw.Write(contents.ToArray(), 0, (int)contents.Length);
                    }
                    else
                        bw.Write(0L);
                    Data = ms.ToArray();
                }
            }
        }

        public GetFileMessage(MessageBase message): base(message)
        {
            using (var ms = new System.IO.MemoryStream(Data))
            {
                using (var br = new System.IO.BinaryReader(ms))
                {
                    SessionID = new Guid(br.ReadBytes(16));
                    FileID = br.ReadUInt32();
                    Int64 length = br.ReadInt64();
                    // Rejects a negative length or one larger than the bytes still unread, so a
                    // damaged message throws InvalidDataException before the array is allocated.
                    if (length < 0 || length > ms.Length - ms.Position)
                        throw new InvalidDataException("File length does not match the message data.");
                    byte[] contents = new byte[length];
                    // A zero length yields null Contents, so an empty stream and a null one both
                    // arrive as null.
                    if (length > 0)
                    {
                        // The check above keeps length within the remaining MemoryStream bytes, so
                        // this single Read fills the whole array.
                        br.Read(contents, 0, (int)length);
                        Contents = new MemoryStream(contents);
                    }
                    else
                        Contents = null;
                }
            }
        }

        public override string ToString()
        {
            return "GetFile: Session: " + SessionID + " [" + FileID + "]";
        }
    }

    /// <summary>
    /// Sends one action to a door construct, with an optional delay and four hot-status values.
    /// </summary>
    [Message]
    [AllowSendEngine]
    public class DoorControlMessage : ISMessageBase
    {
        /// <summary>
        /// Cast to a byte on the wire, so the numeric order of these members is part of the format
        /// and there can be at most 256 of them.
        /// </summary>
        public enum DoorControlAction
        {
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
            TempUnlockDoor
        }

        public const short MessageType = 1053;

        public Guid SessionID { get; private set; }

        public uint DoorConstructID { get; private set; }

        public DoorControlAction Action { get; private set; }

        public uint DelaySeconds { get; private set; }

        // HOT STATUS
        public uint HotCamera { get; private set; }
        
        public uint HotMonitor { get; private set; }

        public uint HotKeyboard { get; private set; }

        public uint HotPreset { get; private set; }

        /// <summary>
        /// DelaySeconds defaults to 0 and each hot value to uint.MaxValue when not supplied. The
        /// layout is 16 + 4 + 1 + five 4-byte values = 41 bytes.
        /// </summary>
        public DoorControlMessage(Guid sessionID, uint doorConstructID, DoorControlAction action, uint delaySeconds = 0, uint hotCamera = uint.MaxValue, uint hotMonitor = uint.MaxValue, uint hotKeyboard = uint.MaxValue, uint hotPreset = uint.MaxValue)
        {
            Type = MessageType;

            SessionID = sessionID;
            DoorConstructID = doorConstructID;
            Action = action;
            DelaySeconds = delaySeconds;
            HotCamera = hotCamera;
            HotMonitor = hotMonitor;
            HotKeyboard = hotKeyboard;
            HotPreset = hotPreset;

            using (var ms = new MemoryStream())
            {
                using (var bw = new BinaryWriter(ms))
                {
                    bw.Write(sessionID.ToByteArray());
                    bw.Write(doorConstructID);
                    bw.Write((byte) action);
                    bw.Write(delaySeconds);
                    bw.Write(hotCamera);
                    bw.Write(hotMonitor);
                    bw.Write(hotKeyboard);
                    bw.Write(hotPreset);
                    Data = ms.ToArray();
                }
            }
        }

        public DoorControlMessage(MessageBase message) :base(message)
        {
            // Reads the fields back in write order; if Data is shorter than the 41 bytes expected,
            // a ReadUInt32 throws EndOfStreamException.
            using (var ms = new System.IO.MemoryStream(Data))
            {
                using (var br = new System.IO.BinaryReader(ms))
                {
                    SessionID = new Guid(br.ReadBytes(16));
                    DoorConstructID = br.ReadUInt32();
                    Action = (DoorControlAction) br.ReadByte();
                    DelaySeconds = br.ReadUInt32();
                    HotCamera = br.ReadUInt32();
                    HotMonitor = br.ReadUInt32();
                    HotKeyboard = br.ReadUInt32();
                    HotPreset = br.ReadUInt32();
                }
            }
        }

        public override string ToString()
        {
            // The delay is shown only for TempUnlockDoor; for other actions DelaySeconds is still
            // sent but not printed.
            return "DoorControl: Session: " + SessionID + " [" + DoorConstructID + "]: " + Action + (Action == DoorControlAction.TempUnlockDoor ? string.Format(" Delay: {0}", DelaySeconds) : "");
        }
    }

    /// <summary>
    /// Asks a computer to apply a mask, which IsUserMask marks as either a user mask or a routing
    /// mask.
    /// </summary>
    [Message]
    public class ForceMaskMessage : ISMessageBase
    {
        public const short MessageType = 1058;

        public Guid SessionID { get; private set; }

        public uint ComputerID { get; private set; }

        public uint MaskID { get; private set; }

        public bool IsUserMask { get; private set; }

        public ForceMaskMessage(Guid sessionID, uint computerID, uint maskID, bool isUserMask)
        {
            Type = MessageType;

            SessionID = sessionID;
            ComputerID = computerID;
            MaskID = maskID;
            IsUserMask = isUserMask;

            using (var ms = new MemoryStream())
            {
                using (var bw = new BinaryWriter(ms))
                {
                    // The layout is a 16-byte GUID, two 4-byte IDs and a 1-byte flag, 25 bytes in
                    // all.
                    bw.Write(SessionID.ToByteArray());
                    bw.Write(ComputerID);
                    bw.Write(MaskID);
                    bw.Write(IsUserMask);
                    Data = ms.ToArray();
                }
            }
        }

        public ForceMaskMessage(MessageBase message)
            : base(message)
        {
            using (var ms = new System.IO.MemoryStream(Data))
            {
                using (var br = new System.IO.BinaryReader(ms))
                {
                    SessionID = new Guid(br.ReadBytes(16));
                    ComputerID = br.ReadUInt32();
                    MaskID = br.ReadUInt32();
                    IsUserMask = br.ReadBoolean();
                }
            }
        }

        public override string ToString()
        {
            // The User or Routing word runs straight into 'MaskID', so user mask 7 prints as
            // 'UserMaskID: 7'.
            return string.Format("ForceMask: ComputerID: {0} {1}MaskID: {2} Session: {3}", ComputerID, IsUserMask ? "User" : "Routing", MaskID, SessionID);
        }
    }

    /// <summary>
    /// Tells a computer to lock or unlock; Data holds the GUID, a 4-byte ID and a 1-byte flag, 21
    /// bytes.
    /// </summary>
    [Message]
    public class LockWorkstationMessage : ISMessageBase
    {
        public const short MessageType = 1057;

        public Guid SessionID { get; private set; }

        public uint ComputerID { get; private set; }

        public bool Locked { get; private set; }

        public LockWorkstationMessage(Guid sessionID, uint computerID, bool locked)
        {
            Type = MessageType;

            SessionID = sessionID;
            ComputerID = computerID;
            Locked = locked;

            using (var ms = new MemoryStream())
            {
                using (var bw = new BinaryWriter(ms))
                {
                    bw.Write(SessionID.ToByteArray());
                    bw.Write(ComputerID);
                    bw.Write(Locked);
                    Data = ms.ToArray();
                }
            }
        }

        public LockWorkstationMessage(MessageBase message)
            : base(message)
        {
            using (var ms = new MemoryStream(Data))
            {
                using (var br = new BinaryReader(ms))
                {
                    SessionID = new Guid(br.ReadBytes(16));
                    ComputerID = br.ReadUInt32();
                    Locked = br.ReadBoolean();
                }
            }
        }

        public override string ToString()
        {
            return string.Format("LockWorkstation: ComputerID: {0} {1} Session: {2}", ComputerID, Locked ? "Lock" : "Unlock", SessionID);
        }
    }

    /// <summary>
    /// Names an action by a plain int code and a target ID; nothing here limits the code's range,
    /// so the receiver must interpret it. Data is 16 + 4 + 4 = 24 bytes.
    /// </summary>
    [Message]
    public class ExecuteActionMessage : ISMessageBase
    {
        public const short MessageType = 1065;

        public Guid SessionID { get; private set; }

        public int Action { get; private set; }

        public uint TargetID { get; private set; }

        public ExecuteActionMessage(Guid sessionID, int action, uint targetID)
        {
            Type = MessageType;

            SessionID = sessionID;
            Action = action;
            TargetID = targetID;

            using (var ms = new MemoryStream())
            {
                using (var bw = new BinaryWriter(ms))
                {
                    bw.Write(sessionID.ToByteArray());
                    bw.Write(action);
                    bw.Write(targetID);
                    Data = ms.ToArray();
                }
            }
        }

        public ExecuteActionMessage(MessageBase message) : base(message)
        {
            using (var ms = new MemoryStream(Data))
            {
                using (var br = new BinaryReader(ms))
                {
                    SessionID = new Guid(br.ReadBytes(16));
                    Action = br.ReadInt32();
                    TargetID = br.ReadUInt32();
                }
            }
        }

        public override string ToString()
        {
            return "ExecuteAction: SessionID: " + SessionID.ToString() + " Action: " + Action + " TargetID: [" + TargetID + "]";
        }
    }
}
