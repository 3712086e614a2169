// Stand-in for an Ethernet-DMX dongle, a device these machines lack. Written from what 002
// LANTEVIO's codecs encode and decode: it announces itself over UDP, answers the UDP and TCP
// get/set dongle-setting requests, runs the TCP session (welcome with a fresh challenge, the hello
// handshake, pings, goodbye), keeps its dongle and port settings in memory, takes restart and
// firmware-update mode, and keeps the last DMX frame it was sent on each port. Every answer is
// computed from what it is sent.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading;

namespace DongleStandIn
{
    public partial class StandInDongle : IDisposable
    {
        public const int DonglePort = 1007;
        public const int NumberOfPorts = 4;

        // Function codes: each is the low end of the band that the client decodes.
        const ushort TcpWelcome = 25000, TcpHello = 3000, TcpHelloResponse = 4000, TcpCommand = 5000, TcpCommandResponse = 2000,
            TcpPing = 38000, TcpPingResponse = 41000, TcpGet = 58000, TcpGetResponse = 51000, TcpSet = 50000, TcpSetResponse = 52000,
            TcpGoodbye = 18000, UdpAnnounce = 21000;

        // Setting codes, the same bands.
        const ushort SettingDongleInfo = 38000, SettingFriendlyName = 39000, SettingIpAddress = 45000, SettingUpdateFirmware = 11000,
            SettingArtnetUniverse = 24000, SettingDmxPriority = 5000, SettingDmxSource = 35000, SettingDmxRate = 32000,
            SettingSacnUniverse = 2000, SettingRestart = 64312;

        // Command codes.
        const ushort CommandRdmDiscovery = 3000, CommandRdmIncrementalDiscovery = 4000, CommandRdmDiscoveryComplete = 11000,
            CommandRdmBytes = 2000, CommandDmxValues = 8000, CommandRdmTimeout = 9000;

        readonly object settingsLock = new object();
        readonly IPEndPoint announceTo;
        TcpListener tcpListener;
        UdpClient udpClient;
        volatile bool stopped;
        readonly List<TcpClient> sessions = new List<TcpClient>();

        public StandInDongle(IPAddress address_, IPEndPoint announceTo_, string serialNumber_, string modelName_, string friendlyName_)
        {
            Address = address_;
            announceTo = announceTo_;
            SerialNumber = serialNumber_;
            ModelName = modelName_;
            FriendlyName = friendlyName_;
            IpAddress = address_;
            SubnetMask = IPAddress.Parse("255.0.0.0");
            DefaultGateway = IPAddress.Any;
            IpMode = 1;
            for (int port = 1; port <= NumberOfPorts; port++)
            {
                SacnUniverse[port] = 1;
                DmxRate[port] = 40;
            }
            // Two devices on port 1 (manufacturer ID 0x7FF0, of the range E1.20 keeps for
            // prototypes), the second with two sub-devices; the other ports have none.
            RdmDevices[1].Add(new StandInRdmDevice(0x7FF000000101, 0x0101, 4, 1, "Spot"));
            RdmDevices[1].Add(new StandInRdmDevice(0x7FF000000202, 0x0202, 8, 10, "Dimmer rack", 2));
        }

        #region Settings the dongle keeps
        public IPAddress Address { get; private set; }
        public string SerialNumber { get; private set; }
        public string ModelName { get; private set; }
        public string FirmwareVersion = "20190415.0";
        public ushort DeviceBrand = 5000;
        public string FriendlyName;
        public IPAddress IpAddress, SubnetMask, DefaultGateway;
        public byte IpMode;
        public byte NetSwitch, SubSwitch;
        public byte[] SwIn = new byte[NumberOfPorts + 1], SwOut = new byte[NumberOfPorts + 1];
        public byte[] DmxSource = new byte[NumberOfPorts + 1];
        public ushort[] SacnUniverse = new ushort[NumberOfPorts + 1];
        public ushort[] DmxRate = new ushort[NumberOfPorts + 1];
        public byte[] DmxPriority = new byte[NumberOfPorts + 1];
        public readonly byte[] MacAddress = { 0x02, 0x00, 0x00, 0x00, 0x00, 0x01 };
        public int Restarts;
        public bool FirmwareUpdateMode;
        public int HellosAccepted, Pings, Goodbyes;
        public readonly byte[][] LastDmxFrame = new byte[NumberOfPorts + 1][];
        #endregion

