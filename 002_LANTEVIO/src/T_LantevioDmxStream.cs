using System;
using System.Net.Sockets;
using CommonLibrary;

namespace LANTEVIO
{
    /// <summary>
    /// Used to send DMX values to any LANTEVIO dongle (version 1 or version 1.5) in the correct format.
    /// </summary>
    internal class T_LantevioDmxStream
    {
        /// <summary>
        /// An 8-byte ID copied unchanged to offset 0 of every packet.
        /// </summary>
        private static readonly byte[] ARTNET_ID = new byte[8]
        {
            (byte)0x42,
            (byte)0x4A,
            (byte)0x50,
            (byte)0x2D,
            (byte)0x4E,
            (byte)0x45,
            (byte)0x54,  
            (byte)0x00, 
        };

        private static readonly byte[] OPCODE_ARTDMX = new byte[2]
        {
            (byte)0x00, 
            (byte)0x50, 
        };

        private static readonly byte[] PROTOCOL_VERSION = new byte[2]
        {
            (byte)0x00,
            (byte)0x0E,
        };

        private UdpClient senderUdpClient;

        private object lockOneSend = new object();

        /// <summary>
        /// Starts at 0, so only the first packet carries 0. After that the number cycles 1 to 255.
        /// </summary>
        private byte currentSequenceNumber;

        private IIpAddressable ipAddressable;

        private uint portNumber;

        /// <summary>
        /// Construct an object sending ArtDmx packets by UDP.
        /// </summary>
        /// <param name="ipAddressable_">Destination device IP address</param>
        /// <param name="portNumber_">Output DMX port number</param>
        internal T_LantevioDmxStream(IIpAddressable ipAddressable_, uint portNumber_)
        {
            ipAddressable = ipAddressable_;
            // Only the low 8 bits of portNumber are placed in the packet.
            portNumber = portNumber_;

            senderUdpClient = new UdpClient();
            senderUdpClient.DontFragment = true;
            senderUdpClient.EnableBroadcast = true;
        }

        /// <summary>
        /// Send a single DMX frame to the specified device.
        /// </summary>
        /// <param name="dmxValues_"></param>
        internal void SendDmx(byte[] dmxValues_)
        {
            // The packet holds at most 512 data bytes. A null array throws NullReferenceException
            // here.
            if (dmxValues_.Length > 512)
            {
                throw new System.ArgumentException("The DMX values array is longer than 512");
            }

            // The lock keeps each sequence-number step and its send together, so concurrent
            // callers never share a number.
            lock (lockOneSend)
            {
                byte[] dmxBytes = new byte[dmxValues_.Length + 18];

                // Copy the ARTNET_ID value to bytes at offset 0 to 8.
                Array.Copy(ARTNET_ID, 0, dmxBytes, 0, 8);

                // Copy the OPCODE_ARTDMX value to bytes at offset 8 to 10.
                Array.Copy(OPCODE_ARTDMX, 0, dmxBytes, 8, 2);

                // Copy the PROTOCOL_VERSION constant to the array at offset 10 to 12.
                Array.Copy(PROTOCOL_VERSION, 0, dmxBytes, 10, 2);

                // Copy the sequence number at offset 12 to 13.
                dmxBytes[12] = currentSequenceNumber;
                if (currentSequenceNumber < 255)
                {
                    ++currentSequenceNumber;
                }
                else
                {
                    currentSequenceNumber = 1;
                }

                // Copy the source bb_phyical at offset 13 to 14.
                dmxBytes[13] = (byte)(0);

                // Copy the 'port' address requested by the user in SetSetting 'portNumber' at offset 14 to 15.
                dmxBytes[14] = (byte)(portNumber);

                // Copy the Sub Uni value at offset 15 to 16.
                dmxBytes[15] = (byte)(0);

                // need to convert.
                byte[] someBytes = BitConverter.GetBytes((ushort)dmxValues_.Length);

                // The length field is big-endian. For example, 512 becomes 0x02, 0x00.
                if (BitConverter.IsLittleEndian)
                {
                    Array.Reverse(someBytes);
                }

                // Copy the "high byte" of the length of the Array (amount of DMX data) at offset 16 to 17.
                Array.Copy(someBytes, 0, dmxBytes, 16, 2);

                // Copy the DMX Values array at offset 18 to n.
                Array.Copy(dmxValues_, 0, dmxBytes, 18, dmxValues_.Length);

                senderUdpClient.Send(dmxBytes, dmxBytes.Length, ipAddressable.IpAddress.ToString(), 1007);
            }
        }
    }
}
