/*
 * Holds the header of one RDM message together with one public field, or group of parallel arrays,
 * per parameter, and converts between those fields and raw parameter-data bytes. The private
 * getters ending in _GET or _SET read the public fields and return either a single value or a
 * big-endian byte array ready to send. The private setters ending in _GET_RESPONSE or
 * _SET_RESPONSE take received parameter bytes, check the length against a fixed or repeating
 * record layout, and unpack them into the same public fields. Most of these setters raise an alert
 * through T_RDMAlert when the length does not fit, and then keep the earlier values. Text is
 * decoded by ConvertToString, which caps the length and trims trailing zero bytes. Some
 * parameters, such as DEVICE_LABEL and DMX_START_ADDRESS, use one field for both directions, so
 * decoding a response overwrites whatever a caller had set for the next request.
 */
using System;
using System.Linq;

namespace Theatre
{
    /// <summary>
    /// declares all the required fields to use as parameters in the fFunctions method
    /// </summary>
    public class T_RDMCodecData
    {
        /// <summary>
        /// A flag to indicate if the user wishes to transmit, receive raw data which means no RDM encoding/decoding is done automatically within the eventargs.data property
        /// If this flag is set to false, no automatic encoding/decoding of data will be performed. This also means "T_RDMTransceiver.fFunctions()" is required to.
        /// perform the encoding/decoding of the data.
        /// 
        /// Also, if set to true this informs the System controller to decode a HDL byte of 255 and not perform RDM decoding or normalisation.
        /// 
        /// There is no error checking performed on this data. All the data written to this field will be presented to the system controler class for transmission.
        /// and will be presented back to the user in the received eventargs field. No error checking is performed on this data type.
        /// 
        /// This raw data packet is composed of "StartCode + RDM Packet".
        /// </summary>
        public bool IsRawData;
        /// <summary>
        /// 6 bytes
        /// This is not applicable for "DISC_UN_MUTE", as the controller will use any responses as feedback to it.
        /// </summary>
        public UInt64 DestinationUID;
        /// <summary>
        /// 6 bytes
        /// If this is not 0, the system controller will not allocate a new "SourceUID" for this message.
        /// 
        /// It will be inserted within the RDM packet as is, which could result in multiple responses.
        /// </summary>
        public UInt64 SourceUID;
        /// <summary>
        /// This is the 3rd byte of the RDM packet and specifes the number of messages queued in this device for this device's subdevice.
        /// </summary>
        public UInt16 MessageCount;
        /// <summary>
        /// 2 bytes
        /// </summary>
        public UInt16 SubDevice;
        /// <summary>
        /// 1 byte
        /// This field is used for both transmit (user) and receive (system controller) and specifies what type of attached command class has been received.
        /// </summary>
        public CC_Defines CommandClass;
        /// <summary>
        /// 2 bytes
        /// For RDM transmit messages this specifies the PID that the user would like to use in the message and is assigned by the host application.
        /// For RDM received messages, this identifies the pid of the contained data packet
        /// </summary>
        public UInt16 ParameterID;
        /// <summary>
        /// 1 byte
        /// For RDM transmit messages, this field is used by the system controller to determine the size of the parameter data field and to populate it correctly.
        /// For RDM received messages, this field identifies the size of the contained parameter data field.
        /// </summary>
        public UInt16 ParameterDataLength;
        /// <summary>
        /// 231 bytes
        /// This is the packet of user defined data that will be sent across RDM, in the same format it is to be presented and received as.
        /// For RDM receive messages, the data that's copied into this message through it's decoding by the RDM codec.
        /// 
        /// This array represents the internal member array of T_RDMCodecData
        /// </summary>
        public byte[] ParameterData;
        /// <summary>
        /// Acknowledgement timers, otherwise known as ATs, are RDM's way of telling a controller that a Responder has processed a request for information or action and is preparing a response.
        /// The exception to this is any Responder that has 'Queued Messages' support, for which an ATs response must be transmitted as quickly as possible. 
        /// The Controller will use this to adjust it's response timeout window accordingly.
        /// </summary>
        public UInt16 AckTimerEstimatedResponseTime;
        public ushort NackReasonCode;
        /// <summary>
        /// Read by m_QUEUED_MESSAGE_GET and overwritten by m_QUEUED_MESSAGE_GET_RESPONSE, so after
        /// a response is decoded it no longer holds the value that was requested.
        /// </summary>
        public byte QUEUED_MESSAGE;
        public byte STATUS_MESSAGES;
        /// <summary>
        /// Read only by m_PARAMETER_DESCRIPTION_GET as the requested PID; the decoded reply is
        /// stored in the PARAMETER_DESCRIPTION_ fields further down, not here.
        /// </summary>
        public UInt16 PARAMETER_DESCRIPTION;
        public byte DMX_PERSONALITY_DESCRIPTION;
        public UInt16 SLOT_DESCRIPTION;
        public byte SENSOR_DEFINITION;
        public byte SENSOR_VALUE;
        public byte SELF_TEST_DESCRIPTION;
        public byte SUB_DEVICE_STATUS_REPORT_THRESHOLD;
        /// <summary>
        /// Shared by both directions: m_DEVICE_LABEL_SET encodes it one byte per character, and
        /// m_DEVICE_LABEL_GET_RESPONSE replaces it with received text capped at 32 characters. It
        /// must be non-null before the encoding getter is read, because that getter uses its
        /// Length.
        /// </summary>
        public string DEVICE_LABEL;
        public byte DMX_PERSONALITY;
        /// <summary>
        /// Encoded unchanged by m_DMX_START_ADDRESS_SET, and replaced only by a received response
        /// of exactly two bytes.
        /// </summary>
        public UInt16 DMX_START_ADDRESS;
        public byte RECORD_SENSORS;
        public UInt32 DEVICE_HOURS;
        public UInt32 LAMP_HOURS;
        public UInt32 LAMP_STRIKES;
        /// <summary>
        /// Unlike most parameters, lamp state keeps the outgoing value here and the received value
        /// in LAMP_STATE_RESPONSE, so decoding a response does not overwrite what was sent.
        /// </summary>
        public UInt32 LAMP_STATE_SET;
        public byte LAMP_STATE_RESPONSE;
        public byte LAMP_ON_MODE;
        public UInt32 DEVICE_POWER_CYCLES;
        public byte DISPLAY_INVERT;
        public byte DISPLAY_LEVEL;
        public byte PAN_INVERT;
        public byte TILT_INVERT;
        public byte PAN_TILT_SWAP;
        /// <summary>
        /// Outgoing status ID for m_STATUS_ID_DESCRIPTION_GET; the reply text goes into
        /// STATUS_ID_DESCRTPTION_RESPONSE and is decoded with a 32-character cap.
        /// </summary>
        public UInt16 STATUS_ID_DESCRIPTION_ID_REQUESTED;
        public string STATUS_ID_DESCRTPTION_RESPONSE;
        /// <summary>
        /// m_REAL_TIME_CLOCK_SET packs the clock fields into seven bytes: the year as two
        /// big-endian bytes, then month, day, hour, minute and second. They are filled back only
        /// from a response of exactly seven bytes in the same order.
        /// </summary>
        public UInt16 REAL_TIME_CLOCK_YEAR;
        public byte REAL_TIME_CLOCK_MONTH;
        public byte REAL_TIME_CLOCK_DAY;
        public byte REAL_TIME_CLOCK_HOUR;
        public byte REAL_TIME_CLOCK_MINUTE;
        public byte REAL_TIME_CLOCK_SECOND;
        public byte IDENTIFY_DEVICE;                // 1 Byte
        public byte RESET_DEVICE;                   // 1 Byte
        public byte POWER_STATE;                    // 1 Byte
        public byte PERFORM_SELFTEST;               // 1 Byte
        /// <summary>
        /// m_CAPTURE_PRESET_SET packs these four values as big-endian pairs in this order: scene,
        /// fade up, fade down, wait time.
        /// </summary>
        public UInt16 CAPTURE_PRESET_SCENE;
        public UInt16 CAPTURE_PRESET_FADE_UP;
        public UInt16 CAPTURE_PRESET_FADE_DOWN;
        public UInt16 CAPTURE_PRESET_WAIT_TIME;
        /// <summary>
        /// Mode and level travel together as three bytes, mode first and big-endian. They are sent
        /// by m_PRESET_PLAYBACK_SET and replaced by a three-byte response.
        /// </summary>
        public ushort PRESET_PLAYBACK_MODE;
        public byte PRESET_PLAYBACK_LEVEL;
        /// <summary>
        /// One entry per 6-byte UID from a PROXIED_DEVICES response, each held in the low 48 bits.
        /// The field is null until a response is decoded and becomes empty after an empty response.
        /// </summary>
        public UInt64[] PROXIED_DEVICES;
        public UInt16 PROXIED_DEVICE_COUNT_DEVCOUNT;
        public byte PROXIED_DEVICE_COUNT_LISTCHANGE;
        /// <summary>
        /// These three 16-bit counters are filled together from a six-byte COMMS_STATUS response; a
        /// wrong length leaves all three unchanged.
        /// </summary>
        public UInt16 COMMS_STATUS_SHORT_MESSAGE;
        public UInt16 COMMS_STATUS_LENGTH_MISMATCH;
        public UInt16 COMMS_STATUS_CHECKSUM_FAIL;
        public byte CLEAR_STATUS_ID;
        /// <summary>
        /// Set to the element count of SUPPORTED_PARAMETERS_ID each time that array is successfully
        /// decoded.
        /// </summary>
        public Int32 SUPPORTED_PARAMETERS_COUNT;
        public UInt16[] SUPPORTED_PARAMETERS_ID;
        /// <summary>
        /// Filled by m_PARAMETER_DESCRIPTION_GET_RESPONSE from a fixed 20-byte header followed by
        /// the description text.
        /// </summary>
        public UInt16 PARAMETER_DESCRIPTION_PID_REQUESTED;
        public byte PARAMETER_DESCRIPTION_PDL_SIZE;
        public byte PARAMETER_DESCRIPTION_DATA_TYPE;
        public PidCCDefines PARAMETER_DESCRIPTION_CC;
        public byte PARAMETER_DESCRIPTION_TYPE;
        public byte PARAMETER_DESCRIPTION_UNIT;
        public SensorUnitPrefixDefines PARAMETER_DESCRIPTION_PREFIX;
        public UInt32 PARAMETER_DESCRIPTION_MININUM;
        public UInt32 PARAMETER_DESCRIPTION_MAXIMUM;
        public UInt32 PARAMETER_DESCRIPTION_DEFAULT_V;
        public string PARAMETER_DESCRIPTION_DESCRIPTION;
        /// <summary>
        /// These fields are filled together, and only from a DEVICE_INFO response of exactly 19
        /// bytes.
        /// </summary>
        public UInt16 DEVICE_INFO_RDM_PROTOCOL_V;
        public UInt16 DEVICE_INFO_DEVICE_MODEL_ID;
        public UInt16 DEVICE_INFO_PRODUCT_CATEGORY;
        public UInt32 DEVICE_INFO_SOFTWARE_VERSION_ID;
        public UInt16 DEVICE_INFO_DMX_FOOTPRINT;
        public UInt16 DEVICE_INFO_DMX_PERSONALITY;
        public UInt16 DEVICE_INFO_DMX_ADDRESS;
        public UInt16 DEVICE_INFO_SUBDEVICE_COUNT;
        public byte DEVICE_INFO_SENSOR_COUNT;
        /// <summary>
        /// Holds at most six IDs, because the decoder accepts only even lengths below 13 bytes.
        /// </summary>
        public UInt16[] PRODUCT_DETAIL_ID_LIST;
        public string DEVICE_MODEL_DESCRIPTION;
        public string MANUFACTURER_LABEL;
        public byte FACTORY_DEFAULTS;
        /// <summary>
        /// Each entry is a two-character code taken from one byte pair of the LANGUAGE_CAPABILITIES
        /// response.
        /// </summary>
        public string[] LANGUAGE_CAPABILITIES;
        public UInt16 LANGUAGE;
        public string SOFTWARE_VERSION_LABEL;
        public UInt32 BOOT_SOFTWARE_VERSION_ID;
        public string BOOT_SOFTWARE_VERSION_LABEL;
        /// <summary>
        /// Current personality and number of personalities, decoded in that order from a two-byte
        /// response.
        /// </summary>
        public byte DMX_PERSONALITY_CURRENT_PERSONALITY;
        public byte DMX_PERSONALITY_NUMBER_OF_PERSONALITIES;
        public byte DMX_PERSONALITY_DESCRIPTION_PERSONALITY_REQUESTED;
        public UInt16 DMX_PERSONALITY_DESCRIPTION_SLOT;
        public string DMX_PERSONALITY_DESCRIPTION_DESCRIPTION;
        /// <summary>
        /// SLOT_INFO_OFFSET, SLOT_INFO_SLOT_TYPE and SLOT_INFO_ID are parallel: entry n of each
        /// array comes from the n-th 5-byte record of one response, and SLOT_INFO_COUNT equals
        /// their length.
        /// </summary>
        public Int32 SLOT_INFO_COUNT;
        public UInt16[] SLOT_INFO_OFFSET;
        public byte[] SLOT_INFO_SLOT_TYPE;
        public UInt16[] SLOT_INFO_ID;
        public UInt16 SLOT_DESCRIPTION_NUMBER_REQUESTED;
        public string SLOT_DESCRIPTION_TEXT;
        /// <summary>
        /// Parallel arrays decoded from 3-byte records; each index pairs a big-endian slot offset
        /// with its default value.
        /// </summary>
        public UInt16[] DEFAULT_SLOT_VALUE_OFFSET;
        public byte[] DEFAULT_SLOT_VALUE;
        /// <summary>
        /// Sensor definition fields decoded from a 13-byte header plus optional description text.
        /// </summary>
        public byte SENSOR_DEFINITION_NUMBER_REQUESTED;
        public byte SENSOR_DEFINTION_TYPE;
        public byte SENSOR_DEFINITION_UNIT;
        public byte SENSOR_DEFINTION_PREFIX;
        public Int16 SENSOR_DEFINITION_MINIMUM_RANGE;
        public Int16 SENSOR_DEFINITION_MAXIMUM_RANGE;
        public Int16 SENSOR_DEFINITION_MINIMUM_NORM;
        public Int16 SENSOR_DEFINITION_MAXIMUM_NORM;
        public byte SENSOR_DEFINITION_RECORDED_V;
        public string SENSOR_DEFINTION_DESCRIPTION;
        /// <summary>
        /// The SENSOR_VALUE_ fields are written by both the GET_RESPONSE and the SET_RESPONSE
        /// decoder with the same 9-byte layout, so the last decoded reply of either kind wins.
        /// </summary>
        public byte SENSOR_VALUE_NUMBER_REQUESTED;
        public Int16 SENSOR_VALUE_PRESENT_VALUE;
        public Int16 SENSOR_VALUE_LOWEST_DV;
        public Int16 SENSOR_VALUE_HIGHEST_DV;
        public Int16 SENSOR_VALUE_RECORDED_V;
        public byte SELF_TEST_DESCRIPTION_COUNT_REQUESTED;
        public string SELF_TEST_DESCRIPTION_TEXT_LABEL;
        /// <summary>
        /// Five parallel arrays with one slot per 9-byte status record. All five are replaced
        /// together, and a malformed response empties them instead of keeping the old entries.
        /// </summary>
        public UInt16[] STATUS_MESSAGES_SUB_DEVICE_ID;
        public byte[] STATUS_MESSAGES_STATUS_TYPE;
        public UInt16[] STATUS_MESSAGES_STATUS_MESSAGE_ID;
        public UInt16[] STATUS_MESSAGES_DATA_VALUE_1;
        public UInt16[] STATUS_MESSAGES_DATA_VALUE_2;
        public byte[] CAPTURE_PRESET;

