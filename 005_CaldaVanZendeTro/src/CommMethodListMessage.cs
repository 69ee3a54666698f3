/*
 * Sends a list of communication-method names for a session and parent ID as message type 0x0409.
 * The list constructor encodes a 16-byte session GUID, a UInt32 parent, a UInt16 count and then
 * each name as a length-prefixed string. The MessageBase constructor reads the same sequence back
 * from Data, taking the count to know how many strings follow.
 */
namespace CaldaVan.ZendeTro
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using CommonUtil;

    [Message]
    public class CommMethodListMessage : ISMessageBase
    {
        public const short MessageType = 0x0409;

        public Guid SessionID { get; private set; }
        public uint ParentID { get; private set; }
        public List<string> CommMethodList { get; set; }

        /// <summary>
        /// The count is stored as a UInt16, so the list must hold at most 65535 names, and none may
        /// be null because BinaryWriter.Write(string) throws on null. CommMethodList holds the
        /// caller's own list, so later edits show in the property but not in Data.
        /// </summary>
        public CommMethodListMessage(Guid sessionID, uint parentID, List<string> commMethodList)
        {
            Type = MessageType;
            SessionID = sessionID;
            ParentID = parentID;
            CommMethodList = commMethodList;

            using (var ms = new MemoryStream())
            {
                using (var bw = new BinaryWriter(ms))
                {
                    bw.Write(sessionID.ToByteArray());
                    bw.Write(parentID);
                    ushort length = (ushort)commMethodList.Count;
                    bw.Write(length);
                    foreach (string commMethod in commMethodList)
                    {
                        bw.Write(commMethod);
                    }

                    Data = ms.ToArray();
                }
            }
        }

        public CommMethodListMessage(MessageBase message)
            : base(message)
        {
            using (var ms = new MemoryStream(Data))
            {
                using (var br = new BinaryReader(ms))
                {
                    SessionID = new Guid(br.ReadBytes(16));
                    ParentID = br.ReadUInt32();

                    ushort length = br.ReadUInt16();
                    CommMethodList = new List<string>();
                    for (int i = 0; i < length; i++)
                        CommMethodList.Add(br.ReadString());
                }
            }
        }

        public override string ToString()
        {
            return $"CommMethodList: Session: {SessionID} Parent: {ParentID}";
        }
    }
}