        /// <summary>
        /// Listens on UDP and TCP port 1007 of its own address and starts announcing itself.
        /// </summary>
        public void Start()
        {
            udpClient = new UdpClient(new IPEndPoint(Address, DonglePort));
            tcpListener = new TcpListener(Address, DonglePort);
            tcpListener.Start();
            new Thread(UdpReceiver) { IsBackground = true }.Start();
            new Thread(TcpAcceptor) { IsBackground = true }.Start();
            new Thread(Announcer) { IsBackground = true }.Start();
        }

        public void Dispose()
        {
            stopped = true;
            tcpListener.Stop();
            udpClient.Close();
            lock (sessions)
            {
                foreach (TcpClient session in sessions)
                    session.Close();
            }
        }

        #region UDP
        void Announcer()
        {
            while (!stopped)
            {
                byte[] body = new byte[58];
                Put16(body, 1, DeviceBrand);
                Ascii(ModelName, 5).CopyTo(body, 3);
                Ascii(FirmwareVersion, 10).CopyTo(body, 8);
                lock (settingsLock)
                {
                    Ascii(FriendlyName, 32).CopyTo(body, 18);
                    IpAddress.GetAddressBytes().CopyTo(body, 50);
                    SubnetMask.GetAddressBytes().CopyTo(body, 54);
                }
                byte[] datagram = UdpDatagram(0, UdpAnnounce, body);
                try { udpClient.Send(datagram, datagram.Length, announceTo); }
                catch (ObjectDisposedException) { return; }
                catch (SocketException) { }
                Thread.Sleep(500);
            }
        }

        void UdpReceiver()
        {
            IPEndPoint from = new IPEndPoint(IPAddress.Any, 0);
            while (!stopped)
            {
                byte[] datagram;
                try { datagram = udpClient.Receive(ref from); }
                catch (ObjectDisposedException) { return; }
                catch (SocketException) { if (stopped) return; continue; }

                if (datagram.Length >= 18 && datagram[0] == 0x42 && datagram[1] == 0x4A && datagram[2] == 0x50 && datagram[3] == 0x2D)
                {
                    // A DMX stream frame: port at 14, length at 16, the levels from 18.
                    int port = datagram[14], length = Get16(datagram, 16);
                    if (port >= 1 && port <= NumberOfPorts && datagram.Length >= 18 + length)
                        LastDmxFrame[port] = datagram.Skip(18).Take(length).ToArray();
                }
                else if (datagram.Length >= 30 && datagram[0] == 0x42 && datagram[1] == 0x4A && datagram[2] == 0x50 && datagram[3] == 2
                    && Encoding.ASCII.GetString(datagram, 14, 10) == SerialNumber && Get16(datagram, 26) == datagram.Length)
                {
                    // A get or set request for this dongle; the answer goes to the client's port 1008.
                    byte[] body = datagram.Skip(30).ToArray();
                    ushort function = Get16(datagram, 28);
                    byte[] answer = null;
                    bool restart = false;
                    if (InBand(function, TcpGet))
                        answer = UdpDatagram(Get16(datagram, 24), TcpGetResponse, GetSetting(body));
                    else if (InBand(function, TcpSet))
                        answer = UdpDatagram(Get16(datagram, 24), TcpSetResponse, SetSetting(body, out restart));
                    if (answer != null && !restart)
                        udpClient.Send(answer, answer.Length, new IPEndPoint(from.Address, 1008));
                }
            }
        }

        byte[] UdpDatagram(ushort responseToCount_, ushort function_, byte[] body_)
        {
            byte[] datagram = new byte[30 + body_.Length];
            datagram[0] = 0x42; datagram[1] = 0x4A; datagram[2] = 0x50; datagram[3] = 2;
            Ascii(SerialNumber, 10).CopyTo(datagram, 4);
            Put16(datagram, 24, responseToCount_);
            Put16(datagram, 26, (ushort)datagram.Length);
            Put16(datagram, 28, function_);
            body_.CopyTo(datagram, 30);
            return datagram;
        }
        #endregion

