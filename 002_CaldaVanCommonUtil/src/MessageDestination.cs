/*
 * Routing targets for a message: stream, clients, drivers, all, engine.
 */
namespace CaldaVan.CommonUtil
{
    public enum MessageDestination
    {
        Stream = 0,
        AllClients = 1,
        AllDrivers = 2,
        All = 3,
        Engine = 4,
    }
}
