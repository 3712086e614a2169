namespace LANTEVIO
{
	public enum LantevioTimeoutTypes
	{
		UNKNOWN,

		Ethernet_Timeout,
		RDM_GetSetTimeout
	}
}
