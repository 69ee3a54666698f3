/*
 * Signals a client attach with no payload fields; the decoding constructor only passes the message
 * on to the base class.
 */
using System;

namespace CaldaVan.ZendeTro
{
    [CaldaVan.CommonUtil.Message]
    public class AttachClientMessage : ISMessageBase {
        #region Constructor

        public const Int16 MessageType = 2001;

        public AttachClientMessage()
        {
            Type = MessageType;
        }

        public AttachClientMessage(CommonUtil.MessageBase message)
            : base(message)
        {
        }

        public override string ToString()
        {
            return "AttachClient";
        }
        #endregion Constructor
    }
}
