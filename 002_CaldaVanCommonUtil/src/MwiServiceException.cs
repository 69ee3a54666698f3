/*
 * Declares two plain exception types, each with parameterless, message, and message-plus-inner
 * constructors, plus a protected serialization constructor.
 */
using System;
using System.Runtime.Serialization;

namespace CaldaVan.CommonUtil
{
    public class DuplicateMessageTypeException : Exception
    {
        public DuplicateMessageTypeException()
        {
        }

        public DuplicateMessageTypeException(string message)
            : base(message)
        {
        }

        public DuplicateMessageTypeException(string message, Exception inner)
            : base(message, inner)
        {
        }

        /// <summary>
        /// Chains to Exception's parameterless constructor and reads nothing from info or context,
        /// so no message is restored.
        /// </summary>
        protected DuplicateMessageTypeException(SerializationInfo info, StreamingContext context)
        {
        }
    }

    public class NoMessageTypeException : Exception
    {
        public NoMessageTypeException()
        {
        }

        public NoMessageTypeException(string message) : base (message)
        {
        }

        public NoMessageTypeException(string message, Exception inner) : base (message, inner)
        {
        }

        /// <summary>
        /// Like the serialization constructor above, this ignores info and context.
        /// </summary>
        protected NoMessageTypeException(SerializationInfo info, StreamingContext context)
        {
        }
    }
}
