using System;

namespace CaldaVan.CommonUtil
{
    /// <summary>
    /// Adding to a MessageBase class signifies that is it serializable to be sent over the network.
    /// </summary>
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
	public class MessageAttribute : Attribute
	{
	}
}
