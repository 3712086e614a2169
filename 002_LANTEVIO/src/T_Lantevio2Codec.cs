/*
 * Converts between LANTEVIO protocol values and fixed byte layouts in both directions, writing and
 * reading 16-bit fields high byte first. Encoders build hello, command and dongle get/set bodies,
 * plus TCP and UDP headers that carry four fixed bytes, a count, the total length and a function
 * code; the TCP header copies the body in after itself, while the UDP header only records the body
 * length. Decoders read received arrays at fixed offsets into announce, welcome, hello-response,
 * command-response and dongle-info values, and the dongle-info layout is chosen by model. Text
 * fields are written zero-padded to 32 bytes and read back with trailing zero bytes removed.
 * Firmware version text is parsed as a double with en-GB formatting and becomes 0 when parsing
 * fails.
 */
namespace LANTEVIO
{
    using CommonLibrary;
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Net;
    using System.Net.NetworkInformation;

    internal static class T_Lantevio2Codec
    {
        /// <summary>
        /// Byte offsets in a dongle-info response; DecodeDongleInfo_A1 and DecodeDongleInfo_D1D2
        /// use the same offsets as literals, for example the IP address at 4, the 32-byte friendly
        /// name at 0x10 and the 6-byte MAC at 0x30.
        /// </summary>
        private const int ipInd = 4;
        private const int subnetInd = 8;
        private const int defInd = 12;
        private const int fnameInd = 0x10;
        private const int macInd = 0x30;
        private const int uidInd = 0x36;
        private const int pVInd = 60;
        private const int dbInd = 0x3e;
        private const int mnInd = 0x40;
        private const int fmInd = 0x45;
        private const int ssHInd = 0x4f;
        private const int ssInd = 80;
        private const int dmxInd = 0x51;
        private const int rdmInd = 0x52;
        private const int swiInd = 0x53;
        private const int swoInd = 0x57;
        private const int ipMInd = 0x5b;
        private const int snInd = 0x5c;
        private const int aUidInd = 0x66;
        private const int sAcnUInd = 0x6c;

        /// <summary>
        /// Builds a command body of a port byte, the command code high byte first, then Data; 512
        /// bytes of Data give a 515-byte array. Null comes back when IsValid is false or when the
        /// command is not accepted below.
        /// </summary>
        internal static byte[] Encode_CommandBody(PacketValue_LantevioCommand input_)
        {
            if (!input_.IsValid)
            {
                return null;
            }
            byte[] destinationArray = (input_.Data != null) ? new byte[3 + input_.Data.Length] : new byte[3];
            destinationArray[0] = input_.PortNumber;
            // Only the two RDM discovery commands, raw RDM bytes and DMX values are encoded; any
            // other command returns null.
            if (((input_.Command != LantevioOverTcpCommands.LANTEVIO_TCP_COMMAND_RDM_DISCOVERY) && (input_.Command != LantevioOverTcpCommands.LANTEVIO_TCP_COMMAND_RDM_INCREMENTAL_DISCOVERY)) && ((input_.Command != LantevioOverTcpCommands.LANTEVIO_TCP_COMMAND_RDM_BYTES) && (input_.Command != LantevioOverTcpCommands.LANTEVIO_TCP_COMMAND_DMX_VALUES)))
            {
                return null;
            }
            ushort value = T_LantevioValueConverters.GetValue(input_.Command);
            destinationArray[1] = (byte) (value >> 8);
            destinationArray[2] = (byte) value;
            if (input_.Data != null)
            {
                Array.Copy(input_.Data, 0, destinationArray, 3, input_.Data.Length);
            }
            return destinationArray;
        }

        /// <summary>
        /// A get request is only the three-byte prefix that set requests also begin with: port byte
        /// 0, then the setting code high byte first.
        /// </summary>
        internal static byte[] Encode_DongleGetSetting(LantevioDongleSettingTypes settingType_)
        {
            ushort value = T_LantevioValueConverters.GetValue(settingType_);
            return new byte[] { 0, (byte) (value >> 8), (byte) value };
        }

