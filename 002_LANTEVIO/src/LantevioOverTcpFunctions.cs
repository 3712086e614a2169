namespace LANTEVIO
{
	/// <summary>
	/// Top-level TCP message kinds. Most requests are paired with a response entry, and the hello
	/// must complete before other traffic.
	/// </summary>
	public enum LantevioOverTcpFunctions
	{
		UNKNOWN,
		
		LANTEVIO_TCP_WELCOME,
		LANTEVIO_TCP_HELLO,							// Request: Sent by app when a TCP connection to the dongle is established	-> App to Dongle
		LANTEVIO_TCP_HELLO_RESPONSE,
		LANTEVIO_TCP_COMMAND,						// Request: The rest of the other commands are wrapped inside a command
		LANTEVIO_TCP_COMMAND_RESPONSE,				// Response: Contains the actual response of a command issued by app
		LANTEVIO_TCP_GET_DONGLE_SETTING,				// Request: Dongle Serial Number etc
		LANTEVIO_TCP_GET_DONGLE_SETTING_RESPONSE,	// Response:  Dongle Serial Number ....
		LANTEVIO_TCP_SET_DONGLE_SETTING,				// Request: Ip address, etc
		LANTEVIO_TCP_SET_DONGLE_SETTING_RESPONSE,	// Response: Ip address etc
		LANTEVIO_TCP_PING,							// Request:  Ping the dongle -> makes sure that the TCP connection is still valid
		LANTEVIO_TCP_PING_RESPONSE,					// Response: Pong the app
		LANTEVIO_TCP_GOODBYE
	}
}
