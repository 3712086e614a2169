namespace LANTEVIO
{
	/// <summary>
	/// Commands carried inside a LANTEVIO_TCP_COMMAND function. Some run from app to dongle and
	/// others from dongle to app.
	/// </summary>
	public enum LantevioOverTcpCommands
	{
		UNKNOWN,
		
		
		LANTEVIO_TCP_COMMAND_RDM_DISCOVERY,					// Control App to dongle	(LANTEVIO_RDM_DISCOVERY)
		LANTEVIO_TCP_COMMAND_RDM_DISCOVERY_COMPLETE,			// Sent to app during RDM Discovery, not mandatory
		LANTEVIO_TCP_COMMAND_RDM_INCREMENTAL_DISCOVERY,
		LANTEVIO_TCP_COMMAND_RDM_BYTES,						// Control App to dongle  (LANTEVIO_RDM_BYTES)
		LANTEVIO_TCP_COMMAND_DMX_VALUES,						// (LANTEVIO_DMX_VALUES)  Sent to the dongle to update the port's DMX values
		LANTEVIO_TCP_COMMAND_RDM_TIMEOUT						// (LANTEVIO_RDM_TIMEOUT)  Dongle sends a Timeout message to the App when an RDM command times out
	}
}
