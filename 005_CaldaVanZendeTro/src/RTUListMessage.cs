/*
 * Message type 1023 carries, for a session and parent, a tree of RTU classes, each with vendors
 * and each vendor with device names. The sending constructor flattens the tree into Data as nested
 * UInt16-counted lists of length-prefixed strings. The receiving constructor rebuilds new RTUEntry
 * objects in the same nesting order. DriverID defaults to UInt32.MaxValue, which ToString leaves
 * out.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using CaldaVan.CommonUtil;

namespace CaldaVan.ZendeTro {
    [CaldaVan.CommonUtil.Message]
    public class RTUListMessage : ISMessageBase {
        public const Int16 MessageType = 1023;

        public Guid SessionID { get; private set; }
        public uint ParentID { get; private set; }
        public uint DriverID { get; private set; }
        /// <summary>
        /// Has a public setter, but Data is built only in the constructor, so assigning a new list
        /// later does not change what is sent.
        /// </summary>
        public List<RTUEntry> RTUList { get; set; }

        public RTUListMessage(Guid sessionID, uint parentID, List<RTUEntry> rtuList, uint driverID = uint.MaxValue) {

            Type = MessageType;
            SessionID = sessionID;
            ParentID = parentID;
            DriverID = driverID;
            RTUList = rtuList;
            // Layout: 16 Guid bytes, UInt32 parent, UInt32 driver, UInt16 class count. Then, per
            // class: its name and a UInt16 vendor count, and per vendor: its name, a UInt16 device
            // count and the device names.
            using (var stream = new MemoryStream()) {
                using (var writer = new BinaryWriter(stream)) {
                    writer.Write(sessionID.ToByteArray());
                    writer.Write(parentID);
                    writer.Write(driverID);

                    // Every count here is written as a UInt16, so each list must hold at most
                    // 65535 entries.
                    UInt16 classLength = (UInt16)rtuList.Count;
                    writer.Write(classLength);

                    foreach (RTUEntry rtu in rtuList) {
                        writer.Write(rtu.ClassName);
                        classLength = (UInt16)rtu.Vendors.Count;
                        writer.Write(classLength);
                        // Vendors and Devices run in parallel: Devices[i] holds the device names
                        // of Vendors[i], so Devices needs at least as many lists as there are
                        // vendors.
                        for (int i = 0; i < rtu.Vendors.Count; i++) {
                            writer.Write(rtu.Vendors[i]);
                            List<string> deviceList = rtu.Devices[i];
                            classLength = (UInt16)deviceList.Count;
                            writer.Write(classLength);
                            foreach (string device in deviceList) {
                                writer.Write(device);
                            }
                        }
                    }
                    Data = stream.ToArray();
                }
            }
        }

        // construct from message base
        public RTUListMessage(MessageBase message) : base(message) {
            using (var stream = new MemoryStream(Data)) { // deserialize
                using (var reader = new BinaryReader(stream)) {
                    SessionID = new Guid(reader.ReadBytes(16));
                    ParentID = reader.ReadUInt32();
                    DriverID = reader.ReadUInt32();
                    UInt16 rtuCount = reader.ReadUInt16();
                    RTUList = new List<RTUEntry>();
                    
                    for (int i = 0; i < rtuCount; i++) {
                        RTUEntry rtu = new RTUEntry();
                        rtu.Vendors = new List<string>();
                        rtu.Devices = new List<List<string>>();
                        rtu.ClassName = reader.ReadString();
                        UInt16 classLength = reader.ReadUInt16();
                        for (int j = 0; j < classLength; j++ ) {
                            string vendor = reader.ReadString();
                            rtu.Vendors.Add(vendor);
                            List<string> deviceList = new List<string>();
                            UInt16 devicesCount = reader.ReadUInt16();
                            for (int k = 0; k < devicesCount; k++) {
                                deviceList.Add(reader.ReadString());
                            }
                            rtu.Devices.Add(deviceList);
                        }
                        RTUList.Add(rtu);
                    }
                }
            }
        }

        public override string ToString() {
            return "RTUList: Session: " + SessionID + " Parent: " + ParentID +
                (DriverID != uint.MaxValue ? " Driver: " + DriverID : "");
        }
    }
}
