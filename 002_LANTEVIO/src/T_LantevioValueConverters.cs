/*
 * Turns protocol enum values into numbers for sending and turns received numbers back into enum
 * values. Each encoded value is a band base for the enum value plus a pseudo-random offset from 0
 * to 998, so the same value goes out as varying numbers. A few setting types use one fixed number
 * instead. The Get…Type decoders accept any number from a base to base+999, inclusive.
 * GetFiveDigitString zero-pads the encoded number into a five-character decimal string, and the
 * string decoders parse with ushort.TryParse and return UNKNOWN on failure. Bands shared across
 * enum families, such as 18000 for UPDATE_EEPROM, OUT_PERSONALITY_8_BIT and LANTEVIO_TCP_GOODBYE,
 * are distinguished only by which decoder the caller uses.
 */
using System;
using LANTEVIO;

namespace LANTEVIO
{
    static internal class T_LantevioValueConverters
    {
        #region LANTEVIO Dongle Settings

        // This pads an Int with '0's to ensure that it is 5 digits
        static string ZeroPadIntToFiveDigitString(int number)
        {
            // For example, 3057 becomes "03057" and 0 becomes "00000". Callers pass UInt16 values
            // of at most 65535, which have at most five digits, so the result is exactly five
            // characters.
            string result = number.ToString();
            while (result.Length < 5)
            {
                result = "0" + result;
            }
            return result;
        }

        /// <summary>
        /// Encodes the setting type with GetValue and pads it to five characters.
        /// </summary>
        static internal string GetFiveDigitString(LantevioDongleSettingTypes dongleSettingType_)
        {
            return ZeroPadIntToFiveDigitString(GetValue(dongleSettingType_));
        }
        /// <summary>
        /// Random.Next(999) yields 0 to 998. The seed combines the current millisecond, second and
        /// minute, so calls at the same clock reading get the same offset. For example,
        /// FRIENDLY_NAME with offset 412 encodes as 39412, which GetLantevioDongleSettingType maps
        /// back because it lies in 39000..39999.
        /// </summary>
        static internal UInt16 GetValue(LantevioDongleSettingTypes dongleSettingType_)
        {
            int RandomAddon = ((new Random(DateTime.Now.Millisecond * 3 + DateTime.Now.Second * 2 + DateTime.Now.Minute * 5)).Next(999));
            if (dongleSettingType_ == LantevioDongleSettingTypes.DONGLE_INFO)
            {
                return (UInt16)(38000 + RandomAddon);
            }
            else if (dongleSettingType_ == LantevioDongleSettingTypes.FRIENDLY_NAME)
            {
                return (UInt16)(39000 + RandomAddon);
            }
            else if (dongleSettingType_ == LantevioDongleSettingTypes.IP_ADDRESS)
            {
                return (UInt16)(45000 + RandomAddon);
            }
            else if (dongleSettingType_ == LantevioDongleSettingTypes.MAC_ADDRESS_UID_SERIALNUMBER)
            {
                // The fixed codes for MAC_ADDRESS_UID_SERIALNUMBER, RESTART and
                // RESET_A1_UID_BINDING carry no offset. The decoder matches them exactly, so
                // 64344, for instance, decodes as UNKNOWN.
                return 64343;
            }
            else if (dongleSettingType_ == LantevioDongleSettingTypes.UPDATE_DEFAULT_SETTINGS)
            {
                return (UInt16)(25000 + RandomAddon);
            }
            else if (dongleSettingType_ == LantevioDongleSettingTypes.UPDATE_EEPROM)
            {
                return (UInt16)(18000 + RandomAddon);
            }
            else if (dongleSettingType_ == LantevioDongleSettingTypes.UPDATE_FIRMWARE)
            {
                return (UInt16)(11000 + RandomAddon);
            }
            else if (dongleSettingType_ == LantevioDongleSettingTypes.RESTART)
            {
                return 64312; 
            }
            else if (dongleSettingType_ == LantevioDongleSettingTypes.RESET_A1_UID_BINDING)
            {
                return 64355;
            }
            else if (dongleSettingType_ == LantevioDongleSettingTypes.ARTNET_UNIVERSE_NUMBER)
            {
                return (UInt16)(24000 + RandomAddon);
            }
            else if (dongleSettingType_ == LantevioDongleSettingTypes.DMX_PRIORITY)
            {
                return (UInt16)(5000 + RandomAddon);
            }
            else if (dongleSettingType_ == LantevioDongleSettingTypes.DMX_SOURCE)
            {
                return (UInt16)(35000 + RandomAddon);
            }
            else if (dongleSettingType_ == LantevioDongleSettingTypes.DMX_RATE)
            {
                // A value decoded from the DMX_RATE or sACN_UNIVERSE_NUMBER bands is read back
                // as that kind.
                return (UInt16)(32000 + RandomAddon);
            }
            else if (dongleSettingType_ == LantevioDongleSettingTypes.sACN_UNIVERSE_NUMBER)
            {
                // The highest encoded band value here is 45998, so every (UInt16) cast in this
                // method stays in range.
                return (UInt16)(2000 + RandomAddon);
            }
            // Any type not listed, including UNKNOWN, encodes as 0. That number lies in no band
            // and decodes back as UNKNOWN.
            return 0;
        }