        #region TCP session
        void TcpAcceptor()
        {
            while (!stopped)
            {
                TcpClient client;
                try { client = tcpListener.AcceptTcpClient(); }
                catch (SocketException) { return; }
                catch (ObjectDisposedException) { return; }
                lock (sessions) sessions.Add(client);
                new Thread(() => Session(client)) { IsBackground = true }.Start();
            }
        }

        void Session(TcpClient client_)
        {
            try
            {
                NetworkStream stream = client_.GetStream();
                byte[] challenge = Ascii(Guid.NewGuid().ToString("N").Substring(0, 15), 15);
                byte[] welcome = new byte[76];
                Put16(welcome, 0, 2);
                Put16(welcome, 2, DeviceBrand);
                Ascii(ModelName, 5).CopyTo(welcome, 4);
                Ascii(FirmwareVersion, 10).CopyTo(welcome, 9);
                Ascii(SerialNumber, 10).CopyTo(welcome, 19);
                lock (settingsLock) Ascii(FriendlyName, 32).CopyTo(welcome, 29);
                challenge.CopyTo(welcome, 61);
                Send(stream, 0, TcpWelcome, welcome, true);

                bool helloAccepted = false;
                while (!stopped)
                {
                    byte[] header = ReadExactly(stream, 11);
                    if (header == null || header[0] != 0x42 || header[1] != 0x4A || header[2] != 0x50 || header[3] != 2)
                        return;
                    ushort count = Get16(header, 4), length = Get16(header, 6), function = Get16(header, 9);
                    byte[] body = length > 11 ? ReadExactly(stream, length - 11) : new byte[0];
                    if (body == null)
                        return;

                    if (InBand(function, TcpHello))
                    {
                        // The hello carries the answer to our challenge at 44 and its own challenge at 108.
                        if (body.Length < 123 || !ChallengeResponse(challenge).SequenceEqual(body.Skip(44).Take(64)))
                            return;
                        helloAccepted = true;
                        Interlocked.Increment(ref HellosAccepted);
                        Send(stream, count, TcpHelloResponse, ChallengeResponse(body.Skip(108).Take(15).ToArray()), true);
                    }
                    else if (!helloAccepted || InBand(function, TcpGoodbye))
                    {
                        if (helloAccepted) Interlocked.Increment(ref Goodbyes);
                        return;
                    }
                    else if (InBand(function, TcpPing))
                    {
                        Interlocked.Increment(ref Pings);
                        Send(stream, count, TcpPingResponse, null, true);
                    }
                    else if (InBand(function, TcpGet))
                    {
                        Send(stream, count, TcpGetResponse, GetSetting(body), true);
                    }
                    else if (InBand(function, TcpSet))
                    {
                        // A restarting dongle drops the session without answering.
                        bool restart;
                        byte[] answer = SetSetting(body, out restart);
                        if (restart)
                            return;
                        Send(stream, count, TcpSetResponse, answer, true);
                    }
                    else if (InBand(function, TcpCommand) && body.Length >= 3)
                    {
                        Command(stream, count, body[0], Get16(body, 1), body.Skip(3).ToArray());
                    }
                    else
                        return;
                }
            }
            catch (IOException) { }
            catch (ObjectDisposedException) { }
            catch (SocketException) { }
            finally
            {
                lock (sessions) sessions.Remove(client_);
                client_.Close();
            }
        }

