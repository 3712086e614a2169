namespace Theatre
{
    /// <summary>
    /// Each value is a 16-bit parameter identifier, stored in the enum's default int type.
    /// </summary>
    public enum ParameterIdDefines
    {
        //Defines block for parameter NULL 
        NULL = 0x0000,

        //Defines block for parameter DISC_UNIQUE_BRANCH 
        DISC_UNIQUE_BRANCH = 0x0001,

        //Defines block for parameter DISC_MUTE 
        DISC_MUTE = 0x0002,

        //Defines block for parameter DISC_UN_MUTE 
        DISC_UN_MUTE = 0x0003,

        //Defines block for parameter PROXIED_DEVICES 
        PROXIED_DEVICES = 0x0010,

        //Defines block for parameter PROXIED_DEVICE_COUNT 
        PROXIED_DEVICE_COUNT = 0x0011,

        //Defines block for parameter COMMS_STATUS 
        COMMS_STATUS = 0x0015,

        //Defines block for parameter QUEUED_MESSAGE 
        QUEUED_MESSAGE = 0x0020,

        //Defines block for parameter STATUS_MESSAGES 
        STATUS_MESSAGES = 0x0030,

        //Defines block for parameter STATUS_ID_DESCRIPTION 
        STATUS_ID_DESCRIPTION = 0x0031,

        //Defines block for parameter CLEAR_STATUS_ID 
        CLEAR_STATUS_ID = 0x0032,

        //Defines block for parameter SUB_DEVICE_STATUS_REPORT_THRESHOLD 
        SUB_DEVICE_STATUS_REPORT_THRESHOLD = 0x0033,

        //Defines block for parameter SUPPORTED_PARAMETERS 
        SUPPORTED_PARAMETERS = 0x0050,

        //Defines block for parameter PARAMETER_DESCRIPTION 
        PARAMETER_DESCRIPTION = 0x0051,

        //Defines block for parameter DEVICE_INFO 
        DEVICE_INFO = 0x0060,

        //Defines block for parameter PRODUCT_DETAIL_ID_LIST 
        PRODUCT_DETAIL_ID_LIST = 0x0070,

        //Defines block for parameter DEVICE_MODEL_DESCRIPTION 
        DEVICE_MODEL_DESCRIPTION = 0x0080,

        //Defines block for parameter MANUFACTURER_LABEL 
        MANUFACTURER_LABEL = 0x0081,

        //Defines block for parameter DEVICE_LABEL 
        DEVICE_LABEL = 0x0082,

        //Defines block for parameter FACTORY_DEFAULTS 
        FACTORY_DEFAULTS = 0x0090,

        //Defines block for parameter LANGUAGE_CAPABILITIES 
        LANGUAGE_CAPABILITIES = 0x00A0,

        //Defines block for parameter LANGUAGE 
        LANGUAGE = 0x00B0,

        //Defines block for parameter SOFTWARE_VERSION_LABEL 
        SOFTWARE_VERSION_LABEL = 0x00C0,

        //Defines block for parameter BOOT_SOFTWARE_VERSION_ID 
        BOOT_SOFTWARE_VERSION_ID = 0x00C1,

        //Defines block for parameter BOOT_SOFTWARE_VERSION_LABEL 
        BOOT_SOFTWARE_VERSION_LABEL = 0x00C2,

        //Defines block for parameter DMX_PERSONALITY 
        DMX_PERSONALITY = 0x00E0,

        //Defines block for parameter DMX_PERSONALITY_DESCRIPTION 
        DMX_PERSONALITY_DESCRIPTION = 0x00E1,

        //Defines block for parameter DMX_START_ADDRESS 
        DMX_START_ADDRESS = 0x00F0,

        //Defines block for parameter SLOT_INFO 
        SLOT_INFO = 0x0120,

        //Defines block for parameter SLOT_DESCRIPTION 
        SLOT_DESCRIPTION = 0x0121,

        //Defines block for parameter DEFAULT_SLOT_VALUE 
        DEFAULT_SLOT_VALUE = 0x0122,

        //Defines block for parameter SENSOR_DEFINITION 
        SENSOR_DEFINITION = 0x0200,

        //Defines block for parameter SENSOR_VALUE 
        SENSOR_VALUE = 0x0201,

        //Defines block for parameter RECORD_SENSORS 
        RECORD_SENSORS = 0x0202,

        //Defines block for parameter DEVICE_HOURS 
        DEVICE_HOURS = 0x0400,

        //Defines block for parameter LAMP_HOURS 
        LAMP_HOURS = 0x0401,

        //Defines block for parameter LAMP_STRIKES 
        LAMP_STRIKES = 0x0402,

        //Defines block for parameter LAMP_STATE 
        LAMP_STATE = 0x0403,

        //Defines block for parameter LAMP_ON_MODE 
        LAMP_ON_MODE = 0x0404,

        //Defines block for parameter DEVICE_POWER_CYCLES 
        DEVICE_POWER_CYCLES = 0x0405,

        //Defines block for parameter DISPLAY_INVERT 
        DISPLAY_INVERT = 0x0500,

        //Defines block for parameter DISPLAY_LEVEL 
        DISPLAY_LEVEL = 0x0501,

        //Defines block for parameter PAN_INVERT 
        PAN_INVERT = 0x0600,

        //Defines block for parameter TILT_INVERT 
        TILT_INVERT = 0x0601,

        //Defines block for parameter PAN_TILT_SWAP 
        PAN_TILT_SWAP = 0x0602,

        //Defines block for parameter REAL_TIME_CLOCK 
        REAL_TIME_CLOCK = 0x0603,

        //Defines block for parameter IDENTIFY_DEVICE 
        IDENTIFY_DEVICE = 0x1000,

        //Defines block for parameter RESET_DEVICE 
        RESET_DEVICE = 0x1001,

        //Defines block for parameter POWER_STATE 
        POWER_STATE = 0x1010,

        //Defines block for parameter PERFORM_SELFTEST 
        PERFORM_SELFTEST = 0x1020,

        //Defines block for parameter SELF_TEST_DESCRIPTION 
        SELF_TEST_DESCRIPTION = 0x1021,

        //Defines block for parameter CAPTURE_PRESET 
        CAPTURE_PRESET = 0x1030,

        //Defines block for parameter PRESET_PLAYBACK 
        PRESET_PLAYBACK = 0x1031,
    }
}
