/*
 * Describes a device to add under a parent ID within a session, with an optional driver ID. It
 * serialises the device to Data or parses it back from Data. The layout is 16 Guid bytes, the
 * parent ID, the driver ID, then class, vendor and device name as length-prefixed strings. Both
 * constructors use that same order.
 */
using System;
using System.IO;
using CaldaVan.CommonUtil;

namespace CaldaVan.ZendeTro
{
  [Message]
  [AllowSendEngine]
  public class AddRTUMessage : ISMessageBase
  {
    public const short MessageType = 1024;
    public Guid SessionID { get; private set; }
    public uint ParentID { get; private set; }
    public uint DriverID { get; private set; }
    public string ClassName { get; private set; }
    public string Vendor { get; private set; }
    public string DeviceName { get; private set; }

    /// <summary>
    /// driverID defaults to uint.MaxValue, which ToString treats as "no driver". className, vendor
    /// and deviceName must be non-null, because BinaryWriter.Write(string) throws on null.
    /// </summary>
    public AddRTUMessage(Guid sessionID, uint parentID, string className, string vendor, string deviceName, uint driverID = uint.MaxValue)
    {
      Type = MessageType;
      SessionID = sessionID;
      ParentID = parentID;
      DriverID = driverID;
      ClassName = className;
      Vendor = vendor;
      DeviceName = deviceName;
      using (MemoryStream m = new MemoryStream())
      {
        using (BinaryWriter writer = new BinaryWriter(m))
        {
          writer.Write(sessionID.ToByteArray());
          writer.Write(parentID);
          writer.Write(driverID);
          writer.Write(className);
          writer.Write(vendor);
          writer.Write(deviceName);

          Data = m.ToArray();
        }
      }
    }
    
    public AddRTUMessage(MessageBase message)
      : base(message)
    {
      using (MemoryStream m = new MemoryStream(Data))
      {
        using (BinaryReader reader = new BinaryReader(m))
        {
          SessionID = new Guid(reader.ReadBytes(16));
          ParentID = reader.ReadUInt32();
          DriverID = reader.ReadUInt32();
          ClassName = reader.ReadString();
          Vendor = reader.ReadString();
          DeviceName = reader.ReadString();
        }
      }
    }

    public override string ToString()
    {
      // The driver suffix appears only for a real ID: DriverID 7 appends " Driver: 7", while
      // uint.MaxValue appends nothing.
      return string.Format("AddRTU: Session: {0} [{1}] Class: {2} Mfg: {3} Device: {4}{5}",
        SessionID, ParentID, ClassName, Vendor, DeviceName, (DriverID != uint.MaxValue) ? " Driver: " + DriverID : "");
    }
  }
}
