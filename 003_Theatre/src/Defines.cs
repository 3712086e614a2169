using System;


using System.ComponentModel;

namespace Theatre
{
    /*
     *   STS_ prefix = Status Message
     */
    #region enum StatusMessageIdDefines  
    public enum StatusMessageIdDefines : int
    {
        /// <summary>
        /// Values are grouped in blocks of 16 (1, 17, 33, 49, 65, 80, 96, 112, 128), so a new code
        /// belongs in the block of its subject, not simply after the last entry.
        /// </summary>
        STS_UNKNOWN_ID  = 0,
        STS_CAL_FAIL    = 1,
        STS_SENS_NOT_FOUND = 2,
        STS_SENS_ALWAYS_ON = 3,
        STS_FEEDBACK_ERROR = 4,
        STS_INDEX_ERROR = 5,

        // Lamps
        STS_LAMP_DOUSED        = 17,    // Querying
        STS_LAMP_STRIKE        = 18,    // Querying
        STS_LAMP_ACCESS_OPEN   = 19,
        STS_LAMP_ALWAYS_ON     = 20,
   
        // Power, Current
        STS_OVERTEMP    = 33,
        STS_UNDERTEMP   = 34,
        STS_SENS_OUT_RANGE = 35,
    
        // Power
        STS_OVERVOLTAGE_PHASE = 49,
        STS_UNDERVOLTAGE_PHASE = 50,   
   
        // Current
        STS_OVERCURRENT   = 51,
        STS_UNDERCURRENT  = 52,

        // Phase
        STS_PHASE       = 53,
        STS_PHASE_ERROR = 54,
        STS_AMPS        = 55,
        STS_VOLTS       = 56,

        /// <summary>
        /// This group starts at 65, the next block of 16 after the power and current codes that run
        /// up to 56.
        /// </summary>
        STS_DIMSLOT_OCCUPIED = 65,
        STS_BREAKER_TRIP = 66,
        STS_WATTS        = 67,

        /// <summary>
        /// The dimmer and load codes continue straight on from 67 with no gap, so 68 to 70 belong
        /// to the same block as the slot and breaker codes.
        /// </summary>
        STS_DIM_FAILURE  = 68,
    
        STS_DIM_PANIC    = 69,
        STS_LOAD_FAILURE = 70,

        /// <summary>
        /// Ready and not ready sit at 80 and 81; 82 follows them, so any code added here must skip
        /// the values already taken.
        /// </summary>
        STS_READY        = 80,
        STS_NOT_READY    = 81,

        STS_LOW_FLUID    = 82,
    
        /// <summary>
        /// The hardware self-test codes start the block at 96.
        /// </summary>
        STS_EEPROM_ERROR = 96,
        STS_RAM_ERROR    = 97,
        STS_FPGA_ERROR   = 98,

        /// <summary>
        /// The proxy and ASC codes start the block at 112.
        /// </summary>
        STS_PROXY_BROADCAST_DROPPED = 112,
        STS_ASC_RXOK     = 113,
        STS_ASC_DROPPED  = 114,

        // DMX512 split-screen controller
        STS_DMXNSCNONE = 128,
        STS_DMX_NSCLOSS = 129,
        STS_DMXNSCERROR = 130,
        STS_DMXNSC_OK = 131,
    }

    #endregion

    /*
     *  Status Types returned in the type field of a STS message.
     *  STATUS_GET_LAST_MESSAGE is used in a START_GET_LAST_MESSAGE packet, and 
     *        end devices should not ever return this value.
     *  STATUS_ADVISORY is used to log a minor event in a device that may not 
     *        affect its output or may not be interpreted as a failure.
     *  STATUS_WARNING is used when a device is misbehaving and it may lead to failure.
     *  STATUS_ERROR is used when the device has failed, degraded to the point where an end 
     *        user would see a change in behaviour, or the device has completely stopped functioning.
     *   STS_ prefix = Status Message
     */
    #region enum  StatusTypeDefines
    public enum StatusTypeDefines : int
    {
        /// <summary>
        /// STATUS_NONE is zero, so a type field that was never set reads as no status.
        /// </summary>
        STATUS_NONE = 0,
        /// <summary>
        /// Only a request uses this value; a status a device returns should never carry it, so a
        /// reply holding 1 does not report a severity.
        /// </summary>
        STATUS_GET_LAST_MESSAGE = 1,
        /// <summary>
        /// From 2 to 4 the values rise with severity, so a numeric comparison on the type sorts
        /// advisory below warning below error.
        /// </summary>
        STATUS_ADVISORY = 2,
        STATUS_WARNING = 3,
        STATUS_ERROR = 4,
    }
    #endregion

