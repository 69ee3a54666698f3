/*
 * Asks for objects to be created under a parent from a source ID, passing a list of 2-D points and
 * a style byte, and encodes this to Data or decodes it back. Each point is two 8-byte doubles,
 * written after a 4-byte count. With three points the count and points take 4 + 48 bytes, and the
 * whole payload is 16 + 4 + 4 + 52 + 1 = 77 bytes.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Windows;
using CaldaVan.CommonUtil;

namespace CaldaVan.ZendeTro
{
  [Message]
  public class AutoCreateMessage : ISMessageBase
  {
    public const short MessageType = 1011;

    public Guid SessionID { get; private set; }
    public uint ParentID { get; private set; }
    public uint CreateFromID { get; private set; }
    public List<Point> Points { get; private set; }
    public byte Style { get; private set; }

    public AutoCreateMessage(Guid sessionID, uint parentID, uint createFromID, List<Point> points, byte style)
    {
      Type = MessageType;
      SessionID = sessionID;
      ParentID = parentID;
      CreateFromID = createFromID;
      Points = points;
      Style = style;
      
      using (MemoryStream m = new MemoryStream())
      {
        using (BinaryWriter writer = new BinaryWriter(m))
        {
          writer.Write(sessionID.ToByteArray());
          writer.Write(parentID);
          writer.Write(createFromID);
          // A null list is written as count 0, so the decoded message always has a list, which may
          // be empty, and never null.
          if (points != null)
          {
            int pointCount = points.Count;
            writer.Write(pointCount);
            foreach (Point point in points)
            {
              writer.Write(point.X);
              writer.Write(point.Y);
            }
          }
          else
            writer.Write(0);
          // Style follows the points, so the reader must consume exactly the counted points before
          // it reads the style byte.
          writer.Write(style);
          Data = m.ToArray();
        }
      }
    }

    public AutoCreateMessage(MessageBase message) : base(message)
    {
      using (MemoryStream m = new MemoryStream(Data))
      {
        using (BinaryReader reader = new BinaryReader(m))
        {
          SessionID = new Guid(reader.ReadBytes(16));
          ParentID = reader.ReadUInt32();
          CreateFromID = reader.ReadUInt32();
          int pointCount = reader.ReadInt32();
          Points = new List<Point>();
          for(int i = 0; i < pointCount; i++)
          {
            Point newPoint = new Point();
            newPoint.X = reader.ReadDouble();
            newPoint.Y = reader.ReadDouble();
            Points.Add(newPoint);
          } 
          Style = reader.ReadByte();
        }
      }
    }

    public override string ToString()
    {
      string str = "AutoCreate: Session: " + SessionID + " [" + ParentID + "] from " + CreateFromID;

      // Only a locally built message with null Points skips the style and point list. A decoded
      // message always prints both.
      if (Points != null)
      {
        str += " Style: " + Style + " [";
        foreach (Point p in Points)
          str += string.Format("({0}, {1}) ", p.X, p.Y);
        str += "]";
      }

      return str;
    }
  }
}
