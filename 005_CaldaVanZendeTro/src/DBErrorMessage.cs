/*
 * Carries a database error, built either from a caught Exception or from an explicit level,
 * message, source, stack trace and time. ToBytes serializes these into Data, and FromBytes reads
 * them back in the same order on the receiving side. The Exception object stays on the sending
 * instance only: the exception constructor alone sets it, and it is not part of the payload.
 */
using System;
using System.Windows;
using System.Text;

using CaldaVan.CommonUtil;

namespace CaldaVan.ZendeTro
{
    /// <summary>
    /// Database error message.
    /// </summary>
    /// <para>Warning - this message will not be sent to remote server!</para>
    [CaldaVan.CommonUtil.Message(MessageType)]
    [AllowSendEngine]
    public class DBErrorMessage : DatabaseMessageBase
    {
        public const short MessageType = 5007;

        /// <summary>
        /// Error level.
        /// </summary>
        public DBErrorLevel Level { get; private set; }

        /// <summary>
        /// Message.
        /// </summary>
        public String Message { get; private set; }

        /// <summary>
        /// Source.
        /// </summary>
        public String Source { get; private set; }

        /// <summary>
        /// StackTrace.
        /// </summary>
        public String StackTrace { get; private set; }

        /// <summary>
        /// TimeStamp.
        /// </summary>
        public DateTime TimeStamp { get; private set; }

        /// <summary>
        /// Exception.
        /// </summary>
        [CaldaVan.CommonUtil.DoNotSerialize]
        public Exception Exception { get; private set; }


        /// <summary>
        /// Non-serialized Error message constructor.
        /// </summary>
        public DBErrorMessage(Guid sessionID, uint databaseID, String queryID, Exception exception)
            : this(sessionID, databaseID, queryID, DBErrorLevel.Exception, exception.Message, exception.Source ?? String.Empty, exception.StackTrace ?? String.Empty, DateTime.Now)
        {
            // The chained call has already built Data without the exception, so it lives only on
            // this instance. Source and StackTrace were replaced there by empty strings when null,
            // because ToBytes cannot write null strings; exception itself must be non-null.
            this.Exception = exception;
        }

        /// <summary>
        /// Non-serialized Error message constructor.
        /// </summary>
        public DBErrorMessage(Guid sessionID, uint databaseID, String queryID, DBErrorLevel level, String message, String source, String stackTrace, DateTime timeStamp)
        {
            Type = MessageType;

            SessionID = sessionID;
            DatabaseID = databaseID;
            QueryID = queryID;
            this.Level = level;
            this.Message = message;
            this.Source = source;
            this.StackTrace = stackTrace;
            this.TimeStamp = timeStamp;

            // data to send
            Data = ToBytes();
        }

        public DBErrorMessage(MessageBase message)
            : base(message)
        {
            // Type is forced to this message's id before the Data supplied by base(message) is
            // parsed.
            Type = MessageType;

            FromBytes(Data);
        }

        public Byte[] ToBytes()
        {
            using (System.IO.MemoryStream s = new System.IO.MemoryStream())
            using (System.IO.BinaryWriter w = new System.IO.BinaryWriter(s))
            {
                w.Write(SessionID.ToByteArray());
                w.Write(DatabaseID);
                // This layout has no presence flag. A null QueryID is written as empty and
                // FromBytes reads back an empty string, so null does not survive the round trip.
                w.Write(QueryID == null ? String.Empty : QueryID);
                // Level travels as one signed byte, so DBErrorLevel values must fit in -128..127.
                w.Write((sbyte)Level);
                // Message, Source and StackTrace get no null handling here; each must be non-null
                // or BinaryWriter throws ArgumentNullException.
                w.Write(Message);
                w.Write(Source);
                w.Write(StackTrace);
                // ToBinary keeps the DateTimeKind, so a DateTime.Now stamp reads back as local
                // time.
                w.Write(TimeStamp.ToBinary());

                return s.ToArray();
            }
        }

        /// <summary>
        /// Reads in ToBytes order and overwrites every serialized property, but leaves Exception
        /// null.
        /// </summary>
        protected void FromBytes(Byte[] data)
        {
            using (System.IO.MemoryStream s = new System.IO.MemoryStream(data))
            using (System.IO.BinaryReader r = new System.IO.BinaryReader(s))
            {
                SessionID = new Guid(r.ReadBytes(16));
                DatabaseID = r.ReadUInt32();
                QueryID = r.ReadString();
                Level = (DBErrorLevel)r.ReadSByte();
                Message = r.ReadString();
                Source = r.ReadString();
                StackTrace = r.ReadString();
                TimeStamp = System.DateTime.FromBinary(r.ReadInt64());
            }
        }

        public override string ToString()
        {
            StringBuilder sb = new StringBuilder(128);

            sb.Append("DBErrorMessage:");
            sb.Append("{Session: ").Append(SessionID.ToString().Substring(0, 8));

            sb.Append(" QueryID: ");
            // A QueryID over 8 characters is cut to 8 plus "...", while an empty one prints
            // nothing.
            if (String.IsNullOrEmpty(QueryID)) sb.Append(QueryID);
            else if (QueryID.Length > 8) sb.Append(QueryID.Substring(0, 8)).Append("...");
            else sb.Append(QueryID);

            sb.Append(" [").Append(DatabaseID).Append("]");

            sb.Append(" TimeStamp: ").Append(TimeStamp);

            // If Level has no named member, GetName returns null and nothing is appended.
            sb.Append(" Level: ").Append(Enum.GetName(typeof(DBErrorLevel), Level));

            sb.Append(" Source: ").Append(Source);
            sb.Append(" Message: ").Append(Message);

            sb.Append("}");

            return sb.ToString();
        }
    }
}