    #region enum ResponseTypeDefines
    public enum ResponseTypeDefines : int
    {
        /// <summary>
        /// These values travel in the reply type field; only NACK_REASON goes with a code from
        /// ResponseNackReasonCodeDefines.
        /// </summary>
        RESPONSE_TYPE_ACK = 0,
        RESPONSE_TYPE_ACK_TIMER = 1,
        RESPONSE_TYPE_NACK_REASON = 2,
        RESPONSE_TYPE_ACK_OVERFLOW = 3
    }
    #endregion

    /* This enum defines the nack reason codes.  */
    #region enum ResponseNackReasonCodeDefines
    public enum ResponseNackReasonCodeDefines : int
    {
        /// <summary>
        /// Codes 0x0000 to 0x000A are contiguous; NR_INTERNAL_DECODING_ERROR sits far apart at
        /// 0x8888, so code that checks ranges has to treat it on its own.
        /// </summary>
        NR_UNKNOWN_PD = 0x0000,
        NR_FORMAT_ERROR = 0x0001,
        NR_HARDWARE_FAULT = 0x0002,
        NR_PROXY_REJECT = 0x0003,
        NR_WRITE_PROTECT = 0x0004,
        NR_UNSUPPORTED_COMMAND_CLASS = 0x0005,
        NR_DATA_OUT_OF_RANGE = 0x0006,
        NR_BUFFER_FULL = 0x0007,
        NR_PACKET_SIZE_UNSUPPORTED = 0x0008,
        NR_SUB_DEVICE_OUT_OF_RANGE = 0x0009,
        NR_PROXY_BUFFER_FULL = 0x000A,
        /// <summary>
        /// This is the only reason code that lies outside the contiguous run 0x0000 to 0x000A.
        /// </summary>
        NR_INTERNAL_DECODING_ERROR = 0x8888
    }
    #endregion