        #endregion

        #region DMX Port Modes

        /// <summary>
        /// Encodes the DMX port mode with GetValue and pads it to five characters.
        /// </summary>
        static internal string GetFiveDigitString(CommonLibrary.DmxModes donglePortDmxMode_)
        {
            return ZeroPadIntToFiveDigitString(GetValue(donglePortDmxMode_));
        }
        /// <summary>
        /// Uses the same weighted time seed and 0–998 offset as the setting-type encoder. Each mode
        /// gets its own 1000-wide band between 14000 and 21998.
        /// </summary>
        static internal UInt16 GetValue(CommonLibrary.DmxModes donglePortDmxMode_)
        {
            int RandomAddon = ((new Random(DateTime.Now.Millisecond * 3 + DateTime.Now.Second * 2 + DateTime.Now.Minute * 5)).Next(999));
            if (donglePortDmxMode_ == CommonLibrary.DmxModes.DMX_INPUT)
            {
                return (UInt16)(14000 + RandomAddon);
            }
            else if (donglePortDmxMode_ == CommonLibrary.DmxModes.OUT_PERSONALITY_16_BIT)
            {
                return (UInt16)(16000 + RandomAddon);
            }
            else if (donglePortDmxMode_ == CommonLibrary.DmxModes.OUT_PERSONALITY_8_BIT)
            {
                return (UInt16)(18000 + RandomAddon);
            }
            else if (donglePortDmxMode_ == CommonLibrary.DmxModes.OUT_PERSONALITY_8_BIT_EXPANDABLE)
            {
                return (UInt16)(19000 + RandomAddon);
            }
            else if (donglePortDmxMode_ == CommonLibrary.DmxModes.OUT_PERSONALITY_8_BIT_EXPANDABLE_MERGE_MAX)
            {
                return (UInt16)(20000 + RandomAddon);
            }
            else if (donglePortDmxMode_ == CommonLibrary.DmxModes.OUT_PERSONALITY_8_BIT_EXPANDABLE_MERGE_LTP)
            {
                return (UInt16)(21000 + RandomAddon);
            }
            else if (donglePortDmxMode_ == CommonLibrary.DmxModes.OUT_PERSONALITY_16_BIT_EXPANDABLE)
            {
                return (UInt16)(15000 + RandomAddon);
            }
            // A mode not listed encodes as 0, which becomes "00000" through GetFiveDigitString.
            return 0;
        }

        #endregion        

        #region LANTEVIO TCP Functions

        #region Conversion

