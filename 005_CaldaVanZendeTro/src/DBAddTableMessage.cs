/*
 * Asks for a table to be added to a database in a session, linked to a target ID. It serialises
 * the Guid, database ID, target ID, schema, name and table name, in that order.
 */
using System;
using System.IO;
using CaldaVan.CommonUtil;

namespace CaldaVan.ZendeTro
{
  [Message]
  [AllowSendEngine] 
  public class DBAddTableMessage : MessageBase
  {
    public const short MessageType = 5010;
    public Guid SessionID { get; private set; }
    public string Schema { get; private set; }
    public uint DatabaseID { get; private set; }
    public uint TableID { get; private set; }
    public string Name { get; private set; }
    public string TableName { get; private set; }
    public uint TargetID { get; private set; }

    public DBAddTableMessage(Guid sessionID, uint databaseID, uint targetID, string schema, string name, string tableName)
      : base()
    {
      Type = MessageType;
      SessionID = sessionID;
      DatabaseID = databaseID;
      // A null, empty or whitespace schema becomes "extra" before it is stored and written, so
      // both sides see the same non-blank schema.
      if (string.IsNullOrWhiteSpace(schema))
      {
        schema = "extra";
      }
      Schema = schema;
      Name = name;
      TableName = tableName;
      TargetID = targetID;
      using (MemoryStream m = new MemoryStream())
      {
        using (BinaryWriter writer = new BinaryWriter(m))
        {
          writer.Write(sessionID.ToByteArray());
          writer.Write(databaseID);
          writer.Write(targetID);
          writer.Write(schema);
          // name and tableName must be non-null, because BinaryWriter.Write(string) throws on
          // null.
          writer.Write(name);
          writer.Write(tableName);
          Data = m.ToArray();
        }
      }
    }
    
    public DBAddTableMessage(MessageBase message)
      : base(message)
    {
      using (MemoryStream m = new MemoryStream(Data))
      {
        using (BinaryReader reader = new BinaryReader(m))
        {
          SessionID = new Guid(reader.ReadBytes(16));
          DatabaseID = reader.ReadUInt32();
          // The target ID is read before the schema, matching the order in which it was written.
          TargetID = reader.ReadUInt32();
          Schema = reader.ReadString();
          Name = reader.ReadString();
          TableName = reader.ReadString();
        }
      }
    }

    public override string ToString()
    {
      // The text shows the database ID and display name, not the table name.
      return string.Format("DBAddTableMessage: Session: {0} DatabaseID: {1} Name: {2}", SessionID, DatabaseID, Name);
    }
  }
}