    /* This enum defines the supported product details.  */
    #region enum ProductDetailDefines
    public enum ProductDetailDefines : int
    {
        /// <summary>
        /// The high byte gives the group (0x00 lamp source, 0x01 optics, 0x02 projection, 0x03
        /// atmospheric, 0x04 dimmer type, 0x05 motion, 0x06 to 0x0A data and power), and the low
        /// byte counts within it.
        /// </summary>
        PRODUCT_DETAIL_NOT_DECLARED = 0x0000,
        PRODUCT_DETAIL_ARC = 0x0001,
        PRODUCT_DETAIL_METAL_HALIDE = 0x0002,
        PRODUCT_DETAIL_INCANDESCENT = 0x0003,
        PRODUCT_DETAIL_LED = 0x0004,
        PRODUCT_DETAIL_FLUORESCENT = 0x0005,
        PRODUCT_DETAIL_COLDCATHODE = 0x0006,
        PRODUCT_DETAIL_ELECTROLUMINESCENT = 0x0007,
        PRODUCT_DETAIL_LASER = 0x0008,
        PRODUCT_DETAIL_FLASHTUBE = 0x0009,
        PRODUCT_DETAIL_COLORSCROLLER = 0x0100,
        PRODUCT_DETAIL_COLORWHEEL = 0x0101,
        PRODUCT_DETAIL_COLORCHANGE = 0x0102,
        PRODUCT_DETAIL_IRIS_DOUSER = 0x0103,
        PRODUCT_DETAIL_DIMMING_SHUTTER = 0x0104,
        PRODUCT_DETAIL_PROFILE_SHUTTER = 0x0105,
        PRODUCT_DETAIL_BARNDOOR_SHUTTER = 0x0106,
        PRODUCT_DETAIL_EFFECTS_DISC = 0x0107,
        PRODUCT_DETAIL_GOBO_ROTATOR = 0x0108,
        PRODUCT_DETAIL_VIDEO = 0x0200,
        PRODUCT_DETAIL_SLIDE = 0x0201,
        PRODUCT_DETAIL_FILM = 0x0202,
        PRODUCT_DETAIL_OILWHEEL = 0x0203,
        PRODUCT_DETAIL_LCDGATE = 0x0204,
        PRODUCT_DETAIL_FOGGER_GLYCOL = 0x0300,
        PRODUCT_DETAIL_FOGGER_MINERALOIL = 0x0301,
        PRODUCT_DETAIL_FOGGER_WATER = 0x0302,
        PRODUCT_DETAIL_CO2 = 0x0303,
        /// <summary>
        /// These two values carry a high byte of 0x03 like the atmospheric entries around them;
        /// code that takes the group from the high byte will put them in the atmospheric group.
        /// </summary>
        PRODUCT_DETAIL_LN2 = 0x0304,
        PRODUCT_DETAIL_BUBBLE = 0x0305,
        PRODUCT_DETAIL_FLAME_PROPANE = 0x0306,
        PRODUCT_DETAIL_FLAME_OTHER = 0x0307,
        PRODUCT_DETAIL_OFLECTORY_STIMULATOR = 0x0308,
        PRODUCT_DETAIL_SNOW = 0x0309,
        PRODUCT_DETAIL_WATER_JET = 0x030A,
        PRODUCT_DETAIL_WIND = 0x030B,
        PRODUCT_DETAIL_CONFETTI = 0x030C,
        PRODUCT_DETAIL_HAZARD = 0x030D,
        PRODUCT_DETAIL_PHASE_CONTROL = 0x0400,
        PRODUCT_DETAIL_REVERSE_PHASE_CONTROL = 0x0401,
        PRODUCT_DETAIL_SINE = 0x0402,
        PRODUCT_DETAIL_PWM = 0x0403,
        PRODUCT_DETAIL_PC = 0x0404,
        PRODUCT_DETAIL_HFBALLAST = 0x0405,
        PRODUCT_DETAIL_HFHV_NEONBALLAST = 0x0406,
        PRODUCT_DETAIL_HFHV_EL = 0x0407,
        PRODUCT_DETAIL_MHR_BALLAST = 0x0408,
        PRODUCT_DETAIL_BITANGLE_MODULATION = 0x0409,
        PRODUCT_DETAIL_FREQUENCY_MODULATION = 0x040A,
        PRODUCT_DETAIL_HIGHFREQUENCY_12V= 0x040B,
        PRODUCT_DETAIL_RELAY_MECHANICAL = 0x040C,
        PRODUCT_DETAIL_RELAY_ELECTRONIC = 0x040D,
        PRODUCT_DETAIL_SWITCH_ELECTRONIC = 0x040E,
        PRODUCT_DETAIL_CONTACTOR = 0x040F,
        PRODUCT_DETAIL_MIRRORBALL_ROTATOR = 0x0500,
        PRODUCT_DETAIL_OTHER_ROTATOR = 0x0501,
        PRODUCT_DETAIL_KABUKI_DROP = 0x0502,
        PRODUCT_DETAIL_CURTAIN = 0x0503,
        PRODUCT_DETAIL_LINESET = 0x0504,
        PRODUCT_DETAIL_MOTOR_CONTROL = 0x0505,
        PRODUCT_DETAIL_DAMPER_CONTROL = 0x0506,
        PRODUCT_DETAIL_SPLITTER = 0x0600,
        PRODUCT_DETAIL_ETHERNET_NODE = 0x0601,
        PRODUCT_DETAIL_MERGE = 0x0602,
        PRODUCT_DETAIL_DATAPATCH = 0x0603,
        PRODUCT_DETAIL_WIRELESS_LINK = 0x0604,
        PRODUCT_DETAIL_PROTOCOL_CONVERTOR = 0x0701,
        PRODUCT_DETAIL_ANALOG_DEMULTIPLEX = 0x0702,
        PRODUCT_DETAIL_ANALOG_MULTIPLEX = 0x0703,
        PRODUCT_DETAIL_SWITCH_PANEL = 0x0704,
        PRODUCT_DETAIL_ROUTER = 0x0800,
        PRODUCT_DETAIL_FADER = 0x0801,
        PRODUCT_DETAIL_MIXER = 0x0802,
        PRODUCT_DETAIL_CHANGEOVER_MANUAL = 0x0900,
        PRODUCT_DETAIL_CHANGEOVER_AUTO = 0x0901,
        PRODUCT_DETAIL_TEST = 0x0902,
        PRODUCT_DETAIL_GFI_RCD = 0x0A00,
        PRODUCT_DETAIL_BATTERY = 0x0A01,
        PRODUCT_DETAIL_CONTROLLABLE_BREAKER = 0x0A02,
        /// <summary>
        /// 0x7FFF is the largest positive 16-bit value, and it stands for any product not listed
        /// here.
        /// </summary>
        PRODUCT_DETAIL_OTHER = 0x7FFF
    }
    #endregion