        /// <summary>
        /// Null, empty, non-numeric, negative or over-65535 strings fail TryParse and return
        /// UNKNOWN before any band test.
        /// </summary>
        static internal LantevioOverTcpFunctions GetLantevioOverTcpFunctionType(string valueString)
        {
            ushort intValue;
            if (ushort.TryParse(valueString, out intValue) == false)
            {
                return LantevioOverTcpFunctions.UNKNOWN;
            }
            return GetLantevioOverTcpFunctionType((int)intValue);
        }
        /// <summary>
        /// The bands are disjoint and inclusive, so the order of the checks does not change the
        /// result. For example, 41237 gives LANTEVIO_TCP_PING_RESPONSE, while 1999 or 26000 gives
        /// UNKNOWN.
        /// </summary>
        static internal LantevioOverTcpFunctions GetLantevioOverTcpFunctionType(int value)
        {
            if ((value >= 25000) && (value <= 25999))
            {
                return LantevioOverTcpFunctions.LANTEVIO_TCP_WELCOME;
            }
            else if ((value >= 3000) && (value <= 3999))
            {
                return LantevioOverTcpFunctions.LANTEVIO_TCP_HELLO;
            }
            else if ((value >= 4000) && (value <= 4999))
            {
                return LantevioOverTcpFunctions.LANTEVIO_TCP_HELLO_RESPONSE;
            }
            else if ((value >= 5000) && (value <= 5999))
            {
                return LantevioOverTcpFunctions.LANTEVIO_TCP_COMMAND;
            }
            else if ((value >= 2000) && (value <= 2999))
            {
                return LantevioOverTcpFunctions.LANTEVIO_TCP_COMMAND_RESPONSE;
            }
            else if ((value >= 38000) && (value <= 38999))
            {
                return LantevioOverTcpFunctions.LANTEVIO_TCP_PING;
            }
            else if ((value >= 41000) && (value <= 41999))
            {
                return LantevioOverTcpFunctions.LANTEVIO_TCP_PING_RESPONSE;
            }
            else if ((value >= 58000) && (value <= 58999))
            {
                return LantevioOverTcpFunctions.LANTEVIO_TCP_GET_DONGLE_SETTING;
            }
            else if ((value >= 51000) && (value <= 51999))
            {
                return LantevioOverTcpFunctions.LANTEVIO_TCP_GET_DONGLE_SETTING_RESPONSE;
            }
            else if ((value >= 50000) && (value <= 50999))
            {
                return LantevioOverTcpFunctions.LANTEVIO_TCP_SET_DONGLE_SETTING;
            }
            else if ((value >= 52000) && (value <= 52999))
            {
                return LantevioOverTcpFunctions.LANTEVIO_TCP_SET_DONGLE_SETTING_RESPONSE;
            }
            else if ((value >= 18000) && (value <= 18999))
            {
                return LantevioOverTcpFunctions.LANTEVIO_TCP_GOODBYE;
            }
            return LantevioOverTcpFunctions.UNKNOWN;
        }
        /// <summary>
        /// Encodes the TCP function with GetValue and pads it to five characters.
        /// </summary>
        static internal string GetFiveDigitString(LantevioOverTcpFunctions function)
        {
            return ZeroPadIntToFiveDigitString(GetValue(function));
        }
        /// <summary>
        /// Only request-side functions have bands here. Response kinds and UNKNOWN encode as 0, and
        /// GetFiveDigitString turns that into "00000", which decodes as UNKNOWN. The seed is the
        /// plain sum of millisecond, second and minute; for example, at 10:07:05.120 it is 120 + 5
        /// + 7 = 132.
        /// </summary>
        static internal UInt16 GetValue(LantevioOverTcpFunctions function)
        {
            int RandomAddon = ((new Random(DateTime.Now.Millisecond + DateTime.Now.Second + DateTime.Now.Minute)).Next(999));
            if (function == LantevioOverTcpFunctions.LANTEVIO_TCP_WELCOME)
            {
                return (UInt16)(25000 + RandomAddon);
            }
            else if (function == LantevioOverTcpFunctions.LANTEVIO_TCP_HELLO)
            {
                return (UInt16)(3000 + RandomAddon);
            }
            else if (function == LantevioOverTcpFunctions.LANTEVIO_TCP_COMMAND)
            {
                return (UInt16)(5000 + RandomAddon);
            }
            else if (function == LantevioOverTcpFunctions.LANTEVIO_TCP_PING)
            {
                return (UInt16)(38000 + RandomAddon);
            }
            else if (function == LantevioOverTcpFunctions.LANTEVIO_TCP_GET_DONGLE_SETTING)
            {
                return (UInt16)(58000 + RandomAddon);
            }
            else if (function == LantevioOverTcpFunctions.LANTEVIO_TCP_SET_DONGLE_SETTING)
            {
                return (UInt16)(50000 + RandomAddon);
            }
            else if (function == LantevioOverTcpFunctions.LANTEVIO_TCP_GOODBYE)
            {
                return (UInt16)(18000 + RandomAddon);
            }
            return 0;
        }

