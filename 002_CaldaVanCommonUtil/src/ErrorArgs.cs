using System;
using System.Net.Sockets;

namespace CaldaVan.CommonUtil
{
    /// <summary>
    /// Event args for Read/Write errors.
    /// </summary>
    public class ErrorArgs : EventArgs
    {
        /// <summary>
        /// The description of the error.
        /// </summary>
        public string Text { get; private set; }
        /// <summary>
        /// The exception that Read/Write caught.
        /// </summary>
        public Exception Exception { get; private set; }
        /// <summary>
        /// The socket error.
        /// </summary>
        public SocketError? SocketError { get; private set; }

        /// <summary>
        /// The object that triggered the error.
        /// </summary>
        public object Source { get; private set; }

        /// <summary>
        /// Creates an ErrorArgs with the error text and optional exception.
        /// </summary>
        /// <param name="source">The object that triggered the error.</param>
        /// <param name="text">The error text/description.</param>
        /// <param name="e">The exception.</param>
        public ErrorArgs(object source, string text, Exception e = null)
        {
            Source = source;
            Text = text;
            Exception = e;
            SocketError = null;

            // Only a SocketException carries a code. For other exceptions or none, SocketError
            // stays null.
            if (e is SocketException)
                SocketError = ((SocketException)e).SocketErrorCode;
        }

        /// <summary>
        /// Creates an ErrorArgs with the error text and a socket error.
        /// </summary>
        /// <param name="source">The object that triggered the error.</param>
        /// <param name="text">The error text/description.</param>
        /// <param name="se">The socket error.</param>
        public ErrorArgs(object source, string text, SocketError se)
        {
            Source = source;
            Text = text;
            Exception = null;
            // Exception stays null here, so ToString reports the socket code.
            SocketError = se;
        }

        public override string ToString()
        {
            // An exception takes precedence over a socket code. Either one is appended to Text
            // with no separator.
            if (Exception != null)
                return Text + Exception.ToString();
            else if (SocketError != null && SocketError != System.Net.Sockets.SocketError.Success)
                return Text + SocketError.ToString();
            else
                return Text;
        }
    }
}
