namespace LANTEVIO
{
	/// <summary>
	/// States appear in connection order; port information is available only once the hello
	/// response is received.
	/// </summary>
	public enum LantevioConnectionStates
	{
		IDLE,
		ESTABLISHING_TCP_CONNECTION,
		TCP_CONNECTION_ESTABLISHED,					// TCP Connection established successfully
		TCP_CONNECTION_ESTABLISHED_HELLO_SENT,			// Dongle accepted the connection and we have sent out the hello over TCP
		TCP_CONNECTION_ESTABLISHED_HELLO_RESPONSE_RECEIVED,	// Dongle has responded with the helloResponse.  Port informations are available to the app in this state.
		PENDING_DISCONNECTION,
	}
}
