/*
 * Result codes for update-server and PMC connection attempts, with PMC codes fixed at 0 to 5.
 */
namespace BriviVia
{
    enum UpdateServerConnectionStatus { CONNECTED, TIMEOUT, ERROR, EXCEPTION };

    enum PMCConnectionStatus { CONNECTED = 0, MULTIPLE_CONNECTED = 1, NO_MASTERSHIP = 2, NO_CONNECTION = 3, TIMEOUT = 4, EXCEPTION = 5 };
}
