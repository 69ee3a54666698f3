/*
 * Asks a database grid to run one navigation, edit, filter, match or sort command, sent as message
 * type 0x042D. The payload is a fixed 25 bytes: a 16-byte session GUID, a UInt32 grid ID, a UInt32
 * target ID and one command byte. The MessageBase constructor reads them back in that order.
 */
namespace CaldaVan.ZendeTro
{
    using System;
    using System.IO;
    using CommonUtil;

	[Message]
	public class DBGridMessage : ISMessageBase
	{
		public const short MessageType = 0x042D;

		/// <summary>
		/// Backed by a byte so that each command fits the single byte on the wire; the numbers form
		/// part of the encoded layout.
		/// </summary>
		public enum CommandType : byte
		{
			MoveFirst = 0,
			MovePrevious = 1,
			MoveNext = 2,
			MoveLast = 3,
			RecordAdd = 4,
			RecordChange = 5,
			RecordDelete = 6,
			RecordCancel = 7,
			RecordSave = 8,
			FilterNew = 9,
			FilterBy = 10,
			MatchExact = 11,
			MatchPartial = 12,
			SortBy = 13,
			MatchPartialEnd = 14,
			MatchPartialAny = 15,
			MatchLessThan = 16,
			MatchLessOrEqual = 17,
			MatchGreaterThan = 18,
			MatchGreaterOrEqual = 19,
			FilterSet = 20,
			MatchNotEqual = 21,
            RecordSearch = 22,
            RecordBulkModify = 23
		}

		public Guid SessionID { get; private set; }
		public uint DBGridID { get; private set; }
		public uint TargetID { get; private set; }
		public CommandType Command { get; private set; }

		public DBGridMessage(Guid sessionID, uint dbGridID, uint targetID, CommandType command)
		{
			Type = MessageType;
			SessionID = sessionID;
			DBGridID = dbGridID;
			TargetID = targetID;
			Command = command;

			using (var ms = new MemoryStream())
			{
				using (var bw = new BinaryWriter(ms))
				{
					bw.Write(sessionID.ToByteArray());
					bw.Write(dbGridID);
					bw.Write(targetID);
					bw.Write((byte)command);

					Data = ms.ToArray();
				}
			}
		}

		public DBGridMessage(MessageBase message)
			: base(message)
		{
			using (var ms = new MemoryStream(Data))
			{
				using (var br = new BinaryReader(ms))
				{
					SessionID = new Guid(br.ReadBytes(16));
					DBGridID = br.ReadUInt32();
					TargetID = br.ReadUInt32();
					// A byte that matches no member keeps its number, and ToString prints that
					// number.
					Command = (CommandType)br.ReadByte();
				}
			}
		}

		public override string ToString()
		{
			return String.Format("DBGrid: Session: {0} GridID: {1} TargetID: {2}, Command: {3}", SessionID, DBGridID, TargetID, Command);
		}
	}
}