        /// <summary>
        /// Each _GET and _SET getter below returns one public field unchanged, except the label,
        /// clock, capture-preset and preset-playback getters, which build byte arrays.
        /// </summary>
        byte m_QUEUED_MESSAGE_GET
        {
            get
            {
                return QUEUED_MESSAGE;
            }
        }

        byte m_STATUS_MESSAGES_GET
        {
            get
            {
                return STATUS_MESSAGES;
            }
        }
        /// <summary>
        /// Returns the requested status ID, not the description text, which is kept in
        /// STATUS_ID_DESCRTPTION_RESPONSE.
        /// </summary>
        ushort m_STATUS_ID_DESCRIPTION_GET
        {
            get
            {
                return STATUS_ID_DESCRIPTION_ID_REQUESTED;
            }
        }

        ushort m_PARAMETER_DESCRIPTION_GET
        {
            get
            {
                return PARAMETER_DESCRIPTION;
            }
        }

        byte m_DMX_PERSONALITY_DESCRIPTION_GET
        {
            get
            {
                return DMX_PERSONALITY_DESCRIPTION;
            }
        }

        ushort m_SLOT_DESCRIPTION_GET
        {
            get
            {
                return SLOT_DESCRIPTION ;
            }
        }

        byte m_SENSOR_DEFINITION_GET
        {
            get
            {
                return SENSOR_DEFINITION;
            }
        }
        byte m_SENSOR_VALUE_GET
        {
            get
            {
                return SENSOR_VALUE;
            }
        }

