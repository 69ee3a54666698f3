/*
 * Requests an action on one alarm zone within a session. The request is packed as 16 Guid bytes, a
 * 4-byte zone ID and one action byte, 21 bytes in all.
 */
using System;
using System.IO;
using CaldaVan.CommonUtil;

namespace CaldaVan.ZendeTro
{
  [Message]
  [AllowSendEngine] 
  public class AlarmZoneMessage : ISMessageBase
  {
    public const short MessageType = 1055;
    public Guid SessionID { get; private set; }
    public uint AlarmZoneID { get; private set; }
    public AlarmZoneAction Action { get; private set; }

    /// <summary>
    /// Members take the default values 0 through 12, so each fits in the single byte the encoding
    /// uses. New members must go at the end to keep existing values stable, and must stay below
    /// 256.
    /// </summary>
    public enum AlarmZoneAction
    {
      Select,
      Deselect,
      Ack,
      Process,
      Access,
      Secure,
      ClearTamper,
      ClearFailure,
      TrainingAlarm,
      TrainingCameras,
      TrainingFail,
      TrainingNormal,
      TrainingTamper
    }

    public AlarmZoneMessage(Guid sessionID, uint alarmZoneID, AlarmZoneAction action)
      : base()
    {
      Type = MessageType;
      SessionID = sessionID;
      AlarmZoneID = alarmZoneID;
      Action = action;
      using (MemoryStream m = new MemoryStream())
      {
        using (BinaryWriter writer = new BinaryWriter(m))
        {
          writer.Write(sessionID.ToByteArray());
          writer.Write(alarmZoneID);
          writer.Write((byte)action);

          Data = m.ToArray();
        }
      }
    }
    
    public AlarmZoneMessage(MessageBase message)
      : base(message)
    {
      using (MemoryStream m = new MemoryStream(Data))
      {
        using (BinaryReader reader = new BinaryReader(m))
        {
          SessionID = new Guid(reader.ReadBytes(16));
          AlarmZoneID = reader.ReadUInt32();
          // The byte is cast without a range check, so a value above 12 yields an unnamed enum
          // value rather than an error.
          Action = (AlarmZoneAction)reader.ReadByte();
        }
      }
    }

    public override string ToString()
    {
      return "AlarmZone: Session: " + SessionID + " [" + AlarmZoneID + "]: " + Action;
    }
  }
}