        void Command(NetworkStream stream_, ushort count_, byte port_, ushort command_, byte[] data_)
        {
            if (InBand(command_, CommandDmxValues))
            {
                if (port_ >= 1 && port_ <= NumberOfPorts)
                    LastDmxFrame[port_] = data_;
            }
            else if (InBand(command_, CommandRdmDiscovery) || InBand(command_, CommandRdmIncrementalDiscovery))
            {
                foreach (byte[] found in DiscoverRdm(port_, InBand(command_, CommandRdmIncrementalDiscovery)))
                    Send(stream_, count_, TcpCommandResponse, CommandBody(port_, CommandRdmBytes, found), false);
                Send(stream_, count_, TcpCommandResponse, CommandBody(port_, CommandRdmDiscoveryComplete, null), true);
            }
            else if (InBand(command_, CommandRdmBytes))
            {
                byte[] answer = AnswerRdm(port_, data_);
                Send(stream_, count_, TcpCommandResponse, answer != null
                    ? CommandBody(port_, CommandRdmBytes, answer)
                    : CommandBody(port_, CommandRdmTimeout, data_), true);
            }
        }

        static byte[] CommandBody(byte port_, ushort command_, byte[] data_)
        {
            byte[] body = new byte[4 + (data_ == null ? 0 : data_.Length)];
            body[0] = port_;
            Put16(body, 1, command_);
            if (data_ != null)
                data_.CopyTo(body, 4);
            return body;
        }

        static void Send(NetworkStream stream_, ushort count_, ushort function_, byte[] body_, bool last_)
        {
            int length = 11 + (body_ == null ? 0 : body_.Length);
            byte[] packet = new byte[length];
            packet[0] = 0x42; packet[1] = 0x4A; packet[2] = 0x50; packet[3] = 2;
            Put16(packet, 4, count_);
            Put16(packet, 6, (ushort)length);
            packet[8] = (byte)(last_ ? 1 : 0);
            Put16(packet, 9, function_);
            if (body_ != null)
                body_.CopyTo(packet, 11);
            lock (stream_)
                stream_.Write(packet, 0, packet.Length);
        }

        static byte[] ReadExactly(Stream stream_, int length_)
        {
            byte[] buffer = new byte[length_];
            int read = 0;
            while (read < length_)
            {
                int n = stream_.Read(buffer, read, length_ - read);
                if (n == 0)
                    return null;
                read += n;
            }
            return buffer;
        }

        /// <summary>
        /// The answer to a challenge, calculated as the client calculates it.
        /// </summary>
        static byte[] ChallengeResponse(byte[] challenge_)
        {
            string challenge = Encoding.ASCII.GetString(challenge_);
            int digitSum = challenge.Where(char.IsDigit).Sum(c => c - '0');
            string toHash = "<SHARED_SECRET_PREFIX>" + challenge + "<SHARED_SECRET_SUFFIX>" + digitSum.ToString().PadLeft(5, '0');
            byte[] hash = SHA256.Create().ComputeHash(Encoding.ASCII.GetBytes(toHash));
            return Encoding.ASCII.GetBytes(string.Concat(hash.Select(b => b.ToString("x2"))));
        }
        #endregion

        #region Settings
        byte[] GetSetting(byte[] request_)
        {
            if (request_.Length < 3 || !InBand(Get16(request_, 1), SettingDongleInfo))
                return new byte[] { 0, request_.Length >= 3 ? request_[1] : (byte)0, request_.Length >= 3 ? request_[2] : (byte)0, 0 };

            byte[] info = new byte[116];
            info[1] = request_[1];
            info[2] = request_[2];
            lock (settingsLock)
            {
                IpAddress.GetAddressBytes().CopyTo(info, 4);
                SubnetMask.GetAddressBytes().CopyTo(info, 8);
                DefaultGateway.GetAddressBytes().CopyTo(info, 12);
                Ascii(FriendlyName, 32).CopyTo(info, 16);
                MacAddress.CopyTo(info, 48);
                MacAddress.CopyTo(info, 54);
                Put16(info, 60, 2);
                Put16(info, 62, DeviceBrand);
                Ascii(ModelName, 5).CopyTo(info, 64);
                Ascii(FirmwareVersion, 10).CopyTo(info, 69);
                info[79] = NetSwitch;
                info[80] = SubSwitch;
                info[81] = (byte)(DmxSource[1] | (DmxSource[2] << 4));
                for (int port = 1; port <= NumberOfPorts; port++)
                {
                    info[82 + port] = SwIn[port];
                    info[86 + port] = SwOut[port];
                    Put16(info, 106 + 2 * port, SacnUniverse[port]);
                }
                info[91] = IpMode;
                Ascii(SerialNumber, 10).CopyTo(info, 92);
            }
            return info;
        }