    /* This enum defines the sensor message types.  */
    #region enum SensorTypeDefines
    public enum SensorTypeDefines
    {
        /// <summary>
        /// Each Description string is the display label for its entry, read through reflection;
        /// changing the string changes what users see, not the value on the wire.
        /// </summary>
        [Description("Temperature")]    SENS_TEMPERATURE        = 0x0000,
        [Description("Voltage")]        SENS_VOLTAGE            = 0x0001,
        [Description("Current")]        SENS_CURRENT            = 0x0002,
        [Description("Frequency")]      SENS_FREQUENCY          = 0x0003,
        [Description("Resistance")]     SENS_RESISTANCE         = 0x0004,
        [Description("Power")]          SENS_POWER              = 0x0005,
        [Description("Mass")]           SENS_MASS               = 0x0006,
        [Description("Length")]         SENS_LENGTH             = 0x0007,
        [Description("Area")]           SENS_AREA               = 0x0008,
        [Description("Volume")]         SENS_VOLUME             = 0x0009,
        [Description("Density")]        SENS_DENSITY            = 0x000A,
        [Description("Velocity")]       SENS_VELOCITY           = 0x000B,
        [Description("Acceleration")]   SENS_ACCELERATION       = 0x000C,
        [Description("Force")]          SENS_FORCE              = 0x000D,
        [Description("Energy")]         SENS_ENERGY             = 0x000E,
        [Description("Pressure")]       SENS_PRESSURE           = 0x000F,
        [Description("Time")]           SENS_TIME               = 0x0010,
        [Description("Angle")]          SENS_ANGLE              = 0x0011,
        [Description("X Position")]     SENS_POSITION_X         = 0x0012,
        [Description("Y Position")]     SENS_POSITION_Y         = 0x0013,
        [Description("Z Position")]     SENS_POSITION_Z         = 0x0014,
        [Description("Angular Velocity")] SENS_ANGULAR_VELOCITY = 0x0015,
        [Description("Luminous Intensity")]  SENS_LUMINOUS_INTENSITY   = 0x0016,
        [Description("Luminous Flux")]       SENS_LUMINOUS_FLUX        = 0x0017,
        [Description("Illuminance")]    SENS_ILLUMINANCE        = 0x0018,
        [Description("Red Chrominance")] SENS_CHROMINANCE_RED   = 0x0019,
        [Description("Green Chrominance")] SENS_CHROMINANCE_GREEN = 0x001A,
        [Description("Blue Chrominance")] SENS_CHROMINANCE_BLUE = 0x001B,
        [Description("Contacts")]       SENS_CONTACTS               = 0x001C,
        [Description("Memory")]         SENS_MEMORY                 = 0x001D,
        [Description("Items")]          SENS_ITEMS                  = 0x001E,
        [Description("Humidity")]       SENS_HUMIDITY               = 0x001F,
        [Description("Counter (16 bit)")]  SENS_COUNTER_16BIT       = 0x0020,
        /// <summary>
        /// SENS_OTHER at 0x7F leaves a gap after 0x20; any value in between has no name and no
        /// Description.
        /// </summary>
        [Description("Other")]          SENS_OTHER                  = 0x007F
    }
    #endregion

