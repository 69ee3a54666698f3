using System.Net.Sockets;

namespace CaldaVan.CommonUtil
{
    /// <summary>
    /// Readable text for socket error codes.
    /// </summary>
    public static class SocketErrorString
    {
        /// <summary>
        /// The code, its SocketError name and the system's description, e.g.
        /// "10061 ConnectionRefused: Connection refused".
        /// </summary>
        public static string FullError(int errorCode)
        {
            return errorCode + " " + (SocketError)errorCode + ": " + new SocketException(errorCode).Message;
        }
    }
}