        /// <summary>
        /// Each setting type gets its own layout after the common prefix of a port byte followed by
        /// the setting code, high byte first. Dongle-wide settings write 0 as the port, and
        /// per-port settings write the value's PortNumber. A value of the wrong type gives null for
        /// IP_ADDRESS and MAC_ADDRESS_UID_SERIALNUMBER but throws ArgumentException in the other
        /// typed cases, and setting types without a case give null.
        /// </summary>
        internal static byte[] Encode_DongleSetSetting(LantevioDongleSettingTypes settingType_, IValidatableValues settingValue_)
        {
            byte[] buffer2;
            ushort num = T_LantevioValueConverters.GetValue(settingType_);
            switch (settingType_)
            {
                case LantevioDongleSettingTypes.IP_ADDRESS:
                    if (settingValue_ is DongleSettingValue_IpAddress)
                    {
                        DongleSettingValue_IpAddress address = (DongleSettingValue_IpAddress) settingValue_;
                        LantevioDongleIpAddressModes ipAddressMode = address.IpAddressMode;
                        // 16 bytes: the mode at 3, then address, mask and gateway at 4, 8 and 12,
                        // the same offsets the dongle-info decoders read them from; each address
                        // must yield at least four bytes.
                        buffer2 = new byte[0x10];
                        buffer2[0] = 0;
                        buffer2[1] = (byte) (num >> 8);
                        buffer2[2] = (byte) num;
                        byte[] addressBytes = address.IpAddress.GetAddressBytes();
                        byte[] buffer4 = address.SubnetMask.GetAddressBytes();
                        byte[] buffer5 = address.DefaultGateway.GetAddressBytes();
                        buffer2[3] = (byte) ipAddressMode;
                        for (int i = 4; i < 8; i++)
                        {
                            buffer2[i] = addressBytes[i - 4];
                        }
                        for (int j = 8; j < 12; j++)
                        {
                            buffer2[j] = buffer4[j - 8];
                        }
                        for (int k = 12; k < 0x10; k++)
                        {
                            buffer2[k] = buffer5[k - 12];
                        }
                        return buffer2;
                    }
                    return null;

                case LantevioDongleSettingTypes.MAC_ADDRESS_UID_SERIALNUMBER:
                {
                    if (!(settingValue_ is DongleSettingValue_MacAddressUidSerialNumber))
                    {
                        return null;
                    }
                    DongleSettingValue_MacAddressUidSerialNumber number2 = (DongleSettingValue_MacAddressUidSerialNumber) settingValue_;
                    // 25 bytes: MAC at 3 to 8, UID at 9 to 14 and serial number at 15 to 24;
                    // MacAddress and Uid must each yield at least six bytes.
                    buffer2 = new byte[0x19];
                    buffer2[0] = 0;
                    buffer2[1] = (byte) ((num & 0xff00) >> 8);
                    buffer2[2] = (byte) (num & 0xff);
                    byte[] buffer6 = number2.MacAddress.GetAddressBytes();
                    byte[] buffer7 = number2.Uid.GetAddressBytes();
                    // Checked before copying because the 10 bytes at 15 to 24 come from the
                    // serial, and ASCII gives one byte per character, so length 10 means exactly
                    // 10 bytes.
                    if (number2.SerialNumber.Length != 10)
                    {
                        throw new ArgumentException("The new serial number specified is not of length 10.");
                    }
                    byte[] buffer8 = System.Text.Encoding.ASCII.GetBytes(number2.SerialNumber);
                    for (int h = 3; h < 9; h++)
                    {
                        buffer2[h] = buffer6[h - 3];
                    }
                    for (int m = 9; m < 15; m++)
                    {
                        buffer2[m] = buffer7[m - 9];
                    }
                    for (int n = 15; n < 0x19; n++)
                    {
                        buffer2[n] = buffer8[n - 15];
                    }
                    return buffer2;
                }
                case LantevioDongleSettingTypes.FRIENDLY_NAME:
                    if (!(settingValue_ is DongleSettingValue_FriendlyName))
                    {
                        throw new ArgumentException("Parameter settingValue_ is not of type DongleSettingValue_FriendlyName");
                    }
                    // 35 bytes: the name, cut or zero-padded to 32 bytes, at offset 3.
                    buffer2 = new byte[0x23];
                    buffer2[0] = 0;
                    buffer2[1] = (byte) (num >> 8);
                    buffer2[2] = (byte) num;
                    Array.Copy(Encode_FixedLengthAscii(((DongleSettingValue_FriendlyName) settingValue_).FriendlyName, 0x20), 0, buffer2, 3, 0x20);
                    return buffer2;

                case LantevioDongleSettingTypes.UPDATE_FIRMWARE:
                    // Firmware update, restart and UID-binding reset carry no value, so each
                    // request is only the three-byte prefix and settingValue_ is ignored.
                    buffer2 = new byte[3];
                    buffer2[0] = 0;
                    buffer2[1] = (byte) (num >> 8);
                    buffer2[2] = (byte) num;
                    return buffer2;

                case LantevioDongleSettingTypes.RESTART:
                    buffer2 = new byte[3];
                    buffer2[0] = 0;
                    buffer2[1] = (byte) (num >> 8);
                    buffer2[2] = (byte) num;
                    return buffer2;

                case LantevioDongleSettingTypes.RESET_A1_UID_BINDING:
                    buffer2 = new byte[3];
                    buffer2[0] = 0;
                    buffer2[1] = (byte) (num >> 8);
                    buffer2[2] = (byte) num;
                    return buffer2;

                case LantevioDongleSettingTypes.DMX_SOURCE:
                {
                    if (!(settingValue_ is DonglePortSettingValue_DmxSource))
                    {
                        throw new ArgumentException("Parameter settingValue_ is not of type DonglePortSettingValue_DmxMode");
                    }
                    DonglePortSettingValue_DmxSource source = (DonglePortSettingValue_DmxSource) settingValue_;
                    // 5 bytes: the code from GetValue for the DMX source, high byte first, at 3
                    // and 4.
                    buffer2 = new byte[5];
                    buffer2[0] = source.PortNumber;
                    buffer2[1] = (byte) (num >> 8);
                    buffer2[2] = (byte) num;
                    ushort num2 = T_LantevioValueConverters.GetValue(source.DmxSource);
                    buffer2[3] = (byte) (num2 >> 8);
                    buffer2[4] = (byte) num2;
                    return buffer2;
                }
                case LantevioDongleSettingTypes.ARTNET_UNIVERSE_NUMBER:
                    if (!(settingValue_ is DonglePortSettingValue_ArtnetUniverseNumber))
                    {
                        throw new ArgumentException("Parameter settingValue_ is not of type DonglePortSettingValue_DmxMode");
                    }
                    DonglePortSettingValue_ArtnetUniverseNumber number3 = (DonglePortSettingValue_ArtnetUniverseNumber) settingValue_;
                    // Accepts 0 to 65535, the span that the split below can represent.
                    if ((number3.UniveseNumber < 0) || (number3.UniveseNumber > 0xffff))
                    {
                        throw new ArgumentException("Invalid Artnet Universe number (range is 0 to 65535 for Artnet 3).");
                    }
                    buffer2 = new byte[7];
                    buffer2[0] = number3.PortNumber;
                    buffer2[1] = (byte) (num >> 8);
                    buffer2[2] = (byte) num;
                    // The universe is split into net (bits 8 and up) at 3, the sub-net nibble at 4
                    // and the low nibble at both 5 and 6; 291 (0x123) gives 1, 2, 3, 3. The
                    // dongle-info decoders rebuild a universe the same way, as (net << 8) + (sub
                    // << 4) + switch.
                    buffer2[3] = (byte) (number3.UniveseNumber / 0x100);
                    buffer2[4] = (byte) ((number3.UniveseNumber & 240) / 0x10);
                    buffer2[5] = (byte) (number3.UniveseNumber & 15);
                    buffer2[6] = (byte) (number3.UniveseNumber & 15);
                    return buffer2;

                case LantevioDongleSettingTypes.DMX_PRIORITY:
                    if (!(settingValue_ is DonglePortSettingValue_DmxPriority))
                    {
                        throw new ArgumentException("Parameter settingValue_ is not of type DonglePortSettingValue_RdmMode");
                    }
                    // Only byte 3 is set, to DmxPacketsPerRdmPacket; byte 4 stays zero.
                    buffer2 = new byte[5];
                    buffer2[0] = ((DonglePortSettingValue_DmxPriority) settingValue_).PortNumber;
                    buffer2[1] = (byte) (num >> 8);
                    buffer2[2] = (byte) num;
                    buffer2[3] = ((DonglePortSettingValue_DmxPriority) settingValue_).DmxPacketsPerRdmPacket;
                    return buffer2;

                case LantevioDongleSettingTypes.DMX_RATE:
                    if (!(settingValue_ is DonglePortSettingValue_DmxRate))
                    {
                        throw new ArgumentException("Parameter settingValue_ is ot of type DonglePortSettingValue_DmxRate");
                    }
                    buffer2 = new byte[5];
                    buffer2[0] = ((DonglePortSettingValue_DmxRate) settingValue_).PortNumber;
                    buffer2[1] = (byte) (num >> 8);
                    buffer2[2] = (byte) num;
                    // rate is written high byte first at 3 and 4.
                    buffer2[3] = (byte) (((DonglePortSettingValue_DmxRate) settingValue_).rate >> 8);
                    buffer2[4] = (byte) ((DonglePortSettingValue_DmxRate) settingValue_).rate;
                    return buffer2;

                case LantevioDongleSettingTypes.sACN_UNIVERSE_NUMBER:
                    if (!(settingValue_ is DonglePortSettingValue_sACNUniverse))
                    {
                        throw new ArgumentException("Parameter settingValue_ is not of type DonglePortSettingValue_sACNUniverse");
                    }
                    buffer2 = new byte[5];
                    buffer2[0] = ((DonglePortSettingValue_sACNUniverse) settingValue_).PortNumber;
                    buffer2[1] = (byte) (num >> 8);
                    buffer2[2] = (byte) num;
                    // The universe is written high byte first at 3 and 4, the same big-endian
                    // pairs that DecodeDongleInfo_D1D2 reads sACN universes from.
                    buffer2[3] = (byte) (((DonglePortSettingValue_sACNUniverse) settingValue_).universe >> 8);
                    buffer2[4] = (byte) ((DonglePortSettingValue_sACNUniverse) settingValue_).universe;
                    return buffer2;
            }
            // Reached for setting types that have no case, such as DONGLE_INFO.
            return null;
        }

