/*
 * Asks for a field to be removed from a table in a database session, and also carries a node ID.
 * It writes the Guid, database ID, table name, schema, field name and node ID to Data, and reads
 * them back in the same order.
 */
using System;
using System.IO;
using CaldaVan.CommonUtil;

namespace CaldaVan.ZendeTro
{
  [Message]
  [AllowSendEngine] 
  public class DBDeleteColumnMessage : MessageBase
  {
    public const short MessageType = 5011;
    public Guid SessionID { get; private set; }
    public string Schema { get; private set; }
    public uint DatabaseID { get; private set; }
    public string Name { get; private set; }
    public string FieldName { get; private set; }
    public string TableName { get; private set; }
    public uint NodeID { get; private set; }

    public DBDeleteColumnMessage(Guid sessionID, uint databaseID, string tableName, string schema, string fieldName, uint nodeID)
      : base()
    {
      Type = MessageType;
      SessionID = sessionID;
      DatabaseID = databaseID;
      TableName = tableName;
      Schema = schema;
      FieldName = fieldName;
      NodeID = nodeID;
      using (MemoryStream m = new MemoryStream())
      {
        using (BinaryWriter writer = new BinaryWriter(m))
        {
          writer.Write(sessionID.ToByteArray());
          writer.Write(DatabaseID);
          // Table name comes before schema here, the reverse of the string order in
          // DBAddColumnMessage, so keep this order in both constructors.
          writer.Write(tableName);
          writer.Write(schema);
          writer.Write(fieldName);
          // The node ID comes last as 4 bytes, after the three length-prefixed strings.
          writer.Write(nodeID);
          Data = m.ToArray();
        }
      }
    }

    public DBDeleteColumnMessage(MessageBase message)
      : base(message)
    {
      using (MemoryStream m = new MemoryStream(Data))
      {
        using (BinaryReader reader = new BinaryReader(m))
        {
          SessionID = new Guid(reader.ReadBytes(16));
          DatabaseID = reader.ReadUInt32();
          TableName = reader.ReadString();
          Schema = reader.ReadString();
          FieldName = reader.ReadString();
          NodeID = reader.ReadUInt32();
        }
      }
    }

    public override string ToString()
    {
      // The text shows the table and field names, not the database or node IDs.
      return string.Format("DBDeleteColumnMessage: Session: {0} Table: {1}  FieldName: {2}", SessionID, TableName, FieldName);
    }
  }
}
