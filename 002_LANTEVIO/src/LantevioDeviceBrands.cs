/*
 * Names the device brands, with UNKNOWN as zero, the default value.
 */
namespace LANTEVIO
{
	public enum LantevioDeviceBrands
	{
		UNKNOWN,

		ETHERLIGHT,
		WIRELESS_DMX,
		TITLE,
	}
}
