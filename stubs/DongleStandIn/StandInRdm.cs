// Stand-in for an Ethernet-DMX dongle (a device): its RDM pass-through to the stand-in responders.
using System.Collections.Generic;
using System.Linq;

namespace DongleStandIn
{
    /// <summary>
    /// The dongle's RDM side: it turns the client's RDM requests (destination UID first, without
    /// start code, length, source, transaction number or checksum) into whole ANSI E1.20 packets
    /// for the responders on the port, and their answers back into the client's form (source UID
    /// first). A request that no responder answers times out.
    /// </summary>
    public partial class StandInDongle
    {
        const byte DiscoveryCommand = 0x10, GetCommandResponse = 0x21;
        const ushort PidDiscUniqueBranch = 0x0001, PidDiscMute = 0x0002, PidDiscUnMute = 0x0003, PidProxiedDevices = 0x0010;
        const ulong BroadcastUid = 0xFFFFFFFFFFFF;

        /// <summary>
        /// The RDM responders attached to each port.
        /// </summary>
        public readonly List<StandInRdmDevice>[] RdmDevices = Enumerable.Range(0, NumberOfPorts + 1).Select(p => new List<StandInRdmDevice>()).ToArray();

        byte transactionNumber;

        ulong Uid
        {
            get { return ReadUid(MacAddress, 0); }
        }

        /// <summary>
        /// Finds the responders of a port with DISC_UNIQUE_BRANCH over the whole UID range, muting
        /// each as it is found (after un-muting all, unless incremental), and answers with the
        /// found UIDs as a PROXIED_DEVICES response from the dongle.
        /// </summary>
        IEnumerable<byte[]> DiscoverRdm(byte port_, bool incremental_)
        {
            var found = new List<ulong>();
            if (!incremental_)
                Wire(port_, Request(BroadcastUid, DiscoveryCommand, 0, PidDiscUnMute, new byte[0]));
            Branch(port_, 0, BroadcastUid - 1, found);
            if (found.Count == 0)
                return new byte[0][];

            byte[] uids = found.SelectMany(uid => UidBytes(uid)).ToArray();
            byte[] answer = new byte[14 + uids.Length];
            UidBytes(Uid).CopyTo(answer, 0);
            answer[10] = GetCommandResponse;
            answer[11] = (byte)(PidProxiedDevices >> 8);
            answer[12] = (byte)PidProxiedDevices;
            answer[13] = (byte)uids.Length;
            uids.CopyTo(answer, 14);
            return new[] { answer };
        }

        void Branch(byte port_, ulong lower_, ulong upper_, List<ulong> found_)
        {
            byte[] pd = UidBytes(lower_).Concat(UidBytes(upper_)).ToArray();
            byte[] response = Wire(port_, Request(BroadcastUid, DiscoveryCommand, 0, PidDiscUniqueBranch, pd));
            if (response == null)
                return;
            ulong uid;
            if (StandInRdmDevice.DecodeUniqueBranchResponse(response, out uid))
            {
                byte[] mute = Wire(port_, Request(uid, DiscoveryCommand, 0, PidDiscMute, new byte[0]));
                if (mute != null && StandInRdmDevice.ChecksumIsValid(mute))
                {
                    found_.Add(uid);
                    Branch(port_, lower_, upper_, found_);
                    return;
                }
            }
            if (lower_ == upper_)
                return;
            ulong middle = lower_ + (upper_ - lower_) / 2;
            Branch(port_, lower_, middle, found_);
            Branch(port_, middle + 1, upper_, found_);
        }

        /// <summary>
        /// Sends a client request to the port's responders; returns the answer in the client's
        /// form, or null when none answers.
        /// </summary>
        byte[] AnswerRdm(byte port_, byte[] request_)
        {
            if (request_.Length < 14 || request_.Length != 14 + request_[13])
                return null;
            ulong destination = ReadUid(request_, 0);
            byte[] response = Wire(port_, Request(destination, request_[10], Get16(request_, 8), Get16(request_, 11), request_.Skip(14).ToArray()));
            if (response == null || response[0] != StandInRdmDevice.StartCode || !StandInRdmDevice.ChecksumIsValid(response))
                return null;
            // Source UID, response type, message count, sub-device, command class, PID, PDL, data.
            return response.Skip(9).Take(6).Concat(response.Skip(16).Take(response[2] - 16)).ToArray();
        }

        byte[] Request(ulong destination_, byte commandClass_, ushort subDevice_, ushort pid_, byte[] data_)
        {
            byte[] packet = new byte[26 + data_.Length];
            packet[0] = StandInRdmDevice.StartCode;
            packet[1] = StandInRdmDevice.SubStartCode;
            packet[2] = (byte)(24 + data_.Length);
            UidBytes(destination_).CopyTo(packet, 3);
            UidBytes(Uid).CopyTo(packet, 9);
            packet[15] = transactionNumber++;
            packet[16] = 1;
            packet[18] = (byte)(subDevice_ >> 8);
            packet[19] = (byte)subDevice_;
            packet[20] = commandClass_;
            packet[21] = (byte)(pid_ >> 8);
            packet[22] = (byte)pid_;
            packet[23] = (byte)data_.Length;
            data_.CopyTo(packet, 24);
            StandInRdmDevice.AddChecksum(packet);
            return packet;
        }

        /// <summary>
        /// Every responder hears the packet; the answers that come back share the line, so
        /// several at once collide (their bytes are ORed, as on the wire).
        /// </summary>
        byte[] Wire(byte port_, byte[] packet_)
        {
            if (port_ < 1 || port_ > NumberOfPorts)
                return null;
            List<byte[]> answers;
            lock (settingsLock)
                answers = RdmDevices[port_].Select(d => d.Receive(packet_, LastDmxFrame[port_])).Where(a => a != null).ToList();
            if (answers.Count == 0)
                return null;
            byte[] line = new byte[answers.Max(a => a.Length)];
            foreach (byte[] answer in answers)
                for (int i = 0; i < answer.Length; i++)
                    line[i] |= answer[i];
            return line;
        }

        internal static byte[] UidBytes(ulong uid_)
        {
            return Enumerable.Range(0, 6).Select(i => (byte)(uid_ >> (40 - 8 * i))).ToArray();
        }

        internal static ulong ReadUid(byte[] bytes_, int at_)
        {
            return bytes_.Skip(at_).Take(6).Aggregate(0UL, (uid, b) => (uid << 8) | b);
        }
    }
}
