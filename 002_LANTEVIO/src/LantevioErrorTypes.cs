namespace LANTEVIO
{
	/// <summary>
	/// Protocol-level errors on TCP messages; UNDEFINED is the default value.
	/// </summary>
	public enum LantevioErrorTypes
	{
		UNDEFINED,

		IncorrectLantevioOverTcpHeaderFormat,
		InvalidLantevioOverTcpFunction,
		IncorrectLantevioOverTcpBodyFormat,					// Includes invalid checksum

		LantevioOverTcpFunctionNotApplicable					// Ie a Dongle received a lantevio_tcp_command_response message
	}
}
