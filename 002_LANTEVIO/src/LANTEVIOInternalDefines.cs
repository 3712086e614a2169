/*
 * Defines the internal value types that hold dongle settings, per-port setting changes, TCP
 * handshake and command packets, and UDP announce datagrams. Each type except the exception
 * exposes an IsValid check through IValidatableValues, which tests that the required fields are
 * filled and in range. The structs carry data only and call nothing else.
 */
using System;
using System.Net;
using System.Net.NetworkInformation;

using CommonLibrary;

namespace LANTEVIO
{
    /// <summary>
    /// Carries no message or data, so callers can tell it apart only by its type.
    /// </summary>
    internal class EndReceiverException : Exception
    { public EndReceiverException() { } }

    /// <summary>
    /// Per-port settings are keyed by port number, SacnUniverse from 0 for port 1; only SwIn, SwOut and
    /// SacnUniverse are required to exist for IsValid.
    /// </summary>
    internal struct DongleSettingValue_D1D2DongleInfo : ICommonDongleInfo, IArtnetNode, IValidatableValues
    {
        public IPAddress IpAddress { get; set; }
        public IPAddress SubnetMask { get; set; }
        public IPAddress DefaultGateway { get; set; }
        public LantevioDongleIpAddressModes IpMode { get; set; }
        public string FriendlyName { get; set; }
        public PhysicalAddress MacAddress { get; set; }
        public double FirmwareVersion { get; set; }
        public string serialNumber { get; set; }
        public System.Byte NetSwitch { get; set; }
        public System.Byte SubSwitch {get; set;}
        public PhysicalAddress Uid;

        /// <summary>
        /// PortDmxModes, Rdm_mode and the two universe-number dictionaries are not checked by
        /// IsValid, so they may still be null in a value that reports valid.
        /// </summary>
        public System.Collections.Generic.Dictionary<int, DmxModes> PortDmxModes;

        public byte  Rdm_mode;
        public System.Collections.Generic.Dictionary<int, System.Byte> SwIn;
        public System.Collections.Generic.Dictionary<int, System.Byte> SwOut;
        public System.Collections.Generic.Dictionary<int, ushort> ArtnetToDmx_UniverseNumber;
        public System.Collections.Generic.Dictionary<int, ushort> DmxToArtnet_UniverseNumber;
        public System.Collections.Generic.Dictionary<int, ushort> SacnUniverse;


        /// <summary>
        /// Needs the address fields, MAC, Uid and the SwIn, SwOut and SacnUniverse dictionaries to
        /// be non-null, and FirmwareVersion to be nonzero. IpMode, FriendlyName, NetSwitch and
        /// SubSwitch are not checked, and a default struct fails because its references are null.
        /// </summary>
        public bool IsValid { get { return IpAddress != null && SubnetMask != null && DefaultGateway != null && MacAddress != null
                    && FirmwareVersion != 0 && serialNumber != "" && Uid != null && SwIn != null && SwOut != null && SacnUniverse != null; } }
    }

    /// <summary>
    /// Holds SwIn, SwOut and the universe numbers as single values instead of per-port
    /// dictionaries, so IsValid has no collections to check.
    /// </summary>
    internal struct DongleSettingValue_A1DongleInfo : ICommonDongleInfo, IArtnetNode, IValidatableValues
    {
        public IPAddress IpAddress { get; set; }
        public IPAddress SubnetMask { get; set; }
        public IPAddress DefaultGateway { get; set; }
        public LantevioDongleIpAddressModes IpMode { get; set; }
        public string FriendlyName { get; set; }
        public PhysicalAddress MacAddress { get; set; }
        public double FirmwareVersion { get; set; }
        public string serialNumber { get; set; }
        public System.Byte NetSwitch { get; set; }
        public System.Byte SubSwitch { get; set; }

        public System.UInt16 desiredProtocolVer;
        public System.UInt16 deviceBrand;
        public System.Byte[] modelName;
        public PhysicalAddress Uid;
        public System.Byte[] AttachedUid;

        public System.Collections.Generic.Dictionary<int, DmxModes> PortDmxModes;

