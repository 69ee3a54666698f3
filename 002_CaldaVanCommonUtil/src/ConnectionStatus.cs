/*
 * Byte-backed outcome codes for a connection attempt, with 255 as the catch-all failure.
 */
namespace CaldaVan.CommonUtil
{
    public enum ConnectionStatus : byte
    {
        Success = 1,
        Rejected = 2,
        Timeout = 3,
        VersionMismatch = 4,
        UnknownFailure = 255,
    }
}
