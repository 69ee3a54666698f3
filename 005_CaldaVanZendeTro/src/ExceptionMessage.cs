/*
 * Carries a report of an exception: the session, the computer and component it came from, its
 * source, its message text and its stack trace. The first constructor writes the session GUID and
 * five strings into Data in that order, and the second reads them back in the same order.
 */
using System;
using System.IO;

namespace CaldaVan.ZendeTro {
    [CaldaVan.CommonUtil.Message]
    [AllowSendEngine]
    public class ExceptionMessage : ISMessageBase {
        #region Constructor
        public const Int16 MessageType = 1074;

        public ExceptionMessage(Guid sessionID, string computer, string component, string source, string exception, string stacktrace)
        {
            Type = MessageType;

            SessionID = sessionID;
            Computer = computer;
            Component = component;
            Source = source;
            Exception = exception;
            StackTrace = stacktrace;

            using (MemoryStream stream = new MemoryStream()) {
                using (BinaryWriter w = new BinaryWriter(stream)) {
                    w.Write(sessionID.ToByteArray());
                    // Each of the five strings is length-prefixed and must not be null, or the
                    // write throws before Data is set.
                    w.Write(computer);
                    w.Write(component);
                    w.Write(source);
                    w.Write(exception);
                    w.Write(stacktrace);

                    Data = stream.ToArray();
                }
            }
        }

        public ExceptionMessage(CommonUtil.MessageBase message)
           : base(message) {
            using (MemoryStream stream = new MemoryStream(Data)) {
                using (BinaryReader r = new BinaryReader(stream)) {
                    // The strings have no fixed width, so each read depends on the previous one
                    // ending exactly where the writer stopped.
                    SessionID = new Guid(r.ReadBytes(16));
                    Computer = r.ReadString();
                    Component = r.ReadString();
                    Source = r.ReadString();
                    Exception = r.ReadString();
                    StackTrace = r.ReadString();
                }
            }
        }

        public Guid SessionID { get; private set; }

        public string Computer { get; private set; }

        public string Component { get; private set; }

        public string Source { get; private set; }

        public string Exception { get; private set; }

        public string StackTrace { get; private set; }

        public override string ToString() {
            // The stack trace is kept in the StackTrace property but left out of this text.
            return string.Format("Exception: SessionID: {0} Computer: {1} Component: {2} Source: {3} Exception: {4}", SessionID, Computer, Component, Source, Exception);
        }
        #endregion Constructor
    }
}