        byte m_SELF_TEST_DESCRIPTION_GET
        {
            get
            {
                return SELF_TEST_DESCRIPTION ;
            }
        }

        byte m_SUB_DEVICE_STATUS_REPORT_THRESHOLD_SET
        {
            get
            {
                return SUB_DEVICE_STATUS_REPORT_THRESHOLD ;
            }
        }

        /// <summary>
        /// Builds a new array the same length as the label, one byte per character, with no
        /// terminator and no length cap. A label of AB gives 0x41 0x42. The label must be non-null.
        /// </summary>
        byte[] m_DEVICE_LABEL_SET
        {
            get
            {
                byte [] Temp = new byte[DEVICE_LABEL.Length];

                for (int Index = 0 ; Index  < DEVICE_LABEL.Length ; Index ++)
                {
                     Temp[Index] = (byte)DEVICE_LABEL[Index] ;
                }

                return Temp ;
            }
        }

        UInt16 m_LANGUAGE_SET
        {
            get
            {
                return LANGUAGE ;
            }
        }

        byte m_DMX_PERSONALITY_SET
        {
            get
            {
                return DMX_PERSONALITY ;
            }
        }
        UInt16 m_DMX_START_ADDRESS_SET
        {
            get
            {
                return DMX_START_ADDRESS ;
            }
        }

        /// <summary>
        /// Reads the same SENSOR_VALUE field as m_SENSOR_VALUE_GET, so both encode the same sensor
        /// number.
        /// </summary>
        byte m_SENSOR_VALUE_SET
        {
            get
            {
                return SENSOR_VALUE ;
            }
        }

        byte m_RECORD_SENSORS_SET
        {
            get
            {
                return RECORD_SENSORS ;
            }
        }

        UInt32 m_DEVICE_HOURS_SET
        {
            get
            {
                return DEVICE_HOURS ;
            }
        }

        UInt32 m_LAMP_HOURS_SET
        {
            get
            {
                return LAMP_HOURS ;
            }
        }

        UInt32 m_LAMP_STRIKES_SET
        {
            get
            {
                return LAMP_STRIKES ;
            }
        }

        /// <summary>
        /// Reads LAMP_STATE_SET, the outgoing lamp state, not LAMP_STATE_RESPONSE.
        /// </summary>
        UInt32 m_m_LAMP_STATE_SET
        {
            get
            {
                return LAMP_STATE_SET ;
            }
        }

        byte m_LAMP_ON_MODE_SET
        {
            get
            {
                return LAMP_ON_MODE ;
            }
        }
        UInt32 m_DEVICE_POWER_CYCLES_SET
        {
            get
            {
                return DEVICE_POWER_CYCLES ;
            }
        }

        byte m_DISPLAY_INVERT_SET
        {
            get
            {
                return DISPLAY_INVERT ;
            }
        }

        byte m_DISPLAY_LEVEL_SET
        {
            get
            {
                return DISPLAY_LEVEL ;
            }
        }

        byte m_PAN_INVERT_SET
        {
            get
            {
                return PAN_INVERT ;
            }
        }

        byte m_TILT_INVERT_SET
        {
            get
            {
                return TILT_INVERT ;
            }
        }

        byte m_PAN_TILT_SWAP_SET
        {
            get
            {
                return PAN_TILT_SWAP ;
            }
        }

