/*
 * Asks for a column to be added to a table in a database session. It carries the display name,
 * field name, type, size, precision and special kind. It derives directly from MessageBase, unlike
 * most messages here, which use ISMessageBase. Encoding and decoding share one order: Guid,
 * database ID, table ID, schema, name, field name, then four 4-byte ints.
 */
using System;
using System.IO;
using CaldaVan.CommonUtil;

namespace CaldaVan.ZendeTro
{
  [Message]
  [AllowSendEngine] 
  public class DBAddColumnMessage : MessageBase
  {
    public const short MessageType = 5009;
    public Guid SessionID { get; private set; }
    public string Schema { get; private set; }
    public uint DatabaseID { get; private set; }
    public uint TableID { get; private set; }
    public string Name { get; private set; }
    public string FieldName { get; private set; }
    public FieldType FieldType { get; private set; }
    public int FieldSize { get; private set; }
    public int FieldPrecision { get; private set; }
    public SpecialFieldType SpecialFieldType { get; private set; }

    public DBAddColumnMessage(Guid sessionID, uint databaseID, uint tableID, string schema, string name, string fieldName, FieldType fieldType, int fieldSize, int fieldPrecision, SpecialFieldType specialFieldType)
      : base()
    {
      Type = MessageType;
      SessionID = sessionID;
      DatabaseID = databaseID;
      TableID = tableID;
      Schema = schema;
      Name = name;
      FieldName = fieldName;
      FieldType = fieldType;
      FieldSize = fieldSize;
      FieldPrecision = fieldPrecision;
      SpecialFieldType = specialFieldType;
      using (MemoryStream m = new MemoryStream())
      {
        using (BinaryWriter writer = new BinaryWriter(m))
        {
          writer.Write(sessionID.ToByteArray());
          // Writing the DatabaseID property gives the same value as the parameter, because it was
          // assigned just above.
          writer.Write(DatabaseID);
          writer.Write(tableID);
          // schema, name and fieldName must be non-null. Unlike DBAddTableMessage, a blank schema
          // is passed through unchanged.
          writer.Write(schema);
          writer.Write(name);
          writer.Write(fieldName);
          // Both enums are sent as 4-byte ints and cast back without validation, so their numeric
          // values must match on both ends.
          writer.Write((int)fieldType);
          writer.Write(fieldSize);
          writer.Write(fieldPrecision);
          writer.Write((int)specialFieldType);
          Data = m.ToArray();
        }
      }
    }
    
    public DBAddColumnMessage(MessageBase message)
      : base(message)
    {
      using (MemoryStream m = new MemoryStream(Data))
      {
        using (BinaryReader reader = new BinaryReader(m))
        {
          SessionID = new Guid(reader.ReadBytes(16));
          DatabaseID = reader.ReadUInt32();
          TableID = reader.ReadUInt32();
          Schema = reader.ReadString();
          Name = reader.ReadString();
          FieldName = reader.ReadString();
          FieldType = (FieldType)reader.ReadInt32();
          FieldSize = reader.ReadInt32();
          FieldPrecision = reader.ReadInt32();
          SpecialFieldType = (SpecialFieldType)reader.ReadInt32();
        }
      }
    }

    public override string ToString()
    {
      return string.Format("DBAddColumnMessage: Session: {0} TableID: {1} Name: {2}", SessionID, TableID, Name);
    }
  }
}
