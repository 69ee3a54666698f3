/*
 * Carries a request to add a screen object under a parent ID: a list of points plus a one-byte
 * style. The first constructor writes the session GUID, the parent ID, a point count, each point
 * as two doubles and finally the style into Data. The second reads them back in that order into a
 * new list.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;

namespace CaldaVan.ZendeTro
{
    [CaldaVan.CommonUtil.Message]
    public class AddScreenObjectMessage : ISMessageBase {
        #region Constructor
        public const Int16 MessageType = 1007;

        public AddScreenObjectMessage(Guid sessionID, UInt32 parentID, List<Point> points, byte style)
        {
            Type = MessageType;
            SessionID = sessionID;
            ParentID = parentID;
            Points = points;
            Style = style;

            using (MemoryStream stream = new MemoryStream()) {
                using (BinaryWriter w = new BinaryWriter(stream)) {
                    w.Write(sessionID.ToByteArray());
                    w.Write(parentID);
                    // points must not be null. Each point costs 16 bytes, so three points give 16
                    // + 4 + 4 + 48 + 1 = 73 bytes of payload.
                    int size = points.Count;
                    w.Write(size);
                    foreach (Point point in points) {
                        w.Write(point.X);
                        w.Write(point.Y);
                    }
                    w.Write(style);

                    Data = stream.ToArray();
                }
            }
        }

        public AddScreenObjectMessage(CommonUtil.MessageBase message)
            : base(message)
        {
            using (MemoryStream stream = new MemoryStream(Data)) {
                using (BinaryReader r = new BinaryReader(stream)) {
                    SessionID = new Guid(r.ReadBytes(16));
                    ParentID = r.ReadUInt32();
                    // A count of zero or less leaves Points as an empty list, never null.
                    int size = r.ReadInt32();
                    Points = new List<Point>();
                    for (int i = 0; i < size; i++) {
                        Point p = new Point();
                        p.X = r.ReadDouble();
                        p.Y = r.ReadDouble();
                        Points.Add(p);
                    }
                    // The style byte follows the last point, so a wrong count misplaces it.
                    Style = r.ReadByte();
                }
            }
        }

        public Guid SessionID { get; private set; }

        public UInt32 ParentID { get; private set; }

        public List<Point> Points { get; private set; }

        public byte Style { get; private set; }

        public override string ToString()
        { 
            return "AddScreenObject: Session: " + SessionID + " [" + ParentID + "] Style: " + Style;
        }
        #endregion Constructor
    }
}