        #endregion

        #endregion

        #region LANTEVIO UDP Functions

        /// <summary>
        /// Only GET_DONGLE_SETTING and SET_DONGLE_SETTING have bands; ANNOUNCE and the response
        /// kinds return 0. This class has no five-digit string overload for UDP functions.
        /// </summary>
        static internal UInt16 GetValue(LantevioOverUdpFunctions lantevioOverUdpFunction_)
        {
            int RandomAddon = ((new Random(DateTime.Now.Millisecond + DateTime.Now.Second + DateTime.Now.Minute)).Next(999));
            if (lantevioOverUdpFunction_ == LantevioOverUdpFunctions.LANTEVIO_UDP_GET_DONGLE_SETTING)
            {
                return (UInt16)(58000 + RandomAddon);
            }
            else if (lantevioOverUdpFunction_ == LantevioOverUdpFunctions.LANTEVIO_UDP_SET_DONGLE_SETTING)
            {
                return (UInt16)(50000 + RandomAddon);
            }
            return 0;
        }
        /// <summary>
        /// Parse failure returns UNKNOWN; otherwise the value is widened to int and range-tested.
        /// </summary>
        static internal LantevioOverUdpFunctions GetLantevioOverUdpFunctionType(string valueString)
        {
            ushort intValue;
            if (ushort.TryParse(valueString, out intValue) == false)
            {
                return LantevioOverUdpFunctions.UNKNOWN;
            }
            return GetLantevioOverUdpFunctionType((int)intValue);
        }
        /// <summary>
        /// Uses the same 1000-wide inclusive bands as the TCP decoder for the get and set settings.
        /// It also adds 21000..21999 for ANNOUNCE, which has no encoder in this class.
        /// </summary>
        static internal LantevioOverUdpFunctions GetLantevioOverUdpFunctionType(int value)
        {
            if ((value >= 21000) && (value <= 21999))
            {
                return LantevioOverUdpFunctions.LANTEVIO_UDP_ANNOUNCE;
            }
            else if ((value >= 58000) && (value <= 58999))
            {
                return LantevioOverUdpFunctions.LANTEVIO_UDP_GET_DONGLE_SETTING;
            }
            else if ((value >= 51000) && (value <= 51999))
            {
                return LantevioOverUdpFunctions.LANTEVIO_UDP_GET_DONGLE_SETTING_RESPONSE;
            }
            else if ((value >= 50000) && (value <= 50999))
            {
                return LantevioOverUdpFunctions.LANTEVIO_UDP_SET_DONGLE_SETTING;
            }
            else if ((value >= 52000) && (value <= 52999))
            {
                return LantevioOverUdpFunctions.LANTEVIO_UDP_SET_DONGLE_SETTING_RESPONSE;
            }
            return LantevioOverUdpFunctions.UNKNOWN;
        }

        #endregion

        #region LANTEVIO Commands