        public System.Byte Rdm_mode;
        public System.Byte SwIn;
        public System.Byte SwOut;
        public System.UInt16 ArtnetToDmx_UniverseNumber;
        public System.UInt16 DmxToArtnet_UniverseNumber;

        public bool IsValid
        {
            get
            {
                // AttachedUid takes the place of the dictionary checks; desiredProtocolVer,
                // deviceBrand and modelName are not checked.
                return IpAddress != null && SubnetMask != null && DefaultGateway != null && MacAddress != null
                    && FirmwareVersion != 0 && serialNumber != "" && Uid != null && AttachedUid != null;
            }
        }
    }

    internal struct DonglePortSettingValue_DmxSource : IValidatableValues, IPortNumber
    {
        byte portNumber;
        public byte PortNumber { get { return portNumber; } set { portNumber = value; } }
        internal DmxModes DmxSource;

        /// <summary>
        /// Port 0 is rejected, so port numbers start at 1 for this and the other port setting
        /// structs below.
        /// </summary>
        public bool IsValid { get { return DmxSource != DmxModes.UNASSIGNED && PortNumber != 0; } }
    }

    internal struct DonglePortSettingValue_ArtnetUniverseNumber : IValidatableValues, IPortNumber
    {
        byte portNumber;
        public byte PortNumber { get { return portNumber; } set { portNumber = value; } }

        internal System.UInt16 UniveseNumber;

        /// <summary>
        /// Only the port is checked, so any UniveseNumber, including 0, is accepted.
        /// </summary>
        public bool IsValid { get { return PortNumber != 0; } }
    }

    internal struct DonglePortSettingValue_DmxPriority : IValidatableValues, IPortNumber
    {
        byte portNumber;
        public byte PortNumber { get { return portNumber; } set { portNumber = value; } }

        internal System.Byte DmxPacketsPerRdmPacket;

        /// <summary>
        /// A DmxPacketsPerRdmPacket of 0 is rejected, so the ratio must be at least 1.
        /// </summary>
        public bool IsValid { get { return DmxPacketsPerRdmPacket != 0 && PortNumber != 0; } }
    }

    internal struct DonglePortSettingValue_DmxRate : IValidatableValues, IPortNumber
    {
        byte portNumber;
        public byte PortNumber { get { return portNumber; } set { portNumber = value; } }
        internal ushort rate;
        /// <summary>
        /// The rate itself is not range-checked.
        /// </summary>
        public bool IsValid {get {return PortNumber != 0;} }
    }


    internal struct DonglePortSettingValue_sACNUniverse : IValidatableValues, IPortNumber
    {
        byte portNumber;
        public byte PortNumber { get { return portNumber; } set { portNumber = value; } }
        internal System.UInt16 universe;

        /// <summary>
        /// Accepts universes 1 through 63999. For example, 1 and 63999 pass, while 0 and 64000
        /// fail.
        /// </summary>
        public bool IsValid { get { return PortNumber != 0 && universe != 0 && universe < 64000; } }
    }

    internal struct PacketValue_LantevioWelcome : IValidatableValues
    {
        internal System.UInt16 DesiredProtocolVersion;
        internal LantevioDeviceBrands DeviceBrand;
        internal DongleModels ModelName;
        internal double FirmwareVersion;
        internal string SerialNumber;
        internal string FriendlyName;
        
        internal System.Byte[] EncryptionChallenge1; //BYTE[15]

        public bool IsValid
        {
            get
            {
                // Reading EncryptionChallenge1.Length throws a NullReferenceException if the array
                // is null, instead of returning false. The same holds for the array checks in the
                // Hello and HelloResponse structs. DeviceBrand and ModelName must both be known
                // here, but FriendlyName is not checked.
                return DesiredProtocolVersion > 0
                    && DeviceBrand != LantevioDeviceBrands.UNKNOWN
                    && ModelName != DongleModels.UNKNOWN
                    && FirmwareVersion > 0
                    && SerialNumber != ""
                    && EncryptionChallenge1.Length == 15;
            }
        }
    }

