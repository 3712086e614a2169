// Stand-in for an RDM lighting device (a device) on a stand-in dongle port.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using static DongleStandIn.StandInDongle;

namespace DongleStandIn
{
    /// <summary>
    /// A stand-in RDM responder (a lighting device on a dongle port), answering whole ANSI E1.20
    /// packets: discovery (unique branch, mute, un-mute) and GET/SET of the PIDs it lists, keeping
    /// its values so that a SET changes the next GET, and NACKing what it does not support. Its
    /// one sensor is a temperature that follows the DMX level at its start address; above the
    /// sensor's normal maximum it reports an over-temperature status message.
    /// </summary>
    public class StandInRdmDevice
    {
        public const byte StartCode = 0xCC, SubStartCode = 0x01;
        const byte DiscoveryCommand = 0x10, GetCommand = 0x20, SetCommand = 0x30;
        const byte Ack = 0, NackReason = 2;
        const ushort NrUnknownPid = 0x0000, NrFormatError = 0x0001, NrUnsupportedCommandClass = 0x0005, NrDataOutOfRange = 0x0006, NrSubDeviceOutOfRange = 0x0009;
        const ushort StsOverTemperature = 0x0021;
        const byte StatusGetLastMessage = 0x01, StatusWarning = 0x03;

        const ushort PidDiscUniqueBranch = 0x0001, PidDiscMute = 0x0002, PidDiscUnMute = 0x0003,
            PidStatusMessages = 0x0030, PidStatusIdDescription = 0x0031, PidSupportedParameters = 0x0050, PidDeviceInfo = 0x0060,
            PidDeviceModelDescription = 0x0080, PidManufacturerLabel = 0x0081, PidDeviceLabel = 0x0082, PidSoftwareVersionLabel = 0x00C0,
            PidDmxStartAddress = 0x00F0, PidSensorDefinition = 0x0200, PidSensorValue = 0x0201, PidRecordSensors = 0x0202, PidIdentifyDevice = 0x1000;

        public StandInRdmDevice(ulong uid_, ushort modelId_, ushort footprint_, ushort startAddress_, string label_, int subDevices_ = 0)
        {
            Uid = uid_;
            ModelId = modelId_;
            Footprint = footprint_;
            StartAddress = startAddress_;
            Label = label_;
            for (int i = 1; i <= subDevices_; i++)
                SubDevices.Add(new StandInRdmDevice(uid_, modelId_, 1, (ushort)(startAddress_ + footprint_ + i - 1), label_ + " sub-device " + i));
        }

        public ulong Uid { get; private set; }
        public ushort ModelId { get; private set; }
        public ushort Footprint { get; private set; }
        public ushort StartAddress;
        public string Label;
        public bool Identify;
        public bool Muted;
        public readonly List<StandInRdmDevice> SubDevices = new List<StandInRdmDevice>();

        // The sensor: temperature in degrees C, range -40 to 150, normal 0 to 60.
        const short SensorMinimum = -40, SensorMaximum = 150, NormalMinimum = 0, NormalMaximum = 60;
        public short Temperature = 20, Lowest = 20, Highest = 20, Recorded = 20;
        bool overTemperatureReported;
        readonly List<byte[]> pendingStatus = new List<byte[]>();
        List<byte[]> lastStatus = new List<byte[]>();