        /// <summary>
        /// Encodes the TCP command with GetValue and pads it to five characters.
        /// </summary>
        static internal string GetFiveDigitString(LantevioOverTcpCommands lantevioOverTcpCommand_)
        {
            return ZeroPadIntToFiveDigitString(GetValue(lantevioOverTcpCommand_));
        }
        /// <summary>
        /// Uses the weighted time seed. For example, DMX_VALUES with offset 5 gives 8005, which
        /// GetFiveDigitString turns into "08005".
        /// </summary>
        static internal UInt16 GetValue(LantevioOverTcpCommands lantevioOverTcpCommand_)
        {
            int RandomAddon = ((new Random(DateTime.Now.Millisecond * 3 + DateTime.Now.Second * 2 + DateTime.Now.Minute * 5)).Next(999));
            if (lantevioOverTcpCommand_ == LantevioOverTcpCommands.LANTEVIO_TCP_COMMAND_RDM_DISCOVERY)
            {
                return (UInt16)(3000 + RandomAddon);
            }
            else if (lantevioOverTcpCommand_ == LantevioOverTcpCommands.LANTEVIO_TCP_COMMAND_RDM_INCREMENTAL_DISCOVERY)
            {
                return (UInt16)(4000 + RandomAddon);
            }
            else if (lantevioOverTcpCommand_ == LantevioOverTcpCommands.LANTEVIO_TCP_COMMAND_RDM_DISCOVERY_COMPLETE)
            {
                return (UInt16)(11000 + RandomAddon);
            }
            else if (lantevioOverTcpCommand_ == LantevioOverTcpCommands.LANTEVIO_TCP_COMMAND_RDM_BYTES)
            {
                return (UInt16)(2000 + RandomAddon);
            }
            else if (lantevioOverTcpCommand_ == LantevioOverTcpCommands.LANTEVIO_TCP_COMMAND_DMX_VALUES)
            {
                return (UInt16)(8000 + RandomAddon);
            }
            else if (lantevioOverTcpCommand_ == LantevioOverTcpCommands.LANTEVIO_TCP_COMMAND_RDM_TIMEOUT)
            {
                return (UInt16)(9000 + RandomAddon);
            }
            return 0;
        }
        /// <summary>
        /// Parse failure returns UNKNOWN; otherwise the value is widened to int before the range
        /// tests.
        /// </summary>
        static internal LantevioOverTcpCommands GetLantevioOverTcpCommandType(string stringValue)
        {
            ushort intValue;
            if (ushort.TryParse(stringValue, out intValue) == false)
            {
                return LantevioOverTcpCommands.UNKNOWN;
            }
            return GetLantevioOverTcpCommandType((int)intValue);
        }
        /// <summary>
        /// The command bands do not overlap, so any value from 2000 to 4999, 8000 to 9999 or 11000
        /// to 11999 maps to exactly one command.
        /// </summary>
        static internal LantevioOverTcpCommands GetLantevioOverTcpCommandType(int value)
        {
            if ((value >= 8000) && (value <= 8999))
            {
                return LantevioOverTcpCommands.LANTEVIO_TCP_COMMAND_DMX_VALUES;
            }
            else if ((value >= 3000) && (value <= 3999))
            {
                return LantevioOverTcpCommands.LANTEVIO_TCP_COMMAND_RDM_DISCOVERY;
            }
            else if ((value >= 11000) && (value <= 11999))
            {
                return LantevioOverTcpCommands.LANTEVIO_TCP_COMMAND_RDM_DISCOVERY_COMPLETE;
            }
            else if ((value >= 9000) && (value <= 9999))
            {
                return LantevioOverTcpCommands.LANTEVIO_TCP_COMMAND_RDM_TIMEOUT;
            }
            else if ((value >= 4000) && (value <= 4999))
            {
                return LantevioOverTcpCommands.LANTEVIO_TCP_COMMAND_RDM_INCREMENTAL_DISCOVERY;
            }
            else if ((value >= 2000) && (value <= 2999))
            {
                return LantevioOverTcpCommands.LANTEVIO_TCP_COMMAND_RDM_BYTES;
            }
            return LantevioOverTcpCommands.UNKNOWN;
        }

        #endregion

        #region DongleSettingTypes Conversion

