/*
 * Builds and parses the message bodies of protocol version 1. Each encoder returns a byte array in
 * which fixed-width ASCII decimal codes and raw binary fields sit at fixed offsets, usually with
 * one-byte gaps between them. Each decoder reads values back from fixed offsets in a received body
 * and fills a packet or setting value object. Encode_TcpHeader puts the "LANTEVIO" header in front
 * of a body built by the other encoders. The class is static and holds no state beyond one
 * constant, so calls may come in any order. The private helpers at the end do the zero padding,
 * NUL-padded 32-byte names and DMX mode nibbles for the rest.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Net;
using System.Globalization;

using CommonLibrary;

namespace LANTEVIO
{
    /// <summary>
    /// Encodes and decodes message for LANTEVIO version 1. To be used internally only.
    /// </summary>
    internal static class T_Lantevio1Codec
    {
        /// <summary>
        /// Byte value of the ASCII space character, written into the separator positions of the
        /// Hello body.
        /// </summary>
        private const byte AsciiSpace = 32;

        #region encoders

        /// <summary>
        /// Encodes 'Hello' to be sent from client to server.
        /// </summary>
        /// <param name="input_"></param>
        /// <returns></returns>
        internal static byte[] Encode_HelloBody(PacketValue_LantevioHello input_)
        {
            //Client Send Body:;

            byte[] output = new byte[123];

            // Hello body layout, 123 bytes in all: 0–4 the text "00001", 5 space, 6–37 a 32-byte
            // NUL-padded name, 38 space, 39–41 "1.0", 42 space, 43–106 the 64-byte challenge-1
            // response, 107 space, 108–122 the 15-byte challenge-2 value.
            Array.Copy(Encoding.ASCII.GetBytes(ZeroPadIntToFiveDigitString(1)), 0, output, 0, 5);

            Array.Copy(Encode_FixedLengthAscii("EtherLight_Browser"), 0, output, 6, 32);

            Array.Copy(Encoding.ASCII.GetBytes("1.0"), 0, output, 39, 3);

            // Array.Copy throws if EncryptionChallenge1Response has fewer than 64 bytes or
            // EncryptionChallenge2Challenge has fewer than 15, so the caller must supply arrays of
            // at least those sizes.
            Array.Copy(input_.EncryptionChallenge1Response, 0, output, 43, 64);

            Array.Copy(input_.EncryptionChallenge2Challenge, 0, output, 108, 15);


            // None of the copies above reach offsets 5, 38, 42 or 107, so these four gaps are
            // still zero until they are set to spaces here.
            output[5] = AsciiSpace;
            output[38] = AsciiSpace;
            output[42] = AsciiSpace;
            output[107] = AsciiSpace;

            return output;
        }

        /// <summary>
        /// Encodes a 'DongleSet' message.
        /// </summary>
        /// <param name="settingType_"></param>
        /// <param name="settingValue_"></param>
        /// <returns></returns>
        internal static byte[] Encode_DongleSetSetting(LantevioDongleSettingTypes settingType_, IValidatableValues settingValue_)
        {
            // Every branch starts the body with this setting code. The branches that carry a value
            // then add one space and the payload, while the value-less commands send the code
            // alone.
            string SettingTypeInStr = T_LantevioValueConverters.GetFiveDigitString(settingType_);

            if (settingType_ == LantevioDongleSettingTypes.IP_ADDRESS)
            {
                //the 'setting value' MUST be of type DongleSettingValue_IpAddress; an exception will be thrown otherwise.
                if (settingValue_ is DongleSettingValue_IpAddress)
                {
                    DongleSettingValue_IpAddress SettingVal = (DongleSettingValue_IpAddress)settingValue_;
                    SettingTypeInStr += " ";

                    LantevioDongleIpAddressModes IpMode = SettingVal.IpAddressMode;

                    byte[] SettingTypeInBytes = Encoding.ASCII.GetBytes(SettingTypeInStr);
                    byte[] IpAddressBytes = SettingVal.IpAddress.GetAddressBytes();
                    byte[] SubnetMaskBytes = SettingVal.SubnetMask.GetAddressBytes();
                    byte[] DefaultGatewayBytes = SettingVal.DefaultGateway.GetAddressBytes();

                    // With L the length of the code plus its space, the layout is: L the IP mode
                    // byte, L+2..L+5 the IP address, L+7..L+10 the subnet mask, L+12..L+15 the
                    // gateway, for L+16 bytes in total. Offsets L+1, L+6 and L+11 are never
                    // written, so they keep the zero that a new array starts with.
                    byte[] output = new byte[SettingTypeInBytes.Length + 16];

                    for (int a = 0; a < SettingTypeInBytes.Length; a++)
                    {
                        output[a] = SettingTypeInBytes[a];
                    }
                    output[SettingTypeInBytes.Length] = (byte)IpMode;

                    // Only the first four bytes of each address are read, which is the whole of an
                    // IPv4 address.
                    for (int a = 0; a < 4; a++)
                    {
                        // leaving 1 space in between...

                        output[SettingTypeInBytes.Length + 2 + a] = IpAddressBytes[a];
                    }

                    for (int a = 0; a < 4; a++)
                    {
                        // leaving 1 space in between...

                        output[SettingTypeInBytes.Length + a + 7] = SubnetMaskBytes[a];
                    }

                    for (int a = 0; a < 4; a++)
                    {
                        // leaving 1 space in between...

                        output[SettingTypeInBytes.Length + a + 12] = DefaultGatewayBytes[a];
                    }

                    return output;

                }
                else
                {
                    throw new ArgumentException("Parameter settingValue_ is not of type DongleSettingValue_IpAddress");
                }
            }
            else if (settingType_ == LantevioDongleSettingTypes.MAC_ADDRESS_UID_SERIALNUMBER)
            {
                //the 'setting value' MUST be of type DongleSettingValue_MacAddressUidSerialNumber; an exception will be thrown otherwise.
                if (settingValue_ is DongleSettingValue_MacAddressUidSerialNumber)
                {
                    DongleSettingValue_MacAddressUidSerialNumber SettingVal = (DongleSettingValue_MacAddressUidSerialNumber)settingValue_;
                    SettingTypeInStr += " ";

                    byte[] SettingTypeInBytes = Encoding.ASCII.GetBytes(SettingTypeInStr);
                    byte[] MacAddressBytes = SettingVal.MacAddress.GetAddressBytes();
                    byte[] UidAddressBytes = SettingVal.Uid.GetAddressBytes();

                    byte[] SerialNumberBytes;
                    // The serial number must be exactly 10 characters. Any other length throws
                    // before the output array is built.
                    if (SettingVal.SerialNumber.Length == 10)
                    {
                        SerialNumberBytes = Encoding.ASCII.GetBytes(SettingVal.SerialNumber);
                    }
                    else
                    {
                        throw new ArgumentException("The new serial number specified is not of length 10.");
                    }

                    // With L as above, the layout is: MAC at L..L+5, UID at L+7..L+12, serial at
                    // L+14..L+23, for L+24 bytes in total. The MAC comes straight after the space,
                    // and offsets L+6 and L+13 stay zero.
                    byte[] output = new byte[SettingTypeInBytes.Length + 24];

                    for (int a = 0; a < SettingTypeInBytes.Length; a++)
                    {
                        output[a] = SettingTypeInBytes[a];
                    }

                    for (int a = 0; a < 6; a++)
                    {
                        output[SettingTypeInBytes.Length + a] = MacAddressBytes[a];
                    }

                    for (int a = 0; a < 6; a++)
                    {
                        //leaving one space in between...
                        output[SettingTypeInBytes.Length + a + 7] = UidAddressBytes[a];
                    }

                    for (int a = 0; a < 10; a++)
                    {
                        //leaving one space in between...
                        output[SettingTypeInBytes.Length + a + 14] = SerialNumberBytes[a];
                    }

                    return output;
                }
                else
                {
                    throw new ArgumentException("Parameter settingValue_ is not of type DongleSettingValue_MacAddressUidSerialNumber");
                }
            }
            else if (settingType_ == LantevioDongleSettingTypes.FRIENDLY_NAME)
            {
                //the 'setting value' MUST be of type DongleSettingValue_FriendlyName; an exception will be thrown otherwise.
                if (settingValue_ is DongleSettingValue_FriendlyName)
                {
                    DongleSettingValue_FriendlyName SettingVal = (DongleSettingValue_FriendlyName)settingValue_;

                    SettingTypeInStr += " ";

                    byte[] SettingTypeInBytes = Encoding.ASCII.GetBytes(SettingTypeInStr);
                    // The name is cut or NUL-padded to exactly 32 bytes, so the body is always the
                    // code and its space followed by 32 bytes.
                    byte[] FriendlyNameBytes = Encode_FixedLengthAscii(SettingVal.FriendlyName);

                    byte[] output = new byte[SettingTypeInBytes.Length + 32];
                    Array.Copy(SettingTypeInBytes, 0, output, 0, SettingTypeInBytes.Length);
                    Array.Copy(FriendlyNameBytes, 0, output, SettingTypeInBytes.Length, 32);

                    return output;
                }
                else
                {
                    throw new ArgumentException("Parameter settingValue_ is not of type DongleSettingValue_FriendlyName");
                }
            }
            else if (settingType_ == LantevioDongleSettingTypes.UPDATE_FIRMWARE)
            {
                // Firmware update, restart and UID-binding reset carry no value. settingValue_ is
                // not read for them, and the body is the bare code with no trailing space.
                return Encoding.ASCII.GetBytes(SettingTypeInStr);
            }
            else if (settingType_ == LantevioDongleSettingTypes.RESTART)
            {
                return Encoding.ASCII.GetBytes(SettingTypeInStr);
            }
            else if (settingType_ == LantevioDongleSettingTypes.RESET_A1_UID_BINDING)
            {
                return Encoding.ASCII.GetBytes(SettingTypeInStr);
            }
            else if (settingType_ == LantevioDongleSettingTypes.DMX_SOURCE)
            {
                //the 'setting value' MUST be of type DonglePortSettingValue_DmxSource; an exception will be thrown otherwise.
                if (settingValue_ is DonglePortSettingValue_DmxSource)
                {
                    DonglePortSettingValue_DmxSource SettingVal = (DonglePortSettingValue_DmxSource)settingValue_;

                    SettingTypeInStr += " ";
                    // This body is all text: code, space, five-digit DMX source code, space,
                    // two-digit port. For example, port 3 adds " 03" at the end.
                    SettingTypeInStr += T_LantevioValueConverters.GetFiveDigitString(SettingVal.DmxSource);

                    string PortNoInStr = ZeroPadToTwoDigitString(SettingVal.PortNumber);

                    SettingTypeInStr += " ";

                    SettingTypeInStr += PortNoInStr;

                    return Encoding.ASCII.GetBytes(SettingTypeInStr);
                }
                else
                {
                    throw new ArgumentException("Parameter settingValue_ is not of type DonglePortSettingValue_DmxMode");
                }
            }
            else if (settingType_ == LantevioDongleSettingTypes.ARTNET_UNIVERSE_NUMBER)
            {
                //the 'setting value' MUST be of type DonglePortSettingValue_ArtnetUniverseNumber; an exception will be thrown otherwise.
                if (settingValue_ is DonglePortSettingValue_ArtnetUniverseNumber)
                {
                    DonglePortSettingValue_ArtnetUniverseNumber SettingVal = (DonglePortSettingValue_ArtnetUniverseNumber)settingValue_;

                    SettingTypeInStr += " ";

                    // The universe must fit in 0–255. The check runs before any output is built,
                    // so an out-of-range value throws and produces no body.
                    if ((SettingVal.UniveseNumber < 0) || (SettingVal.UniveseNumber > 255))
                    {
                        throw new ArgumentException("Invalid Artnet Universe number (range is 0 to 255 for Artnet 2).");
                    }

                    byte[] SettingTypeInBytes = Encoding.ASCII.GetBytes(SettingTypeInStr);
                    // The universe is written as nibbles in separate bytes: L+2 gets the high
                    // nibble, and both L+4 and L+6 get the low nibble. For example, universe 0x35
                    // (53) gives 3 at L+2 and 5 at L+4 and L+6. Offsets L, L+1, L+3 and L+5 are
                    // zero.
                    byte[] output = new byte[SettingTypeInBytes.Length + 10];

                    for (int a = 0; a < SettingTypeInBytes.Length; a++)
                    {
                        output[a] = SettingTypeInBytes[a];
                    }

                    output[SettingTypeInBytes.Length] = 0x00;
                    output[SettingTypeInBytes.Length + 2] = (byte)((SettingVal.UniveseNumber & 0xF0) / 0x10);
                    output[SettingTypeInBytes.Length + 4] = (byte)(SettingVal.UniveseNumber & 0x0F);
                    output[SettingTypeInBytes.Length + 6] = (byte)(SettingVal.UniveseNumber & 0x0F);

                    // The last three bytes, L+7..L+9, hold a space and the two-digit port, e.g. "
                    // 02" for port 2.
                    string PortNumberInStr = " ";
                    PortNumberInStr += ZeroPadToTwoDigitString(SettingVal.PortNumber);

                    Array.Copy(Encoding.ASCII.GetBytes(PortNumberInStr), 0, output, SettingTypeInBytes.Length + 7, 3);

                    return output;
                }
                else
                {
                    throw new ArgumentException("Parameter settingValue_ is not of type DonglePortSettingValue_DmxMode");
                }
            }
            else if (settingType_ == LantevioDongleSettingTypes.DMX_PRIORITY)
            {
                //the 'setting value' MUST be of type DonglePortSettingValue_DmxPriority; an exception will be thrown otherwise.
                if (settingValue_ is DonglePortSettingValue_DmxPriority)
                {
                    // A DMX priority value of the right type is rejected with
                    // NotSupportedException, so this setting cannot be encoded.
                    throw new NotSupportedException("Not implemented");
                }
                else
                {
                    throw new ArgumentException("Parameter settingValue_ is not of type DonglePortSettingValue_RdmMode");
                }
            }
            else if (settingType_ == LantevioDongleSettingTypes.DMX_RATE)
            {
                //the 'setting value' MUST be of type DonglePortSettingValue_DmxRate; an exception will be thrown otherwise.
                if (settingValue_ is DonglePortSettingValue_DmxRate)
                {
                    DonglePortSettingValue_DmxRate SettingVal = (DonglePortSettingValue_DmxRate)settingValue_;

                    SettingTypeInStr += " ";

                    byte[] SettingTypeInBytes = Encoding.ASCII.GetBytes(SettingTypeInStr);
                    byte[] output = new byte[SettingTypeInBytes.Length + 10];

                    for (int a = 0; a < SettingTypeInBytes.Length; a++)
                    {
                        output[a] = SettingTypeInBytes[a];
                    }

                    // The rate is stored big-endian in L and L+1. For example, a rate of 300
                    // (0x012C) gives 0x01 then 0x2C. Offsets L+2..L+6 stay zero, and the port goes
                    // at L+7..L+9 as in the Art-Net branch.
                    output[SettingTypeInBytes.Length] = (byte)(SettingVal.rate >> 8);
                    output[SettingTypeInBytes.Length + 1] = (byte)(SettingVal.rate & 0xFF);

                    string PortNumberInStr = " ";
                    PortNumberInStr += ZeroPadToTwoDigitString(SettingVal.PortNumber);

                    Array.Copy(Encoding.ASCII.GetBytes(PortNumberInStr), 0, output, SettingTypeInBytes.Length + 7, 3);

                    return output;

                }
                else
                {
                    throw new ArgumentException("Parameter settingValue_ is not of type DonglePortSettingValue_DmxMode");
                }
            }
            else
            {
                // Any setting type not matched above, including DONGLE_INFO, throws here instead
                // of returning a body.
                throw new InvalidOperationException("LantevioCodec --> The specified SettingType is invalid for this operation or has not yet been implemented/is not known by this function.");
            }
        }

        /// <summary>
        /// Encodes a 'DongleGet' message.
        /// </summary>
        /// <param name="settingType_"></param>
        /// <returns></returns>
        internal static byte[] Encode_DongleGetSetting(LantevioDongleSettingTypes settingType_)
        {
            // A Get request carries only the setting code, with no trailing space and no value.
            string SettingTypeInStr = T_LantevioValueConverters.GetFiveDigitString(settingType_);

            return Encoding.ASCII.GetBytes(SettingTypeInStr);
        }

        /// <summary>
        /// Encodes a 'Command' message.
        /// </summary>
        /// <param name="settingValue_"></param>
        /// <returns></returns>
        internal static byte[] Encode_CommandBody(PacketValue_LantevioCommand settingValue_)
        {
            // This method returns null instead of throwing in three cases: an invalid value, a
            // command outside the four listed below, and a port below 1. Callers must check for
            // null before sending.
            if (!settingValue_.IsValid)
            {
                return null;
            }

            string MessageInStr = "";

            // Only RDM discovery, RDM incremental discovery, raw RDM bytes and DMX values can be
            // encoded. Every other command falls to the null return.
            if (settingValue_.Command == LantevioOverTcpCommands.LANTEVIO_TCP_COMMAND_RDM_DISCOVERY || settingValue_.Command == LantevioOverTcpCommands.LANTEVIO_TCP_COMMAND_RDM_INCREMENTAL_DISCOVERY
                || settingValue_.Command == LantevioOverTcpCommands.LANTEVIO_TCP_COMMAND_RDM_BYTES || settingValue_.Command == LantevioOverTcpCommands.LANTEVIO_TCP_COMMAND_DMX_VALUES)
            {
                MessageInStr += T_LantevioValueConverters.GetFiveDigitString(settingValue_.Command);

                MessageInStr += " ";
            }
            else
            {
                return null;
            }

            if (settingValue_.PortNumber < 1)
            {
                return null;
            }

            // Ports 1–9 get a leading zero, e.g. "05". Ports 10 and above are written as they are.
            MessageInStr += ZeroPadToTwoDigitString(settingValue_.PortNumber);

            MessageInStr += " ";

            byte[] CommandInBytes = Encoding.ASCII.GetBytes(MessageInStr);

            //message body now

            byte[] output;

            // A null Data gives a body of just the code, port and trailing space. Otherwise the
            // data bytes are appended unchanged right after that space.
            if (settingValue_.Data == null)
            {
                output = new byte[CommandInBytes.Length];
            }
            else
            {
                output = new byte[CommandInBytes.Length + settingValue_.Data.Length];
            }

            CommandInBytes.CopyTo(output, 0);

            if (settingValue_.Data != null)
            {
                settingValue_.Data.CopyTo(output, CommandInBytes.Length);
            }

            return output;
        }

        /// <summary>
        /// Builds "LANTEVIO ", the count as five digits, a space, the function code and a space,
        /// then appends the body. count_ is written exactly as passed and is not computed from
        /// bodyBytes_. A ushort is at most 65535, so the padded count is always exactly five
        /// digits.
        /// </summary>
        internal static byte[] Encode_TcpHeader(ushort count_, LantevioOverTcpFunctions function_, byte[] bodyBytes_)
        {
            UInt16 total_num_bytes = count_;

            string MessageInStr = "LANTEVIO " + ZeroPadIntToFiveDigitString(total_num_bytes) + " " + T_LantevioValueConverters.GetFiveDigitString(function_) + " ";

            byte[] headerBytes = Encoding.ASCII.GetBytes(MessageInStr);

            int totalLength;

            // With no body, the last header byte (the trailing space) is dropped, so the message
            // ends right after the function code. With a body, that space separates the header
            // from the body bytes.
            if (bodyBytes_ == null)
            {
                totalLength = headerBytes.Length - 1;
            }
            else
            {
                totalLength = headerBytes.Length + bodyBytes_.Length;
            }

                byte[] output = new byte[totalLength];

            // For a null body only totalLength bytes are copied, which is what cuts off the final
            // space. A body is placed starting at headerBytes.Length, right after the kept space.
            if (bodyBytes_ == null)
            {
                Array.Copy(headerBytes, 0, output, 0, totalLength);
            }
            else
            {
                headerBytes.CopyTo(output, 0);
            }

            if (bodyBytes_ != null)
            {
                bodyBytes_.CopyTo(output, headerBytes.Length);
            }

            return output;
        }

        #endregion

        #region decoders

        /// <summary>
        /// Decodes a 'Welcome' message body.
        /// </summary>
        /// <param name="input_"></param>
        /// <returns></returns>
        internal static PacketValue_LantevioWelcome Decode_WelcomeBody(byte[] input_)
        {
            // An 81-byte body is read with a shorter layout: a 3-character firmware field and
            // every later field 9 bytes earlier. Any other length uses the 12-character firmware
            // layout, which needs at least 90 bytes. Shorter input makes Substring or Array.Copy
            // throw, and nothing here catches it.
            bool IsSpecialFirmwareVersion = input_.Length == 81;

            PacketValue_LantevioWelcome output;
            output = new PacketValue_LantevioWelcome();

            string MessageInStr = Encoding.ASCII.GetString(input_);

            output.DesiredProtocolVersion = 0;

            // Bytes 0–4 are the protocol version in decimal text. If they do not parse as a
            // ushort, TryParse leaves 0.
            UInt16.TryParse(MessageInStr.Substring(0, 5), out output.DesiredProtocolVersion);

            // Bytes 6–10 hold the brand code. Byte 5 is a separator and is skipped.
            LantevioDeviceBrands Brand = T_LantevioValueConverters.GetLantevioDeviceBrand(MessageInStr.Substring(6, 5));

            output.DeviceBrand = Brand;

            byte[] ModelNameBytes = new byte[5];
            Array.Copy(input_, 12, ModelNameBytes, 0, 5);

            // Bytes 12–16 are the model name, with trailing NULs removed before the model lookup.
            output.ModelName = T_ModelNameExpert.GetModelName(Decode_FixedLengthAscii(ModelNameBytes));

            if (IsSpecialFirmwareVersion)
            {
                // Parsing uses en-GB rules, so '.' is the decimal point. If the field fails to
                // parse, FirmwareVersion is set to 0.
                Double.TryParse(MessageInStr.Substring(18, 3), NumberStyles.Number, CultureInfo.GetCultureInfo("en-GB"), out output.FirmwareVersion);
            }
            else
            {
                Double.TryParse(MessageInStr.Substring(18, 12), NumberStyles.Number, CultureInfo.GetCultureInfo("en-GB"), out output.FirmwareVersion);
            }

            if (IsSpecialFirmwareVersion)
            {
                // The 10-character serial starts right after the firmware field and its one-byte
                // gap: at 22 in the short layout, at 31 in the long one.
                output.SerialNumber = MessageInStr.Substring(22, 10);
            }
            else
            {
                output.SerialNumber = MessageInStr.Substring(31, 10);
            }

            byte[] FriendlyNameBytes = new byte[32];

            if(IsSpecialFirmwareVersion)
            {
                // The 32-byte friendly name starts at 33 (short layout) or 42 (long layout), and
                // its trailing NULs are trimmed below.
                Array.Copy(input_, 33, FriendlyNameBytes, 0, 32);
            }
            else
            {
                Array.Copy(input_, 42, FriendlyNameBytes, 0, 32);
            }

            output.FriendlyName = Decode_FixedLengthAscii(FriendlyNameBytes);

            byte[] EncryptionChalBytes = new byte[15];

            if (IsSpecialFirmwareVersion)
            {
                // The 15-byte challenge starts at 66 or 75, so it ends at byte 80 or 89. In the
                // short layout that is the last byte of the 81-byte body.
                Array.Copy(input_, 66, EncryptionChalBytes, 0, 15);
            }
            else
            {
                Array.Copy(input_, 75, EncryptionChalBytes, 0, 15);
            }

            output.EncryptionChallenge1 = EncryptionChalBytes;

            return output;

        }

        /// <summary>
        /// Decodes a 'HelloResponse' message body.
        /// </summary>
        /// <param name="input_"></param>
        /// <returns></returns>
        internal static PacketValue_LantevioHelloResponse Decode_HelloResponse(byte[] input_)
        {
            PacketValue_LantevioHelloResponse output;
            output = new PacketValue_LantevioHelloResponse();

            output.EncryptionChallenge2Response = new byte[64];

            // Only the first 64 bytes are used, and anything after them is ignored. A body shorter
            // than 64 bytes makes Array.Copy throw.
            Array.Copy(input_, 0, output.EncryptionChallenge2Response, 0, 64);

            return output;
        }

        /// <summary>
        /// Decodes a 'CommandResponse' message body.
        /// </summary>
        /// <param name="input_"></param>
        /// <returns></returns>
        internal static PacketValue_LantevioCommandResponse Decode_CommandResponse(byte[] input_)
        {
            //Command Response Body:
            //Offset	Length (Bytes)	Type				Description
            //0	        5				LantevioTcp_COMMAND
            //6	        0+ Bytes		Command-Specific	RDM Responses For Example

            PacketValue_LantevioCommandResponse output;
            output = new PacketValue_LantevioCommandResponse();

            byte[] CommandBytes = new byte[5];

            // Bytes 0–4 hold the command code. Byte 5 is the separator, and any command-specific
            // data starts at byte 6.
            Array.Copy(input_, 0, CommandBytes, 0, 5);

            LantevioOverTcpCommands Command = T_LantevioValueConverters.GetLantevioOverTcpCommandType(Encoding.ASCII.GetString(CommandBytes));

            output.Command = Command;

            // When the body is 6 bytes or shorter, Data is not assigned. A body under 5 bytes
            // throws at the copy above.
            if (input_.Length > 6)
            {
                byte[] OptionalData = new byte[input_.Length - 6];

                Array.Copy(input_, 6, OptionalData, 0, input_.Length - 6);

                output.Data = OptionalData;
            }

            return output;
        }

        /// <summary>
        /// Decodes a 'DongleGet_Response' message body.
        /// </summary>
        /// <param name="input_"></param>
        /// <param name="modelName_"></param>
        /// <returns></returns>
        internal static IValidatableValues Decode_DongleGetSetting_Response(byte[] input_, DongleModels modelName_)
        {
            byte[] SettingTypeBytes = new byte[5];
            // The first five bytes hold the setting code that says which response this is.
            Array.Copy(input_, SettingTypeBytes, 5);

            var SettingType = T_LantevioValueConverters.GetLantevioDongleSettingType(Encoding.ASCII.GetString(SettingTypeBytes));

            // Only DONGLE_INFO responses are decoded. Any other setting code returns null.
            if (SettingType == LantevioDongleSettingTypes.DONGLE_INFO)
            {
                // D1, D2 and ETH_D4 share one layout and A1 has its own. Any other model returns
                // null even for a DONGLE_INFO response.
                switch (modelName_)
                {
                    case DongleModels.D1: case DongleModels.D2:
                        var D1D2Info = DecodeDongleInfoForDModels(input_);

                        return D1D2Info;
                    case DongleModels.ETH_D4:
                        var D3D4Info = DecodeDongleInfoForDModels(input_);

                        return D3D4Info;
                    case DongleModels.A1:
                        var A1Info = DecodeDongleInfoForA1Model(input_);

                        return A1Info;
                    default:
                        return null;
                }
            }

            return null;
        }

        /// <summary>
        /// Decodes 'DongleInfo' for A1 model. Helper function for Decode_DongleGetSetting_Response. To be used internally only.
        /// </summary>
        /// <param name="input_"></param>
        /// <returns></returns>
        private static DongleSettingValue_A1DongleInfo DecodeDongleInfoForA1Model(byte[] input_)
        {
            DongleSettingValue_A1DongleInfo output;
            output = new DongleSettingValue_A1DongleInfo();

            try
            {
                // A1 info layout: 6–9 IP, 11–14 subnet, 16–19 gateway, 21–52 friendly name, 54–59
                // MAC, 61–66 UID, 86–97 firmware text, 99 net switch, 101 sub switch, 103 DMX
                // modes, 105 RDM mode, 107 switch-in, 112 switch-out, 117 IP mode.
                byte[] ip = new byte[4];

                for (int a = 6; a < 10; a++)
                {
                    ip[a - 6] = input_[a];
                }

                output.IpAddress = new IPAddress(ip);

                for (int a = 11; a < 15; a++)
                {
                    ip[a - 11] = input_[a];
                }

                output.SubnetMask = new IPAddress(ip);

                for (int a = 16; a < 20; a++)
                {
                    ip[a - 16] = input_[a];
                }

                output.DefaultGateway = new IPAddress(ip);

                byte NULL_CHAR = Encoding.ASCII.GetBytes(new char[] { (char)0x00 })[0];

                byte[] output_friendlyName = new byte[32];

                int FriendlyNameLengthCounter = 0;

                // NUL bytes are not counted, and each other byte keeps its position. The first
                // FriendlyNameLengthCounter bytes are then taken as the name. For example, "Stage"
                // followed by 27 NULs gives a count of 5 and the name "Stage".
                for (int a = 21; a < 53; a++)
                {
                    if (input_[a] == NULL_CHAR)
                    {
                    }
                    else
                    {
                        FriendlyNameLengthCounter++;

                        output_friendlyName[a - 21] = input_[a];
                    }
                }

                byte[] Final_OutputFriendlyName = new byte[FriendlyNameLengthCounter];

                for (int a = 0; a < FriendlyNameLengthCounter; a++)
                {
                    Final_OutputFriendlyName[a] = output_friendlyName[a];
                }

                output.FriendlyName = Encoding.ASCII.GetString(Final_OutputFriendlyName);

                byte[] macAdd = new byte[6];

                for (int a = 54; a < 60; a++)
                {
                    macAdd[a - 54] = input_[a];
                }

                output.MacAddress = new System.Net.NetworkInformation.PhysicalAddress(macAdd);

                macAdd = new byte[6];
                for (int a = 61; a < 67; a++)
                {
                    macAdd[a - 61] = input_[a];
                }

                output.Uid = new System.Net.NetworkInformation.PhysicalAddress(macAdd);

                string Version = "";
                // The 12 bytes at 86–97 are turned into characters one by one and parsed with
                // en-GB rules. If parsing fails, the version is 0.
                for (int a = 86; a < 98; a++)
                {
                    Version += ((char)input_[a]).ToString();
                }

                double xx;

                Double.TryParse(Version, System.Globalization.NumberStyles.Number,
                System.Globalization.CultureInfo.GetCultureInfo("en-GB"), out xx);

                output.FirmwareVersion = xx;

                output.NetSwitch = input_[99];
                output.SubSwitch = input_[101];

                output.SwIn = input_[107];
                output.SwOut = input_[112];

                // The universe is built as net << 8, plus sub << 4, plus the switch value. For
                // example, net 1, sub 0 and switch-out 3 give 256 + 3 = 259.
                output.ArtnetToDmx_UniverseNumber = (ushort)((output.NetSwitch << 8) + (output.SubSwitch << 4) + output.SwOut);
                output.DmxToArtnet_UniverseNumber = (ushort)((output.NetSwitch << 8) + (output.SubSwitch << 4) + output.SwIn);

                // The raw byte is cast to the enum with no check, so a byte with no named enum
                // member is kept as its number.
                output.IpMode = (LantevioDongleIpAddressModes)input_[117];

                output.AttachedUid = new byte[6];

                // The attached UID is read from the six bytes at 112–117, the same range that
                // holds switch-out at 112 and IP mode at 117.
                for (int a = 0; a < 6; a++)
                {
                    output.AttachedUid[a] = input_[112 + a];
                }

                output.PortDmxModes = new Dictionary<int, DmxModes>();

                // Port 1 comes from the low nibble of byte 103 and port 2 from the high nibble.
                MapDmxModeByteToEnum(output.PortDmxModes, input_[103]);

                output.Rdm_mode = input_[105];
            }
            catch
            {
            }

            // Any exception in the try block, such as a body too short for an offset, is
            // swallowed. The object comes back with every field after the failing read left at its
            // default.
            return output;
        }

        /// <summary>
        /// Decodes 'DongleInfo' for D1/D2 and D3/D4 models. Helper function for Decode_DongleGetSetting_Response. To be used internally only.
        /// </summary>
        /// <param name="input_"></param>
        /// <returns></returns>
        private static DongleSettingValue_D1D2DongleInfo DecodeDongleInfoForDModels(byte[] input_)
        {
            DongleSettingValue_D1D2DongleInfo output;
            output = new DongleSettingValue_D1D2DongleInfo();

            try
            {
                // The addresses, name, MAC, UID, firmware, switches, DMX modes and RDM mode use
                // the same offsets as the A1 layout. The per-port switches and the IP mode are
                // handled below.
                byte[] ip = new byte[4];

                for (int a = 6; a < 10; a++)
                {
                    ip[a - 6] = input_[a];
                }

                output.IpAddress = new IPAddress(ip);

                for (int a = 11; a < 15; a++)
                {
                    ip[a - 11] = input_[a];
                }

                output.SubnetMask = new IPAddress(ip);

                for (int a = 16; a < 20; a++)
                {
                    ip[a - 16] = input_[a];
                }

                output.DefaultGateway = new IPAddress(ip);

                byte NULL_CHAR = Encoding.ASCII.GetBytes(new char[] { (char)0x00 })[0];

                byte[] output_friendlyName = new byte[32];

                int FriendlyNameLengthCounter = 0;

                for (int a = 21; a < 53; a++)
                {
                    if (input_[a] == NULL_CHAR)
                    {
                    }
                    else
                    {
                        FriendlyNameLengthCounter++;

                        output_friendlyName[a - 21] = input_[a];
                    }
                }

                byte[] Final_OutputFriendlyName = new byte[FriendlyNameLengthCounter];

                for (int a = 0; a < FriendlyNameLengthCounter; a++)
                {
                    Final_OutputFriendlyName[a] = output_friendlyName[a];
                }

                output.FriendlyName = Encoding.ASCII.GetString(Final_OutputFriendlyName);

                byte[] macAdd = new byte[6];

                for (int a = 54; a < 60; a++)
                {
                    macAdd[a - 54] = input_[a];
                }

                output.MacAddress = new System.Net.NetworkInformation.PhysicalAddress(macAdd);

                macAdd = new byte[6];
                for (int a = 61; a < 67; a++)
                {
                    macAdd[a - 61] = input_[a];
                }

                output.Uid = new System.Net.NetworkInformation.PhysicalAddress(macAdd);

                string Version = "";
                for (int a = 86; a < 98; a++)
                {
                    Version += ((char)input_[a]).ToString();
                }

                double xx;

                Double.TryParse(Version, System.Globalization.NumberStyles.Number,
                System.Globalization.CultureInfo.GetCultureInfo("en-GB"), out xx);

                output.FirmwareVersion = xx;

                output.NetSwitch = input_[99];
                output.SubSwitch = input_[101];

                output.PortDmxModes = new Dictionary<int, DmxModes>();

                MapDmxModeByteToEnum(output.PortDmxModes, input_[103]);

                output.Rdm_mode = input_[105];

                output.SwIn = new Dictionary<int, byte>();
                output.SwOut = new Dictionary<int, byte>();

                // The four input switches are read from 107–110 and the four output switches from
                // 112–115, keyed by port numbers 1–4.
                for (int p = 0; p < 4; p++)
                {
                    output.SwIn[p + 1] = input_[p + 107];
                    output.SwOut[p + 1] = input_[p + 112];
                }

                output.ArtnetToDmx_UniverseNumber = new Dictionary<int, ushort>();
                output.DmxToArtnet_UniverseNumber = new Dictionary<int, ushort>();

                // Universe numbers are built only for ports 1 and 2, with the same net/sub/switch
                // formula as the A1 decoder. For example, net 0, sub 1 and switch 2 give 0x12 =
                // 18.
                output.ArtnetToDmx_UniverseNumber[1] = (ushort)((output.NetSwitch << 8) + (output.SubSwitch << 4) + output.SwOut[1]);
                output.DmxToArtnet_UniverseNumber[1] = (ushort)((output.NetSwitch << 8) + (output.SubSwitch << 4) + output.SwIn[1]);

                output.ArtnetToDmx_UniverseNumber[2] = (ushort)((output.NetSwitch << 8) + (output.SubSwitch << 4) + output.SwOut[2]);
                output.DmxToArtnet_UniverseNumber[2] = (ushort)((output.NetSwitch << 8) + (output.SubSwitch << 4) + output.SwIn[2]);

                output.IpMode = (LantevioDongleIpAddressModes)input_[117];
            }
            catch
            {
            }

            // As in the A1 decoder, an exception is swallowed and a partly filled object is
            // returned.
            return output;
        }

        /// <summary>
        /// Decodes the 'Announce' message.
        /// </summary>
        /// <param name="input_"></param>
        /// <returns></returns>
        internal static DatagramValue_Lantevio1Announce Decode_AnnounceInformation(byte[] input_)
        {
            // Announce layout: 0–4 brand, 6–10 model, 12–23 firmware, 25–34 serial, 36–67 friendly
            // name, 69–72 IPv4 address. Input shorter than 73 bytes makes one of the copies throw.
            byte[] DbBytes = new byte[5];

            Array.Copy(input_, 0, DbBytes, 0, 5);

            LantevioDeviceBrands DeviceBrand = T_LantevioValueConverters.GetLantevioDeviceBrand(Encoding.ASCII.GetString(DbBytes));

            byte[] MnBytes = new byte[5];

            Array.Copy(input_, 6, MnBytes, 0, 5);

            // The model text is passed to the lookup as its raw five characters, without the
            // trailing-NUL trim that the Welcome decoder applies.
            string ModelName = Encoding.ASCII.GetString(MnBytes);

            byte[] FvBytes = new byte[12];

            Array.Copy(input_, 12, FvBytes, 0, 12);

            double FirmwareVersion = 0;

            // A firmware field that does not parse under en-GB rules leaves FirmwareVersion at 0.
            Double.TryParse(Encoding.ASCII.GetString(FvBytes), System.Globalization.NumberStyles.Number,
                System.Globalization.CultureInfo.GetCultureInfo("en-GB"), out FirmwareVersion);

            byte[] SnBytes = new byte[10];

            Array.Copy(input_, 25, SnBytes, 0, 10);

            string SerialNumber = Encoding.ASCII.GetString(SnBytes);

            byte[] FnBytes = new byte[32];

            Array.Copy(input_, 36, FnBytes, 0, 32);

            string FriendlyName = "";

            FriendlyName = Decode_FixedLengthAscii(FnBytes);

            byte[] IpBytes = new byte[4];
            Array.Copy(input_, 69, IpBytes, 0, 4);

            IPAddress IpAddress = new IPAddress(IpBytes);

            return new DatagramValue_Lantevio1Announce
            {
                DeviceBrand = DeviceBrand,
                ModelName = T_ModelNameExpert.GetModelName(ModelName),
                FirmwareVersion = FirmwareVersion,
                SerialNumber = SerialNumber,
                FriendlyName = FriendlyName,
                IpAddress = IpAddress
            };
        }

        /// <summary>
        /// Decodes is 'AllSetSetting' message body.
        /// </summary>
        /// <param name="input_"></param>
        /// <returns></returns>
        internal static bool Decode_AllSetSetting_Response(byte[] input_)
        {
            try
            {
                // Byte 6 equal to 1 means success. Any other value gives false, and so does a
                // missing or too-short array, because the index exception is caught.
                if (input_[6] == 0x01)
                {
                    return true;
                }
            }
            catch
            {
            }

            return false;
        }

        #endregion

        #region helper functions

        /// <summary>
        /// Fills port 1 from the low nibble and port 2 from the high nibble of input_. For example,
        /// 0x42 gives port 1 LANTEVIO_TO_DMX (2) and port 2 DMX_THROUGH (4). Dictionary.Add throws
        /// if key 1 or 2 is already present, so the dictionary must be empty.
        /// </summary>
        private static void MapDmxModeByteToEnum(Dictionary<int, DmxModes> DmxModesInPortToDisplay, byte input_)
        {
            byte userMode1 = (byte)((input_) & 0x0F);
            byte userMode2 = (byte)((input_ >> 4) & 0x0F);
            // Port 1 codes: 0 off, 1 input, 2 and 3 both LANTEVIO_TO_DMX. Every other nibble value
            // maps to UNKNOWN.
            switch (userMode1)
            {
                case 0: 
                    DmxModesInPortToDisplay.Add(1, DmxModes.DMX_OFF);
                    break;
                case 1:
                    DmxModesInPortToDisplay.Add(1, DmxModes.DMX_INPUT);
                    break;
                case 2:
                    DmxModesInPortToDisplay.Add(1, DmxModes.LANTEVIO_TO_DMX);
                    break;
                case 3:
                    DmxModesInPortToDisplay.Add(1, DmxModes.LANTEVIO_TO_DMX);
                    break;
                default: DmxModesInPortToDisplay.Add(1, DmxModes.UNKNOWN);   
                    break;
            }

            // Port 2 codes: 0 off, 2 and 3 LANTEVIO_TO_DMX, 4 DMX_THROUGH. Value 1 has no case
            // here and maps to UNKNOWN.
            switch (userMode2)
            {
                case 0:
                    DmxModesInPortToDisplay.Add(2, DmxModes.DMX_OFF);
                    break;
                case 2:
                    DmxModesInPortToDisplay.Add(2, DmxModes.LANTEVIO_TO_DMX);
                    break;
                case 3:
                    DmxModesInPortToDisplay.Add(2, DmxModes.LANTEVIO_TO_DMX);
                    break;
                case 4:
                    DmxModesInPortToDisplay.Add(2, DmxModes.DMX_THROUGH);
                    break;
                default:
                    DmxModesInPortToDisplay.Add(2, DmxModes.UNKNOWN);
                    break;
            }
        }

        private static string ZeroPadToTwoDigitString(int number)
        {
            string stringInProperForm = number.ToString();

            // Zeros are added in front until the string is at least two characters long. For
            // example, 7 becomes "07", while 123 and -5 stay as they are.
            for (; stringInProperForm.Length < 2; stringInProperForm = "0" + stringInProperForm) ; // make sure we have 0..

            return stringInProperForm;
        }

        private static string ZeroPadIntToFiveDigitString(int number)
        {
            string stringInProperForm = number.ToString();

            // Same padding to five characters. For example, 42 becomes "00042", and a number
            // already five or more digits long is left unchanged.
            for (; stringInProperForm.Length < 5; stringInProperForm = "0" + stringInProperForm) ; // make sure we have 0..

            return stringInProperForm;
        }

        private static byte[] Encode_FixedLengthAscii(string input_, int fixedLength = 32)
        {
            // The string is cut to fixedLength characters first. ASCII encoding gives one byte per
            // character, so the encoded bytes then fit in the output.
            if (input_.Length > fixedLength)
            {
                input_ = input_.Substring(0, fixedLength);
            }

            // Characters outside ASCII are encoded as '?' by Encoding.ASCII.
            byte[] stringBytes = Encoding.ASCII.GetBytes(input_);
            byte[] output = new byte[fixedLength];

            Array.Copy(stringBytes, 0, output, 0, stringBytes.Length);

            byte NULL_CHAR = Encoding.ASCII.GetBytes(new char[] { (char)0x00 })[0];

            // The bytes after the text are filled with NUL. For example, "Booth" gives 5 text
            // bytes followed by 27 NULs.
            for (int a = 0; a < fixedLength - stringBytes.Length; a++)
            {
                //fill it with NULL bytes

                output[stringBytes.Length + a] = NULL_CHAR;
            }

            return output;
        }

        private static string Decode_FixedLengthAscii(byte[] input_)
        {
            byte NULL_CHAR = Encoding.ASCII.GetBytes(new char[] { (char)0x00 })[0];

            // Only trailing NULs are removed, and NULs inside the text are kept. The input must
            // have at least one byte, since the first check reads the last element.
            int lastCharactersInputStringLength = input_.Length;

            while (input_[lastCharactersInputStringLength - 1] == NULL_CHAR)
            {
                lastCharactersInputStringLength--;

                if (lastCharactersInputStringLength == 0)
                {
                    break;
                }
            }

            string output;

            // An array of only NULs trims down to length 0 and decodes to the empty string.
            if (lastCharactersInputStringLength == 0)
            {
                output = "";
            }
            else
            {
                byte[] lastCharactersInput = new byte[lastCharactersInputStringLength];
                Array.Copy(input_, lastCharactersInput, lastCharactersInputStringLength);
                output = Encoding.ASCII.GetString(lastCharactersInput);
            }

            return output;
        }

        #endregion
    }    
}