        /// <summary>
        /// Produces fixedLength bytes: the ASCII bytes of input_ followed by zero bytes, so "abc"
        /// with 32 gives 3 character bytes and 29 zeros. Encoding.ASCII turns characters outside
        /// ASCII into '?'.
        /// </summary>
        private static byte[] Encode_FixedLengthAscii(string input_, int fixedLength = 0x20)
        {
            // The cut is always to 32 characters, whatever fixedLength is, so fixedLength must be
            // at least the cut length or the copy below throws; Encode_DongleSetSetting and
            // Encode_HelloBody both pass 32.
            if (input_.Length > 0x20)
            {
                input_ = input_.Substring(0, 0x20);
            }
            byte[] bytes = System.Text.Encoding.ASCII.GetBytes(input_);
            byte[] buffer2 = new byte[fixedLength];
            Array.Copy(bytes, 0, buffer2, 0, bytes.Length);
            // The pad byte is the ASCII encoding of '\0', which is 0.
            byte num = System.Text.Encoding.ASCII.GetBytes(new char[1])[0];
            for (int i = 0; i < (fixedLength - bytes.Length); i++)
            {
                buffer2[bytes.Length + i] = num;
            }
            return buffer2;
        }

        internal static byte[] Encode_HelloBody(PacketValue_LantevioHello input_)
        {
            // 124-byte body: protocol version 2 at 0 and 1, software name at 2 to 33, 10-character
            // version at 34 to 43, challenge-1 response at 44 to 107 and challenge-2 challenge at
            // 108 to 122; byte 123 stays zero.
            byte[] destinationArray = new byte[0x7c];
            destinationArray[0] = 0;
            destinationArray[1] = 2;
            Array.Copy(Encode_FixedLengthAscii("EtherLight_Browser", 0x20), 0, destinationArray, 2, 0x20);
            // This version text is exactly 10 ASCII characters, which matches the 10 bytes copied.
            Array.Copy(System.Text.Encoding.ASCII.GetBytes("20111111.1"), 0, destinationArray, 0x22, 10);
            // EncryptionChallenge1Response needs at least 64 bytes and
            // EncryptionChallenge2Challenge at least 15, or Array.Copy throws.
            Array.Copy(input_.EncryptionChallenge1Response, 0, destinationArray, 0x2c, 0x40);
            Array.Copy(input_.EncryptionChallenge2Challenge, 0, destinationArray, 0x6c, 15);
            return destinationArray;
        }