        byte [] m_REAL_TIME_CLOCK_SET
        {
            get
            {
                // Builds seven bytes in a fixed order: year high byte, year low byte, month, day,
                // hour, minute, second. A year value of 0x0102 becomes 0x01 0x02.
                return  new byte []{(byte)(REAL_TIME_CLOCK_YEAR >> 8), (byte)REAL_TIME_CLOCK_YEAR, REAL_TIME_CLOCK_MONTH, REAL_TIME_CLOCK_DAY, REAL_TIME_CLOCK_HOUR, REAL_TIME_CLOCK_MINUTE, REAL_TIME_CLOCK_SECOND } ;
            }
        }

        byte m_IDENTIFY_DEVICE_SET
        {
            get
            {
                return IDENTIFY_DEVICE ;
            }
        }

        byte m_RESET_DEVICE_SET
        {
            get
            {
                return RESET_DEVICE ;
            }
        }

        byte m_POWER_STATE_SET
        {
            get
            {
                return POWER_STATE ;
            }
        }

        byte m_PERFORM_SELFTEST_SET
        {
            get
            {
                return PERFORM_SELFTEST ;
            }
        }

        byte [] m_CAPTURE_PRESET_SET
        {
            get
            {
                // Builds eight bytes, splitting each 16-bit value high byte first. A scene of 3
                // with a fade up of 0x0120 starts 0x00 0x03 0x01 0x20.
                return new byte []{(byte)(CAPTURE_PRESET_SCENE >> 8), (byte)CAPTURE_PRESET_SCENE, (byte)(CAPTURE_PRESET_FADE_UP >> 8), (byte)CAPTURE_PRESET_FADE_UP,
                                   (byte)(CAPTURE_PRESET_FADE_DOWN >> 8), (byte)CAPTURE_PRESET_FADE_DOWN, (byte)(CAPTURE_PRESET_WAIT_TIME >> 8), (byte)CAPTURE_PRESET_WAIT_TIME } ;
            }
        }

        byte [] m_PRESET_PLAYBACK_SET
        {
            get
            {
                // Builds three bytes: mode high byte, mode low byte, then level. Mode 2 with level
                // 128 gives 00 02 80.
                return new byte []{(byte)(PRESET_PLAYBACK_MODE >> 8), (byte)PRESET_PLAYBACK_MODE, PRESET_PLAYBACK_LEVEL };
            }
        }

        #region GET_RESPONSES
        /// <summary>
        /// Decodes a list of 6-byte big-endian UIDs. An empty array gives an empty list with no
        /// alert. A length that is not a multiple of 6 raises an alert and keeps the previous list.
        /// </summary>
        byte [] m_PROXIED_DEVICES_GET_RESPONSE
        {
            set
            {
                if (value.Length == 0)
                {
                    PROXIED_DEVICES = new UInt64 [0];
                    return ;
                }

                if (value.Length % 6 == 0)
                {
                    PROXIED_DEVICES = new UInt64 [value.Length/6];

                    // Steps through one UID at a time; because the length is a multiple of 6,
                    // every record has all six bytes. Index/6 maps byte offsets 0, 6 and 12 to
                    // entries 0, 1 and 2.
                    for (int Index = 0 ; Index < (value.Length - 1) ; Index += 6)
                    {
                        // Shifts the six bytes into 48 bits with the first byte highest, so 00 01
                        // 02 03 04 05 gives 0x000102030405. The UInt64 casts come before the
                        // shifts because an int shift count is masked to five bits, which would
                        // turn a shift of 40 into 8.
                        PROXIED_DEVICES [Index/6] = (UInt64)(((UInt64)(value[Index]) << 40) + ((UInt64)(value [Index + 1])  << 32) + ((UInt64)(value [Index + 2] )  << 24) + ((UInt64)(value [Index + 3] ) << 16) + ((UInt64)(value [Index + 4])  << 8) + value [Index + 5]) ;
                    }

               }
                else
                {
                    string Message = "RDM Responder Implementation Error: Received incorrectly formatted parameter data for PROXIED_DEVICES GET_RESPONSE" ;
                    T_RDMAlert.RaiseAlert(AlertSource.MessageHandler, Message) ;
               }
            }
        }

        /// <summary>
        /// Requires exactly three bytes: a big-endian device count, then a list-change byte. 00 05
        /// 01 gives a count of 5 and a list-change value of 1.
        /// </summary>
        byte [] m_PROXIED_DEVICE_COUNT_GET_RESPONSE
        {
            set
            {
                if (value.Length == 3)
                {
                    PROXIED_DEVICE_COUNT_DEVCOUNT = (ushort)((value [0] << 8) + value [1]) ;
                    PROXIED_DEVICE_COUNT_LISTCHANGE =  value [2] ;
                }
                else
                {
                    string Message = "RDM Responder Implementation Error: Received incorrectly formatted parameter data for PROXIED_DEVICES_COUNT GET_RESPONSE" ;
                    T_RDMAlert.RaiseAlert(AlertSource.MessageHandler, Message) ;
                }
            }
        }

        /// <summary>
        /// Requires exactly six bytes, read as three big-endian counters in the order short
        /// message, length mismatch, checksum fail.
        /// </summary>
        byte [] m_COMMS_STATUS_GET_RESPONSE
        {
            set
            {
                if (value.Length == 6)
                {
                    COMMS_STATUS_SHORT_MESSAGE = (ushort)((value [0] << 8) + value [1]) ;
                    COMMS_STATUS_LENGTH_MISMATCH = (ushort)((value [2] << 8) + value [3]) ;
                    COMMS_STATUS_CHECKSUM_FAIL = (ushort)((value [4] << 8) + value [5]) ;
                }
                else
                {
                    string Message = "RDM Responder Implementation Error: Received incorrectly formatted parameter data for COMMS_STATUS GET_RESPONSE" ;
                    T_RDMAlert.RaiseAlert(AlertSource.MessageHandler, Message) ;
                }
            }
        }

        byte m_QUEUED_MESSAGE_GET_RESPONSE
       {
           set
           {
               QUEUED_MESSAGE = value ;
           }
       }

