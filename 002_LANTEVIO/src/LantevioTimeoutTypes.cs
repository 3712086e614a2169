/*
 * Kinds of timeout passed to the timeout callback; UNKNOWN is zero.
 */
namespace LANTEVIO
{
	public enum LantevioTimeoutTypes
	{
		UNKNOWN,

		Ethernet_Timeout,
		RDM_GetSetTimeout,
		PORT_NO_SERIAL_PORT
	}
}
