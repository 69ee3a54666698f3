using System;

namespace CaldaVan.CommonUtil
{
    /// <summary>
    /// Callback raised with the socket state and exception when a connection drops.
    /// </summary>
    public delegate void SocketConnectionLoss(SocketState socketState, Exception e);
}