        /// <summary>
        /// Prefixes a TCP packet with 11 bytes: four fixed bytes, the fourth being 2 as in
        /// LantevioProtocolVersion; the count at 4 and 5; the total length, header included, at 6
        /// and 7; a 1 at 8; and the function code at 9 and 10. The body follows. A 3-byte body
        /// gives length 14, written as 0x00 0x0E.
        /// </summary>
        internal static byte[] Encode_TcpHeader(ushort count_, LantevioOverTcpFunctions function_, byte[] bodyBytes_)
        {
            // The length is a ushort, so a body over 65524 bytes wraps it to a small value and
            // filling the array then throws.
            ushort num = (bodyBytes_ != null) ? ((ushort) (11 + bodyBytes_.Length)) : ((ushort) 11);
            byte[] destinationArray = new byte[num];
            destinationArray[0] = 0x42;
            destinationArray[1] = 0x4a;
            destinationArray[2] = 80;
            destinationArray[3] = 2;
            destinationArray[4] = (byte) (count_ >> 8);
            destinationArray[5] = (byte) count_;
            destinationArray[6] = (byte) (num >> 8);
            destinationArray[7] = (byte) num;
            destinationArray[8] = 1;
            ushort value = T_LantevioValueConverters.GetValue(function_);
            destinationArray[9] = (byte) (value >> 8);
            destinationArray[10] = (byte) value;
            if (bodyBytes_ != null)
            {
                Array.Copy(bodyBytes_, 0, destinationArray, 11, bodyBytes_.Length);
            }
            return destinationArray;
        }

        /// <summary>
        /// Reads an announce body: brand at 1 and 2, model name at 3 to 7, firmware text at 8 to
        /// 17, friendly name at 18 to 49, IP address at 50 to 53 and subnet mask at 54 to 57, so
        /// input_ needs at least 58 bytes. The serial number comes from serialNumber_, not from
        /// input_.
        /// </summary>
        internal static DatagramValue_Lantevio2Announce Decode_AnnounceInformation(byte[] input_, string serialNumber_)
        {
            byte[] destinationArray = new byte[2];
            Array.Copy(input_, 1, destinationArray, 0, 2);
            LantevioDeviceBrands lantevioDeviceBrand = T_LantevioValueConverters.GetLantevioDeviceBrand(BigEndianBitConverter.ToUInt16(destinationArray, 0));
            byte[] buffer2 = new byte[5];
            Array.Copy(input_, 3, buffer2, 0, 5);
            DongleModels modelName = T_ModelNameExpert.GetModelName(Decode_FixedLengthAscii(buffer2));
            byte[] buffer3 = new byte[10];
            Array.Copy(input_, 8, buffer3, 0, 10);
            string str = System.Text.Encoding.ASCII.GetString(buffer3);
            double result = 0.0;
            // en-GB uses '.' as the decimal separator, so "20111111.1" parses to 20111111.1; text
            // that fails to parse leaves the version at 0.
            double.TryParse(str, NumberStyles.Number, CultureInfo.GetCultureInfo("en-GB"), out result);
            byte[] buffer4 = new byte[0x20];
            Array.Copy(input_, 0x12, buffer4, 0, 0x20);
            string str2 = Decode_FixedLengthAscii(buffer4);
            byte[] addressBytes = new byte[4];
            Array.Copy(input_, 50, addressBytes, 0, 4);
            IPAddress address = new IPAddress(addressBytes);
            byte[] buffer6 = new byte[4];
            Array.Copy(input_, 0x36, buffer6, 0, 4);
            IPAddress subnetMask = new IPAddress(buffer6);
            return new DatagramValue_Lantevio2Announce { 
                DeviceBrand = lantevioDeviceBrand, ModelName = modelName, FirmwareVersion = result, FriendlyName = str2, IpAddress = address, SubnetMask = subnetMask, SerialNumber = serialNumber_
            };
        }

