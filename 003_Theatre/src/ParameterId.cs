namespace Theatre
{
    /// <summary>
    /// Parameter ids by the standard that defines them, as T_PIDProcessing names them. Standard
    /// PIDs take their numbers from ParameterIdDefines. E1_00_* and ACNW_* are manufacturer-specific
    /// (0x8000 to 0xFFDF); an ACNW_n PID is numbered 0x8000 plus n read as hex, so ACNW_40 is 0x8040.
    /// </summary>
    public enum ParameterId
    {
        E1_17_BOOT_SOFTWARE_VERSION_LABEL = ParameterIdDefines.BOOT_SOFTWARE_VERSION_LABEL,
        E1_17_DMX_PERSONALITY = ParameterIdDefines.DMX_PERSONALITY,
        E1_17_DMX_START_ADDRESS = ParameterIdDefines.DMX_START_ADDRESS,
        E1_17_LANGUAGE = ParameterIdDefines.LANGUAGE,
        E1_17_MANUFACTURER_LABEL = ParameterIdDefines.MANUFACTURER_LABEL,
        E1_17_PRODUCT_DETAIL_ID_LIST = ParameterIdDefines.PRODUCT_DETAIL_ID_LIST,
        E1_17_SLOT_INFO = ParameterIdDefines.SLOT_INFO,

        E1_20_FACTORY_DEFAULTS = ParameterIdDefines.FACTORY_DEFAULTS,
        E1_20_PERFORM_SELFTEST = ParameterIdDefines.PERFORM_SELFTEST,
        E1_20_PROXIED_DEVICE_COUNT = ParameterIdDefines.PROXIED_DEVICE_COUNT,
        E1_20_RESET_DEVICE = ParameterIdDefines.RESET_DEVICE,
        E1_20_SELF_TEST_DESCRIPTION = ParameterIdDefines.SELF_TEST_DESCRIPTION,

        E1_37_1_DEVICE_HOURS = ParameterIdDefines.DEVICE_HOURS,
        E1_37_1_DEVICE_LABEL = ParameterIdDefines.DEVICE_LABEL,
        E1_37_1_DEVICE_POWER_CYCLES = ParameterIdDefines.DEVICE_POWER_CYCLES,
        E1_37_1_DISPLAY_INVERT = ParameterIdDefines.DISPLAY_INVERT,
        E1_37_1_DISPLAY_LEVEL = ParameterIdDefines.DISPLAY_LEVEL,
        E1_37_1_LAMP_HOURS = ParameterIdDefines.LAMP_HOURS,
        E1_37_1_LAMP_ON_MODE = ParameterIdDefines.LAMP_ON_MODE,
        E1_37_1_LAMP_STATE = ParameterIdDefines.LAMP_STATE,
        E1_37_1_LAMP_STRIKES = ParameterIdDefines.LAMP_STRIKES,

        E1_37_2_PAN_INVERT = ParameterIdDefines.PAN_INVERT,
        E1_37_2_PAN_TILT_SWAP = ParameterIdDefines.PAN_TILT_SWAP,
        E1_37_2_POWER_STATE = ParameterIdDefines.POWER_STATE,
        E1_37_2_REAL_TIME_CLOCK = ParameterIdDefines.REAL_TIME_CLOCK,
        E1_37_2_TILT_INVERT = ParameterIdDefines.TILT_INVERT,

        E1_39_DEVICE_MODEL_DESCRIPTION = ParameterIdDefines.DEVICE_MODEL_DESCRIPTION,
        E1_39_SOFTWARE_VERSION_LABEL = ParameterIdDefines.SOFTWARE_VERSION_LABEL,

        E1_00_SET_UID = 0x8100,
        E1_00_NACK_TEST_GET = 0x8101,
        E1_00_RESPONSE_TIME = 0x8102,
        E1_00_BREAK_TIME = 0x8103,
        E1_00_PREAMBLE = 0x8104,
        E1_00_MUTED_DISABLE = 0x8105,
        E1_00_QUEUED_MESSAGE_ENABLE = 0x8106,
        E1_00_RESPONSE_DITHER = 0x8107,

        ACNW_00_LOG_IN = 0x8000,
        ACNW_10_LOG_OUT = 0x8010,
        ACNW_31_OUTPUT_POWER = 0x8031,
        ACNW_32_OUTPUT_POWER_5 = 0x8032,
        ACNW_33_FREQ_MASK = 0x8033,
        ACNW_34_FREQ_MASK_5 = 0x8034,
        ACNW_35_RADIO_MODE = 0x8035,
        ACNW_36_AFHSS = 0x8036,
        ACNW_39_REPEATER = 0x8039,
        ACNW_40_SIGNAL_STRENGTH = 0x8040,
        ACNW_300_PACKET_RATIO = 0x8300,
        ACNW_301_DOWNSTREAM_RDM = 0x8301,
        ACNW_400_IDENTIFY_PROXIES = 0x8400
    }
}