        /// <summary>
        /// The answer to a packet on the line, or null when this responder stays silent.
        /// </summary>
        public byte[] Receive(byte[] packet_, byte[] dmxLevels_)
        {
            if (packet_.Length < 26 || packet_[0] != StartCode || packet_[1] != SubStartCode || packet_.Length != packet_[2] + 2 || !ChecksumIsValid(packet_))
                return null;
            ulong destination = ReadUid(packet_, 3);
            bool broadcast = (destination & 0xFFFFFFFF) == 0xFFFFFFFF && ((destination >> 32) == 0xFFFF || (destination >> 32) == (Uid >> 32));
            if (destination != Uid && !broadcast)
                return null;

            UpdateSensor(dmxLevels_);
            byte commandClass = packet_[20];
            ushort subDevice = Get16(packet_, 18);
            ushort pid = Get16(packet_, 21);
            byte[] data = packet_.Skip(24).Take(packet_[23]).ToArray();

            if (commandClass == DiscoveryCommand)
                return Discovery(packet_, pid, data, broadcast);
            if (broadcast)
            {
                // A broadcast SET always lands on the root device here, whatever the sub-device
                // field says. Under E1.20 that field still picks which sub-device the broadcast
                // SET changes.
                if (commandClass == SetCommand)
                    Set(pid, data);
                return null;
            }
            if (commandClass != GetCommand && commandClass != SetCommand)
                return null;

            // A SET to sub-device 0xFFFF, the E1.20 all-call, gets a sub-device-out-of-range NACK
            // here. E1.20 applies such a SET to every sub-device instead.
            StandInRdmDevice target = subDevice == 0 ? this : subDevice <= SubDevices.Count ? SubDevices[subDevice - 1] : null;
            if (target == null)
                return Answer(packet_, NackReason, Bytes16(NrSubDeviceOutOfRange));
            ushort nack;
            byte[] answer = commandClass == GetCommand ? target.Get(pid, data, out nack) : target.Set(pid, data, out nack);
            return answer != null ? Answer(packet_, Ack, answer) : Answer(packet_, NackReason, Bytes16(nack));
        }

        byte[] Discovery(byte[] packet_, ushort pid_, byte[] data_, bool broadcast_)
        {
            if (pid_ == PidDiscUniqueBranch && data_.Length == 12)
            {
                if (Muted || Uid < ReadUid(data_, 0) || Uid > ReadUid(data_, 6))
                    return null;
                // Seven preamble bytes, the separator, the UID with each byte sent twice (ORed
                // with 0xAA and 0x55), then the checksum of those 12 bytes, encoded the same way.
                byte[] response = new byte[24];
                for (int i = 0; i < 7; i++) response[i] = 0xFE;
                response[7] = 0xAA;
                int sum = 0;
                for (int i = 0; i < 6; i++)
                {
                    byte b = (byte)(Uid >> (40 - 8 * i));
                    response[8 + 2 * i] = (byte)(b | 0xAA);
                    response[9 + 2 * i] = (byte)(b | 0x55);
                    sum += response[8 + 2 * i] + response[9 + 2 * i];
                }
                response[20] = (byte)((sum >> 8) | 0xAA);
                response[21] = (byte)((sum >> 8) | 0x55);
                response[22] = (byte)((sum & 0xFF) | 0xAA);
                response[23] = (byte)((sum & 0xFF) | 0x55);
                return response;
            }
            if (pid_ == PidDiscMute || pid_ == PidDiscUnMute)
            {
                Muted = pid_ == PidDiscMute;
                return broadcast_ ? null : Answer(packet_, Ack, new byte[] { 0, 0 });
            }
            return null;
        }

        /// <summary>
        /// Reads a unique-branch answer off the line; false when it is garbled (a collision).
        /// </summary>
        public static bool DecodeUniqueBranchResponse(byte[] line_, out ulong uid_)
        {
            uid_ = 0;
            int start = Array.IndexOf(line_, (byte)0xAA);
            if (start < 0 || start > 7 || line_.Length < start + 17)
                return false;
            int sum = 0;
            for (int i = 0; i < 12; i++)
                sum += line_[start + 1 + i];
            for (int i = 0; i < 6; i++)
                uid_ = (uid_ << 8) | (byte)(line_[start + 1 + 2 * i] & line_[start + 2 + 2 * i]);
            int checksum = ((line_[start + 13] & line_[start + 14]) << 8) | (line_[start + 15] & line_[start + 16]);
            return checksum == (sum & 0xFFFF);
        }