        /// <summary>
        /// Splits the data into 9-byte records: sub-device (2 bytes), status type (1), message ID
        /// (2), data value 1 (2), data value 2 (2). An empty array passes the modulo check and
        /// yields five empty arrays with no alert.
        /// </summary>
        byte [] m_STATUS_MESSAGES_GET_RESPONSE
       {
            set
            {
                if (value.Length % 9 == 0)
                {
                    int StatusMessageCount = value.Length/9 ;

                    STATUS_MESSAGES_SUB_DEVICE_ID = new ushort [StatusMessageCount] ;
                    STATUS_MESSAGES_STATUS_TYPE = new byte [StatusMessageCount] ;
                    STATUS_MESSAGES_STATUS_MESSAGE_ID = new ushort [StatusMessageCount] ;
                    STATUS_MESSAGES_DATA_VALUE_1 = new ushort [StatusMessageCount] ;
                    STATUS_MESSAGES_DATA_VALUE_2 = new ushort [StatusMessageCount] ;

                    for ( int Index = 0 ; Index < StatusMessageCount ; Index ++)
                    {
                        // Record n starts at byte n*9. For n = 1, the sub-device ID comes from
                        // bytes 9 and 10 and the status type from byte 11.
                        STATUS_MESSAGES_SUB_DEVICE_ID [Index] = (ushort)((value [Index * 9] << 8) + value [Index * 9 + 1]) ;
                        STATUS_MESSAGES_STATUS_TYPE [Index] = value [Index * 9 + 2] ;
                        STATUS_MESSAGES_STATUS_MESSAGE_ID [Index] = (ushort)((value [Index * 9 + 3] << 8) + value [Index * 9 + 4]) ;
                        STATUS_MESSAGES_DATA_VALUE_1 [Index] = (ushort)((value [Index * 9 + 5] << 8) + value [Index * 9 + 6]) ;
                        STATUS_MESSAGES_DATA_VALUE_2 [Index] = (ushort)((value [Index * 9 + 7] << 8) + value [Index * 9 + 8]) ;
                    }
                }
                else
                {
                    // On a malformed length the arrays are emptied before the alert, so callers
                    // see no messages rather than stale ones.
                    STATUS_MESSAGES_SUB_DEVICE_ID = new ushort [0] ;
                    STATUS_MESSAGES_STATUS_TYPE = new byte [0] ;
                    STATUS_MESSAGES_STATUS_MESSAGE_ID = new ushort [0] ;
                    STATUS_MESSAGES_DATA_VALUE_1 = new ushort [0] ;
                    STATUS_MESSAGES_DATA_VALUE_2 = new ushort [0] ;

                    if (value.Length != 0)
                    {
                        string Message = "RDM Responder Implementation Error: Received incorrectly formatted parameter data for STATUS_MESSAGES GET_RESPONSE" ;
                        T_RDMAlert.RaiseAlert(AlertSource.MessageHandler, Message) ;
                    }
                }
           }
       }

        byte [] m_STATUS_ID_DESCRIPTION_GET_RESPONSE
       {
           set
           {
               // ConvertToString caps the text at 32 bytes and strips trailing zero bytes.
               STATUS_ID_DESCRTPTION_RESPONSE = ConvertToString (value, 32) ;
            }
       }

        byte m_CLEAR_STATUS_ID_GET_RESPONSE
       {
           set
           {
           }
       }

        byte m_SUB_DEVICE_STATUS_REPORT_THRESHOLD_GET_RESPONSE
        {
            set
            {
                if (value.GetType () == typeof (byte))
                {
                    SUB_DEVICE_STATUS_REPORT_THRESHOLD = value ;
                }
                else
                {
                    string Message = "RDM Responder Implementation Error: Received incorrectly formatted parameter data for SUB_DEVICE_STATUS_REPORT_THRESHOLD GET_RESPONSE" ;
                    T_RDMAlert.RaiseAlert(AlertSource.MessageHandler, Message) ;
                }
            }
        }

        /// <summary>
        /// Decodes big-endian PID pairs. Bytes 00 10 00 60 give IDs 0x0010 and 0x0060 and a count
        /// of 2. An odd length raises an alert and leaves both the ID array and the count from the
        /// previous response.
        /// </summary>
        byte [] m_SUPPORTED_PARAMETERS_GET_RESPONSE
       {
            set
            {
                if (value.Length % 2 == 0)
                {
                    SUPPORTED_PARAMETERS_ID = new UInt16 [value.Length/2] ;

                    for (int Counter = 0 ; Counter < (value.Length) ; Counter += 2)
                    {
                        SUPPORTED_PARAMETERS_ID[Counter/2] = (UInt16)((value[Counter] << 8) + (value [Counter + 1])) ;
                    }

                    SUPPORTED_PARAMETERS_COUNT = SUPPORTED_PARAMETERS_ID.Length ;
                }
                else
                {
                    string Message = "RDM Responder Implementation Error: Received incorrectly formatted parameter data for SUPPORTED_PARAMETERS GET_RESPONSE" ;
                    T_RDMAlert.RaiseAlert(AlertSource.MessageHandler, Message) ;
                }
           }
       }


        /// <summary>
        /// Expects at least 20 bytes. The fixed part is read by index with no length check, so a
        /// shorter array throws IndexOutOfRangeException after assigning the fields that come
        /// before the missing byte.
        /// </summary>
        byte [] m_PARAMETER_DESCRIPTION_GET_RESPONSE
       {
           set
           {
               PARAMETER_DESCRIPTION_PID_REQUESTED = (ushort)((value [0] << 8) + value [1]) ;
               PARAMETER_DESCRIPTION_PDL_SIZE = (byte)value [2] ;
               PARAMETER_DESCRIPTION_DATA_TYPE = (byte)value [3] ;
               PARAMETER_DESCRIPTION_CC = (PidCCDefines)value [4] ;
               PARAMETER_DESCRIPTION_TYPE = (byte)value [5] ;
               PARAMETER_DESCRIPTION_UNIT = (byte)value [6] ;
               PARAMETER_DESCRIPTION_PREFIX = (SensorUnitPrefixDefines)value [7] ;
               // Each 32-bit value is four bytes, most significant first, so 00 00 01 00 gives
               // 256.
               PARAMETER_DESCRIPTION_MININUM = (UInt32)((value [8] << 24) + (value [9] << 16) + (value [10] << 8) + value [11]) ;
               PARAMETER_DESCRIPTION_MAXIMUM = (UInt32)((value [12] << 24) + (value [13] << 16) + (value [14] << 8) + value [15]) ;
               PARAMETER_DESCRIPTION_DEFAULT_V= (UInt32)((value [16] << 24) + (value [17] << 16) + (value [18] << 8) + value [19]) ;

               // Everything after byte 19 is the description. Unlike the other text fields, it is
               // neither capped at 32 bytes nor trimmed of trailing zeros. An input of exactly 20
               // bytes gives a zero-length description.
               int NameLength = value.Length - 20 ;
               byte [] DescriptionBuffer = new byte [NameLength] ;

               for (int Counter = 0 ; Counter < NameLength ; Counter++)
               {
                    DescriptionBuffer [Counter] = (byte)value [Counter + 20] ;
               }

               PARAMETER_DESCRIPTION_DESCRIPTION = System.Text.Encoding.ASCII.GetString (DescriptionBuffer) ;
            }
        }

