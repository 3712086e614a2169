namespace LANTEVIO
{
	/// <summary>
	/// Called with the port and the raw bytes received in reply to a command.
	/// </summary>
	public delegate void DelegateType_LantevioCommandNormalCallback(T_LantevioDonglePort donglePort, byte[] dataReceivedBack);
	public delegate void DelegateType_LantevioDongleCallback(T_LantevioDongle dongle);
	/// <summary>
	/// The information object is typed by the setting requested, so callers must cast it.
	/// </summary>
	public delegate void DelegateType_LantevioGetDongleSettingsCallback(T_LantevioDongle dongle, object information);					// takes the info object, has a field for error detection
	public delegate void DelegateType_LantevioSetDongleSettingsCallback(T_LantevioDongle dongle, bool result, object information);		// takes the info object, has a field for error detection


	/// <summary>
	/// Internal handler receiving raw data along with the protocol version it was sent under.
	/// </summary>
	internal delegate void DelegateType_LantevioInternalUse(byte[] data, ushort lantevioProtocolVersion);
	public delegate void DelegateType_LantevioTimeoutCallback(LantevioTimeoutTypes timeoutType);
}
