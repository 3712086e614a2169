namespace LANTEVIO
{
	/// <summary>
	/// UDP message kinds, usable without a TCP connection; announce is unsolicited from the dongle.
	/// </summary>
	public enum LantevioOverUdpFunctions
	{
		UNKNOWN,
		
		LANTEVIO_UDP_ANNOUNCE,						// Dongle Announce ->  Sent by dongle at power on		(Global UDP Message)
		LANTEVIO_UDP_GET_DONGLE_SETTING,				// Request: Dongle Serial Number etc
		LANTEVIO_UDP_GET_DONGLE_SETTING_RESPONSE,	// Response:  Dongle Serial Number ....
		LANTEVIO_UDP_SET_DONGLE_SETTING,				// Request: Ip address, etc
		LANTEVIO_UDP_SET_DONGLE_SETTING_RESPONSE,	// Response: Ip address etc
	}
}
