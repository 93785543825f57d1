/*
 * Connection states, running from OK (0) to lost or desynced.
 */
namespace CyneTor.Enum
{
	public enum NetworkConnectionErrorEnum
	{
		CONNECTION_OK,
		NETWORK_ERROR,
		LOW_CONNECTION,
        CONNECTION_BACK,
        CONNECTION_LOST,
        CONNECTION_DESYNC
	}
}
