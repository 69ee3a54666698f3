using System;

namespace CaldaVan.CommonUtil
{
    /// <summary>
    /// Adding to a MessageBase class signifies that is it serializable to be sent over the network.
    /// </summary>
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
	public class MessageAttribute : Attribute
	{
		public MessageAttribute()
		{
		}

		/// <summary>
		/// Names the message's type code; MessageDictionary still reads it from the class's
		/// MessageType field.
		/// </summary>
		public MessageAttribute(short messageType)
		{
			MessageType = messageType;
		}

		public short MessageType { get; private set; }
	}
}
