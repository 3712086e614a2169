/*
 * Lists how a dongle's IP address is set; UNKNOWN is the zero default.
 */
namespace LANTEVIO
{
	public enum LantevioDongleIpAddressModes
	{
		UNKNOWN,

		MANUAL_IP,
		DHCP_ASSIGNED,
		ARTNET_PRIMARY_RANGE,
		ARTNET_SECONDARY_RANGE,
	}
}
