/*
 * Carries a single 4-byte target ID as its whole payload, written by one constructor and read back
 * by the other. Unlike most messages here, it has no AllowSendEngine attribute.
 */
using System.IO;
using CaldaVan.CommonUtil;

namespace CaldaVan.ZendeTro
{
  [Message]
  public class TempPulseMessage : ISMessageBase
  {
    public const short MessageType = 1071;
    public uint TargetID { get; private set; }
    
    public TempPulseMessage(uint targetID)
      : base()
    {
      Type = MessageType;
      TargetID = targetID;
      using (MemoryStream m = new MemoryStream())
      {
        using (BinaryWriter writer = new BinaryWriter(m))
        {
          writer.Write(targetID);

          Data = m.ToArray();
        }
      }
    }

    public TempPulseMessage(MessageBase message)
      : base(message)
    {
      using (MemoryStream m = new MemoryStream(Data))
      {
        using (BinaryReader reader = new BinaryReader(m))
        {
          // Any bytes beyond the first four are ignored.
          TargetID = reader.ReadUInt32();
        }
      }
    }

    public override string ToString()
    {
      return "TempPulse: Target: " + TargetID;
    }
  }
}
