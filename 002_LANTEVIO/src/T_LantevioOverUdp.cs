/*
 * Finds LAN dongles by UDP broadcast and exchanges numbered request and response datagrams with
 * them. InitializeUdpNetworking runs once: it fills the static session id, starts one receive
 * thread per interface that is up on the first IPv4 address that binds to port 1008, and opens a
 * broadcast sender to port 1007, so it must run before any Send or before the retry timer resends
 * a packet. The receive thread accepts two formats: a fixed 95-byte announce with ASCII fields,
 * and a version-2 binary frame with a 30-byte header. Announces add or update dongles in
 * T_LantevioAgent's lists on the UI dispatcher. Responses are matched by their count to the owning
 * dongle's callback tables, which Send fills and a 50 ms timer uses to retransmit once and then
 * report a timeout.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Windows;
using CommonLibrary;

namespace LANTEVIO
{
    /// <summary>
    /// One instance per dongle: it holds the pending-request state for that dongle's counts, while
    /// the sockets and session id are static and shared by all instances.
    /// </summary>
    public class T_LantevioOverUdp
    {
        [System.Runtime.InteropServices.DllImport("winmm.dll", EntryPoint = "timeBeginPeriod")]
        internal static extern uint timeBeginPeriod(uint period);

        [System.Runtime.InteropServices.DllImport("winmm.dll", EntryPoint = "timeEndPeriod")]
        internal static extern uint timeEndPeriod(uint period);

        /// <summary>
        /// Milliseconds each pending request waits in a stage. It waits in the first stage before
        /// its one retransmit and in the second stage before the timeout callback.
        /// </summary>
        private const int noResponseElevationTime = 600;

        private static UdpClient listenerDongleBoundUdpClient;
        private static UdpClient senderUdpClient;
        internal const ushort udpPcBoundPort = 1008;
        internal const ushort udpDongleBoundPort = 1007;
        private T_LantevioDongle dongle;
        /// <summary>
        /// Tables sized 65536 so that any ushort count indexes a slot directly. A slot is nulled
        /// once its response or timeout has been handled.
        /// </summary>
        private DelegateType_LantevioInternalUse[] onResponseLookupTable = new DelegateType_LantevioInternalUse[ushort.MaxValue + 1];
        /// <summary>
        /// First-stage pending requests: count to send time. Only bodied sends are added here, in
        /// Send.
        /// </summary>
        private Dictionary<ushort, DateTime> expectedResponse = new Dictionary<ushort, DateTime>();
        /// <summary>
        /// Second-stage pending requests: count to retransmit time. A count reaching here has
        /// already been resent once.
        /// </summary>
        private Dictionary<ushort, DateTime> expectedResponseLevel2 = new Dictionary<ushort, DateTime>();
        /// <summary>
        /// Guards both pending dictionaries and udpPacketSent. It is taken by Send, the timer and
        /// the receive thread, which locks the table of the dongle named in the reply.
        /// </summary>
        private object lock_udpExpectedResponseTables = new object();
        /// <summary>
        /// Copy of each bodied datagram kept by count so the timer can resend exactly the same
        /// bytes.
        /// </summary>
        private byte[][] udpPacketSent = new byte[ushort.MaxValue + 1][];
        private DelegateType_LantevioTimeoutCallback[] onTimeoutLookupTable = new DelegateType_LantevioTimeoutCallback[ushort.MaxValue + 1];
        /// <summary>
        /// Ticks every 50 ms on a thread-pool thread. A timeout therefore fires a little after 600
        /// ms per stage, not exactly at it.
        /// </summary>
        private System.Timers.Timer noResponseTimer = new System.Timers.Timer(50);
        private ushort currentCount = 1;
        /// <summary>
        /// Serializes count use in Send, so two callers cannot stamp the same count or overwrite
        /// each other's callbacks.
        /// </summary>
        private object lock_currentCount = new object();


        internal T_LantevioOverUdp(T_LantevioDongle dongle)
        {
            this.dongle = dongle;

            // The timer starts here, so every dongle instance scans its tables from construction
            // on, even before any request is sent.
            noResponseTimer.Elapsed += new System.Timers.ElapsedEventHandler(noResponseTimer_Elapsed);
            noResponseTimer.Start();
        }

        /// <summary>
        /// Two-stage escalation traced for a request sent at t=0. The first tick past 600 ms, about
        /// 650, moves it to stage two and rebroadcasts the stored packet. The first tick past 600
        /// ms after that, about 1300, removes it and queues Ethernet_Timeout. A matching response
        /// at any point removes it from both stages in the receive thread.
        /// </summary>
        private void noResponseTimer_Elapsed(object sender_, System.Timers.ElapsedEventArgs e)
        {
            lock (lock_udpExpectedResponseTables)
            {
                // ToList takes a snapshot so entries can be removed from the dictionary while
                // looping.
                foreach (KeyValuePair<ushort, DateTime> KVP in expectedResponse.ToList())
                {
                    if ((DateTime.Now - KVP.Value).TotalMilliseconds > noResponseElevationTime)
                    {
                        expectedResponse.Remove(KVP.Key);
                        expectedResponseLevel2.Add(KVP.Key, DateTime.Now);

                        if (udpPacketSent[KVP.Key] != null)
                        {
                            senderUdpClient.Send(udpPacketSent[KVP.Key], udpPacketSent[KVP.Key].Length);
                            // The stored packet is cleared after the resend, so each request is
                            // retransmitted at most once.
                            udpPacketSent[KVP.Key] = null;
                        }
                    }
                }

                foreach (KeyValuePair<ushort, DateTime> KVP in expectedResponseLevel2.ToList())
                {
                    if ((DateTime.Now - KVP.Value).TotalMilliseconds > noResponseElevationTime)
                    {
                        expectedResponseLevel2.Remove(KVP.Key);

                        if (onTimeoutLookupTable[KVP.Key] != null)
                        {
                            // The delegate is copied into a local before the slot is nulled below,
                            // so the queued action still has it to call.
                            DelegateType_LantevioTimeoutCallback callbackDelegate = onTimeoutLookupTable[KVP.Key];
                            Action action = () => callbackDelegate(LantevioTimeoutTypes.Ethernet_Timeout);

                            // The timeout callback runs on the UI dispatcher, not on this timer
                            // thread.
                            T_LantevioAgent.UiDispatcher.BeginInvoke(action);
                        }

                        onTimeoutLookupTable[KVP.Key] = null;
                    }
                }
            }
        }

        /// <summary>
        /// Advances the request count and wraps after the top value. For example, 65534 becomes
        /// 65535, and 65535 becomes 0.
        /// </summary>
        private void IncreaseCount()
        {
            if (currentCount < ushort.MaxValue)
            {
                currentCount++;
                return;
            }

            currentCount = 0;
        }

        internal static void InitializeUdpNetworking()
        {
            // The seed is mixed from the clock. At 12:34:56.789 it is 789*3 + 56*2 + 34*5 = 2649.
            // Each of the 10 session bytes is drawn from 0 to 255 inclusive, because Next's upper
            // bound is exclusive.
            Random randGenerator = new Random(DateTime.Now.Millisecond * 3 + DateTime.Now.Second * 2 + DateTime.Now.Minute * 5);
            for (int n = 0; n < 10; n++)
            {
                programSessionId[n] = (byte)randGenerator.Next(0, (byte.MaxValue + 1));
            }

            // Only interfaces that are up are tried, and only IPv4 addresses are bound.
            foreach (NetworkInterface nic in NetworkInterface.GetAllNetworkInterfaces())
            {
                if (nic.OperationalStatus == OperationalStatus.Up)
                {
                    foreach (UnicastIPAddressInformation addr in nic.GetIPProperties().UnicastAddresses)
                    {
                        // A fresh client is made for each address. One that fails to bind is
                        // dropped, and the next address on the same interface is tried.
                        UdpClient pcBoundUdpClient = new UdpClient();

                        if (addr.Address.AddressFamily == AddressFamily.InterNetwork)
                        {
                            IPEndPoint localEndpoint = new IPEndPoint(addr.Address, udpPcBoundPort);

                            // This must be set before Bind to let the port be shared. It allows
                            // port 1008 to be bound on several local addresses.
                            pcBoundUdpClient.ExclusiveAddressUse = false;

                            bool bindingSuccessful = true;
                            try { pcBoundUdpClient.Client.Bind(localEndpoint); }
                            catch (SocketException)
                            {
                                // The message box blocks the calling thread until it is dismissed,
                                // and then the loop goes on to the next address.
                                MessageBox.Show("Error: Unable to listen to dongle UDP broadcasts on interface \"" + nic.Description + "\". Check that no other programs are listening on UDP Port 1008");
                                bindingSuccessful = false;
                            }

                            if (bindingSuccessful)
                            {
                                pcBoundUdpClient.EnableBroadcast = true;
                                // The bound client is handed to the thread as its start parameter.
                                // Background threads do not keep the process alive on exit.
                                new Thread(UdpPcBoundListener) { IsBackground = true }.Start(pcBoundUdpClient);
                                // This break leaves only the address loop, so at most one listener
                                // starts per interface, while the other interfaces are still
                                // tried.
                                break;
                            }
                        }
                    }
                }
            }

            try { listenerDongleBoundUdpClient = new UdpClient(udpDongleBoundPort); }
            catch (SocketException)
            {
            }

            new Thread(UdpDongleBoundListener) { IsBackground = true }.Start();

            IPEndPoint receiverEndpoint = new IPEndPoint(IPAddress.Parse("255.255.255.255"), udpDongleBoundPort);
            senderUdpClient = new UdpClient();
            senderUdpClient.Connect(receiverEndpoint);
            senderUdpClient.DontFragment = true;
            senderUdpClient.EnableBroadcast = true;
        }

        /// <summary>
        /// Runs for the life of the process on one interface's socket, blocking in Receive. Each
        /// datagram is tested first against the legacy 95-byte announce layout and, if it does not
        /// match, against the version-2 layout.
        /// </summary>
        private static void UdpPcBoundListener(Object listenerPcBoundUdpClientObject_)
        {
            UdpClient listenerPcBoundUdpClient = (UdpClient)listenerPcBoundUdpClientObject_;

            byte[] receivedBytes;

            IPEndPoint receivedFromEndpoint = new IPEndPoint(IPAddress.Any, 0);
            while (true)
            {
                receivedBytes = listenerPcBoundUdpClient.Receive(ref receivedFromEndpoint);

                // Legacy layout checked below: a 3-byte prefix, then a space at offsets 3, 9, 15
                // and 21, the ASCII fields "00000" at 4-8 and "00095" at 10-14, an ASCII function
                // code at 16-20, and a 73-byte body at 22-94. Since 22 + 73 = 95, the body fills
                // the rest.
                if (receivedBytes.Length == 95)
                {
                    byte[] falseHousekeepingTest = new byte[3];
                    Array.Copy(receivedBytes, 0, falseHousekeepingTest, 0, 3);
                    if (Encoding.ASCII.GetString(falseHousekeepingTest) == Encoding.ASCII.GetString(new byte[] { 0x42, 0x4A, 0x50 }))
                    {
                        byte[] falseHousekeepingTest2 = new byte[5];
                        Array.Copy(receivedBytes, 4, falseHousekeepingTest2, 0, 5);
                        if (Encoding.ASCII.GetString(falseHousekeepingTest2) == "00000")
                        {
                            byte[] falseHousekeepingTest3 = new byte[5];
                            Array.Copy(receivedBytes, 10, falseHousekeepingTest3, 0, 5);
                            if (Encoding.ASCII.GetString(falseHousekeepingTest3) == "00095")
                            {
                                if (receivedBytes[3] == 32)
                                {
                                    if (receivedBytes[9] == 32)
                                    {
                                        if (receivedBytes[15] == 32)
                                        {
                                            if (receivedBytes[21] == 32)
                                            {
                                                byte[] lantevioFunctionTypeBytes = new byte[5];
                                                Array.Copy(receivedBytes, 16, lantevioFunctionTypeBytes, 0, 5);
                                                if (T_LantevioValueConverters.GetLantevioOverUdpFunctionType(Encoding.ASCII.GetString(lantevioFunctionTypeBytes)) == LantevioOverUdpFunctions.LANTEVIO_UDP_ANNOUNCE)
                                                {   // This is a message to announce the existence of this dongle.
                                                    byte[] tempBytes = new byte[73];
                                                    Array.Copy(receivedBytes, 22, tempBytes, 0, 73);

                                                    Process_Lantevio1Announce(tempBytes);
                                                    // A datagram that fails any legacy test falls
                                                    // through here to the version-2 parse below instead
                                                    // of being dropped.
                                                    continue;   // CONTINUE the outer while(true) loop
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                // Version-2 header: prefix at 0-2, version at 3, serial at 4-13, response-to count
                // at 24-25, total length at 26-27 and function type at 28-29. The 16-bit fields
                // are big-endian, and the body starts at 30. Bytes 14-23 are not inspected here.
                int headerSize = 30;

                if (receivedBytes.Length < headerSize)
                    continue;

                byte[] housekeepingTest = new byte[3];
                Array.Copy(receivedBytes, 0, housekeepingTest, 0, 3);
                if (Encoding.ASCII.GetString(housekeepingTest) == Encoding.ASCII.GetString(new byte[] { 0x42, 0x4A, 0x50 }))
                {
                    byte protocolVersionByte = receivedBytes[3];
                    if (protocolVersionByte == 2)
                    {
                        byte[] serialBytes = new byte[10];
                        Array.Copy(receivedBytes, 4, serialBytes, 0, 10);
                        bool isSerialRecognized = true;
                        // The serial is accepted only if all 10 bytes are printable ASCII from 32
                        // to 126, so it can be used as a lookup string.
                        for (int n = 0; n < 10; n++)
                        {
                            if (serialBytes[n] < 32 || serialBytes[n] > 126)
                            {
                                isSerialRecognized = false;
                                break;
                            }
                        }

                        if (isSerialRecognized)
                        {
                            string receivedSerial = Encoding.ASCII.GetString(serialBytes);

                            byte[] bytesMessageLength = new byte[2];
                            Array.Copy(receivedBytes, 26, bytesMessageLength, 0, 2);
                            UInt16 messageLength = BigEndianBitConverter.ToUInt16(bytesMessageLength, 0);

                            // The length field counts the header as well, so a 30-byte header with
                            // a 12-byte body must arrive as exactly 42 bytes. Any other size is
                            // dropped.
                            if (messageLength == receivedBytes.Length)
                            {
                                byte[] bytesFunctionType = new byte[2];
                                Array.Copy(receivedBytes, 28, bytesFunctionType, 0, 2);
                                LantevioOverUdpFunctions lantevioFunctionType = T_LantevioValueConverters.GetLantevioOverUdpFunctionType(BigEndianBitConverter.ToUInt16(bytesFunctionType, 0));

                                byte[] bytesResponseToCount = new byte[2];
                                Array.Copy(receivedBytes, 24, bytesResponseToCount, 0, 2);
                                UInt16 responseToCount = BigEndianBitConverter.ToUInt16(bytesResponseToCount, 0);

                                // A count of 0 marks an unsolicited frame. Only an announce that
                                // carries a non-empty body is handled here.
                                if (responseToCount == 0)
                                {
                                    if (lantevioFunctionType == LantevioOverUdpFunctions.LANTEVIO_UDP_ANNOUNCE)
                                    {
                                        if ((messageLength - headerSize) > 0)
                                        {
                                            byte[] bodyBytes = new byte[messageLength - headerSize];
                                            Array.Copy(receivedBytes, headerSize, bodyBytes, 0, messageLength - headerSize);

                                            Process_Lantevio2Announce(bodyBytes, receivedSerial);
                                        }
                                    }
                                }
                                else
                                {
                                    T_LantevioDongle dongleLookup;
                                    try
                                    {
                                        // The read lock is held only for the lookup, and the
                                        // dongle's own table lock is taken afterwards. Frames from
                                        // unknown serials are ignored.
                                        T_LantevioAgent.rwLockDongleLists.EnterReadLock();

                                        dongleLookup = T_LantevioAgent.FindDongle_l(receivedSerial);
                                    }
                                    finally { T_LantevioAgent.rwLockDongleLists.ExitReadLock(); }

                                    if (dongleLookup != null)
                                    {
                                        switch(lantevioFunctionType)
                                        {
                                            case LantevioOverUdpFunctions.LANTEVIO_UDP_SET_DONGLE_SETTING_RESPONSE:
                                            case LantevioOverUdpFunctions.LANTEVIO_UDP_GET_DONGLE_SETTING_RESPONSE:
                                                {
                                                    DelegateType_LantevioInternalUse onResponseDelegate;
                                                    // Removing the count from both stages and nulling
                                                    // its callbacks under the table lock stops the timer
                                                    // from retransmitting it or reporting a timeout once
                                                    // a reply has arrived.
                                                    lock (dongleLookup.UdpConnection.lock_udpExpectedResponseTables)
                                                    {
                                                        dongleLookup.UdpConnection.expectedResponse.Remove(responseToCount);
                                                        dongleLookup.UdpConnection.expectedResponseLevel2.Remove(responseToCount);

                                                        onResponseDelegate = dongleLookup.UdpConnection.onResponseLookupTable[responseToCount];
                                                        dongleLookup.UdpConnection.onResponseLookupTable[responseToCount] = null;

                                                        dongleLookup.UdpConnection.onTimeoutLookupTable[responseToCount] = null;
                                                    }

                                                    // With no callback registered, for example after a
                                                    // timeout already fired or for a duplicate reply,
                                                    // the frame is dropped.
                                                    if (onResponseDelegate == null)
                                                        break;

                                                    byte[] bodyBytes;
                                                    if ((messageLength - headerSize) > 0)
                                                    {
                                                        bodyBytes = new byte[messageLength - headerSize];
                                                        Array.Copy(receivedBytes, headerSize, bodyBytes, 0, messageLength - headerSize);
                                                    }
                                                    else { bodyBytes = null; }

                                                    // The body is null for a header-only reply. The
                                                    // protocol version byte is passed so the handler can
                                                    // interpret the body.
                                                    Action action = () => onResponseDelegate(bodyBytes, protocolVersionByte);

                                                    T_LantevioAgent.UiDispatcher.BeginInvoke(action);
                                                    break;
                                                }
                                        }                                    
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        private static void UdpDongleBoundListener()
        {
        }

        /// <summary>
        /// Builds a version-2 datagram stamped with the current count and broadcasts it. The
        /// response and timeout callbacks are registered under that count before the send, so a
        /// fast reply finds them. Only sends with a body are entered in the pending tables, so a
        /// header-only send is never retransmitted or timed out.
        /// </summary>
        internal void Send(LantevioOverUdpFunctions lantevioOverUdpFunction_, DelegateType_LantevioInternalUse onResponse_, DelegateType_LantevioTimeoutCallback onTimeout_, byte[] bodyBytes_)
        {
            // A function that maps to value 0 is rejected before any count is used or any state is
            // changed.
            if (T_LantevioValueConverters.GetValue(lantevioOverUdpFunction_) == 0)
                throw new ArgumentException("Invalid or unknown LantevioOverUdpFunction for this operation.");

            UInt16 bodyLength = 0;
            if (bodyBytes_ != null)
                bodyLength = (UInt16)bodyBytes_.Length;

            // The lock order is lock_currentCount, then the table lock. The timer takes only the
            // table lock, so the two cannot wait on each other.
            lock (lock_currentCount)
            {
                onResponseLookupTable[currentCount] = onResponse_;
                onTimeoutLookupTable[currentCount] = onTimeout_;

                byte[] udpHeaderBytes = T_Lantevio2Codec.Encode_Lantevio2UdpHeader(programSessionId, dongle.SerialNumber, currentCount, bodyLength, lantevioOverUdpFunction_);

                if (bodyBytes_ != null)
                {
                    byte[] udpPackedBytes = new byte[bodyBytes_.Length + udpHeaderBytes.Length];

                    Array.Copy(udpHeaderBytes, 0, udpPackedBytes, 0, udpHeaderBytes.Length);
                    Array.Copy(bodyBytes_, 0, udpPackedBytes, udpHeaderBytes.Length, bodyBytes_.Length);

                    lock (lock_udpExpectedResponseTables)
                    {
                        // The entry is recorded and the packet is sent under the table lock, so
                        // the timer sees the send time and the stored packet together.
                        expectedResponse.Add(currentCount, DateTime.Now);
                        udpPacketSent[currentCount] = udpPackedBytes;
                        senderUdpClient.Send(udpPackedBytes, udpPackedBytes.Length);
                    }
                }
                else
                    senderUdpClient.Send(udpHeaderBytes, udpHeaderBytes.Length);

                // The count advances only after the datagram has gone out, under the same lock, so
                // every request gets its own count until the value wraps.
                IncreaseCount();
            }
        }

        /// <summary>
        /// Decodes a legacy announce on the receive thread and then changes the dongle lists on the
        /// UI dispatcher. An existing dongle found by serial only has its IP address updated.
        /// </summary>
        private static void Process_Lantevio1Announce(byte[] bodyBytes_)
        {
            DatagramValue_Lantevio1Announce decodedInformation = T_Lantevio1Codec.Decode_AnnounceInformation(bodyBytes_);

            Action action = () =>
            {
                // Don't allow read operations to/from lists during mutating operations
                try
                {
                    // The upgradeable read lock lets the lookup run alongside readers and then
                    // upgrade to the write lock below without another writer slipping in between.
                    T_LantevioAgent.rwLockDongleLists.EnterUpgradeableReadLock();

                    T_LantevioDongle dongle = T_LantevioAgent.FindDongle_l(decodedInformation.SerialNumber);

                    // If likely that its the same exact dongle, inform that the dongle proactively announced it's presence, and
                    // update any information that may have changed while it was disconnected the network (for example, its IP address).
                    if (dongle != null)
                    {
                        if (dongle.IpAddress != decodedInformation.IpAddress)
                        {
                            dongle.IpAddress = decodedInformation.IpAddress;
                        }
                    }

                    // Else, add it to the lists of known Dongles.
                    else
                    {
                        dongle = new T_LantevioDongle(decodedInformation.DeviceBrand, decodedInformation.ModelName,
                            decodedInformation.FirmwareVersion, decodedInformation.SerialNumber, decodedInformation.FriendlyName, decodedInformation.IpAddress);

                        // Now go ahead and actually add it to the lists.

                        try
                        {
                            T_LantevioAgent.rwLockDongleLists.EnterWriteLock();
                            // A newly seen dongle goes into both the all-known list and the
                            // inactive list.
                            T_LantevioAgent.allKnownDongles.Add(dongle);
                            T_LantevioAgent.inActiveDongles.Add(dongle);
                        }
                        finally { T_LantevioAgent.rwLockDongleLists.ExitWriteLock(); }
                    }
                }
                finally { T_LantevioAgent.rwLockDongleLists.ExitUpgradeableReadLock(); }
            };

            T_LantevioAgent.UiDispatcher.BeginInvoke(action);
        }

        /// <summary>
        /// Same flow as the legacy announce, but the serial comes from the frame header. For a
        /// dongle already known, every decoded field is overwritten, including the subnet mask.
        /// </summary>
        private static void Process_Lantevio2Announce(byte[] bodyBytes_, string serialNumber_)
        {
            DatagramValue_Lantevio2Announce decodedInformation = T_Lantevio2Codec.Decode_AnnounceInformation(bodyBytes_, serialNumber_);

            Action action = () =>
            {
                // Don't allow read operations to/from lists during mutating operations
                try
                {
                    T_LantevioAgent.rwLockDongleLists.EnterUpgradeableReadLock();

                    T_LantevioDongle dongle = T_LantevioAgent.FindDongle_l(decodedInformation.SerialNumber);
                    
                    // If likely that its the same exact dongle, inform that the dongle proactively announced it's presence, and
                    // update any information that may have changed while it was disconnected the network (for example, its IP address).
                    if (dongle != null)
                    {
                        dongle.DeviceBrand = decodedInformation.DeviceBrand;
                        dongle.ModelName = decodedInformation.ModelName;
                        dongle.FirmwareVersion = decodedInformation.FirmwareVersion;
                        dongle.FriendlyName = decodedInformation.FriendlyName;
                        dongle.IpAddress = decodedInformation.IpAddress;
                        dongle.SubnetMask = decodedInformation.SubnetMask;
                    }

                    // Else, add it to the lists of known Dongles.
                    else
                    {
                        dongle = new T_LantevioDongle(decodedInformation.DeviceBrand, decodedInformation.ModelName,
                            decodedInformation.FirmwareVersion, decodedInformation.SerialNumber, decodedInformation.FriendlyName, decodedInformation.IpAddress);

                        // The subnet mask is set after construction because the constructor used
                        // here takes no mask.
                        dongle.SubnetMask = decodedInformation.SubnetMask;

                        // Now go ahead and actually add it to the lists.
                        try
                        {
                            T_LantevioAgent.rwLockDongleLists.EnterWriteLock();
                            T_LantevioAgent.allKnownDongles.Add(dongle);
                            T_LantevioAgent.inActiveDongles.Add(dongle);
                        }
                        finally { T_LantevioAgent.rwLockDongleLists.ExitWriteLock(); }
                    }
                }
                finally { T_LantevioAgent.rwLockDongleLists.ExitUpgradeableReadLock(); }
            };

            T_LantevioAgent.UiDispatcher.BeginInvoke(action);
        }

        private static string ZeroPadUInt16ToTwoDigitString(UInt16 number)
        {
            string newString = number.ToString();
            while (newString.Length < 2)
            {   // zero pad it
                newString = "0" + newString;
            }
            return newString;
        }

        private static string ZeroPadUInt16ToFiveDigitString(UInt16 number)
        {
            string newString = number.ToString();
            while (newString.Length < 5)
            {   // zero pad it
                newString = "0" + newString;
            }
            return newString;
        }

        /// <summary>
        /// Session id shared by all dongle instances. It is filled once by InitializeUdpNetworking
        /// and placed into every header that Send encodes.
        /// </summary>
        private static byte[] programSessionId = new byte[10];
    }
}