        /// <summary>
        /// Returns decoded info only when bytes 1 and 2 name DONGLE_INFO, with the layout chosen by
        /// modelName_; any other setting type or model gives null.
        /// </summary>
        internal static IValidatableValues Decode_DongleGetSetting_Response(byte[] input_, DongleModels modelName_)
        {
            if (T_LantevioValueConverters.GetLantevioDongleSettingType((ushort) ((input_[1] << 8) + input_[2])) != LantevioDongleSettingTypes.DONGLE_INFO)
            {
                return null;
            }
            switch (modelName_)
            {
                case DongleModels.D1:
                case DongleModels.C1:
                case DongleModels.E1:
                case DongleModels.D2:
                case DongleModels.D1_ALLDMX_MODE_1:
                    return DecodeDongleInfo_D1D2(input_);

                case DongleModels.A1:
                    return DecodeDongleInfo_A1(input_);
            }
            return null;
        }

        /// <summary>
        /// Decodes the A1 layout, which has one SwIn and one SwOut byte. The network addresses,
        /// name, MAC and UID sit at the same offsets as in the D1/D2 layout, and raw
        /// protocol-version, brand and model-name fields are added. Reads reach index 107, so
        /// input_ needs at least 108 bytes.
        /// </summary>
        private static DongleSettingValue_A1DongleInfo DecodeDongleInfo_A1(byte[] input_)
        {
            DongleSettingValue_A1DongleInfo info = new DongleSettingValue_A1DongleInfo();
            byte[] addressBytes = new byte[4];
            for (int i = 4; i < 8; i++)
            {
                addressBytes[i - 4] = input_[i];
            }
            info.IpAddress = new IPAddress(addressBytes);
            for (int j = 8; j < 12; j++)
            {
                addressBytes[j - 8] = input_[j];
            }
            info.SubnetMask = new IPAddress(addressBytes);
            for (int k = 12; k < 0x10; k++)
            {
                addressBytes[k - 12] = input_[k];
            }
            info.DefaultGateway = new IPAddress(addressBytes);
            byte[] input = new byte[0x20];
            Array.Copy(input_, 0x10, input, 0, 0x20);
            info.FriendlyName = Decode_FixedLengthAscii(input);
            byte[] address = new byte[6];
            for (int m = 0x30; m < 0x36; m++)
            {
                address[m - 0x30] = input_[m];
            }
            info.MacAddress = new PhysicalAddress(address);
            address = new byte[6];
            for (int n = 0x36; n < 60; n++)
            {
                address[n - 0x36] = input_[n];
            }
            info.Uid = new PhysicalAddress(address);
            // Protocol version and brand are kept as raw big-endian numbers; the brand is not
            // passed through GetLantevioDeviceBrand as it is in Decode_WelcomeBody.
            info.desiredProtocolVer = BigEndianBitConverter.ToUInt16(input_, 60);
            info.deviceBrand = BigEndianBitConverter.ToUInt16(input_, 0x3e);
            info.modelName = new byte[5];
            for (int num3 = 0x40; num3 < 0x45; num3++)
            {
                info.modelName[num3 - 0x40] = input_[num3];
            }
            string str = "";
            // The firmware text is built one char per byte from offsets 69 to 78 and parsed as in
            // the announce decoder, giving 0 on failure.
            for (int num4 = 0; num4 < 10; num4++)
            {
                byte num5 = input_[num4 + 0x45];
                char ch = (char) num5;
                str = str + ch.ToString();
            }
            double result = 0.0;
            double.TryParse(str, NumberStyles.Number, CultureInfo.GetCultureInfo("en-GB"), out result);
            info.FirmwareVersion = result;
            info.NetSwitch = input_[0x4f];
            info.SubSwitch = input_[80];
            info.PortDmxModes = new Dictionary<int, DmxModes>();
            MapDmxModeByteToEnum(info.PortDmxModes, input_[0x51]);
            info.Rdm_mode = input_[0x52];
            info.SwIn = input_[0x53];
            info.SwOut = input_[0x57];
            // The universe is (net << 8) + (sub << 4) + switch: net 1, sub 2 and SwOut 3 give 256
            // + 32 + 3 = 291.
            info.ArtnetToDmx_UniverseNumber = (ushort) ((info.NetSwitch << 8) + (info.SubSwitch << 4) + info.SwOut);
            info.DmxToArtnet_UniverseNumber = (ushort) ((info.NetSwitch << 8) + (info.SubSwitch << 4) + info.SwIn);
            info.IpMode = (LantevioDongleIpAddressModes) input_[0x5b];
            for (int num6 = 0; num6 < 10; num6++)
            {
                info.serialNumber = info.serialNumber + ((char) input_[num6 + 0x5c]);
            }
            info.AttachedUid = new byte[6];
            for (int num7 = 0; num7 < 6; num7++)
            {
                info.AttachedUid[num7] = input_[num7 + 0x66];
            }
            return info;
        }

