/*
 * Declares a marker attribute with no members, and a MessageBase subclass whose only members are
 * two constructors passing through to the base.
 */
using System;
using CaldaVan.CommonUtil;

namespace CaldaVan.ZendeTro {
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public class AllowSendEngineAttribute : Attribute {
        public AllowSendEngineAttribute() { }
    }
    public class ISMessageBase : MessageBase {
        public ISMessageBase() : base() {

        }
        public ISMessageBase(MessageBase message) : base(message) {
        }
    }
}
