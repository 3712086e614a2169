namespace ViewModels
{
    /// <summary>
    /// The two channel sets of a W-DMX device, in the order of its spectrum analysis data.
    /// </summary>
    public enum eWdmxChannels
    {
        _24ghz = 0,
        _58ghz = 1
    }

    /// <summary>
    /// The header bytes of the active channels data, before the channel bits that start at byte 2.
    /// </summary>
    public enum eByteNumsGetActiveChannel
    {
        AFHSSEnabled = 0,
        FrequencyMode = 1
    }

    /// <summary>
    /// The frequency mode byte of the active channels data.
    /// </summary>
    public enum eFreqMode : byte
    {
        multi24ghz = 0,
        multi58ghz = 1,
        multi24and5ghz = 2
    }

    /// <summary>
    /// The AFHSS byte of the active channels data, with the values of the AFHSS PID (Off, On).
    /// </summary>
    public enum eAHFSSEnabled : byte
    {
        noAFHSSDisabled = 0,
        yesAFHSSEnabled = 1
    }
}