        /// <summary>
        /// Applies a set request and answers with the port, the setting code and 1 or 0.
        /// </summary>
        byte[] SetSetting(byte[] request_, out bool restart_)
        {
            restart_ = false;
            if (request_.Length < 3)
                return new byte[4];
            byte port = request_[0];
            ushort code = Get16(request_, 1);
            bool portOk = port >= 1 && port <= NumberOfPorts;
            bool ok = false;
            lock (settingsLock)
            {
                if (InBand(code, SettingFriendlyName) && request_.Length >= 35)
                {
                    FriendlyName = Encoding.ASCII.GetString(request_, 3, 32).TrimEnd('\0');
                    ok = true;
                }
                else if (InBand(code, SettingIpAddress) && request_.Length >= 16)
                {
                    IpMode = request_[3];
                    IpAddress = new IPAddress(request_.Skip(4).Take(4).ToArray());
                    SubnetMask = new IPAddress(request_.Skip(8).Take(4).ToArray());
                    DefaultGateway = new IPAddress(request_.Skip(12).Take(4).ToArray());
                    ok = true;
                }
                else if (code == SettingRestart)
                {
                    Restarts++;
                    restart_ = ok = true;
                }
                else if (InBand(code, SettingUpdateFirmware))
                {
                    FirmwareUpdateMode = ok = true;
                }
                else if (InBand(code, SettingDmxSource) && portOk && request_.Length >= 5)
                {
                    // The mode travels as the band of its kind: 14000 a DMX input, 15000 to 21999
                    // one of the DMX output personalities. The dongle info reports it as the port's
                    // mode code (1 input, 2 output); ports 1 and 2 carry a mode.
                    ushort mode = Get16(request_, 3);
                    byte modeCode = InBand(mode, 14000) ? (byte)1 : (mode >= 15000 && mode <= 21999) ? (byte)2 : (byte)0;
                    if (modeCode != 0 && port <= 2)
                    {
                        DmxSource[port] = modeCode;
                        ok = true;
                    }
                }
                else if (InBand(code, SettingArtnetUniverse) && portOk && request_.Length >= 7)
                {
                    NetSwitch = request_[3];
                    SubSwitch = request_[4];
                    SwOut[port] = request_[5];
                    SwIn[port] = request_[6];
                    ok = true;
                }
                else if (InBand(code, SettingSacnUniverse) && portOk && request_.Length >= 5)
                {
                    SacnUniverse[port] = Get16(request_, 3);
                    ok = true;
                }
                else if (InBand(code, SettingDmxRate) && portOk && request_.Length >= 5)
                {
                    DmxRate[port] = Get16(request_, 3);
                    ok = true;
                }
                else if (InBand(code, SettingDmxPriority) && portOk && request_.Length >= 4)
                {
                    DmxPriority[port] = request_[3];
                    ok = true;
                }
            }
            return new byte[] { port, request_[1], request_[2], (byte)(ok ? 1 : 0) };
        }
        #endregion

        #region Helpers
        static bool InBand(ushort value_, ushort bandStart_)
        {
            return value_ >= bandStart_ && value_ <= bandStart_ + 999;
        }

        internal static ushort Get16(byte[] bytes_, int at_)
        {
            return (ushort)((bytes_[at_] << 8) | bytes_[at_ + 1]);
        }

        internal static void Put16(byte[] bytes_, int at_, ushort value_)
        {
            bytes_[at_] = (byte)(value_ >> 8);
            bytes_[at_ + 1] = (byte)value_;
        }

        static byte[] Ascii(string text_, int length_)
        {
            byte[] bytes = new byte[length_];
            byte[] text = Encoding.ASCII.GetBytes(text_ ?? "");
            Array.Copy(text, bytes, Math.Min(text.Length, length_));
            return bytes;
        }
        #endregion
    }
}
