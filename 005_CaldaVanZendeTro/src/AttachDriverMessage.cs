/*
 * Carries a driver ID, an instance ID and three opaque byte blocks. The first constructor writes
 * the two IDs, then each block as a four-byte length followed by its bytes. The second reads them
 * back through ReadBlock, which checks each length against the bytes remaining. All three blocks
 * are always present on the wire, even when empty.
 */
using System;
using System.IO;

namespace CaldaVan.ZendeTro
{
    [CaldaVan.CommonUtil.Message]
    public class AttachDriverMessage : ISMessageBase {
        #region Constructor
        public const Int16 MessageType = 2002;

        public AttachDriverMessage(UInt32 driverID, UInt32 instanceID, MemoryStream driver, MemoryStream comm, MemoryStream rtus)
        {
            Type = MessageType;

            DriverID = driverID;
            InstanceID = instanceID;
            Driver = driver;
            Comm = comm;
            RTUs = rtus;

            using (MemoryStream stream = new MemoryStream()) {
                using (BinaryWriter w = new BinaryWriter(stream)) {
                    w.Write(driverID);
                    w.Write(instanceID);
                    // For example, blocks of 10, 0 and 5 bytes give 4 + 4 + (4 + 10) + (4 + 0) +
                    // (4 + 5) = 35 bytes of payload.
                    w.Write((UInt32)driver.Length);
                    // Only Length bytes of each stream are sent, so spare capacity never
                    // reaches the wire. None of the three streams may be null.
                    w.Write(driver.ToArray(), 0, (int)driver.Length);
                    w.Write((UInt32)comm.Length);
                    w.Write(comm.ToArray(), 0, (int)comm.Length);
                    w.Write((UInt32)rtus.Length);
                    w.Write(rtus.ToArray(), 0, (int)rtus.Length);

                    Data = stream.ToArray();
                }
            }
        }

        public AttachDriverMessage(CommonUtil.MessageBase message)
            : base(message)
        {
            using (MemoryStream stream = new MemoryStream(Data)) {
                using (BinaryReader r = new BinaryReader(stream)) {
                    DriverID = r.ReadUInt32();
                    InstanceID = r.ReadUInt32();
                    // Each length is written as UInt32 and read as Int32; both are four bytes, and
                    // a value above Int32.MaxValue reads as negative, which ReadBlock rejects.
                    int size = r.ReadInt32();
                    byte[] data = ReadBlock(r, size);
                    Driver = new MemoryStream(data);
                    size = r.ReadInt32();
                    data = ReadBlock(r, size);
                    Comm = new MemoryStream(data);
                    size = r.ReadInt32();
                    data = ReadBlock(r, size);
                    RTUs = new MemoryStream(data);
                }
            }
        }

        /// <summary>
        /// Refuses a negative size or one longer than what remains, throwing InvalidDataException
        /// before allocating; a size of zero yields an empty array and so an empty stream.
        /// </summary>
        private static byte[] ReadBlock(BinaryReader r, int size)
        {
            if (size < 0 || size > r.BaseStream.Length - r.BaseStream.Position)
                throw new InvalidDataException("Block length exceeds message data.");
            byte[] data = new byte[size];
            r.Read(data, 0, size);
            return data;
        }

        public UInt32 DriverID { get; private set; }

        public UInt32 InstanceID { get; private set; }

        public MemoryStream Driver { get; private set; }

        public MemoryStream Comm { get; private set; }

        public MemoryStream RTUs { get; private set; }

        public override string ToString()
        {
            // Only the IDs are shown; the block contents are left out.
            return string.Concat("AttachDriver: [", DriverID, "] ", InstanceID);
        }
        #endregion Constructor
    }
}