        /// <summary>
        /// Accepts exactly 19 bytes: eight big-endian fields, where bytes 6 to 9 form the single
        /// 32-bit software version, followed by a final sensor-count byte. Any other length leaves
        /// every DEVICE_INFO_ field as it was.
        /// </summary>
        byte [] m_DEVICE_INFO_GET_RESPONSE
       {
           set
           {
                if ((ulong)value.Length == 19)
                {
                    DEVICE_INFO_RDM_PROTOCOL_V = (ushort)((value [0] << 8) + value [1]) ;
                    DEVICE_INFO_DEVICE_MODEL_ID = (ushort)((value [2] << 8) + value [3]) ;
                    DEVICE_INFO_PRODUCT_CATEGORY = (ushort)((value [4] << 8) + value [5]) ;
                    DEVICE_INFO_SOFTWARE_VERSION_ID = (UInt32)((value [6] << 24) + (value [7] << 16) + (value [8] << 8) + value [9]) ;
                    DEVICE_INFO_DMX_FOOTPRINT = (ushort)((value [10] << 8) + value [11]) ;
                    DEVICE_INFO_DMX_PERSONALITY = (ushort)((value [12] << 8) + value [13]) ;
                    DEVICE_INFO_DMX_ADDRESS = (ushort)((value [14] << 8) + value [15]) ;
                    DEVICE_INFO_SUBDEVICE_COUNT = (ushort)((value [16] << 8) + value [17]) ;
                    DEVICE_INFO_SENSOR_COUNT = value [18] ;
                }
                else
                {
                    string Message = "RDM Responder Implementation Error: Received incorrectly formatted parameter data for DEVICE_INFO GET_RESPONSE" ;
                    T_RDMAlert.RaiseAlert(AlertSource.MessageHandler, Message) ;
                }
           }
       }

        /// <summary>
        /// Accepts an even length of at most 12 bytes, so zero to six IDs; an empty array produces
        /// an empty list.
        /// </summary>
        byte [] m_PRODUCT_DETAIL_ID_LIST_GET_RESPONSE
       {
           set
           {
                if ((ulong)value.Length % 2 == 0 && value.Length < 13)
                {
                    PRODUCT_DETAIL_ID_LIST = new UInt16 [value.Length/2] ;

                    for (int Counter = 0 ; Counter < (value.Length) ; Counter += 2)
                    {
                        PRODUCT_DETAIL_ID_LIST[Counter/2] = (UInt16)((value[Counter] << 8) + (value [Counter + 1])) ;
                    }
                }
                else
                {
                    string Message = "RDM Responder Implementation Error: Received incorrectly formatted parameter data for PRODUCT_DETAIL_ID_LIST GET_RESPONSE" ;
                    T_RDMAlert.RaiseAlert(AlertSource.MessageHandler, Message) ;
                }
           }
       }

        byte [] m_DEVICE_MODEL_DESCRIPTION_GET_RESPONSE
       {
           set
           {
               DEVICE_MODEL_DESCRIPTION = ConvertToString (value, 32) ;
           }
       }

        byte [] m_MANUFACTURER_LABEL_GET_RESPONSE
       {
           set
           {
               MANUFACTURER_LABEL = ConvertToString (value, 32) ;
           }
       }

        byte [] m_DEVICE_LABEL_GET_RESPONSE
       {
           set
           {
               DEVICE_LABEL = ConvertToString (value, 32) ;
           }
       }

        byte m_FACTORY_DEFAULTS_GET_RESPONSE
       {
           set
           {
               FACTORY_DEFAULTS = value ;
           }
       }

        /// <summary>
        /// Accepts an even length up to 230 bytes. Each byte pair becomes one code with a trailing
        /// zero byte trimmed, so 65 6E gives "en" and 65 00 gives "e". Other lengths are dropped
        /// with no alert, and the old array is kept.
        /// </summary>
        byte [] m_LANGUAGE_CAPABILITIES_GET_RESPONSE
       {
           set
           {
                if ((ulong)value.Length % 2 == 0 && value.Length <= 230)
                {
                    LANGUAGE_CAPABILITIES = new string [value.Length/2] ;

                    for (int index = 0 ; index < value.Length ; index = index + 2)
                    {
                        byte [] chars = new byte [] {(byte)value [index], (byte)value[index + 1]} ;
                        LANGUAGE_CAPABILITIES [index/2] = ConvertToString (chars, 2) ;
                    }
                }
           }
       }

        UInt16 m_LANGUAGE_GET_RESPONSE
       {
           set
           {
               LANGUAGE = value ;
           }
       }

        byte [] m_SOFTWARE_VERSION_LABEL_GET_RESPONSE
       {
           set
           {
               SOFTWARE_VERSION_LABEL = ConvertToString (value, 32) ;
           }
       }


        byte [] m_BOOT_SOFTWARE_VERSION_ID_GET_RESPONSE
       {
           set
           {
                // Needs exactly four bytes, most significant first.
                if ((ulong)value.Length == 4)
                {
                    BOOT_SOFTWARE_VERSION_ID = (UInt32)((value [0] << 24) + (value [1] << 16) + (value [2] << 8) + value [3]) ;
                }
                else
                {
                    string Message = "RDM Responder Implementation Error: Received incorrectly formatted parameter data for BOOT_SOFTWARE_VERSION_ID GET_RESPONSE" ;
                    T_RDMAlert.RaiseAlert(AlertSource.MessageHandler, Message) ;
                }
           }
       }

        byte [] m_BOOT_SOFTWARE_VERSION_LABEL_GET_RESPONSE
       {
           set
           {
               BOOT_SOFTWARE_VERSION_LABEL = ConvertToString (value, 32) ;
           }
       }

        byte [] m_DMX_PERSONALITY_GET_RESPONSE
       {
           set
           {
                // Exactly two bytes: the current personality, then the number of personalities.
                if (value.Length == 2)
                {
                    DMX_PERSONALITY_CURRENT_PERSONALITY = value [0] ;
                    DMX_PERSONALITY_NUMBER_OF_PERSONALITIES = value [1] ;
                }
                else
                {
                    string Message = "RDM Responder Implementation Error: Received incorrectly formatted parameter data for DMX_PERSONALITY GET_RESPONSE" ;
                    T_RDMAlert.RaiseAlert(AlertSource.MessageHandler, Message) ;
                }

           }
       }

        byte [] m_DMX_PERSONALITY_DESCRIPTION_GET_RESPONSE
       {
           set
           {

                // Needs at least three bytes: the personality number, a big-endian 16-bit value
                // stored in DMX_PERSONALITY_DESCRIPTION_SLOT, then up to 32 bytes of description.
                // With exactly three bytes the description has zero length.
                if (value.Length >= 3)
                {
                    
                    DMX_PERSONALITY_DESCRIPTION_PERSONALITY_REQUESTED = (byte)value [0] ;
                    DMX_PERSONALITY_DESCRIPTION_SLOT = (UInt16)((value [1] << 8) + value [2]) ;
                    DMX_PERSONALITY_DESCRIPTION_DESCRIPTION = ConvertToString (value.Skip (3).ToArray (), 32) ;
                }
                else
                {
                    string Message = "RDM Responder Implementation Error: Received incorrectly formatted parameter data for DMX_PERSONALITY_DESCRIPTION GET_RESPONSE" ;
                    T_RDMAlert.RaiseAlert(AlertSource.MessageHandler, Message) ;
                }
           }
       }