    /* This enum defines the sensor units.  */
    #region enum SensorUnitDefines
    public enum SensorUnitDefines
    {
        /// <summary>
        /// The label is one space, not empty, so the value can be shown without making the line
        /// collapse.
        /// </summary>
        [Description(" ")]    UNITS_NONE = 0x00,
        [Description("°C")]   UNITS_CENTIGRADE = 0x01, 
        [Description("V DC")] UNITS_VOLTS_DC = 0x02, 
        [Description("V AC (Peak to Peak)")] UNITS_VOLTS_AC_PEAK = 0x03, 
        [Description("V AC (RMS)")]  UNITS_VOLTS_AC_RMS = 0x04,
        [Description("A DC")]  UNITS_AMPERE_DC = 0x05, 
        [Description("A AC (Peak to Peak)")] UNITS_AMPERE_AC_PEAK = 0x06, 
        [Description("A AC (RMS)")]  UNITS_AMPERE_AC_RMS = 0x07,
        [Description("Hz")]  UNITS_HERTZ = 0x08, 
        [Description("Ω")]  UNITS_OHM = 0x09, 
        [Description("W")]  UNITS_WATT = 0x0A, 
        [Description("Kg")]  UNITS_KILOGRAM = 0x0B, 
        [Description("m")]  UNITS_METERS = 0x0C, 
        [Description("m^2")] UNITS_METERS_SQUARED = 0x0D, 
        [Description("m^3")]  UNITS_METERS_CUBED = 0x0E,
        [Description("kg/m^3")]  UNITS_KILOGRAMMES_PER_METER_CUBED = 0x0F, 
        [Description("m/s")] UNITS_METER_PER_SECOND = 0x10, 
        [Description("m/s^2")] UNITS_METER_PER_SECOND_SQUARED = 0x11, 
        [Description("N")]  UNITS_NEWTON = 0x12, 
        [Description("J")]  UNITS_JOULE = 0x13, 
        [Description("Pa")]  UNITS_PASCAL = 0x14, 
        [Description("s")]  UNITS_SECOND = 0x15, 
        [Description("°")]  UNITS_DEGREE = 0x16, 
        [Description("r")]  UNITS_STERADIAN = 0x17, 
        [Description("cd")]  UNITS_CANDELA = 0x18, 
        [Description("lm")]  UNITS_LUMEN = 0x19,
        [Description("lx")]  UNITS_LUX = 0x1A,
        [Description("IRE")] UNITS_IRE = 0x1B, 
        [Description("B")] UNITS_BYTE = 0x1C 
    }
    #endregion

    /* This enum defines the sensor unit prefixes.  */
    #region enum SensorUnitPrefixDefines
    public enum SensorUnitPrefixDefines
    {
        /// <summary>
        /// The negative prefix labels hold the usual SI exponents; MILLI is labelled 10^-3 and
        /// MICRO is labelled 10^-6.
        /// </summary>
        [Description(" ")]        PREFIX_NONE = 0x00,
        [Description("10^-1")]    PREFIX_DECI = 0x01,
        [Description("10^-2")]    PREFIX_CENTI = 0x02,
        [Description("10^-3")]    PREFIX_MILLI = 0x03,
        [Description("10^-6")]    PREFIX_MICRO = 0x04, 
        [Description("10^-9")]    PREFIX_NANO = 0x05,
        [Description("10^-12")]   PREFIX_PICO = 0x06,
        [Description("10^-15")]   PREFIX_FEMPTO = 0x07,
        [Description("10^-18")]   PREFIX_ATTO = 0x08,
        [Description("10^-21")]   PREFIX_ZEPTO = 0x09,
        [Description("10^-24")]   PREFIX_YOCTO = 0x0A,
        /// <summary>
        /// The positive prefixes start at 0x11, not 0x0B, so bit 0x10 marks a positive exponent and
        /// the low nibble holds the step count, for example 0x13 gives step 3.
        /// </summary>
        [Description("10^1")]     PREFIX_DECA = 0x11,
        [Description("10^2")]     PREFIX_HECTO = 0x12,
        [Description("10^3")]     PREFIX_KILO = 0x13,
        [Description("10^4")]     PREFIX_MEGA = 0x14,
        [Description("10^5")]     PREFIX_GIGA = 0x15,
        [Description("10^6")]     PREFIX_TERRA = 0x16,
        [Description("10^7")]     PREFIX_PETA = 0x17,
        [Description("10^8")]     PREFIX_EXA = 0x18,
        [Description("10^9")]     PREFIX_ZETTA = 0x19,
        [Description("10^10")]    PREFIX_YOTTA = 0x1A
    }
    #endregion

    /*
     *  CategoryDefines Enumerations 
      *  Control slot definition categories
      */
    #region enum SlotDefinitions
    public enum SlotDefinitions
    {
         // INTENSITY  ================== 
	    SD_INTENSITY            = 0x0001,
	    SD_INTENSITY_MASTER     = 0x0002,

        // MOVEMENT ================== 
	    SD_PAN                  = 0x0101,
	    SD_TILT                 = 0x0102,

        // COLOR ================== 
	    SD_COLOR_WHEEL          = 0x0201,
	    SD_COLOR_SUB_CYAN       = 0x0202,
	    SD_COLOR_SUB_YELLOW     = 0x0203,
	    SD_COLOR_SUB_MAGENTA    = 0x0204,
	    SD_COLOR_ADD_RED        = 0x0205,
	    SD_COLOR_ADD_GREEN      = 0x0206,
	    SD_COLOR_BLUE           = 0x0207,

