/*
 * Names the kinds of dongle setting, including actions such as RESTART and firmware update;
 * UNKNOWN is zero, the default.
 */
namespace LANTEVIO
{
	public enum LantevioDongleSettingTypes
	{
		UNKNOWN,
	
		DONGLE_INFO,
		IP_ADDRESS,
		UPDATE_FIRMWARE,
		UPDATE_DEFAULT_SETTINGS,
		UPDATE_EEPROM,
		FRIENDLY_NAME,
		MAC_ADDRESS_UID_SERIALNUMBER,
		RESTART,
		DONGLE_MODE,
		RESET_A1_UID_BINDING,
		DMX_SOURCE,
		DMX_PRIORITY,
		ARTNET_UNIVERSE_NUMBER,
		DMX_RATE,
		sACN_UNIVERSE_NUMBER,

	}
}
