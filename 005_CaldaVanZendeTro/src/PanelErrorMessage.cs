/*
 * Reports an error text from one panel at a given time. It is encoded as an 8-byte UTC file time,
 * the panel ID and the length-prefixed text, and decoded in the same order.
 */
using System;
using System.IO;
using CaldaVan.CommonUtil;

namespace CaldaVan.ZendeTro
{
  [Message]
  [AllowSendEngine]
  public class PanelErrorMessage : ISMessageBase
  {
    public const short MessageType = 1078;
    public DateTime Time { get; private set; }
    public uint PanelID { get; private set; }
    public string PanelError { get; private set; }

    /// <summary>
    /// Reports the panel ID as this message's target.
    /// </summary>
    public override object Target
    {
      get { return PanelID; }
    }

    public PanelErrorMessage(DateTime time, uint panelID, string panelError) : base()
    {
      Type = MessageType;
      Time = time;
      PanelID = panelID;
      PanelError = panelError;

      using (MemoryStream m = new MemoryStream())
      {
        using (BinaryWriter writer = new BinaryWriter(m))
        {
          // A local time is converted to UTC here and decodes with Kind Utc. panelError must be
          // non-null for BinaryWriter.Write(string).
          writer.Write(Time.ToFileTimeUtc());
          writer.Write(panelID);
          writer.Write(panelError);
          Data = m.ToArray();
        }
      }
    }

    public PanelErrorMessage(MessageBase message) : base(message)
    {
      using (MemoryStream m = new MemoryStream(Data))
      {
        using (BinaryReader reader = new BinaryReader(m))
        {
          long t = reader.ReadInt64();
          Time = DateTime.FromFileTimeUtc(t);
          PanelID = reader.ReadUInt32();
          PanelError = reader.ReadString();
        }
      }
    }

    public override string ToString()
    {
      // The time is not part of this text.
      return "PanelError: PanelID: " + PanelID + ": " + PanelError;
    }
  }
}
