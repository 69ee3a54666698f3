/*
 * Reports a card read at a reader. The fields are time, card number, site code, format byte,
 * reader ID and optional extra bytes, serialised to Data in that order and parsed back in the same
 * order.
 */
using System;
using System.IO;
using CaldaVan.CommonUtil;

namespace CaldaVan.ZendeTro {
  [Message]
  [AllowSendEngine]
  public class CardStatusMessage : ISMessageBase
  {
    public const short MessageType = 1056;
    public DateTime Time { get; private set; }
    public ulong CardNumber { get; private set; }
    public ulong SiteCode { get; private set; }
    public byte Format { get; private set; }
    public uint ReaderID { get; private set; }
    public byte[] Extra { get; private set; }

    public CardStatusMessage(DateTime time, ulong cardNumber, ulong siteCode, byte format, uint readerID, byte[] extra = null) : base()
    {
      Type = MessageType;
      Time = time;
      ReaderID = readerID;
      CardNumber = cardNumber;
      SiteCode = siteCode;
      Format = format;
      Extra = extra;

      using (MemoryStream m = new MemoryStream())
      {
        using (BinaryWriter writer = new BinaryWriter(m))
        {
          // The time is sent as an 8-byte UTC file time. A local time is converted on write and
          // comes back with Kind Utc. Times before 1601 make ToFileTimeUtc throw.
          writer.Write(Time.ToFileTimeUtc());
          writer.Write(CardNumber);
          writer.Write(SiteCode);
          writer.Write(Format);
          writer.Write(ReaderID);
          // A null extra is sent as a zero length followed by no bytes.
          int extraLength = 0;
          if (extra != null) extraLength = extra.Length;
          writer.Write(extraLength);
          if (extra != null) writer.Write(extra);
          Data = m.ToArray();
        }
      }
    }

    public CardStatusMessage(MessageBase message) : base(message)
    {
      using (MemoryStream m = new MemoryStream(Data))
      {
        using (BinaryReader reader = new BinaryReader(m))
        {
          long t = reader.ReadInt64();
          Time = DateTime.FromFileTimeUtc(t);
          CardNumber = reader.ReadUInt64();
          SiteCode = reader.ReadUInt64();
          Format = reader.ReadByte();
          ReaderID = reader.ReadUInt32();
          int extraLength = reader.ReadInt32();
          // A zero length leaves Extra null, so an empty array also arrives as null. A declared
          // length larger than the remaining bytes is cut down to what is left: 100 declared with
          // 40 bytes left reads 40.
          if (extraLength != 0)
            Extra = reader.ReadBytes((int)Math.Min(extraLength, m.Length - m.Position));
        }
      }
    }

    public override string ToString()
    {
      return string.Format("CardStatus: {0:MM/dd/yy H:mm:ss} Card #: {1} Site Code: {2} Format: {3} ReaderID: {4} ",
        Time, CardNumber, SiteCode, Format, ReaderID);
    }
  }
}