    internal struct PacketValue_LantevioHello : IValidatableValues
    {
        internal System.Byte[] EncryptionChallenge1Response; //Byte[64]
        internal System.Byte[] EncryptionChallenge2Challenge; //BYTE[15]
        /// <summary>
        /// Both arrays must have exact lengths: 64 bytes for the answer to the peer's 15-byte
        /// challenge and 15 bytes for the new challenge sent back.
        /// </summary>
        public bool IsValid {get {return EncryptionChallenge1Response.Length==64 && EncryptionChallenge2Challenge.Length==15;} }
    }

    internal struct PacketValue_LantevioHelloResponse : IValidatableValues
    {
        internal System.Byte[] EncryptionChallenge2Response; //Byte[64]
        /// <summary>
        /// The answer to the second challenge must be exactly 64 bytes, the same size as the first
        /// answer.
        /// </summary>
        public bool IsValid {get {return EncryptionChallenge2Response.Length==64;} }
    }

    internal struct PacketValue_LantevioCommand : IValidatableValues
    {
        internal byte PortNumber;
        internal LantevioOverTcpCommands Command;
        internal byte[] Data;
        public bool IsValid
        {
            get
            {
                // Port 0 is rejected first, before any command or payload checks.
                if (PortNumber == 0) return false;
                if (Command == LantevioOverTcpCommands.UNKNOWN) return false;
                // Only RDM_BYTES and DMX_VALUES carry a payload, and for them the payload is
                // required. For example, DMX_VALUES on port 1 with 512 bytes of Data is valid, but
                // the same command with null or empty Data is not.
                if (Command == LantevioOverTcpCommands.LANTEVIO_TCP_COMMAND_RDM_BYTES
                    || Command == LantevioOverTcpCommands.LANTEVIO_TCP_COMMAND_DMX_VALUES)
                {
                    if (Data == null) return false;
                    if (Data.Length == 0) return false;
                }
                else if (Data != null && Data.Length != 0) return false;
                return true;
            }
        }

    }

    internal struct PacketValue_LantevioCommandResponse : IValidatableValues
    {
        internal LantevioOverTcpCommands Command;
        internal byte[] Data;
        public bool IsValid
        {
            get
            {
                // Only three response commands can be valid; every other command reaches the final
                // return false. RDM_BYTES and RDM_TIMEOUT need non-empty Data, so RDM_TIMEOUT with
                // an empty array also falls through to false.
                if (Command == LantevioOverTcpCommands.LANTEVIO_TCP_COMMAND_RDM_BYTES || Command == LantevioOverTcpCommands.LANTEVIO_TCP_COMMAND_RDM_TIMEOUT)
                {
                    if (Data != null)
                    { if (Data.Length != 0) return true; }
                }
                // Discovery-complete carries no payload, so both null and empty Data are accepted.
                if (Command == LantevioOverTcpCommands.LANTEVIO_TCP_COMMAND_RDM_DISCOVERY_COMPLETE)
                {
                    if (Data == null) return true;
                    if (Data != null && Data.Length == 0) return true;
                }
                return false;
            }
        }
        
    }

    internal struct DatagramValue_Lantevio1Announce : IValidatableValues
    {
        internal LantevioDeviceBrands DeviceBrand;
        internal DongleModels ModelName;
        internal double FirmwareVersion;
        internal string SerialNumber;
        internal string FriendlyName;
        internal IPAddress IpAddress;

        /// <summary>
        /// DeviceBrand is not checked here, unlike in the welcome packet, so an unknown brand still
        /// passes.
        /// </summary>
        public bool IsValid { get { return ModelName != DongleModels.UNKNOWN && FirmwareVersion != 0 && SerialNumber != "" && IpAddress != null; } }
    }

    internal struct DatagramValue_Lantevio2Announce : IValidatableValues
    {
        internal LantevioDeviceBrands DeviceBrand;
        internal DongleModels ModelName;
        internal double FirmwareVersion;
        internal string SerialNumber;
        internal string FriendlyName;
        internal IPAddress IpAddress;
        internal IPAddress SubnetMask;

        /// <summary>
        /// Matches the first announce format, with SubnetMask added as a further required field.
        /// </summary>
        public bool IsValid { get { return ModelName != DongleModels.UNKNOWN && FirmwareVersion != 0 && SerialNumber != "" && IpAddress != null && SubnetMask != null; } }
    }
}
