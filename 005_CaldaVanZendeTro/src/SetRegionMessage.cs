using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
// ReSharper disable RedundantNameQualifier
using CaldaVan.CommonUtil;

namespace CaldaVan.ZendeTro
{
    /// <summary>Message to define regions for client touch handling.</summary>
    [Message]
    public class SetRegionMessage : ISMessageBase
    {
        /// <summary>Type of message, used when receiving - should be constant for all messages of same type.</summary>
        public const short MessageType = 1008;

        /// <summary>Associate session.</summary>
        public Guid SessionID { get; private set; }

        /// <summary>Optional screen object identifiers of users and ISacl modules for keypad control.</summary>
        public List<uint> ScreenObjectIDs { get; private set; }

        /// <summary>List of points (or location and size) defining region within screen object drawn area (shown in designer with clear region border), top left at 0,0.</summary>
        public List<List<Point>> Regions { get; private set; }

        #region [ Constructors ]
       
        /// <summary>Create message from parameters.</summary>
        /// <param name="sessionID">Interface (panel, screen, page) session identifier, this will be the creator's session identifier.</param>
        /// <param name="screenObjectIDs">Optional screen object identifiers of users and ISacl modules to receive keypad updates.</param>
        /// <param name="regions">List of lists of coordinate points defining regions or locations and sizes within screen object drawn area (shown in designer with clear region border), top left at 0,0.</param>
        public SetRegionMessage(Guid sessionID, List<uint> screenObjectIDs, List<List<Point>> regions)
        {
            Type = MessageType; // Set base message type

            // Initialize message specific variables
            SessionID = sessionID;

            ScreenObjectIDs = screenObjectIDs;
            Regions = regions;

            // Convert message variables to base data packet
            using (MemoryStream stream = new MemoryStream())
            {
                using (BinaryWriter writer = new BinaryWriter(stream))
                {
                    // Layout is GUID, then an int count followed by that many uint ids, then for
                    // each region an int point count and X,Y doubles. No separate region count is
                    // written.
                    writer.Write(sessionID.ToByteArray());

                    // The parsing constructor reads exactly this many regions, so Regions must
                    // hold one entry per screen object id for the data to parse back.
                    writer.Write(screenObjectIDs.Count);
                    foreach (uint screenObjectID in screenObjectIDs)
                        writer.Write(screenObjectID);

                    foreach (List<Point> region in regions)
                    {
                        writer.Write(region.Count);
                        foreach (Point point in region)
                        {
                            // Point.X and Point.Y are doubles, so each point takes 16 bytes.
                            writer.Write(point.X);
                            writer.Write(point.Y);
                        }
                    }

                    Data = stream.ToArray();
                }
            }
        }

        /// <summary>Create a new message by parsing received message.</summary>
        /// <param name="message">Received message of type SetRegionMessage.MessageType</param>
        public SetRegionMessage(MessageBase message) : base(message)
        {
            using (MemoryStream stream = new MemoryStream(Data))
            {
                using (BinaryReader reader = new BinaryReader(stream))
                {
                    SessionID = new Guid(reader.ReadBytes(16));
                    ScreenObjectIDs = new List<uint>();
                    // The same count drives both the id list and the region list that follows.
                    int count = reader.ReadInt32();
                    for (int x = 0; x < count; x++)
                        ScreenObjectIDs.Add(reader.ReadUInt32());

                    Regions = new List<List<Point>>();
                    // The region count is not in the data. Reusing the id count is what pairs
                    // Regions[x] with ScreenObjectIDs[x].
                    for (int x = 0; x < count; x++)
                    {
                        List<Point> region = new List<Point>();
                        int regionCount = reader.ReadInt32();
                        for (int y = 0; y < regionCount; y++)
                        {
                            Point point = new Point();
                            point.X = reader.ReadDouble();
                            point.Y = reader.ReadDouble();
                            region.Add(point);
                        }

                        Regions.Add(region);
                    }
                }
            }
        }

        #endregion

        /// <summary>Get a string containing all the values in the message.</summary>
        /// <returns>String containing values in message.</returns>
        public override string ToString()
        {
            string message = "SetRegion: Session: " + SessionID;
            for (int x = 0; x < ScreenObjectIDs.Count; x++)
            {
                message = message + " [" + ScreenObjectIDs[x] + "]";
                List<Point> points = Regions[x];
                // A region of two points is shown as a location plus a size; any other count shows
                // only the first point. An empty region throws here.
                if (points.Count == 2)
                    message = message + string.Format(" L: ({0}, {1}) S:({2}, {3})", points[0].X, points[0].Y, points[1].X, points[1].Y);
                else
                    message = message + string.Format(" L: ({0}, {1})", points[0].X, points[0].Y);
            }

            return message;
        }
    }
}