        byte[] Get(ushort pid_, byte[] data_, out ushort nack_)
        {
            nack_ = NrFormatError;
            switch (pid_)
            {
                case PidDeviceInfo:
                    byte[] info = new byte[19];
                    Put16(info, 0, 0x0100);
                    Put16(info, 2, ModelId);
                    Put16(info, 4, 0x0101);            // fixture, fixed
                    info[9] = 1;                        // software version 1
                    Put16(info, 10, Footprint);
                    Put16(info, 12, 0x0101);            // personality 1 of 1
                    Put16(info, 14, Footprint == 0 ? (ushort)0xFFFF : StartAddress);
                    Put16(info, 16, (ushort)SubDevices.Count);
                    info[18] = 1;
                    return data_.Length == 0 ? info : null;
                case PidSupportedParameters:
                    return new[] { PidDeviceLabel, PidDeviceModelDescription, PidSensorDefinition, PidSensorValue, PidRecordSensors, PidStatusMessages, PidStatusIdDescription }
                        .SelectMany(Bytes16).ToArray();
                case PidDeviceLabel:
                    return Encoding.ASCII.GetBytes(Label);
                case PidManufacturerLabel:
                    return Encoding.ASCII.GetBytes("Stand-in Lighting");
                case PidDeviceModelDescription:
                    return Encoding.ASCII.GetBytes("Stand-in fixture " + ModelId);
                case PidSoftwareVersionLabel:
                    return Encoding.ASCII.GetBytes("1.0");
                case PidDmxStartAddress:
                    return Bytes16(Footprint == 0 ? (ushort)0xFFFF : StartAddress);
                case PidIdentifyDevice:
                    return new[] { (byte)(Identify ? 1 : 0) };
                case PidSensorDefinition:
                    if (data_.Length != 1) return null;
                    nack_ = NrDataOutOfRange;
                    if (data_[0] != 0) return null;
                    byte[] definition = new byte[13].Concat(Encoding.ASCII.GetBytes("Temperature")).ToArray();
                    definition[0] = 0;          // sensor number
                    definition[1] = 0x00;       // temperature
                    definition[2] = 0x01;       // degrees centigrade
                    definition[3] = 0x00;       // no prefix
                    Put16(definition, 4, unchecked((ushort)SensorMinimum));
                    Put16(definition, 6, (ushort)SensorMaximum);
                    Put16(definition, 8, (ushort)NormalMinimum);
                    Put16(definition, 10, (ushort)NormalMaximum);
                    definition[12] = 0x03;      // recorded value and lowest/highest supported
                    return definition;
                case PidSensorValue:
                    if (data_.Length != 1) return null;
                    nack_ = NrDataOutOfRange;
                    return data_[0] == 0 ? SensorValue() : null;
                case PidStatusMessages:
                    if (data_.Length != 1) return null;
                    if (data_[0] == StatusGetLastMessage)
                        return lastStatus.SelectMany(m => m).ToArray();
                    lastStatus = pendingStatus.Where(m => m[2] >= data_[0]).ToList();
                    pendingStatus.RemoveAll(m => m[2] >= data_[0]);
                    return lastStatus.SelectMany(m => m).ToArray();
                case PidStatusIdDescription:
                    if (data_.Length != 2) return null;
                    nack_ = NrDataOutOfRange;
                    return Get16(data_, 0) == StsOverTemperature ? Encoding.ASCII.GetBytes("Sensor %d over temp at %d degrees C") : null;
            }
            nack_ = NrUnknownPid;
            return null;
        }

        byte[] Set(ushort pid_, byte[] data_, out ushort nack_)
        {
            nack_ = NrFormatError;
            switch (pid_)
            {
                case PidDeviceLabel:
                    if (data_.Length > 32) return null;
                    Label = Encoding.ASCII.GetString(data_);
                    return new byte[0];
                case PidDmxStartAddress:
                    if (data_.Length != 2) return null;
                    ushort address = Get16(data_, 0);
                    nack_ = NrDataOutOfRange;
                    if (Footprint == 0 || address < 1 || address > 512) return null;
                    StartAddress = address;
                    return new byte[0];
                case PidIdentifyDevice:
                    if (data_.Length != 1) return null;
                    nack_ = NrDataOutOfRange;
                    if (data_[0] > 1) return null;
                    Identify = data_[0] == 1;
                    return new byte[0];
                case PidSensorValue:
                    if (data_.Length != 1) return null;
                    nack_ = NrDataOutOfRange;
                    if (data_[0] != 0 && data_[0] != 0xFF) return null;
                    Lowest = Highest = Recorded = Temperature;
                    return SensorValue();
                case PidRecordSensors:
                    if (data_.Length != 1) return null;
                    nack_ = NrDataOutOfRange;
                    if (data_[0] != 0 && data_[0] != 0xFF) return null;
                    Recorded = Temperature;
                    return new byte[0];
                case PidDeviceInfo:
                case PidSupportedParameters:
                case PidDeviceModelDescription:
                case PidManufacturerLabel:
                case PidSoftwareVersionLabel:
                case PidSensorDefinition:
                case PidStatusMessages:
                case PidStatusIdDescription:
                    nack_ = NrUnsupportedCommandClass;
                    return null;
            }
            nack_ = NrUnknownPid;
            return null;
        }

