// Stand-in for an Ethernet-DMX dongle (a device): the program that runs StandInDongle.
using System;
using System.Net;

namespace DongleStandIn
{
    /// <summary>
    /// mono DongleStandIn.exe [address [announce-to-ip:port [serial]]]: runs a stand-in dongle on
    /// its own address (default 127.0.0.2) until standard input ends.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            IPAddress address = IPAddress.Parse(args.Length > 0 ? args[0] : "127.0.0.2");
            string[] target = (args.Length > 1 ? args[1] : "127.0.0.1:1008").Split(':');
            string serial = args.Length > 2 ? args[2] : "SN00000001";

            using (StandInDongle dongle = new StandInDongle(address, new IPEndPoint(IPAddress.Parse(target[0]), int.Parse(target[1])), serial, "D2", "Stand-in dongle"))
            {
                dongle.Start();
                Console.WriteLine("Stand-in dongle " + serial + " at " + address + ", announcing to " + string.Join(":", target));
                while (Console.ReadLine() != null)
                {
                }
            }
            return 0;
        }
    }
}