        /// <summary>
        /// Builds only the 30-byte UDP header; bodyLength_ is added to the header size to give the
        /// total length at 26 and 27. The header also holds the four fixed bytes used in the TCP
        /// header, 10 session-id bytes at 4 to 13, 10 serial bytes at 14 to 23, the count at 24 and
        /// 25 and the function code at 28 and 29.
        /// </summary>
        internal static byte[] Encode_Lantevio2UdpHeader(byte[] programSessionId_, string dongleSerialNumber_, ushort count_, ushort bodyLength_, LantevioOverUdpFunctions function_)
        {
            byte[] destinationArray = new byte[0x1e];
            destinationArray[0] = 0x42;
            destinationArray[1] = 0x4a;
            destinationArray[2] = 80;
            destinationArray[3] = 2;
            byte[] bytes = System.Text.Encoding.ASCII.GetBytes(dongleSerialNumber_);
            // programSessionId_ needs at least 10 bytes and dongleSerialNumber_ at least 10 ASCII
            // characters; only the first 10 of each are used.
            for (int i = 0; i < 10; i++)
            {
                destinationArray[4 + i] = programSessionId_[i];
                destinationArray[14 + i] = bytes[i];
            }
            destinationArray[0x18] = (byte) (count_ >> 8);
            destinationArray[0x19] = (byte) count_;
            // A 512-byte body gives 542, written as 0x02 0x1E; the sum is cut to 16 bits, so
            // bodies over 65505 bytes wrap.
            destinationArray[0x1a] = (byte) ((bodyLength_ + 30) >> 8);
            destinationArray[0x1b] = (byte) (bodyLength_ + 30);
            ushort num3 = T_LantevioValueConverters.GetValue(function_);
            destinationArray[0x1c] = (byte) (num3 >> 8);
            destinationArray[0x1d] = (byte) num3;
            return destinationArray;
        }