        SD_COLOR_CORRECTION     = 0x0208,
        SD_COLOR_SCROLL         = 0x0209,
        /// <summary>
        /// Its value 0x0210 has a high byte of 0x02, so code that takes the
        /// category from the high byte will place it under COLOR.
        /// </summary>
        SD_COLOR_SEMAPHORE      = 0x0210,

        // IMAGE ================== 
	    SD_STATIC_GOBO_WHEEL    = 0x0301,
	    SD_ROTO_GOBO_WHEEL      = 0x0302,
	    SD_PRISM_WHEEL          = 0x0303,
	    SD_EFFECTS_WHEEL        = 0x0304,

        // BEAM ================== 
	    SD_BEAM_SIZE_IRIS       = 0x0401,
	    SD_EDGE                 = 0x0402,
	    SD_FROST                = 0x0403,
	    SD_STROBE               = 0x0404,
	    SD_ZOOM                 = 0x0405,
	    SD_FRAMING_SHUTTER      = 0x0406,
	    SD_SHUTTER_ROTATE       = 0x0407,
        SD_DOUSER               = 0x0408,
        SD_BARN_DOOR            = 0x0409,

        // CONTROL ================== 
        SD_LAMP_CONTROL         = 0x0501,
        SD_FIXTURE_CONTROL      = 0x0502,
        SD_FIXTURE_SPEED        = 0x0503,
        SD_MACRO                = 0x0504,

        /// <summary>
        /// SD_UNDEFINED comes before the later control entries in the list, but the enum takes its
        /// values as written, so the order in the list has no effect.
        /// </summary>
        SD_UNDEFINED            = 0xFFFF,

        /// <summary>
        /// These continue the control numbering from 0x0504.
        /// </summary>
        SD_POWER_CONTROL        = 0x0505,
        SD_FAN_CONTROL          = 0x0506,
        SD_HEATER_CONTROL		= 0x0507
    }
    #endregion

    /* This enum defines the individual profile slots. */
    #region enum SlotCategory
    public enum SlotCategory
    {
        /// <summary>
        /// These values match the high byte of the SlotDefinitions codes, and OTHER (6) covers any
        /// high byte that has no category of its own.
        /// </summary>
        INTENSITY = 0,
        MOVEMENT = 1,
        COLOR = 2,
        IMAGE = 3,
        BEAM = 4,
        CONTROL = 5,
        OTHER = 6
    }
    #endregion

    #region enum SlotType
    /// <summary>
    /// The primary slot is 0, and each secondary kind takes the next number in turn; a slot's type
    /// is separate from its SlotDefinitions function.
    /// </summary>
    public enum SlotType
    {
        /*
         * This is the primary control of the function.  EG: For movement, this is the 
         * control channel, not the fine.
         */
        ST_PRIMARY = 0x00,	

        /*
         * Secondary "Fine" of a primary slot. Fine is a smaller degree of control for controling
         * devices with more fine-control.
         */
        ST_SEC_FINE = 0x01,	

        /*
         * Optional secondary normally used for strobing
         */
        ST_SEC_TIMING = 0x02,

        /*
         * Optional secondary slot normally used to for valocity control (static gobo wheels)
         */
        ST_SEC_SPEED = 0x03,

        /*
         * Optional secondary normally used for frost. SD_CTRL_CTRL
         * is a slot that Corrects the intensisty/colour/movement/image/beam slot settings.
         */

        ST_SEC_CONTROL = 0x04,

        /*
         * Optional secondary normally used for rotating logos (static gobo wheels). 
         * SD_CTRL_INDEX is a macro slot used to quickly position one of many slotted wheel elements.
         */
        ST_SEC_INDEX = 0x05, 

        /*
         * Optional secondary normally used for rotating static gobo's. 
         * SD_CTRL_ROTATION is a second image movement slot for static gobo wheels.
         */
        ST_SEC_ROTATION = 0x06,

        /*
         * SD_CTRL_INDEX_ROTATE = 0x07. Optional secondary normally used fo r rotatiing static gobo's. 
         * SD_CTRL_INDEX_ROTATE is a second image macro slot used to place the
         * rotation of static/gobo elements in a wheel.
         */
        ST_SEC_INDEX_ROTATE = 0x07, 

        /// <summary>
        /// 0xFF is the largest byte value and marks a slot type that is not set or not known.
        /// </summary>
        ST_SEC_UNDEFINED = 0xFF
    }
    #endregion
}
