/*
 * Lists the states a connection can report, including unknown and standby.
 */
namespace CommonLibrary
{
    public enum ConnectionState
    {
        UNKNOWN,
        CONNECTED,
        CONNECTING,
        DISCONNECTING,
        DISCONNECTED,
        STANDBY
    }
}