        /// <summary>
        /// Decodes the D1/D2 layout, which has two DMX ports and four switch bytes each for input
        /// and output. Offsets 4 to 91 are read unguarded, so input_ needs at least 92 bytes; the
        /// sACN block at 108 to 115 is read inside a try.
        /// </summary>
        private static DongleSettingValue_D1D2DongleInfo DecodeDongleInfo_D1D2(byte[] input_)
        {
            DongleSettingValue_D1D2DongleInfo info = new DongleSettingValue_D1D2DongleInfo();
            byte[] addressBytes = new byte[4];
            for (int i = 0; i < 4; i++)
            {
                addressBytes[i] = input_[i + 4];
            }
            info.IpAddress = new IPAddress(addressBytes);
            for (int j = 0; j < 4; j++)
            {
                addressBytes[j] = input_[j + 8];
            }
            info.SubnetMask = new IPAddress(addressBytes);
            for (int k = 0; k < 4; k++)
            {
                addressBytes[k] = input_[k + 12];
            }
            info.DefaultGateway = new IPAddress(addressBytes);
            byte[] sourceArray = new byte[0x20];
            Array.Copy(input_, 0x10, sourceArray, 0, 0x20);
            info.FriendlyName = Decode_FixedLengthAscii(sourceArray);
            byte[] address = new byte[6];
            for (int m = 0; m < 6; m++)
            {
                address[m] = input_[m + 0x30];
            }
            info.MacAddress = new PhysicalAddress(address);
            address = new byte[6];
            for (int n = 0; n < 6; n++)
            {
                address[n] = input_[n + 0x36];
            }
            info.Uid = new PhysicalAddress(address);
            string str = "";
            for (int num3 = 0; num3 < 10; num3++)
            {
                byte num4 = input_[num3 + 0x45];
                char ch = (char) num4;
                str = str + ch.ToString();
            }
            double result = 0.0;
            double.TryParse(str, NumberStyles.Number, CultureInfo.GetCultureInfo("en-GB"), out result);
            info.FirmwareVersion = result;
            info.NetSwitch = input_[0x4f];
            info.SubSwitch = input_[80];
            info.PortDmxModes = new Dictionary<int, DmxModes>();
            MapDmxModeByteToEnum(info.PortDmxModes, input_[0x51]);
            info.Rdm_mode = input_[0x52];
            // SwIn and SwOut are keyed 1 to 4 from offsets 83 to 86 and 87 to 90, but universe
            // numbers are computed only for keys 1 and 2.
            info.SwIn = new Dictionary<int, byte>();
            info.SwOut = new Dictionary<int, byte>();
            for (int num5 = 0; num5 < 4; num5++)
            {
                info.SwIn[num5 + 1] = input_[num5 + 0x53];
                info.SwOut[num5 + 1] = input_[num5 + 0x57];
            }
            info.ArtnetToDmx_UniverseNumber = new Dictionary<int, ushort>();
            info.DmxToArtnet_UniverseNumber = new Dictionary<int, ushort>();
            info.ArtnetToDmx_UniverseNumber[1] = (ushort) ((info.NetSwitch << 8) + (info.SubSwitch << 4) + info.SwOut[1]);
            info.DmxToArtnet_UniverseNumber[1] = (ushort) ((info.NetSwitch << 8) + (info.SubSwitch << 4) + info.SwIn[1]);
            info.ArtnetToDmx_UniverseNumber[2] = (ushort) ((info.NetSwitch << 8) + (info.SubSwitch << 4) + info.SwOut[2]);
            info.DmxToArtnet_UniverseNumber[2] = (ushort) ((info.NetSwitch << 8) + (info.SubSwitch << 4) + info.SwIn[2]);
            // An input shorter than 116 bytes throws inside this block, and the catch keeps only
            // the entries added so far. With 110 bytes, only key 0 is set and the correction below
            // is skipped.
            try
            {
                // SacnUniverse keys run 0 to 3, unlike the 1-based keys of SwIn, SwOut and
                // PortDmxModes.
                info.SacnUniverse = new Dictionary<int, ushort>();
                info.SacnUniverse[0] = (ushort) ((input_[0x6c] << 8) + input_[0x6d]);
                info.SacnUniverse[1] = (ushort) ((input_[110] << 8) + input_[0x6f]);
                info.SacnUniverse[2] = (ushort) ((input_[0x70] << 8) + input_[0x71]);
                info.SacnUniverse[3] = (ushort) ((input_[0x72] << 8) + input_[0x73]);
                for (int num6 = 0; num6 < 4; num6++)
                {
                    // A universe of 0, or of 64000 (0xFA00) and above, is replaced by 1; 63999 is
                    // kept.
                    if ((info.SacnUniverse[num6] == 0) || (info.SacnUniverse[num6] >= 0xfa00))
                    {
                        info.SacnUniverse[num6] = 1;
                    }
                }
            }
            catch
            {
            }
            // IpMode is read after the try, so it is set even when the sACN block fails.
            info.IpMode = (LantevioDongleIpAddressModes) input_[0x5b];
            return info;
        }

        /// <summary>
        /// Success means byte 3, right after the port and setting-code prefix, equals 1; any other
        /// value gives false, and input_ needs at least 4 bytes.
        /// </summary>
        internal static bool Decode_AllSetSetting_Response(byte[] input_)
        {
            return (input_[3] == 1);
        }

        /// <summary>
        /// The low nibble gives port 1's mode and the high nibble port 2's; codes 0 to 6 map to
        /// modes and the rest to UNKNOWN, so 0x42 gives LANTEVIO_TO_DMX on port 1 and ARTNET_TO_DMX
        /// on port 2. Add throws if key 1 or 2 is already present.
        /// </summary>
        private static void MapDmxModeByteToEnum(Dictionary<int, DmxModes> DmxModesInPortToDisplay, byte input_)
        {
            byte num = (byte) (input_ & 15);
            byte num2 = (byte) ((input_ >> 4) & 15);
            switch (num)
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
                    DmxModesInPortToDisplay.Add(1, DmxModes.DMX_STREAM_NOT_AVAILABLE);
                    break;

                case 4:
                    DmxModesInPortToDisplay.Add(1, DmxModes.ARTNET_TO_DMX);
                    break;

                case 5:
                    DmxModesInPortToDisplay.Add(1, DmxModes.DMX_TO_ARTNET);
                    break;

                case 6:
                    DmxModesInPortToDisplay.Add(1, DmxModes.sACN_TO_DMX);
                    break;

                default:
                    DmxModesInPortToDisplay.Add(1, DmxModes.UNKNOWN);
                    break;
            }
            switch (num2)
            {
                case 0:
                    DmxModesInPortToDisplay.Add(2, DmxModes.DMX_OFF);
                    return;

                case 1:
                    DmxModesInPortToDisplay.Add(2, DmxModes.DMX_INPUT);
                    return;

                case 2:
                    DmxModesInPortToDisplay.Add(2, DmxModes.LANTEVIO_TO_DMX);
                    return;

                case 3:
                    DmxModesInPortToDisplay.Add(2, DmxModes.DMX_STREAM_NOT_AVAILABLE);
                    return;

                case 4:
                    DmxModesInPortToDisplay.Add(2, DmxModes.ARTNET_TO_DMX);
                    return;

                case 5:
                    DmxModesInPortToDisplay.Add(2, DmxModes.DMX_TO_ARTNET);
                    return;

                case 6:
                    DmxModesInPortToDisplay.Add(2, DmxModes.sACN_TO_DMX);
                    return;
            }
            DmxModesInPortToDisplay.Add(2, DmxModes.UNKNOWN);
        }