        byte [] m_DMX_START_ADDRESS_GET_RESPONSE
       {
           set
           {
                // Exactly two bytes, big-endian, so 01 00 gives 256.
                if (value.Length == 2)
                {
                    DMX_START_ADDRESS = (ushort)((value [0] << 8) + value [1]) ;
                }
                else
                {
                    string Message = "RDM Responder Implementation Error: Received incorrectly formatted parameter data for DMX_START_ADDRESS GET_RESPONSE" ;
                    T_RDMAlert.RaiseAlert(AlertSource.MessageHandler, Message) ;
                }
           }
       }

        byte [] m_SLOT_INFO_GET_RESPONSE
       {
           set
           {
                // Decodes 5-byte records: offset (2 bytes, big-endian), slot type (1), ID (2,
                // big-endian). Ten bytes give two entries and a SLOT_INFO_COUNT of 2; an empty
                // array gives zero entries.
                if (value.Length % 5 == 0)
                {
                    SLOT_INFO_OFFSET = new UInt16 [value.Length/5] ;
                    SLOT_INFO_SLOT_TYPE = new byte [value.Length/5] ;
                    SLOT_INFO_ID = new UInt16 [value.Length/5] ;

                    for (int Counter = 0 ; Counter < value.Length ; Counter += 5)
                    {
                        SLOT_INFO_OFFSET [Counter/5] = (UInt16)((value [Counter] << 8) + (value [Counter + 1])) ;
                        SLOT_INFO_SLOT_TYPE[Counter/5] = value [Counter + 2] ;
                        SLOT_INFO_ID[Counter/5] = (UInt16)((value [Counter + 3] << 8) + (value [Counter + 4])) ;
                    }


                    SLOT_INFO_COUNT = value.Length/5 ;
                }
                else
                {
                    string Message = "RDM Responder Implementation Error: Received incorrectly formatted parameter data for SLOT_INFO GET_RESPONSE" ;
                    T_RDMAlert.RaiseAlert(AlertSource.MessageHandler, Message) ;
                }
           }
       }

        byte [] m_SLOT_DESCRIPTION_GET_RESPONSE
       {
           set
           {

                // Needs at least two bytes: the big-endian slot number, then up to 32 bytes of
                // text.
                if (value.Length >= 2)
                {
                     SLOT_DESCRIPTION_NUMBER_REQUESTED = (UInt16)((value [0] << 8) + value [1]) ;
                     SLOT_DESCRIPTION_TEXT = ConvertToString (value.Skip (2).ToArray (), 32) ;
                }
                else
                {
                    string Message = "RDM Responder Implementation Error: Received incorrectly formatted parameter data for SLOT_DESCRIPTION GET_RESPONSE" ;
                    T_RDMAlert.RaiseAlert(AlertSource.MessageHandler, Message) ;
                }
           }
       }

        byte [] m_DEFAULT_SLOT_VALUE_GET_RESPONSE
       {
           set
           {
                // Decodes 3-byte records: a big-endian offset, then the default value. 00 02 FF
                // gives offset 2 with value 255.
                if (value.Length % 3 == 0)
                {
                    DEFAULT_SLOT_VALUE_OFFSET = new UInt16 [value.Length/3] ;
                    DEFAULT_SLOT_VALUE = new byte [value.Length/3] ;

                    for (int Counter = 0 ; Counter < value.Length ; Counter += 3)
                    {
                        DEFAULT_SLOT_VALUE_OFFSET [Counter/3] = (UInt16)((value [Counter] << 8) + (value [Counter + 1])) ;
                        DEFAULT_SLOT_VALUE[Counter/3] = value [Counter + 2] ;
                    }
                }
                else
                {
                    string Message = "RDM Responder Implementation Error: Received incorrectly formatted parameter data for DEFAULT_SLOT_VALUE GET_RESPONSE" ;
                    T_RDMAlert.RaiseAlert(AlertSource.MessageHandler, Message) ;
                }
           }
       }

        byte [] m_SENSOR_DEFINITION_GET_RESPONSE
       {
           set
           {
                // Needs at least 13 bytes. Bytes 4 to 11 hold four big-endian 16-bit limits in the
                // order range minimum, range maximum, normal minimum, normal maximum. Anything
                // after byte 12 is the description, capped at 32 bytes.
                if (value.Length >= 13)
                {
                    SENSOR_DEFINITION_NUMBER_REQUESTED = (byte)value [0] ;
                    SENSOR_DEFINTION_TYPE = (byte)value [1] ;
                    SENSOR_DEFINITION_UNIT = (byte)value [2] ;
                    SENSOR_DEFINTION_PREFIX = (byte)value [3] ;
                    SENSOR_DEFINITION_MINIMUM_RANGE = (Int16)((value [4] << 8) + value [5]) ;
                    SENSOR_DEFINITION_MAXIMUM_RANGE = (Int16)((value [6] << 8) + value [7]) ;
                    SENSOR_DEFINITION_MINIMUM_NORM = (Int16)((value [8] << 8) + value [9]) ;
                    SENSOR_DEFINITION_MAXIMUM_NORM = (Int16)((value [10] << 8) + value [11]) ;
                    SENSOR_DEFINITION_RECORDED_V = (byte)value [12] ;
                    SENSOR_DEFINTION_DESCRIPTION = ConvertToString (value.Skip (13).ToArray (), 32) ;
                }
                else
                {
                    string Message = "RDM Responder Implementation Error: Received incorrectly formatted parameter data for SENSOR_DEFINITION GET_RESPONSE" ;
                    T_RDMAlert.RaiseAlert(AlertSource.MessageHandler, Message) ;
                }
           }
       }

        byte [] m_SENSOR_VALUE_GET_RESPONSE
       {
           set
           {
                // Exactly nine bytes: the sensor number, then four big-endian 16-bit values. 03 00
                // 64 followed by six more bytes gives sensor 3 with a present value of 100.
                if (value.Length == 9)
                {
                    SENSOR_VALUE_NUMBER_REQUESTED = (byte)value [0] ;
                    SENSOR_VALUE_PRESENT_VALUE = (Int16)((value [1] << 8) + value [2]) ;
                    SENSOR_VALUE_LOWEST_DV = (Int16)((value [3] << 8) + value [4]) ;
                    SENSOR_VALUE_HIGHEST_DV = (Int16)((value [5] << 8) + value [6]) ;
                    SENSOR_VALUE_RECORDED_V = (Int16)((value [7] << 8) + value [8]) ;
                }
                else
                {
                    string Message = "RDM Responder Implementation Error: Received incorrectly formatted parameter data for SENSOR_VALUE GET_RESPONSE" ;
                    T_RDMAlert.RaiseAlert(AlertSource.MessageHandler, Message) ;
                }
           }
       }

        UInt32 m_DEVICE_HOURS_GET_RESPONSE
       {
           set
           {
               DEVICE_HOURS = value ;
           }
       }

        UInt32 m_LAMP_HOURS_GET_RESPONSE
       {
           set
           {
               LAMP_HOURS = value ;
           }
       }

        UInt32 m_LAMP_STRIKES_GET_RESPONSE
       {
           set
           {
               LAMP_STRIKES = value ;
           }
       }

        byte m_LAMP_STATE_GET_RESPONSE
       {
           set
           {
               LAMP_STATE_RESPONSE = value ;
           }
       }