        void Set(ushort pid_, byte[] data_)
        {
            ushort nack;
            Set(pid_, data_, out nack);
        }

        /// <summary>
        /// The temperature follows the level at the start address: 20 degrees dark, 80 at full.
        /// </summary>
        void UpdateSensor(byte[] dmxLevels_)
        {
            byte level = dmxLevels_ != null && Footprint > 0 && StartAddress >= 1 && StartAddress <= dmxLevels_.Length ? dmxLevels_[StartAddress - 1] : (byte)0;
            Temperature = (short)(20 + level * 60 / 255);
            Lowest = Math.Min(Lowest, Temperature);
            Highest = Math.Max(Highest, Temperature);
            bool over = Temperature > NormalMaximum;
            if (over && !overTemperatureReported)
            {
                byte[] message = new byte[9];
                message[2] = StatusWarning;
                Put16(message, 3, StsOverTemperature);
                Put16(message, 5, 0);
                Put16(message, 7, (ushort)Temperature);
                pendingStatus.Add(message);
            }
            overTemperatureReported = over;
        }

        byte[] SensorValue()
        {
            byte[] value = new byte[9];
            Put16(value, 1, unchecked((ushort)Temperature));
            Put16(value, 3, unchecked((ushort)Lowest));
            Put16(value, 5, unchecked((ushort)Highest));
            Put16(value, 7, unchecked((ushort)Recorded));
            return value;
        }

        /// <summary>
        /// A response to the request: addresses swapped, the same transaction number, the
        /// command class plus one.
        /// </summary>
        byte[] Answer(byte[] request_, byte responseType_, byte[] data_)
        {
            byte[] packet = new byte[26 + data_.Length];
            packet[0] = StartCode;
            packet[1] = SubStartCode;
            packet[2] = (byte)(24 + data_.Length);
            Array.Copy(request_, 9, packet, 3, 6);
            UidBytes(Uid).CopyTo(packet, 9);
            packet[15] = request_[15];
            // The message count byte is left at zero even while status messages wait in the queue.
            // In E1.20 that byte tells the controller how many messages are queued.
            packet[16] = responseType_;
            packet[18] = request_[18];
            packet[19] = request_[19];
            packet[20] = (byte)(request_[20] + 1);
            packet[21] = request_[21];
            packet[22] = request_[22];
            packet[23] = (byte)data_.Length;
            data_.CopyTo(packet, 24);
            AddChecksum(packet);
            return packet;
        }

        public static void AddChecksum(byte[] packet_)
        {
            int sum = packet_.Take(packet_.Length - 2).Sum(b => b);
            packet_[packet_.Length - 2] = (byte)(sum >> 8);
            packet_[packet_.Length - 1] = (byte)sum;
        }

        public static bool ChecksumIsValid(byte[] packet_)
        {
            if (packet_.Length < 26 || packet_.Length != packet_[2] + 2)
                return false;
            int sum = packet_.Take(packet_.Length - 2).Sum(b => b) & 0xFFFF;
            return sum == ((packet_[packet_.Length - 2] << 8) | packet_[packet_.Length - 1]);
        }

        static byte[] Bytes16(ushort value_)
        {
            return new[] { (byte)(value_ >> 8), (byte)value_ };
        }
    }
}
