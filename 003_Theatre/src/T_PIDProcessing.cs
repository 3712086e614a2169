/*
 * Builds T_PID descriptors for RDM parameters. Each factory method creates a T_PID bound to a
 * sub-device, message handler and parent device, then fills in PdlSize, data type, allowed command
 * classes, value range, default, display text and, for enumerated settings, a label-to-value map.
 * SetESTAPidParams covers a fixed list of standard ids, and SetManfSpecificPIDs covers
 * manufacturer-specific ids gated on the device UID; both return null when they have no entry, so
 * callers must check. IsESTAPid only classifies a raw id by range. SetDeviceInfoPids turns already
 * decoded device information into a list of get-only entries, and CreatePerformSelfTestPids builds
 * the get or set form of the self-test parameter; no state is kept between calls.
 */
namespace Theatre
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text;
    using System.ComponentModel;
    using System.Reflection;
    
    /// <summary>
    /// This class allows for the creation of pids meant for processing.
    /// </summary>
    static class T_PIDProcessing
    {

        #region E1.37-1 ESTA-Defined PIDs

        /// <summary>
        /// Returns whether or not the parameter ID is an ESTA-defined pid id (valid or not).
        /// </summary>
        /// <param name="parameterId"></param>
        /// <returns></returns>
        internal static Boolean IsESTAPid(UInt16 parameterId)
        {
            // Splits the 16-bit id space by range: 0x0000–0x7FFF and 0xFFE0–0xFFFF return true,
            // while 0x8000–0xFFDF, the manufacturer-specific band in E1.20, returns false.
            // Example: 0x8001 gives false and 0xFFE0 gives true. The check looks only at the
            // range, not at whether SetESTAPidParams has a case for the id.
            if (parameterId < 0x8000 || parameterId >= 0xFFE0)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Builds the descriptor for a standard parameter id by creating a T_PID and overwriting
        /// its metadata in one switch case. An id with no case yields null rather than a
        /// half-filled object, so every caller must null-check. Each call allocates its own
        /// CustomSetOptions dictionary, so changing the options on one returned object never
        /// affects another.
        /// </summary>
        internal static T_PID SetESTAPidParams(
            UInt16 subDeviceAddress,
            UInt16 paramId,
            T_RDMMessageHandler rdmMessageHandler,
            T_RDMDevice parentDevice)
        {
            // Created before the switch so each case only sets fields; the default branch discards
            // it.
            T_PID processedPid = new T_PID(subDeviceAddress, paramId, rdmMessageHandler, parentDevice);

            #region message validation

            // The cases set the same fields in the same order: PdlSize, DataType, PidCommandClass,
            // ValidMinimum/ValidMaximum, DefaultValue and ParameterDescription. Some cases also
            // set CustomSetOptions, IsGetOnceOnly, Data or the get-parameter settings.
            switch (paramId)
            {
                #region E1.20/E1.37

                case (UInt16)ParameterId.E1_20_FACTORY_DEFAULTS:
                    // One-byte flag limited to 0..1 and also offered as True (1) and False (0)
                    // options, so the range and the map describe the same two values.
                    processedPid.PdlSize = 1;
                    processedPid.DataType = DataTypeDefines.DS_UNSIGNED_BYTE;
                    processedPid.PidCommandClass = PidCCDefines.CC_GET_SET;
                    processedPid.ValidMinimum = 0;
                    processedPid.ValidMaximum = 1;
                    processedPid.DefaultValue = 0;
                    processedPid.ParameterDescription = "Reset to Factory Defaults";
                    // Label-to-value map for an enumerated setting. Keys must be unique because
                    // Dictionary.Add throws ArgumentException on a duplicate. Values are UInt16?,
                    // so an entry may hold null.
                    processedPid.CustomSetOptions = new Dictionary<string, UInt16?>();
                    processedPid.CustomSetOptions.Add("True", 0x0001);
                    processedPid.CustomSetOptions.Add("False", 0x0000);
                    break;
                case (UInt16)ParameterId.E1_37_1_DEVICE_HOURS:
                    // Four-byte counter whose range 0..0xFFFFFFFF (4294967295) spans every UInt32,
                    // so no counter value falls outside it.
                    processedPid.PdlSize = 4;
                    processedPid.DataType = DataTypeDefines.DS_UNSIGNED_DWORD;
                    processedPid.PidCommandClass = PidCCDefines.CC_GET_SET;
                    processedPid.ValidMinimum = 0;
                    processedPid.ValidMaximum = 0xFFFFFFFF;
                    processedPid.DefaultValue = 0;
                    processedPid.ParameterDescription = "Device Hours";
                    break;
                case (UInt16)ParameterId.E1_37_1_LAMP_HOURS:
                    processedPid.PdlSize = 4;
                    processedPid.DataType = DataTypeDefines.DS_UNSIGNED_DWORD;
                    processedPid.PidCommandClass = PidCCDefines.CC_GET_SET;
                    processedPid.ValidMinimum = 0;
                    processedPid.ValidMaximum = 0xFFFFFFFF;
                    processedPid.DefaultValue = 0;
                    processedPid.ParameterDescription = "Lamp Hours";
                    break;
                case (UInt16)ParameterId.E1_37_1_LAMP_STRIKES:
                    processedPid.PdlSize = 4;
                    processedPid.DataType = DataTypeDefines.DS_UNSIGNED_DWORD;
                    processedPid.PidCommandClass = PidCCDefines.CC_GET_SET;
                    processedPid.ValidMinimum = 0;
                    processedPid.ValidMaximum = 0xFFFFFFFF;
                    processedPid.DefaultValue = 0;
                    processedPid.ParameterDescription = "Lamp Strikes";
                    break;
                case (UInt16)ParameterId.E1_37_1_LAMP_STATE:
                    processedPid.PdlSize = 1;
                    processedPid.DataType = DataTypeDefines.DS_UNSIGNED_BYTE;
                    processedPid.PidCommandClass = PidCCDefines.CC_GET_SET;
                    processedPid.ValidMinimum = 0;
                    // For this enumerated setting both limits are 0, and the choices are listed in
                    // CustomSetOptions instead.
                    processedPid.ValidMaximum = 0;
                    processedPid.DefaultValue = 0;
                    processedPid.ParameterDescription = "Lamp State";
                    processedPid.CustomSetOptions = new Dictionary<string, UInt16?>();
                    processedPid.CustomSetOptions.Add("Off", 0x0000);
                    processedPid.CustomSetOptions.Add("On", 0x0001);
                    processedPid.CustomSetOptions.Add("Strike", 0x0002);
                    processedPid.CustomSetOptions.Add("Standby", 0x0003);
                    processedPid.CustomSetOptions.Add("Not Present", 0x0004);
                    // The listed values are not contiguous: 0 through 4, then 0x7F (127) for the
                    // error state.
                    processedPid.CustomSetOptions.Add("Error", 0x007F);
                    break;
                case (UInt16)ParameterId.E1_37_1_LAMP_ON_MODE:
                    processedPid.PdlSize = 1;
                    processedPid.DataType = DataTypeDefines.DS_UNSIGNED_BYTE;
                    processedPid.PidCommandClass = PidCCDefines.CC_GET_SET;
                    processedPid.ValidMinimum = 0;
                    processedPid.ValidMaximum = 0;
                    processedPid.DefaultValue = 0;
                    processedPid.ParameterDescription = "Lamp On Mode";
                    processedPid.CustomSetOptions = new Dictionary<string, UInt16?>();
                    processedPid.CustomSetOptions.Add("Off", 0x0000);
                    processedPid.CustomSetOptions.Add("Dmx", 0x0001);
                    processedPid.CustomSetOptions.Add("On", 0x0002);
                    processedPid.CustomSetOptions.Add("After Calibration", 0x0003);
                    break;
                case (UInt16)ParameterId.E1_37_1_DEVICE_POWER_CYCLES:
                    processedPid.PdlSize = 4;
                    processedPid.DataType = DataTypeDefines.DS_UNSIGNED_DWORD;
                    processedPid.PidCommandClass = PidCCDefines.CC_GET_SET;
                    processedPid.ValidMinimum = 0;
                    processedPid.ValidMaximum = 0xFFFFFFFF;
                    processedPid.DefaultValue = 0;
                    processedPid.ParameterDescription = "Device Power Cycles";
                    break;
                case (UInt16)ParameterId.E1_37_1_DISPLAY_INVERT:
                    processedPid.PdlSize = 1;
                    processedPid.DataType = DataTypeDefines.DS_UNSIGNED_BYTE;
                    processedPid.PidCommandClass = PidCCDefines.CC_GET_SET;
                    processedPid.ValidMinimum = 0;
                    processedPid.ValidMaximum = 0;
                    processedPid.DefaultValue = 0;
                    processedPid.ParameterDescription = "Display Invert";
                    processedPid.CustomSetOptions = new Dictionary<string, UInt16?>();
                    processedPid.CustomSetOptions.Add("Off", 0x0000);
                    processedPid.CustomSetOptions.Add("On", 0x0001);
                    processedPid.CustomSetOptions.Add("Auto", 0x0002);
                    break;
                case (UInt16)ParameterId.E1_37_1_DISPLAY_LEVEL:
                    processedPid.PdlSize = 1;
                    processedPid.DataType = DataTypeDefines.DS_UNSIGNED_BYTE;
                    processedPid.PidCommandClass = PidCCDefines.CC_GET_SET;
                    processedPid.ValidMinimum = 0;
                    // Brightness uses the full byte range 0..255 and builds no option map, unlike
                    // the enumerated settings around it.
                    processedPid.ValidMaximum = 255;
                    processedPid.DefaultValue = 0;
                    processedPid.ParameterDescription = "Display Brightness Level";
                    break;
                case (UInt16)ParameterId.E1_37_2_PAN_INVERT:
                    processedPid.PdlSize = 1;
                    processedPid.DataType = DataTypeDefines.DS_UNSIGNED_BYTE;
                    processedPid.PidCommandClass = PidCCDefines.CC_GET_SET;
                    processedPid.ValidMinimum = 0;
                    processedPid.ValidMaximum = 0;
                    processedPid.DefaultValue = 0;
                    processedPid.ParameterDescription = "Pan Invert";
                    processedPid.CustomSetOptions = new Dictionary<string, UInt16?>();
                    processedPid.CustomSetOptions.Add("Off", 0x0000);
                    processedPid.CustomSetOptions.Add("On", 0x0001);
                    break;
                case (UInt16)ParameterId.E1_37_2_TILT_INVERT:
                    processedPid.PdlSize = 1;
                    processedPid.DataType = DataTypeDefines.DS_UNSIGNED_BYTE;
                    processedPid.PidCommandClass = PidCCDefines.CC_GET_SET;
                    processedPid.ValidMinimum = 0;
                    processedPid.ValidMaximum = 0;
                    processedPid.DefaultValue = 0;
                    processedPid.ParameterDescription = "Tilt Invert";
                    processedPid.CustomSetOptions = new Dictionary<string, UInt16?>();
                    processedPid.CustomSetOptions.Add("Off", 0x0000);
                    processedPid.CustomSetOptions.Add("On", 0x0001);
                    break;
                case (UInt16)ParameterId.E1_37_2_PAN_TILT_SWAP:
                    processedPid.PdlSize = 1;
                    processedPid.DataType = DataTypeDefines.DS_UNSIGNED_BYTE;
                    processedPid.PidCommandClass = PidCCDefines.CC_GET_SET;
                    processedPid.ValidMinimum = 0;
                    processedPid.ValidMaximum = 0;
                    processedPid.DefaultValue = 0;
                    processedPid.ParameterDescription = "Pan/Tilt Swap";
                    processedPid.CustomSetOptions = new Dictionary<string, UInt16?>();
                    processedPid.CustomSetOptions.Add("Off", 0x0000);
                    processedPid.CustomSetOptions.Add("On", 0x0001);
                    break;
                case (UInt16)ParameterId.E1_37_2_REAL_TIME_CLOCK:
                    // Seven-byte payload typed as REAL_TIME_CLOCK rather than a numeric type. Its
                    // minimum, maximum and default are all 0.
                    processedPid.PdlSize = 7;
                    processedPid.DataType = DataTypeDefines.REAL_TIME_CLOCK;
                    processedPid.PidCommandClass = PidCCDefines.CC_GET_SET;
                    processedPid.ValidMinimum = 0;
                    processedPid.ValidMaximum = 0;
                    processedPid.DefaultValue = 0;
                    processedPid.ParameterDescription = "Real Time Clock";
                    break;
                case (UInt16)ParameterId.E1_20_RESET_DEVICE:
                    processedPid.PdlSize = 1;
                    processedPid.DataType = DataTypeDefines.DS_UNSIGNED_BYTE;
                    // Set-only, with range 0x01–0xFF and default 0x01. The default equals the
                    // "Warm Reset" option, and "Cold Reset" is 0xFF (255).
                    processedPid.PidCommandClass = PidCCDefines.CC_SET;
                    processedPid.ValidMinimum = 0x01;
                    processedPid.ValidMaximum = 0xFF;
                    processedPid.DefaultValue = 0x01;
                    processedPid.ParameterDescription = "Reset Device";
                    processedPid.CustomSetOptions = new Dictionary<string, UInt16?>();
                    processedPid.CustomSetOptions.Add("Warm Reset", 0x0001);
                    processedPid.CustomSetOptions.Add("Cold Reset", 0x00FF);
                    // This entry's value is null, so code reading the CustomSetOptions values must
                    // handle a missing number.
                    processedPid.CustomSetOptions.Add("Dummy", null);
                    break;
                case (UInt16)ParameterId.E1_37_2_POWER_STATE:
                    processedPid.PdlSize = 1;
                    processedPid.DataType = DataTypeDefines.DS_UNSIGNED_BYTE;
                    processedPid.PidCommandClass = PidCCDefines.CC_GET_SET;
                    processedPid.ValidMinimum = 0;
                    processedPid.ValidMaximum = 0;
                    processedPid.DefaultValue = 0;
                    processedPid.ParameterDescription = "Power State";
                    processedPid.CustomSetOptions = new Dictionary<string, UInt16?>();
                    processedPid.CustomSetOptions.Add("Full Off", 0x0000);
                    processedPid.CustomSetOptions.Add("Shutdown", 0x0001);
                    processedPid.CustomSetOptions.Add("Standby", 0x0002);
                    // The map is not contiguous: 0, 1 and 2, then 0xFF (255) for "Normal".
                    processedPid.CustomSetOptions.Add("Normal", 0x00FF);
                    break;

                #endregion

                #region E1.37 Informational
                
                case (UInt16)ParameterId.E1_37_1_DEVICE_LABEL:
                    // The label is read and written as up to 32 ASCII bytes.
                    processedPid.PdlSize = 32;
                    processedPid.DataType = DataTypeDefines.DS_ASCII;
                    processedPid.PidCommandClass = PidCCDefines.CC_GET_SET;
                    processedPid.ValidMinimum = 0;
                    processedPid.ValidMaximum = 0;
                    processedPid.DefaultValue = 0;
                    processedPid.ParameterDescription = "Device Label";
                    break;

                #region E1.20 Informational

                // Six-byte payload, the width of a 48-bit UID, allowed with set only.
                case (UInt16)ParameterId.E1_00_SET_UID:
                    processedPid.PdlSize = 6;
                    processedPid.DataType = DataTypeDefines.DS_UNSIGNED_BYTE;
                    processedPid.PidCommandClass = PidCCDefines.CC_SET;
                    processedPid.ValidMinimum = 0;
                    processedPid.ValidMaximum = 0;
                    processedPid.DefaultValue = 0;
                    processedPid.ParameterDescription = "Set UID (RDM Dev)";
                    break;
                case (UInt16)ParameterId.E1_00_NACK_TEST_GET:
                    processedPid.PdlSize = 1;
                    processedPid.DataType = DataTypeDefines.DS_UNSIGNED_BYTE;
                    processedPid.PidCommandClass = PidCCDefines.CC_GET;
                    processedPid.ValidMinimum = 0;
                    processedPid.ValidMaximum = 0;
                    processedPid.DefaultValue = 0;
                    processedPid.ParameterDescription = "NACK Test (RDM Dev)";
                    break;
                case (UInt16)ParameterId.E1_00_RESPONSE_TIME:
                    // The range in decimal is 0x0064 = 100 to 0x332C = 13100, with default 0x012C
                    // = 300 inside it. PdlSize 2 leaves room for values above 255.
                    processedPid.PdlSize = 2;
                    processedPid.DataType = DataTypeDefines.DS_UNSIGNED_BYTE;
                    processedPid.PidCommandClass = PidCCDefines.CC_GET_SET;
                    processedPid.ValidMinimum = 0x0064;
                    processedPid.ValidMaximum = 0x332C;
                    processedPid.DefaultValue = 0x012C;
                    processedPid.ParameterDescription = "Response Time (RDM Dev)";
                    break;
                case (UInt16)ParameterId.E1_00_BREAK_TIME:
                    processedPid.PdlSize = 2;
                    processedPid.DataType = DataTypeDefines.DS_UNSIGNED_BYTE;
                    processedPid.PidCommandClass = PidCCDefines.CC_GET_SET;
                    // In decimal, 0x0028 = 40 up to 0x332C = 13100, with default 0x00B0 = 176.
                    processedPid.ValidMinimum = 0x0028;
                    processedPid.ValidMaximum = 0x332C;
                    processedPid.DefaultValue = 0x00B0;
                    processedPid.ParameterDescription = "Break Time (RDM Dev)";
                    break;
                case (UInt16)ParameterId.E1_00_PREAMBLE:
                    processedPid.PdlSize = 1;
                    processedPid.DataType = DataTypeDefines.DS_UNSIGNED_BYTE;
                    processedPid.PidCommandClass = PidCCDefines.CC_GET_SET;
                    processedPid.ValidMinimum = 0x00;
                    // Accepts 0 to 7 inclusive, with default 0.
                    processedPid.ValidMaximum = 0x07;
                    processedPid.DefaultValue = 0x00;
                    processedPid.ParameterDescription = "Preamble (RDM Dev)";
                    break;
                case (UInt16)ParameterId.E1_00_MUTED_DISABLE:
                    processedPid.PdlSize = 1;
                    processedPid.DataType = DataTypeDefines.DS_UNSIGNED_BYTE;
                    // Set-only one-byte payload with minimum, maximum and default all 0; the
                    // queued-message entry below has the same shape.
                    processedPid.PidCommandClass = PidCCDefines.CC_SET;
                    processedPid.ValidMinimum = 0;
                    processedPid.ValidMaximum = 0x00;
                    processedPid.DefaultValue = 0;
                    processedPid.ParameterDescription = "Muted Disable (RDM Dev)";
                    break;
                case (UInt16)ParameterId.E1_00_QUEUED_MESSAGE_ENABLE:
                    processedPid.PdlSize = 1;
                    processedPid.DataType = DataTypeDefines.DS_UNSIGNED_BYTE;
                    processedPid.PidCommandClass = PidCCDefines.CC_SET;
                    processedPid.ValidMinimum = 0;
                    processedPid.ValidMaximum = 0x00;
                    processedPid.DefaultValue = 0;
                    processedPid.ParameterDescription = "Queued Message Enable (RDM Dev)";
                    break;
                case (UInt16)ParameterId.E1_00_RESPONSE_DITHER:
                    processedPid.PdlSize = 1;
                    processedPid.DataType = DataTypeDefines.DS_UNSIGNED_BYTE;
                    processedPid.PidCommandClass = PidCCDefines.CC_GET_SET;
                    processedPid.ValidMinimum = 0x00;
                    processedPid.ValidMaximum = 0x00;
                    processedPid.DefaultValue = 0x00;
                    processedPid.ParameterDescription = "Response Dither (RDM Dev)";
                    break;
                #endregion

                #region E1.17/E1.37

                // Declared as a two-byte unsigned word with range 0x01–0xFF, set-only, and an
                // option map holding only a null "Dummy" entry, so the map offers no numeric
                // choice.
                case (UInt16)ParameterId.E1_17_LANGUAGE:
                    processedPid.PdlSize = 2;
                    processedPid.DataType = DataTypeDefines.DS_UNSIGNED_WORD;
                    processedPid.PidCommandClass = PidCCDefines.CC_SET;
                    processedPid.ValidMinimum = 0x01;
                    processedPid.ValidMaximum = 0xFF;
                    processedPid.DefaultValue = 0x00;
                    processedPid.ParameterDescription = "Language";
                    processedPid.CustomSetOptions = new Dictionary<string, UInt16?>();
                    processedPid.CustomSetOptions.Add("Dummy", null);
                    break;
                // Personality numbers 1–255. The map starts with a null "Dummy" entry and a
                // value-0 entry whose label is status text, not a personality name.
                case (UInt16)ParameterId.E1_17_DMX_PERSONALITY:
                    processedPid.PdlSize = 1;
                    processedPid.DataType = DataTypeDefines.DS_UNSIGNED_BYTE;
                    processedPid.PidCommandClass = PidCCDefines.CC_GET_SET;
                    processedPid.ValidMinimum = 0x01;
                    processedPid.ValidMaximum = 0xFF;
                    processedPid.DefaultValue = 0x00;
                    processedPid.ParameterDescription = "DMX Personality";
                    processedPid.CustomSetOptions = new Dictionary<string, UInt16?>();
                    processedPid.CustomSetOptions.Add("Dummy", null);
                    processedPid.CustomSetOptions.Add("0: <Attempting to retrieve description...>", 0x0000);
                    break;
                case (UInt16)ParameterId.E1_17_BOOT_SOFTWARE_VERSION_LABEL:
                    processedPid.PdlSize = 32;
                    processedPid.DataType = DataTypeDefines.DS_ASCII;
                    processedPid.PidCommandClass = PidCCDefines.CC_GET;
                    processedPid.ValidMinimum = 0;
                    processedPid.ValidMaximum = 0;
                    processedPid.DefaultValue = 0;
                    processedPid.ParameterDescription = "Boot Software";
                    // Flagged IsGetOnceOnly. Data starts as the three ASCII bytes of "N/A",
                    // shorter than the 32 given by PdlSize.
                    processedPid.IsGetOnceOnly = true;
                    processedPid.Data = Encoding.ASCII.GetBytes("N/A");
                    break;
                case (UInt16)ParameterId.E1_17_PRODUCT_DETAIL_ID_LIST:
                    // 0xFF is 255, the largest value a byte holds, used as PdlSize for this list.
                    processedPid.PdlSize = 0xFF;
                    processedPid.DataType = DataTypeDefines.DS_ASCII;
                    processedPid.PidCommandClass = PidCCDefines.CC_GET;
                    processedPid.ValidMinimum = 0;
                    processedPid.ValidMaximum = 0;
                    processedPid.DefaultValue = 0;
                    processedPid.ParameterDescription = "Product Detail";
                    processedPid.IsGetOnceOnly = true;
                    processedPid.Data = Encoding.ASCII.GetBytes("N/A");
                    break;
                case (UInt16)ParameterId.E1_17_MANUFACTURER_LABEL:
                    processedPid.PdlSize = 32;
                    processedPid.DataType = DataTypeDefines.DS_ASCII;
                    processedPid.PidCommandClass = PidCCDefines.CC_GET;
                    processedPid.ValidMinimum = 0;
                    processedPid.ValidMaximum = 0;
                    processedPid.DefaultValue = 0;
                    processedPid.ParameterDescription = "Manufacturer Label";
                    processedPid.IsGetOnceOnly = true;
                    processedPid.Data = Encoding.ASCII.GetBytes("N/A");
                    break;
                case (UInt16)ParameterId.E1_20_PROXIED_DEVICE_COUNT:
                    processedPid.PdlSize = 2;
                    processedPid.DataType = DataTypeDefines.DS_UNSIGNED_WORD;
                    processedPid.PidCommandClass = PidCCDefines.CC_GET;
                    processedPid.ValidMinimum = 0;
                    // The count is a full 16-bit word, so the range 0..0xFFFF allows every UInt16.
                    processedPid.ValidMaximum = 0xFFFF;
                    processedPid.DefaultValue = 0;
                    processedPid.ParameterDescription = "Proxied Devices Count";
                    break;
                case (UInt16)ParameterId.E1_17_SLOT_INFO:
                    processedPid.PdlSize = 0x0;
                    processedPid.DataType = DataTypeDefines.DS_ASCII;
                    processedPid.PidCommandClass = PidCCDefines.CC_GET;
                    processedPid.ValidMinimum = 0x00;
                    processedPid.ValidMaximum = 0x00;
                    processedPid.DefaultValue = 0x00;
                    processedPid.ParameterDescription = "Slot Info";
                    processedPid.Data = Encoding.ASCII.GetBytes("N/A");
                    break;
                case (UInt16)ParameterId.E1_20_SELF_TEST_DESCRIPTION:
                    // 0x21 is 33 bytes: in E1.20 this reply is a one-byte self-test number
                    // followed by up to 32 ASCII characters.
                    processedPid.PdlSize = 0x21;
                    processedPid.DataType = DataTypeDefines.DS_ASCII;
                    processedPid.PidCommandClass = PidCCDefines.CC_GET;
                    processedPid.ValidMinimum = 0x00;
                    processedPid.ValidMaximum = 0xFF;
                    processedPid.DefaultValue = 0x00;
                    processedPid.ParameterDescription = "Self Test Description";
                    // A get for this id carries a request value. IsGetRequiresParamData is set,
                    // and that value is typed as an unsigned byte, bounded by the 0x00–0xFF range
                    // above.
                    processedPid.IsGetRequiresParamData = true;
                    processedPid.DataTypeForGetCommandPd = DataTypeDefines.DS_UNSIGNED_BYTE;
                    // Data starts as an instruction prompt in ASCII rather than a description.
                    processedPid.Data = Encoding.ASCII.GetBytes("<Enter a value above and press the 'Get' button>");
                    break;
                default:
                    // Any id without a case ends here: the T_PID built above is dropped and null
                    // is returned.
                    processedPid = null;
                    break;
    
                #endregion
 
                #endregion
            }

            #endregion
            
            // Either a T_PID filled by one case or null.
            return processedPid;
        }

        #endregion
      
        #region Other Defined PIDs

        #region W-DMX PIDs

        /// <summary>
        /// For Wireless DMX devices - like the ACN W-based products.
        /// </summary>
        /// <param name="subDeviceAddress_"></param>
        /// <param name="paramId_"></param>
        /// <param name="rdmMessageHandler_"></param>
        /// <param name="parentDevice_"></param>
        internal static T_PID SetManfSpecificPIDs(
            UInt16 subDeviceAddress_,
            UInt16 paramId_,
            T_RDMMessageHandler rdmMessageHandler_,
            T_RDMDevice parentDevice_)
        {
            // Built unconditionally, then replaced with null if the UID check or the id lookup
            // fails.
            T_PID processedPid = new T_PID(subDeviceAddress_, paramId_, rdmMessageHandler_, parentDevice_);

            // Gates on the 48-bit device UID. The upper 16 bits, the manufacturer part in E1.20,
            // must be 0x5753, and the lower 32 bits may be anything except 0xFFFFFFFF, because the
            // upper bound stops at FFFE. Example: 0x575300000001 passes, while 0x5753FFFFFFFF and
            // 0x575400000000 fail. A UID outside the range returns null without an alert.
            if (rdmMessageHandler_.DeviceUID >= 0x575300000000UL && rdmMessageHandler_.DeviceUID <= 0x5753FFFFFFFEUL)
            {
                // Same field layout as SetESTAPidParams. Inside the gated UID range, an unknown id
                // raises an alert before returning null.
                switch (paramId_)
                {
                    case (UInt16)ParameterId.ACNW_00_LOG_IN:
                        // Log-in takes an empty payload with DS_NOT_DEFINED. The log-out entry
                        // below declares PdlSize 1 with the same data type.
                        processedPid.PdlSize = 0x0;
                        processedPid.DataType = DataTypeDefines.DS_NOT_DEFINED;
                        processedPid.PidCommandClass = PidCCDefines.CC_SET;
                        processedPid.ValidMinimum = 0x0;
                        processedPid.ValidMaximum = 0x0;
                        processedPid.DefaultValue = 0x0;
                        processedPid.ParameterDescription = "W-DMX Log-In";
                        break;
                    case (UInt16)ParameterId.ACNW_10_LOG_OUT:
                        processedPid.PdlSize = 1;
                        processedPid.DataType = DataTypeDefines.DS_NOT_DEFINED;
                        processedPid.PidCommandClass = PidCCDefines.CC_SET;
                        processedPid.ValidMinimum = 0x0;
                        processedPid.ValidMaximum = 0x0;
                        processedPid.DefaultValue = 0x0;
                        processedPid.ParameterDescription = "W-DMX Log-Out";
                        break;
                    case (UInt16)ParameterId.ACNW_31_OUTPUT_POWER:
                        processedPid.PdlSize = 1;
                        processedPid.DataType = DataTypeDefines.DS_UNSIGNED_BYTE;
                        processedPid.PidCommandClass = PidCCDefines.CC_GET_SET;
                        processedPid.ValidMinimum = 0;
                        processedPid.ValidMaximum = 0;
                        processedPid.DefaultValue = 0;
                        processedPid.ParameterDescription = "W-DMX Output Power (2.4 GHz)";
                        processedPid.CustomSetOptions = new Dictionary<string, UInt16?>();
                        // Four output levels map to the values 0 through 3.
                        processedPid.CustomSetOptions.Add("25 mW", 0x00);
                        processedPid.CustomSetOptions.Add("100 mW", 0x01);
                        processedPid.CustomSetOptions.Add("375 mW", 0x02);
                        processedPid.CustomSetOptions.Add("500 mW", 0x03);
                        break;
                    case (UInt16)ParameterId.ACNW_32_OUTPUT_POWER_5:
                        processedPid.PdlSize = 1;
                        processedPid.DataType = DataTypeDefines.DS_UNSIGNED_BYTE;
                        processedPid.PidCommandClass = PidCCDefines.CC_GET_SET;
                        processedPid.ValidMinimum = 0;
                        processedPid.ValidMaximum = 0;
                        processedPid.DefaultValue = 0;
                        processedPid.ParameterDescription = "W-DMX Output Power (5.8 GHz)";
                        processedPid.CustomSetOptions = new Dictionary<string, UInt16?>();
                        // Each label here repeats its own value, 0x00 to 0x03.
                        processedPid.CustomSetOptions.Add("0x00 (TBA)", 0x00);
                        processedPid.CustomSetOptions.Add("0x01 (TBA)", 0x01);
                        processedPid.CustomSetOptions.Add("0x02 (TBA)", 0x02);
                        processedPid.CustomSetOptions.Add("0x03 (TBA)", 0x03);
                        break;
                    case (UInt16)ParameterId.ACNW_33_FREQ_MASK:
                        // 34-byte (0x22) payload with range 0x00–0xFF, the same shape as the 5.8
                        // GHz mask below.
                        processedPid.PdlSize = 0x22;
                        processedPid.DataType = DataTypeDefines.DS_UNSIGNED_BYTE;
                        processedPid.PidCommandClass = PidCCDefines.CC_GET_SET;
                        processedPid.ValidMinimum = 0x00;
                        processedPid.ValidMaximum = 0xFF;
                        processedPid.DefaultValue = 0x00;
                        processedPid.ParameterDescription = "W-DMX Frequency Mask (2.4 GHz)";
                        break;
                    case (UInt16)ParameterId.ACNW_34_FREQ_MASK_5:
                        processedPid.PdlSize = 0x22;
                        processedPid.DataType = DataTypeDefines.DS_UNSIGNED_BYTE;
                        processedPid.PidCommandClass = PidCCDefines.CC_GET_SET;
                        processedPid.ValidMinimum = 0x00;
                        processedPid.ValidMaximum = 0xFF;
                        processedPid.DefaultValue = 0x00;
                        processedPid.ParameterDescription = "W-DMX Frequency Mask (5.8 GHz)";
                        break;
                    case (UInt16)ParameterId.ACNW_35_RADIO_MODE:
                        processedPid.PdlSize = 1;
                        processedPid.DataType = DataTypeDefines.DS_UNSIGNED_BYTE;
                        processedPid.PidCommandClass = PidCCDefines.CC_GET_SET;
                        processedPid.ValidMinimum = 0x00;
                        processedPid.ValidMaximum = 0x00;
                        processedPid.DefaultValue = 0x00;
                        processedPid.ParameterDescription = "W-DMX Radio Mode";
                        processedPid.CustomSetOptions = new Dictionary<string, UInt16?>();
                        // The values skip 0x02 and 0x04: the map holds 0, 1, 3, 5, 6, 7 and 8, so
                        // the options cannot be treated as a contiguous index.
                        processedPid.CustomSetOptions.Add("RX", 0x00);
                        processedPid.CustomSetOptions.Add("G3", 0x01);
                        processedPid.CustomSetOptions.Add("G4 Compatible (2.45 GHz)", 0x03);
                        processedPid.CustomSetOptions.Add("G4S (2.45 GHz)", 0x05);
                        processedPid.CustomSetOptions.Add("G4S (5.8 GHz)", 0x06);
                        processedPid.CustomSetOptions.Add("G4S Repeater Mode (2.45 GHz)", 0x07);
                        processedPid.CustomSetOptions.Add("G4S Repeater Mode (5.8 GHz)", 0x08);
                        break;
                    case (UInt16)ParameterId.ACNW_36_AFHSS:
                        processedPid.PdlSize = 1;
                        processedPid.DataType = DataTypeDefines.DS_UNSIGNED_BYTE;
                        processedPid.PidCommandClass = PidCCDefines.CC_GET_SET;
                        processedPid.ValidMinimum = 0x00;
                        processedPid.ValidMaximum = 0x00;
                        processedPid.DefaultValue = 0x00;
                        processedPid.ParameterDescription = "W-DMX AFHSS";
                        processedPid.CustomSetOptions = new Dictionary<string, UInt16?>();
                        processedPid.CustomSetOptions.Add("Off", 0x00);
                        processedPid.CustomSetOptions.Add("On", 0x01);
                        break;
                    case (UInt16)ParameterId.ACNW_39_REPEATER:
                        processedPid.PdlSize = 1;
                        processedPid.DataType = DataTypeDefines.DS_UNSIGNED_BYTE;
                        processedPid.PidCommandClass = PidCCDefines.CC_GET_SET;
                        processedPid.ValidMinimum = 0x00;
                        processedPid.ValidMaximum = 0x00;
                        processedPid.DefaultValue = 0x00;
                        processedPid.ParameterDescription = "W-DMX Repeater Mode";
                        processedPid.CustomSetOptions = new Dictionary<string, UInt16?>();
                        processedPid.CustomSetOptions.Add("Off", 0x00);
                        processedPid.CustomSetOptions.Add("On", 0x01);
                        break;
                    case (UInt16)ParameterId.ACNW_40_SIGNAL_STRENGTH:
                        processedPid.PdlSize = 1;
                        processedPid.DataType = DataTypeDefines.DS_UNSIGNED_BYTE;
                        // Get-only reading in 0..255.
                        processedPid.PidCommandClass = PidCCDefines.CC_GET;
                        processedPid.ValidMinimum = 0x00;
                        processedPid.ValidMaximum = 0xFF;
                        processedPid.DefaultValue = 0x00;
                        processedPid.ParameterDescription = "W-DMX Signal Strength";
                        break;
                    case (UInt16)ParameterId.ACNW_300_PACKET_RATIO:
                        // Plain byte in 0..255 allowing get and set, so no option map is built.
                        processedPid.PdlSize = 1;
                        processedPid.DataType = DataTypeDefines.DS_UNSIGNED_BYTE;
                        processedPid.PidCommandClass = PidCCDefines.CC_GET_SET;
                        processedPid.ValidMinimum = 0x00;
                        processedPid.ValidMaximum = 0xFF;
                        processedPid.DefaultValue = 0x00;
                        processedPid.ParameterDescription = "W-DMX DMX-to-RDM Packet Ratio";
                        break;
                    case (UInt16)ParameterId.ACNW_301_DOWNSTREAM_RDM:
                        processedPid.PdlSize = 1;
                        processedPid.DataType = DataTypeDefines.DS_UNSIGNED_BYTE;
                        processedPid.PidCommandClass = PidCCDefines.CC_GET_SET;
                        processedPid.ValidMinimum = 0x00;
                        processedPid.ValidMaximum = 0x00;
                        processedPid.DefaultValue = 0x00;
                        processedPid.ParameterDescription = "W-DMX Downstream RDM";
                        processedPid.CustomSetOptions = new Dictionary<string, UInt16?>();
                        processedPid.CustomSetOptions.Add("Off", 0x00);
                        processedPid.CustomSetOptions.Add("On", 0x01);
                        break;
                    case (UInt16)ParameterId.ACNW_400_IDENTIFY_PROXIES:
                        processedPid.PdlSize = 1;
                        processedPid.DataType = DataTypeDefines.DS_UNSIGNED_BYTE;
                        // Set-only on/off switch with a one-byte payload.
                        processedPid.PidCommandClass = PidCCDefines.CC_SET;
                        processedPid.ValidMinimum = 0x00;
                        processedPid.ValidMaximum = 0x00;
                        processedPid.DefaultValue = 0x00;
                        processedPid.ParameterDescription = "W-DMX Identify Proxies";
                        processedPid.CustomSetOptions = new Dictionary<string, UInt16?>();
                        processedPid.CustomSetOptions.Add("Off", 0x00);
                        processedPid.CustomSetOptions.Add("On", 0x01);
                        break;
                    default:
                        processedPid = null;
                        // The alert text shows the id as four uppercase hex digits, for example id
                        // 0x80A1 gives "80A1". The parent device is passed along with the alert.
                        T_RDMAlert.RaiseAlert(AlertSource.Device, "Unrecognized W-DMX pid found: " + String.Format("{0:X4}", paramId_), parentDevice_);
                        break;
                }
            }
            else
                processedPid = null;

            // Null in both failure cases, so the return value alone doesn't show whether the UID
            // or the id was rejected.
            return processedPid;
        }

        #endregion

        /// <summary>
        /// This procedure creates PIDs from the standard device information and returns them as a list.
        /// </summary>
        internal static List<T_PID> SetDeviceInfoPids(
            UInt64 deviceUid_,
            UInt16 subDeviceAddress_,
            UInt16 deviceModelId_,
            UInt16 infoProductCategory_,
            UInt32 softwareVersionId_,
            UInt16 dmxFootprint_,
            UInt16 dmxPersonality_,
            UInt16 dmxAddress_,
            UInt16 subDeviceCount_,
            Byte sensorCount_,
            T_RDMMessageHandler rdmMessageHandler_,
            T_RDMDevice parentDevice_)
        {
            // Entries are added in a fixed order: UID, sub-device address, model, category,
            // software version, footprint, start address (only when the footprint is above 0),
            // sub-device count and sensor count. The list therefore holds 8 or 9 items.
            List<T_PID> processedPids = new List<T_PID>();


            // X12 pads to at least twelve uppercase hex digits: 0x00A1B2C3D4E5 gives
            // "00A1B2C3D4E5".
            String strDeviceUid = String.Format("{0:X12}", deviceUid_);

            // Built with the overload that takes no parameter id. The UID from the arguments is
            // stored directly as ASCII Data, with get-only access.
            T_PID deviceUidPid = new T_PID(subDeviceAddress_, rdmMessageHandler_, parentDevice_);

            deviceUidPid.PdlSize = 32;
            deviceUidPid.DataType = DataTypeDefines.DS_ASCII;
            deviceUidPid.PidCommandClass = PidCCDefines.CC_GET;
            deviceUidPid.ValidMinimum = 0;
            deviceUidPid.ValidMaximum = 0;
            deviceUidPid.DefaultValue = 0;
            deviceUidPid.Data = Encoding.ASCII.GetBytes(strDeviceUid);
            deviceUidPid.ParameterDescription = "Device UID";

            processedPids.Add(deviceUidPid);

            // The address is shown with a "0x" prefix, for example 5 gives "0x0005".
            String strSubDeviceAddress = String.Format("{0:X4}", subDeviceAddress_);

            T_PID subDeviceAddressPid = new T_PID(subDeviceAddress_, rdmMessageHandler_, parentDevice_);

            subDeviceAddressPid.PdlSize = 32;
            subDeviceAddressPid.DataType = DataTypeDefines.DS_ASCII;
            subDeviceAddressPid.PidCommandClass = PidCCDefines.CC_GET;
            subDeviceAddressPid.ValidMinimum = 0;
            subDeviceAddressPid.ValidMaximum = 0;
            subDeviceAddressPid.DefaultValue = 0;
            subDeviceAddressPid.Data = Encoding.ASCII.GetBytes("0x" + strSubDeviceAddress);
            subDeviceAddressPid.ParameterDescription = "Sub-device Address";

            processedPids.Add(subDeviceAddressPid);

            String strDeviceModel = String.Format("{0:X4}", deviceModelId_);

            // Unlike the entries around it, this one is created with a parameter id, the model
            // description. Its Data starts as text built from the numeric model id, for example
            // 0x0102 gives "Device Model ID: 0102", and it is flagged IsGetOnceOnly.
            T_PID deviceModelPid = new T_PID(subDeviceAddress_, (UInt16)ParameterId.E1_39_DEVICE_MODEL_DESCRIPTION, rdmMessageHandler_, parentDevice_);

            deviceModelPid.PdlSize = 32;
            deviceModelPid.DataType = DataTypeDefines.DS_ASCII;
            deviceModelPid.PidCommandClass = PidCCDefines.CC_GET;
            deviceModelPid.ValidMinimum = 0;
            deviceModelPid.ValidMaximum = 0;
            deviceModelPid.DefaultValue = 0;
            deviceModelPid.Data = Encoding.ASCII.GetBytes("Device Model ID: " + strDeviceModel);
            deviceModelPid.IsGetOnceOnly = true;
            deviceModelPid.ParameterDescription = "Device Model";

            processedPids.Add(deviceModelPid);


            // The cast does not check the value: a number with no matching enum member still
            // yields a DeviceCategory, and its ToString is the number itself.
            DeviceCategory deviceCategory = (DeviceCategory)infoProductCategory_;

            string deviceCategoryDescription;

            // Looks up the enum member's field by name so its Description attribute can be read.
            // For an undefined value, GetField finds no field and returns null.
            FieldInfo fi = deviceCategory.GetType().GetField(deviceCategory.ToString());

            try
            {
                // Takes the first Description attribute. Two failures land in the catch: a null fi
                // (undefined value) throws NullReferenceException, and a member without the
                // attribute gives an empty array, so [0] throws IndexOutOfRangeException.
                deviceCategoryDescription =
                    ((DescriptionAttribute[])
                    (fi.GetCustomAttributes(typeof(DescriptionAttribute), false)))[0].Description;
            }
            catch
            {
                deviceCategoryDescription = "Unrecognized category";
                // Falls back to a fixed label and raises an alert through the overload that takes
                // no device. The list is still built afterwards.
                T_RDMAlert.RaiseAlert(AlertSource.Device, "Error: Unsupported product category. Continuing...");
            }

            T_PID deviceCategoryPid = new T_PID(subDeviceAddress_, rdmMessageHandler_, parentDevice_);

            deviceCategoryPid.PdlSize = 32;
            deviceCategoryPid.DataType = DataTypeDefines.DS_ASCII;
            deviceCategoryPid.PidCommandClass = PidCCDefines.CC_GET;
            deviceCategoryPid.ValidMinimum = 0;
            deviceCategoryPid.ValidMaximum = 0;
            deviceCategoryPid.DefaultValue = 0;
            deviceCategoryPid.Data = Encoding.ASCII.GetBytes(deviceCategoryDescription);
            deviceCategoryPid.ParameterDescription = "Product Category";

            processedPids.Add(deviceCategoryPid);


            // X4 sets only a minimum of four digits on this UInt32, so wider values print in full:
            // 0x00012345 gives "12345", and 0x2A gives "002A".
            String strSoftwareVersion = String.Format("{0:X4}", softwareVersionId_);

            // Created with the software-version-label id and flagged IsGetOnceOnly, like the model
            // entry. Its Data starts as text built from the numeric version.
            T_PID swVersionPid = new T_PID(subDeviceAddress_, (UInt16)ParameterId.E1_39_SOFTWARE_VERSION_LABEL, rdmMessageHandler_, parentDevice_);

            swVersionPid.PdlSize = 32;
            swVersionPid.DataType = DataTypeDefines.DS_ASCII;
            swVersionPid.PidCommandClass = PidCCDefines.CC_GET;
            swVersionPid.ValidMinimum = 0;
            swVersionPid.ValidMaximum = 0;
            swVersionPid.DefaultValue = 0;
            swVersionPid.Data = Encoding.ASCII.GetBytes("Software Version ID: " + strSoftwareVersion);
            swVersionPid.IsGetOnceOnly = true;
            swVersionPid.ParameterDescription = "Software Version";

            processedPids.Add(swVersionPid);


            // Holds the footprint in big-endian order. For example, 16 (0x0010) comes from
            // BitConverter on a little-endian machine as {0x10, 0x00} and becomes {0x00, 0x10}
            // after the reverse.
            byte[] dmxFPFlippedData;

            // Flips the footprint to Big Endian (BE) byte order.
            if (BitConverter.IsLittleEndian)
                dmxFPFlippedData = BitConverter.GetBytes(dmxFootprint_).Reverse().ToArray();
            else
                dmxFPFlippedData = BitConverter.GetBytes(dmxFootprint_);


            // The footprint goes into Data as two raw bytes, while the counts further down go into
            // DefaultValue instead.
            T_PID dmxFootprintPid = new T_PID(subDeviceAddress_, rdmMessageHandler_, parentDevice_);

            dmxFootprintPid.PdlSize = 2;
            dmxFootprintPid.DataType = DataTypeDefines.DS_UNSIGNED_WORD;
            dmxFootprintPid.PidCommandClass = PidCCDefines.CC_GET;
            dmxFootprintPid.ValidMinimum = 0;
            dmxFootprintPid.ValidMaximum = 0xFFFF;
            dmxFootprintPid.DefaultValue = 0;
            dmxFootprintPid.Data = dmxFPFlippedData;
            dmxFootprintPid.ParameterDescription = "DMX Footprint";

            processedPids.Add(dmxFootprintPid);


            // A zero footprint means the device uses no DMX slots, so no start-address entry is
            // added and the list has one item fewer.
            if (dmxFootprint_ > 0)      // If we've got a non-zero DMX footprint, we'll want to include the DMX Address
            {
                T_PID dmxAddressPid = new T_PID(subDeviceAddress_, (UInt16)ParameterId.E1_17_DMX_START_ADDRESS, rdmMessageHandler_, parentDevice_);

                dmxAddressPid.PdlSize = 2;
                dmxAddressPid.DataType = DataTypeDefines.DS_UNSIGNED_WORD;
                dmxAddressPid.PidCommandClass = PidCCDefines.CC_GET_SET;
                dmxAddressPid.ValidMinimum = 1;
                // Highest start address that still fits the footprint within 512 slots: 512 −
                // footprint + 1. Footprint 16 gives 497 (slots 497–512), footprint 1 gives 512,
                // and footprint 512 gives 1.
                dmxAddressPid.ValidMaximum = (UInt32)(512 - dmxFootprint_ + 1);
                // The caller's current address becomes DefaultValue. This entry allows get and
                // set, unlike the other device-info entries.
                dmxAddressPid.DefaultValue = dmxAddress_;
                dmxAddressPid.ParameterDescription = "DMX Start Address";

                processedPids.Add(dmxAddressPid);
            }
            
            
            // The sub-device count and the sensor count below are stored in DefaultValue, not in
            // Data.
            T_PID numSubDevicesPid =
                new T_PID(subDeviceAddress_, rdmMessageHandler_, parentDevice_);

            numSubDevicesPid.PdlSize = 2;
            numSubDevicesPid.DataType = DataTypeDefines.DS_UNSIGNED_WORD;
            numSubDevicesPid.PidCommandClass = PidCCDefines.CC_GET;
            numSubDevicesPid.ValidMinimum = 0;
            numSubDevicesPid.ValidMaximum = 0xFFFF;
            numSubDevicesPid.DefaultValue = subDeviceCount_;
            numSubDevicesPid.ParameterDescription = "Number of Sub-Devices";

            processedPids.Add(numSubDevicesPid);


            T_PID numSensorsPid =
                new T_PID(subDeviceAddress_, rdmMessageHandler_, parentDevice_);

            numSensorsPid.PdlSize = 1;
            numSensorsPid.DataType = DataTypeDefines.DS_SIGNED_BYTE;
            numSensorsPid.PidCommandClass = PidCCDefines.CC_GET;
            numSensorsPid.ValidMinimum = 0;
            numSensorsPid.ValidMaximum = 0xFF;
            numSensorsPid.DefaultValue = sensorCount_;
            numSensorsPid.ParameterDescription = "Number of Sensors";

            processedPids.Add(numSensorsPid);

            // A new list is returned on each call.
            return processedPids;
        }

        #region E1.37-1 Self Testing Related PIDs

        /// <summary>
        /// Selects which of the two forms CreatePerformSelfTestPids builds for the single self-test
        /// parameter id.
        /// </summary>
        internal enum PerformSelfTestPidType
        {
            GetPerformSelfTestPid,
            SetPerformSelfTestPid
        }

        /// <summary>
        /// Returns either a set entry with a one-byte zeroed payload or a get entry holding display
        /// text. Both use the same parameter id and differ only in command class. A getOrSet_ value
        /// outside the two enum members, which a cast can produce, leaves the result null.
        /// </summary>
        internal static T_PID CreatePerformSelfTestPids(
            UInt16 subDeviceAddress_,
            PerformSelfTestPidType getOrSet_,
            T_RDMMessageHandler rdmMessageHandler_,
            T_RDMDevice parentDevice_)
        {
            T_PID performSelfTestPid = null;

            if (getOrSet_ == PerformSelfTestPidType.SetPerformSelfTestPid)
            {
                performSelfTestPid =
                    new T_PID(subDeviceAddress_, (UInt16)ParameterId.E1_20_PERFORM_SELFTEST, rdmMessageHandler_, parentDevice_);

                performSelfTestPid.PdlSize = 1;
                performSelfTestPid.DataType = DataTypeDefines.DS_UNSIGNED_BYTE;
                performSelfTestPid.PidCommandClass = PidCCDefines.CC_SET;
                performSelfTestPid.ValidMinimum = 0;
                performSelfTestPid.ValidMaximum = 0xFF;
                performSelfTestPid.DefaultValue = 0;
                // new byte[1] is a single zero byte, matching DefaultValue 0 and the 0–0xFF range.
                performSelfTestPid.Data =
                    new byte[1];
                performSelfTestPid.ParameterDescription = "Perform Self-Test";
            }
            else if (getOrSet_ == PerformSelfTestPidType.GetPerformSelfTestPid)
            {
                performSelfTestPid =
                    new T_PID(subDeviceAddress_, (UInt16)ParameterId.E1_20_PERFORM_SELFTEST, rdmMessageHandler_, parentDevice_);

                // PdlSize 0, with the ASCII text "False" placed in Data as the initial value.
                performSelfTestPid.PdlSize = 0;
                performSelfTestPid.DataType = DataTypeDefines.DS_ASCII;
                performSelfTestPid.PidCommandClass = PidCCDefines.CC_GET;
                performSelfTestPid.ValidMinimum = 0;
                performSelfTestPid.ValidMaximum = 0;
                performSelfTestPid.DefaultValue = 0;
                performSelfTestPid.Data =
                    Encoding.ASCII.GetBytes("False");
                performSelfTestPid.ParameterDescription = "Self Tests Active";
            }
            // Null only when neither branch ran.
            return performSelfTestPid;
        }

        #endregion

        #endregion
    }
}
