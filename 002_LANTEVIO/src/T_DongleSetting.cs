/*
 * Setting value structs for a dongle's IP configuration, its identity numbers and its friendly
 * name, each reporting IsValid through IValidatableValues; Encode_DongleSetSetting reads their
 * fields into setting packets.
 */
namespace LANTEVIO
{
    using System.Net;
    using System.Net.NetworkInformation;

    internal struct DongleSettingValue_IpAddress : IValidatableValues
    {
        internal LantevioDongleIpAddressModes IpAddressMode;
        internal IPAddress IpAddress;
        internal IPAddress SubnetMask;
        internal IPAddress DefaultGateway;
        public bool IsValid
        {
            get
            {
                // The mode field is not checked; only the three addresses must be set.
                return ((this.IpAddress != null) && (this.SubnetMask != null)) && (this.DefaultGateway != null);
            }
        }
    }

    internal struct DongleSettingValue_MacAddressUidSerialNumber : IValidatableValues
    {
        internal PhysicalAddress MacAddress;
        internal PhysicalAddress Uid;
        internal string SerialNumber;
        public bool IsValid
        {
            get
            {
                // Only an empty serial number fails here; Encode_DongleSetSetting separately
                // requires exactly 10 characters.
                return ((this.MacAddress != null) && (this.Uid != null) && (this.SerialNumber != ""));
            }
        }
    }

    internal struct DongleSettingValue_FriendlyName : IValidatableValues
    {
        internal string FriendlyName;
        public bool IsValid
        {
            get
            {
                // Any name passes; encoding later cuts it to 32 characters.
                return true;
            }
        }
    }
}
