/*
 * Lists the connectability states, with UNKNOWN as the zero default value.
 */
namespace LANTEVIO
{
	public enum LantevioConnectability
	{
		UNKNOWN,
		Connectable,
		NotConntactable
	}
}
