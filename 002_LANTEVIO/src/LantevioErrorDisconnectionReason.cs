/*
 * Reasons a connection ended in error; values are implicit, so inserting a member renumbers every
 * member after it.
 */
namespace LANTEVIO
{
	public enum LantevioErrorDisconnectionReason
	{
		UNKNOWN,
		TimedOut,
		InvalidLantevioPacketReceived,
		TooSlow,

		UnresponsiveDongle,
		IncorrectChallengeResponse,
		UnsupportedModelName,
		UnsupportedDeviceBrand,
		UnsupportedFirmwareVersion,
		ConnectionClosed,
		CouldNotEstablishTcpConnection,
		NotApplicable
	}
}
