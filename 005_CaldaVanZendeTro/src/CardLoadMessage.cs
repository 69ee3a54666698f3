/*
 * Sends card records for one RTU. The payload holds a column schema, then each card's values and
 * access entry IDs, then a flag saying whether the set is complete. Column names and field types
 * are written first, so the decoder can rebuild the ColumnInfo list and pass it to
 * DatabaseMessageBase.ReadRow for every card. That rebuilt list mirrors the array the encoder gave
 * to WriteRow.
 */
using System;
using System.Collections.Generic;
using System.IO;
using CaldaVan.CommonUtil;

namespace CaldaVan.ZendeTro
{
  /// <summary>
  /// One card holds its values in column order plus its uint access entry IDs. The parameterless
  /// constructor starts both as empty arrays, so a new instance can be encoded without null checks.
  /// </summary>
  public class CardData
  {
    public object[] Values { get; set; }
    public uint[] AccessEntries { get; set; }

    public CardData()
    {
      Values = new object[] { };
      AccessEntries = new uint[] { };
    }

    public CardData(object[] values, uint[] accessEntries)
    {
      Values = values;
      AccessEntries = accessEntries;
    }
  }

  [Message]
  [AllowSendEngine] 
  public class CardLoadMessage : ISMessageBase
  {
    public const short MessageType = 1043;
    public uint RtuID { get; set; }
    public List<ColumnInfo> Columns { get; set; }
    public List<CardData> Cards { get; set; }
    public bool AllCards { get; set; }

    /// <summary>
    /// Reports the RTU ID as this message's target.
    /// </summary>
    public override object Target
    {
      get { return RtuID; }
    }

    /// <summary>
    /// columns, cards and each card's AccessEntries must be non-null, because their Count and
    /// Length are read directly.
    /// </summary>
    public CardLoadMessage(uint rtuID, List<ColumnInfo> columns, List<CardData> cards, bool allCards)
    {
      RtuID = rtuID;
      Type = MessageType;
      Columns = columns;
      Cards = cards;
      AllCards = allCards;
      using (MemoryStream m = new MemoryStream())
      {
        using (BinaryWriter writer = new BinaryWriter(m))
        {
          writer.Write(rtuID);
          int columnCount = Columns.Count;
          writer.Write(columnCount);
          foreach (ColumnInfo column in Columns)
          {
            writer.Write(column.Name);
            writer.Write((byte)column.FieldType);
          }
          int cardsCount = Cards.Count;
          writer.Write(cardsCount);
          foreach (CardData card in Cards)
          {
            // Each row is written against the same column array as the header, so card values must
            // line up with the columns by position.
            DatabaseMessageBase.WriteRow(writer, columns.ToArray(), card.Values);
            int aeCount = card.AccessEntries.Length;
            writer.Write(aeCount);
            foreach (uint ae in card.AccessEntries)
              writer.Write(ae);
          }
          writer.Write(allCards);
          Data = m.ToArray();
        }
      }
    }

    public CardLoadMessage(MessageBase message)
      : base(message)
    {
      using (MemoryStream m = new MemoryStream(Data))
      {
        using (BinaryReader reader = new BinaryReader(m))
        {
          RtuID = reader.ReadUInt32();
          int columnsCount = reader.ReadInt32();
          Columns = new List<ColumnInfo>();
          for (int i = 0; i < columnsCount; i++)
            Columns.Add(new ColumnInfo(reader.ReadString(), (FieldType)reader.ReadByte()));
          int cardsCount = reader.ReadInt32();
          Cards = new List<CardData>();
          for (int i = 0; i < cardsCount; i++)
          {
            CardData cd = new CardData();
            cd.Values = DatabaseMessageBase.ReadRow(reader, Columns.ToArray());
            int aeCount = reader.ReadInt32();
            // The entry count is capped by the remaining bytes divided by 4. With 20 bytes left,
            // at most 5 entries are accepted; a larger count throws EndOfStreamException.
            if (aeCount > (m.Length - m.Position) / sizeof(uint))
              throw new EndOfStreamException();
            cd.AccessEntries = new uint[aeCount];
            for (int j = 0; j < aeCount; j++)
              cd.AccessEntries[j] = reader.ReadUInt32();
            Cards.Add(cd);
          }
          AllCards = reader.ReadBoolean();
        }
      }
    }

    public override string ToString()
    {
      return string.Format("CardLoad: RtuID: {0} Card Count: {1} AllCards: {2}", RtuID, Cards.Count, AllCards);
    }
  }
}
