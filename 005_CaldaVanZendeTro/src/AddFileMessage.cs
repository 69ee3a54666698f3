/*
 * Carries a file to add under a parent ID within a session. The first constructor encodes the
 * fields into Data, and the second decodes them back from Data. Both use one layout: 16 Guid
 * bytes, a 4-byte parent ID, a length-prefixed name, an 8-byte content length, then the content
 * bytes. A change to the field order must be made in both constructors together.
 */
using System;
using System.IO;
using CaldaVan.CommonUtil;

namespace CaldaVan.ZendeTro
{
  [Message]
  [AllowSendEngine]
  public class AddFileMessage : ISMessageBase
  {
    public const short MessageType = 1026;
    public Guid SessionID { get; private set; }
    public uint ParentID { get; private set; }
    public string FileName { get; private set; }
    public MemoryStream Contents { get; private set; }

    public AddFileMessage(Guid sessionID, uint parentID, string fileName, MemoryStream contents)
      : base()
    {
      Type = MessageType;
      SessionID = sessionID;
      ParentID = parentID;
      FileName = fileName;
      Contents = contents;
      using (MemoryStream m = new MemoryStream())
      {
        using (BinaryWriter writer = new BinaryWriter(m))
        {
          writer.Write(sessionID.ToByteArray());
          writer.Write(parentID);
          // fileName must be non-null, because BinaryWriter.Write(string) throws on null.
          writer.Write(fileName);

          if (contents != null)
          {
            // The length is written as an 8-byte long. A 10-byte stream writes 10 and then its 10
            // bytes, copied by ToArray whatever the stream's Position is. A null stream writes
            // only a zero length.
            writer.Write(contents.Length);
            writer.Write(contents.ToArray(), 0, (int)contents.Length);
          }
          else
            writer.Write(0L);
            

          Data = m.ToArray();
        }
      }
    }
    
    public AddFileMessage(MessageBase message)
      : base(message)
    {
      using (MemoryStream m = new MemoryStream(Data))
      {
        using (BinaryReader reader = new BinaryReader(m))
        {
          SessionID = new Guid(reader.ReadBytes(16));
          ParentID = reader.ReadUInt32();
          FileName = reader.ReadString();
          long length = reader.ReadInt64();
          // A declared length larger than the bytes left throws EndOfStreamException before the
          // buffer is allocated.
          if (length > m.Length - m.Position)
            throw new EndOfStreamException();
          byte[] bytes = new byte[length];
          // A zero length gives null Contents, so an empty stream passed to the first constructor
          // comes back as null.
          if (length > 0)
          {
            reader.Read(bytes, 0, (int) length);
            Contents = new MemoryStream(bytes);
          }
          else
            Contents = null;
        }
      }
    }

    public override string ToString()
    {
      return "AddFile: Session: " + SessionID + " [" + ParentID + "] Name: " + FileName;
    }
  }
}
