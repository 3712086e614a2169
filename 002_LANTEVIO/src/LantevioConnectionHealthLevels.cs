namespace LANTEVIO
{
	/// <summary>
	/// NotApplicable is the default, used when no connection is being rated.
	/// </summary>
	public enum LantevioConnectionHealthLevels
	{
		NotApplicable,
		Good,
		Slow,			// communication is slow and command miss
		Problematic		// commands are discarded
	}
}