        byte m_LAMP_ON_MODE_GET_RESPONSE
       {
           set
           {
               LAMP_ON_MODE = value ;
           }
       }

        UInt32 m_DEVICE_POWER_CYCLES_GET_RESPONSE
       {
           set
           {
               DEVICE_POWER_CYCLES = value ;
           }
       }

        byte m_DISPLAY_INVERT_GET_RESPONSE
       {
           set
           {
               DISPLAY_INVERT = value ;
           }
       }

        byte m_DISPLAY_LEVEL_GET_RESPONSE
       {
           set
           {
               DISPLAY_LEVEL = value ;
           }
       }

        byte m_PAN_INVERT_GET_RESPONSE
       {
           set
           {
               PAN_INVERT = value ;
           }
       }

        byte m_TILT_INVERT_GET_RESPONSE
       {
           set
           {
               TILT_INVERT = value ;
           }
       }

        byte m_PAN_TILT_SWAP_GET_RESPONSE
       {
           set
           {
               PAN_TILT_SWAP = value ;
           }
       }

        byte [] m_REAL_TIME_CLOCK_GET_RESPONSE
       {
           set
           {
                // Decodes only a seven-byte response, in the same order that m_REAL_TIME_CLOCK_SET
                // packs. Any other length is dropped with no alert and leaves the clock fields
                // unchanged.
                if (((ulong)value.Length == 7))
                {
                    REAL_TIME_CLOCK_YEAR = (ushort)((value [0] << 8) + value [1]) ;
                    REAL_TIME_CLOCK_MONTH = (byte)value [2] ;
                    REAL_TIME_CLOCK_DAY = (byte)value [3] ;
                    REAL_TIME_CLOCK_HOUR = (byte)value [4] ;
                    REAL_TIME_CLOCK_MINUTE = (byte)value [5] ;
                    REAL_TIME_CLOCK_SECOND = (byte)value [6] ;
                }
           }
       }

        byte m_IDENTIFY_DEVICE_GET_RESPONSE
       {
           set
           {
               IDENTIFY_DEVICE = value ;
           }
       }

        byte [] m_RESET_DEVICE_GET_RESPONSE
       {
           set
           {

           }
       }

        byte m_POWER_STATE_GET_RESPONSE
       {
           set
           {
               POWER_STATE = value ;
           }
       }

        byte m_PERFORM_SELFTEST_GET_RESPONSE
       {
           set
           {
               PERFORM_SELFTEST = value ;
           }
       }

        byte [] m_SELF_TEST_DESCRIPTION_GET_RESPONSE
       {
           set
           {
                // Needs at least one byte: the self-test number, then up to 32 bytes of label.
                if (value.Length >= 1)
                {
                    SELF_TEST_DESCRIPTION_COUNT_REQUESTED = value [0] ;
                    SELF_TEST_DESCRIPTION_TEXT_LABEL = ConvertToString (value.Skip (1).ToArray (), 32) ;
                }
                else
                {
                    string Message = "RDM Responder Implementation Error: Received incorrectly formatted parameter data for SELF_TEST_DESCRIPTION GET_RESPONSE" ;
                    T_RDMAlert.RaiseAlert(AlertSource.MessageHandler, Message) ;
                }
           }
       }

        byte [] m_CAPTURE_PRESET_GET_RESPONSE
       {
           set
           {

           }
       }

        byte [] m_PRESET_PLAYBACK_GET_RESPONSE
       {
           set
           {
                // Exactly three bytes, in the same layout that m_PRESET_PLAYBACK_SET produces.
                if (value.Length == 3)
                {
                    PRESET_PLAYBACK_MODE = (ushort)((value [0] << 8) + value [1]) ;
                    PRESET_PLAYBACK_LEVEL = (byte)value [2] ;
                }
                else
                {
                    string Message = "RDM Responder Implementation Error: Received incorrectly formatted parameter data for PRESET_PLAYBACK GET_RESPONSE" ;
                    T_RDMAlert.RaiseAlert(AlertSource.MessageHandler, Message) ;
                }
           }
       }
        #endregion

        #region SET_RESPONSE
        /// <summary>
        /// Uses the same nine-byte layout and the same target fields as
        /// m_SENSOR_VALUE_GET_RESPONSE; only the alert text differs.
        /// </summary>
        byte [] m_SENSOR_VALUE_SET_RESPONSE
       {
           set
           {

                if (value.Length == 9)
                {
                    SENSOR_VALUE_NUMBER_REQUESTED = (byte)value [0] ;
                    SENSOR_VALUE_PRESENT_VALUE = (Int16)((value [1] << 8) + value [2]) ;
                    SENSOR_VALUE_LOWEST_DV = (Int16)((value [3] << 8) + value [4]) ;
                    SENSOR_VALUE_HIGHEST_DV = (Int16)((value [5] << 8) + value [6]) ;
                    SENSOR_VALUE_RECORDED_V = (Int16)((value [7] << 8) + value [8]) ;
                }
                else
                {
                    string Message = "RDM Responder Implementation Error: Received incorrectly formatted parameter data for SENSOR_VALUE SET_RESPONSE" ;
                    T_RDMAlert.RaiseAlert(AlertSource.MessageHandler, Message) ;
                }
           }
       }
        #endregion

        #region HELPER FUNCTIONS
        /// <summary>
        /// Turns received bytes into ASCII text by keeping at most maxStringLength bytes and then
        /// dropping trailing zero bytes. With a limit of 32, 41 42 00 00 gives AB, and a 40-byte
        /// input is first cut to its first 32 bytes. Zero bytes in the middle are kept.
        /// </summary>
        private string ConvertToString(byte[] input_, int maxStringLength)
        {
            if (input_.Length < maxStringLength)
            {
                // When the input is shorter than the limit, the limit shrinks to the input length
                // so the backward scan below stays in range.
                maxStringLength = input_.Length;
            }
            else
            {
                // Copies into a fresh array, so the caller's array is left untouched.
                byte[] t_input_ = input_;
               
                input_ = new byte[maxStringLength];

                for (int Counter = 0; Counter < maxStringLength; Counter++)
                {
                    input_[Counter] = (byte)t_input_[Counter];
                }
            }

            byte[] t_inputToReturn_ = new byte[0];

            // Scans back from the end for the last non-zero byte and keeps everything up to and
            // including it.
            for (int Index = maxStringLength - 1; Index >= 0; Index--)
            {
                if (input_[Index] != 0)
                {
                    t_inputToReturn_ = input_.Take(Index + 1).ToArray();
                    
                    break;
                }
            }

            // If no non-zero byte was found, the whole kept buffer is decoded as is, so an
            // all-zero input yields that many NUL characters instead of being trimmed.
            if (t_inputToReturn_.Length != 0)
            {
                return System.Text.Encoding.ASCII.GetString(t_inputToReturn_);
            }

            return System.Text.Encoding.ASCII.GetString(input_);
        }

        #endregion


        public UInt16 PortID = 1;
    }
}
