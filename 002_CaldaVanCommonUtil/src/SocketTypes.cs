namespace CaldaVan.CommonUtil
{
    /// <summary>
    /// SocketState.Type values; 0 (MessageId.Type0) addresses every socket in SendAll.
    /// </summary>
    public enum SocketTypes : byte
    {
        Client = 1,
    }
}