        /// <summary>
        /// Strips trailing bytes equal to the ASCII encoding of '\0' (0) and decodes the rest;
        /// interior zeros and trailing spaces stay. input_ must not be empty, since the loop reads
        /// the last byte first.
        /// </summary>
        private static string Decode_FixedLengthAscii(byte[] input_)
        {
            byte num = System.Text.Encoding.ASCII.GetBytes(new char[1])[0];
            int num2 = input_.Length;
            // The decrement runs only after a zero is found and stops at 0: a non-zero byte
            // followed by two zeros shrinks 3 to 2 to 1 and gives a one-character string, while
            // three zeros shrink to 0 and give the empty string.
            while ((input_[num2 - 1] == num) && (--num2 != 0))
            {
            }
            if (num2 == 0)
            {
                return "";
            }
            byte[] destinationArray = new byte[num2];
            Array.Copy(input_, destinationArray, num2);
            return System.Text.Encoding.ASCII.GetString(destinationArray);
        }

        /// <summary>
        /// Decodes a welcome body: protocol version at 0 and 1, brand at 2 and 3, model at 4 to 8,
        /// firmware text at 9 to 18, serial number at 19 to 28, friendly name at 29 to 60 and a
        /// 15-byte challenge at 61 to 75, so input_ needs at least 76 bytes.
        /// </summary>
        internal static PacketValue_LantevioWelcome Decode_WelcomeBody(byte[] input_)
        {
            // Encoding.ASCII gives one char per byte, so the Substring indexes below equal byte
            // offsets.
            string str = System.Text.Encoding.ASCII.GetString(input_);
            PacketValue_LantevioWelcome welcome = new PacketValue_LantevioWelcome {
                DesiredProtocolVersion = (ushort) ((input_[0] << 8) + input_[1])
            };
            welcome.DeviceBrand = T_LantevioValueConverters.GetLantevioDeviceBrand((input_[2] << 8) + input_[3]);
            byte[] destinationArray = new byte[5];
            Array.Copy(input_, 4, destinationArray, 0, 5);
            welcome.ModelName = T_ModelNameExpert.GetModelName(Decode_FixedLengthAscii(destinationArray));
            double result = 0.0;
            double.TryParse(str.Substring(9, 10), NumberStyles.Number, CultureInfo.GetCultureInfo("en-GB"), out result);
            welcome.FirmwareVersion = result;
            // The serial number keeps all 10 characters; unlike the friendly name, it has no
            // trailing zeros stripped.
            welcome.SerialNumber = str.Substring(0x13, 10);
            byte[] buffer2 = new byte[0x20];
            Array.Copy(input_, 0x1d, buffer2, 0, 0x20);
            welcome.FriendlyName = Decode_FixedLengthAscii(buffer2);
            welcome.EncryptionChallenge1 = new byte[15];
            Array.Copy(input_, 0x3d, welcome.EncryptionChallenge1, 0, 15);
            return welcome;
        }

        /// <summary>
        /// Copies the first 64 bytes of input_, which must have at least that many, as the
        /// challenge-2 response; any further bytes are ignored.
        /// </summary>
        internal static PacketValue_LantevioHelloResponse Decode_HelloResponse(byte[] input_)
        {
            PacketValue_LantevioHelloResponse response = new PacketValue_LantevioHelloResponse { EncryptionChallenge2Response = new byte[0x40] };
            Array.Copy(input_, 0, response.EncryptionChallenge2Response, 0, 0x40);
            return response;
        }

        /// <summary>
        /// Reads the command code from bytes 1 and 2 and everything from byte 4 on as Data. Byte 0,
        /// where Encode_CommandBody puts the port number, and byte 3 are not read. With 4 bytes or
        /// fewer, Data is left unset.
        /// </summary>
        internal static PacketValue_LantevioCommandResponse Decode_CommandResponse(byte[] input_)
        {
            PacketValue_LantevioCommandResponse response = new PacketValue_LantevioCommandResponse();
            byte[] destinationArray = new byte[2];
            Array.Copy(input_, 1, destinationArray, 0, 2);
            LantevioOverTcpCommands command = T_LantevioValueConverters.GetLantevioOverTcpCommandType(BigEndianBitConverter.ToUInt16(destinationArray, 0));
            response.Command = command;
            if (input_.Length > 4)
            {
                byte[] buffer2 = new byte[input_.Length - 4];
                Array.Copy(input_, 4, buffer2, 0, input_.Length - 4);
                response.Data = buffer2;
            }
            return response;
        }
    }
}