        /// <summary>
        /// Unlike the other string decoders, the parsed ushort goes straight to the UInt16 overload
        /// without widening to int.
        /// </summary>
        static internal LantevioDongleSettingTypes GetLantevioDongleSettingType(string stringValue)
        {
            ushort intValue;
            if (ushort.TryParse(stringValue, out intValue) == false)
            {
                return LantevioDongleSettingTypes.UNKNOWN;
            }
            return GetLantevioDongleSettingType(intValue);
        }
        /// <summary>
        /// Exact fixed codes are checked alongside the bands. For example, 64312 gives RESTART,
        /// while 64313 falls in no band and gives UNKNOWN.
        /// </summary>
        static internal LantevioDongleSettingTypes GetLantevioDongleSettingType(UInt16 value)
        {
            if ((value >= 38000) && (value <= 38999))
            {
                return LantevioDongleSettingTypes.DONGLE_INFO;
            }
            else if ((value >= 39000) && (value <= 39999))
            {
                return LantevioDongleSettingTypes.FRIENDLY_NAME;
            }
            else if ((value >= 45000) && (value <= 45999))
            {
                return LantevioDongleSettingTypes.IP_ADDRESS;
            }
            else if (value == 64343)
            {
                return LantevioDongleSettingTypes.MAC_ADDRESS_UID_SERIALNUMBER;
            }
            else if ((value >= 25000) && (value <= 25999))
            {
                return LantevioDongleSettingTypes.UPDATE_DEFAULT_SETTINGS;
            }
            else if ((value >= 18000) && (value <= 18999))
            {
                return LantevioDongleSettingTypes.UPDATE_EEPROM;
            }
            else if ((value >= 11000) && (value <= 11999))
            {
                return LantevioDongleSettingTypes.UPDATE_FIRMWARE;
            }
            else if (value == 64312)
            {
                return LantevioDongleSettingTypes.RESTART;
            }
            else if (value == 64355)
            {
                return LantevioDongleSettingTypes.RESET_A1_UID_BINDING;
            }
            else if ((value >= 24000) && (value <= 24999))
            {
                return LantevioDongleSettingTypes.ARTNET_UNIVERSE_NUMBER;
            }
            else if ((value >= 5000) && (value <= 5999))
            {
                return LantevioDongleSettingTypes.DMX_PRIORITY;
            }
            else if ((value >= 35000) && (value <= 35999))
            {
                return LantevioDongleSettingTypes.DMX_SOURCE;
            }
            else if ((value >= 32000) && (value <= 32999))
            {
                return LantevioDongleSettingTypes.DMX_RATE;
            }
            else if ((value >= 2000) && (value <= 2999))
            {
                return LantevioDongleSettingTypes.sACN_UNIVERSE_NUMBER;
            }
            return LantevioDongleSettingTypes.UNKNOWN;
        }

        #endregion

        #region DeviceBrand Conversion

        /// <summary>
        /// Parse failure returns UNKNOWN; otherwise the value is widened to int and matched against
        /// the brand codes.
        /// </summary>
        static internal LantevioDeviceBrands GetLantevioDeviceBrand(string stringValue)
        {
            ushort intValue;
            if (ushort.TryParse(stringValue, out intValue) == false)
            {
                return LantevioDeviceBrands.UNKNOWN;
            }
            return GetLantevioDeviceBrand((int)intValue);
        }
        /// <summary>
        /// Both the single code 8888 and the 5000..5999 band give ETHERLIGHT, and 4000..4999 gives
        /// WIRELESS_DMX. This class has no encoder for brands.
        /// </summary>
        static internal LantevioDeviceBrands GetLantevioDeviceBrand(int value)
        {
            if (value == 8888)
            {
                return LantevioDeviceBrands.ETHERLIGHT;
            }
            else if ((value >= 5000) && (value <= 5999))
            {
                return LantevioDeviceBrands.ETHERLIGHT;
            }
            else if ((value >= 4000) && (value <= 4999))
            {
                return LantevioDeviceBrands.WIRELESS_DMX;
            }
            return LantevioDeviceBrands.UNKNOWN;
        }

        #endregion
    }
}
