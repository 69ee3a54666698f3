/*
 * Moves a target to a new index within a session. It is packed as 16 Guid bytes, a 4-byte target
 * ID and a 2-byte index, 22 bytes in all, and the decoding constructor reads the same fields in
 * the same order.
 */
using System;
using System.IO;
using CaldaVan.CommonUtil;

namespace CaldaVan.ZendeTro
{
  [Message]
  [AllowSendEngine]
  public class ChangeIndexMessage : ISMessageBase
  {
    public const short MessageType = 1027;
    public Guid SessionID { get; private set; }
    public uint TargetID { get; private set; }
    /// <summary>
    /// As a ushort, the index is limited to the range 0 through 65535.
    /// </summary>
    public ushort NewIndex { get; private set; }

    public ChangeIndexMessage(Guid sessionID, uint targetID, ushort newIndex)
      : base()
    {
      Type = MessageType;
      SessionID = sessionID;
      TargetID = targetID;
      NewIndex = newIndex;
      using (MemoryStream m = new MemoryStream())
      {
        using (BinaryWriter writer = new BinaryWriter(m))
        {
          writer.Write(sessionID.ToByteArray());
          writer.Write(targetID);

          writer.Write(newIndex);

          Data = m.ToArray();
        }
      }
    }
    
    public ChangeIndexMessage(MessageBase message)
      : base(message)
    {
      using (MemoryStream m = new MemoryStream(Data))
      {
        using (BinaryReader reader = new BinaryReader(m))
        {
          SessionID = new Guid(reader.ReadBytes(16));
          TargetID = reader.ReadUInt32();
          // Any bytes after these 22 are ignored.
          NewIndex = reader.ReadUInt16();
        }
      }
    }

    public override string ToString()
    {
      return "ChangeIndex: Session: " + SessionID + " [" + TargetID + "] NewIndex: " + NewIndex;
    }
  }
}
