using System;

namespace CaldaVan.CommonUtil
{
    /// <summary>
    /// Event args for an accepted connection: the client stream that serves it.
    /// </summary>
    public class ConnectionArgs : EventArgs
    {
        public PeekableSocketClientStream Stream { get; private set; }

        public ConnectionArgs(PeekableSocketClientStream stream)
        {
            Stream = stream;
        }
    }
}
