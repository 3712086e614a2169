/*
 * Keeps one TCP session to a dongle: it connects, runs a two-way challenge-response handshake,
 * matches replies to requests by a 16-bit packet count, and tears the session down. Connect starts
 * an asynchronous connect; on success a background receiver thread polls the stream, parses V1 or
 * V2 headers, and runs a handler for each packet whose count is expected or 0. The welcome
 * triggers a hello carrying our answer and our own challenge, and a correct hello response marks
 * the session fully connected and requests the dongle's info. Send methods register callbacks and
 * the current count in shared tables, then send and advance the count, all under lockCurrentCount,
 * while state changes go through the write lock of rwLockLantevioState. Errors and disconnects run
 * cleanup on a separate thread, which fires pending timeouts and returns to IDLE, where an active
 * dongle reconnects on its own.
 */
using System;
using System.Windows;
using System.Runtime.InteropServices;
using System.Text;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Linq;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Threading;
using CommonLibrary;

namespace LANTEVIO
{
    /// <summary>
    /// Holds all per-connection state for the single dongle passed to the constructor; property
    /// setters raise change notifications through the wrapper base so bound views update.
    /// </summary>
    public class T_LantevioOverTcp : Program.INotifyPropertyChangedWrapper
    {

        #region Data Members
        /// <summary>
        /// Owning dongle; its address, ports, protocol version and metadata are read and written
        /// throughout the connection lifecycle.
        /// </summary>
        T_LantevioDongle dongle;

        public T_LantevioDongle Dongle
        {
            get { return dongle; }
            private set { dongle = value; }
        }

        /// <summary>
        /// Volatile so reads from other threads see the latest value; every write in this class
        /// happens while the write lock of rwLockLantevioState is held.
        /// </summary>
        volatile LantevioConnectionStates connectionState;

        public LantevioConnectionStates ConnectionState
        {
            get
            {
                return connectionState;
            }
            // Equal values are ignored, so the agent event and the notification fire once per real
            // transition. Entering IDLE while the dongle is active starts Connect with no
            // callbacks on a task, turning any error or disconnect into an automatic reconnect.
            // The task is needed because this setter runs inside the write lock, and Connect must
            // wait for that lock on another thread. To stop reconnecting, IsActive has to be false
            // before the state reaches IDLE.
            internal set
            {
                if (connectionState != value)
                {
                    connectionState = value;

                    T_LantevioAgent.RaiseOnDongleConnectionStatusChange(Dongle);
                    this.NotifyPropertyChanged("ConnectionState");

                    if (ConnectionState == LantevioConnectionStates.IDLE)
                    {
                        if (Dongle.IsActive)
                        {
                            Task myTask = new Task(() =>
                            {
                                Connect(null, null);
                            });

                            myTask.Start();
                        }
                    }
                }
            }
        }
        LantevioConnectionHealthLevels m_connectionHealth;
        /// <summary>
        /// Set from the ping backlog each time a ping is sent: Good with none outstanding, Slow
        /// with one, Problematic with two or more.
        /// </summary>
        public LantevioConnectionHealthLevels ConnectionHealth
        {
            get
            {
                return m_connectionHealth;
            }
            internal set
            {
                if (m_connectionHealth != value)
                {
                    m_connectionHealth = value;
                    this.NotifyPropertyChanged("ConnectionHealth");
                }
            }
        }
        /// <summary>
        /// ProcessError_l sets this before it checks any state, so it records the latest error even
        /// when the connection is already idle or pending disconnection.
        /// </summary>
        public LantevioErrorDisconnectionReason LastErrorDisconnectionReason
        {
            get
            {
                return m_lastErrorDisconnectionReason;
            }
            internal set
            {
                if (m_lastErrorDisconnectionReason != value)
                {
                    m_lastErrorDisconnectionReason = value;
                    this.NotifyPropertyChanged("LastErrorDisconnectionReason");
                }
            }
        }

        /// <summary>
        /// The 15-character challenge this side sent in the hello; kept so the dongle's hello
        /// response can be checked against the expected answer.
        /// </summary>
        byte[] m_lantevioHelloChallenge;

        //
        // TCP stuff
        //
        TcpClient tcpClient;
        /// <summary>
        /// The receiver thread reads this stream, and ProcessSend_l writes to it under
        /// lock(networkStream) so writes from different threads don't interleave.
        /// </summary>
        NetworkStream networkStream;

        //
        // Callbacks
        //
        DelegateType_LantevioDongleCallback m_onConnectedCallback;
        /// <summary>
        /// Stored by Connect_l. ProcessError_l takes it and clears it during a failed attempt, and
        /// the hello-response path reuses it as the timeout handler for the dongle info request.
        /// </summary>
        DelegateType_LantevioDongleCallback m_onUnabletoConnectCallback;
        /// <summary>
        /// Each send method holds this from the moment it registers the current count until
        /// ProcessSend_l has sent with that count and advanced it, so the count stored in the
        /// tables is the one on the wire.
        /// </summary>
        object lockCurrentCount = new object();
        /// <summary>
        /// Kept so cleanup can join the receiver after it sets m_stopTcpReceiver.
        /// </summary>
        Thread tcpReceiverThread;
        /// <summary>
        /// Checked by the receiver on each pass and while it waits for the lock; once set, the
        /// receiver exits without reporting errors.
        /// </summary>
        bool m_stopTcpReceiver;
        /// <summary>
        /// Starts at 1 and NextCount keeps it within 1..65534, so 0 is never issued; the receiver
        /// relies on this to dispatch count-0 packets without a registration.
        /// </summary>
        ushort currentCount = 1;

        //
        // Class will receive LANTEVIO Commands Responses to act upon previous LANTEVIO Commands Sent.
        //
        //
        // Reply related stuff
        //
        internal System.Threading.ReaderWriterLockSlim rwLockLantevioState = new System.Threading.ReaderWriterLockSlim();
        /// <summary>
        /// Pings sent but not yet answered, with their send time. Entries older than 20 seconds are
        /// pruned when a ping response arrives, and four or more at send time count as an
        /// unresponsive dongle.
        /// </summary>
        List<LantevioPingPacketInformation> outstandingPingReplies = new List<LantevioPingPacketInformation>();
        LantevioErrorDisconnectionReason m_lastErrorDisconnectionReason = LantevioErrorDisconnectionReason.NotApplicable;

        internal ConcurrentDictionary<ushort, DelegateType_LantevioGetDongleSettingsCallback> m_lantevioGetDongleSettingsCallbackLookupTable = new ConcurrentDictionary<ushort, DelegateType_LantevioGetDongleSettingsCallback>();
        internal ConcurrentDictionary<ushort, DelegateType_LantevioSetDongleSettingsCallback> m_lantevioSetDongleSettingsCallbackLookupTable = new ConcurrentDictionary<ushort, DelegateType_LantevioSetDongleSettingsCallback>();
        internal ConcurrentDictionary<ushort, DelegateType_LantevioSetDonglePortSettingsCallback> m_lantevioSetDonglePortSettingsCallbackLookupTable = new ConcurrentDictionary<ushort, DelegateType_LantevioSetDonglePortSettingsCallback>();

        /// <summary>
        /// Filled by SendLantevioCommandFunction_l together with the port, timeout and raw-bytes
        /// tables under the same count, and emptied with them when the command's final reply
        /// arrives.
        /// </summary>
        internal ConcurrentDictionary<ushort, DelegateType_LantevioCommandNormalCallback> m_lantevioCommandNormalCallbackLookupTable = new ConcurrentDictionary<ushort, DelegateType_LantevioCommandNormalCallback>();

        /// <summary>
        /// Reply callbacks for both get and set dongle settings, keyed by count;
        /// ProcessLantevioAllSettingResponse_l reads entries here without removing them.
        /// </summary>
        ConcurrentDictionary<ushort, DelegateType_LantevioInternalUse> m_settingsReplyLookupTable = new ConcurrentDictionary<ushort, DelegateType_LantevioInternalUse>();

        /// <summary>
        /// Counts still awaiting a reply. The receiver drops any packet whose count is not listed,
        /// except count 0, and removes a count when its final packet arrives. It is changed only
        /// under the write lock.
        /// </summary>
        internal List<ushort> expectedReplies = new List<ushort>();

        /// <summary>
        /// Timeout callbacks for dongle-level requests (settings) and, on the next line, port-level
        /// requests (commands); cleanup fires whatever is left with Ethernet_Timeout.
        /// </summary>
        ConcurrentDictionary<ushort, DelegateType_LantevioTimeoutCallback> m_lantevioDongleTimeoutLookupTable = new ConcurrentDictionary<ushort, DelegateType_LantevioTimeoutCallback>();
        ConcurrentDictionary<ushort, DelegateType_LantevioDonglePortTimeoutCallback> m_lantevioDonglePortTimeoutLookupTable = new ConcurrentDictionary<ushort, DelegateType_LantevioDonglePortTimeoutCallback>();

        /// <summary>
        /// Read from the agent when the object is built, so a dispatcher assigned to the agent
        /// later is not seen here; Connect_l refuses to run without one.
        /// </summary>
        private Dispatcher UiDispatcher = T_LantevioAgent.UiDispatcher;

        /// <summary>
        /// Outbound data of each command by count, handed back to the port timeout callback when
        /// the dongle reports an RDM timeout.
        /// </summary>
        internal ConcurrentDictionary<ushort, byte[]> m_rdmRawBytesLookupTable = new ConcurrentDictionary<ushort, byte[]>();

        /// <summary>
        /// Completion actions, stored only for full and incremental discovery commands and posted
        /// when the final reply arrives.
        /// </summary>
        internal ConcurrentDictionary<ushort, Action> m_lantevioDiscoveryCompleteActionLookupTable = new ConcurrentDictionary<ushort, Action>();

        /// <summary>
        /// Port that sent each command. During cleanup, whether a pending count has an entry here
        /// decides if it gets a port timeout or a dongle timeout.
        /// </summary>
        internal ConcurrentDictionary<ushort, T_LantevioDonglePort> m_donglePortLookupTable = new ConcurrentDictionary<ushort, T_LantevioDonglePort>();
        #endregion

        #region Constructors
        internal T_LantevioOverTcp(T_LantevioDongle Dongle)
        {
            dongle = Dongle;
        }
        #endregion

        #region Packet Count
        /// <summary>
        /// Read and advanced only by code that holds lockCurrentCount in the send paths.
        /// </summary>
        private ushort CurrentCount
        {
            get { return currentCount; }
            set { currentCount = value; }
        }

        /// <summary>
        /// Wraps 65534 back to 1, e.g. 65533 → 65534 → 1, so counts 0 and 65535 are never sent.
        /// </summary>
        private void NextCount()
        {
            if (CurrentCount == 65534)
            {
                CurrentCount = 1;
            }
            else
            {
                CurrentCount = (ushort)(CurrentCount + 1);
            }
        }
        #endregion

        #region Challenge Helpers
        /// <summary>
        /// Takes the 32 lowercase hex digits of a new GUID with the dashes removed, doubles the
        /// string until it is long enough, then truncates it. For a length of 15, the first 15 of
        /// the 32 digits are used, so the result only contains 0-9 and a-f.
        /// </summary>
        private static string GenerateAlphaNumericRandomString(int length)
        {
            string randomStr = Guid.NewGuid().ToString().ToLower().Replace("-", "");
            while (randomStr.Length < length)
            {
                // Doubling is only reached for lengths above 32, e.g. 40 becomes a 64-character
                // string cut to 40.
                randomStr += randomStr;
            }
            return randomStr.Substring(0, length);
        }

        /// <summary>
        /// Pads on the left with zeros, e.g. 7 → "07"; numbers that already have more digits are
        /// returned unchanged.
        /// </summary>
        private static string ZeroPadToTwoDigitString(int number)
        {
            return number.ToString().PadLeft(2, '0');
        }

        /// <summary>
        /// E.g. 42 → "00042"; used for the digit sum in the challenge answer.
        /// </summary>
        private static string ZeroPadToFiveDigitString(int number)
        {
            return number.ToString().PadLeft(5, '0');
        }

        /// <summary>
        /// Computes the answer to a challenge. The ASCII challenge is placed between two fixed
        /// strings, followed by the five-digit, zero-padded sum of its decimal digits; the result
        /// is hashed with SHA-256 and returned as 64 ASCII bytes of lowercase hex. Both handshake
        /// directions use it: to answer the dongle's challenge and to check the dongle's answer to
        /// ours.
        /// </summary>
        private static byte[] CalculateEncryptionResponse(byte[] challenge_)
        {
            SHA256 sha256 = new SHA256Managed();
            string challengeStr = Encoding.ASCII.GetString(challenge_);

            // Sum up all the digits contained in the challenge.
            int digitSum = 0;
            foreach (char challengeChar in challengeStr)
            {
                int digit;
                // Each character is parsed on its own, so letters are skipped and every digit
                // counts once. E.g. "a1b2c3" sums to 6, and the hashed text then ends in "00006";
                // even 15 nines only reach 135, well within five digits.
                if (int.TryParse(challengeChar.ToString(), out digit))
                {
                    digitSum += digit;
                }
            }

            string stringToHash = "<SHARED_SECRET_PREFIX>" + challengeStr + "<SHARED_SECRET_SUFFIX>" + ZeroPadToFiveDigitString(digitSum);
            // The hashed text is ASCII-encoded, so both sides must build exactly the same
            // characters for the answers to match.
            byte[] hashBytes = sha256.ComputeHash(Encoding.ASCII.GetBytes(stringToHash));

            string hexString = "";
            foreach (byte hashByte in hashBytes)
            {
                // Two lowercase hex characters per byte, so the 32-byte hash becomes 64
                // characters.
                hexString += string.Format("{0:x2}", hashByte);
            }
            return Encoding.ASCII.GetBytes(hexString);
        }
        #endregion

        #region LANTEVIO Client Connection
        /// <summary>
        /// Opens up a TCP connection to dongle.
        /// </summary>
        internal void Connect_l(DelegateType_LantevioDongleCallback onConnectedCallback_, DelegateType_LantevioDongleCallback onUnabletoConnectCallback_)
        {
            // Throws before any state change, because every callback from this connection is
            // delivered through the dispatcher.
            if ((UiDispatcher == null))
            {
                throw new InvalidOperationException("LantevioOverTcp: UiDispatcher has not been assigned.");
            }

            // Can only connect if in idle state.
            if ((ConnectionState == LantevioConnectionStates.IDLE))
            {
                // The callbacks are replaced only when a connect really starts; a call in any
                // other state changes nothing and the earlier callbacks stay.
                m_onConnectedCallback = onConnectedCallback_;
                m_onUnabletoConnectCallback = onUnabletoConnectCallback_;

                try
                {
                    // Upgrades the upgradeable read lock that Connect holds. The state leaves IDLE
                    // before BeginConnect, so a second Connect made meanwhile does nothing.
                    rwLockLantevioState.EnterWriteLock();
                    ConnectionState = LantevioConnectionStates.ESTABLISHING_TCP_CONNECTION;
                }
                finally
                {
                    rwLockLantevioState.ExitWriteLock();
                }

                // A new client is created for each attempt and passed as the async state, so the
                // callback checks the client that this attempt started.
                tcpClient = new TcpClient();
                IAsyncResult result = tcpClient.BeginConnect(this.dongle.IpAddress, 1007, new AsyncCallback(TCPBeginConnectCallback), tcpClient);
            }
        }

        /// <summary>
        /// Takes the upgradeable read lock so that the IDLE check in Connect_l and the move to
        /// ESTABLISHING_TCP_CONNECTION form one step against other threads.
        /// </summary>
        public void Connect(DelegateType_LantevioDongleCallback onConnectedCallback_, DelegateType_LantevioDongleCallback onUnabletoConnectCallback_)
        {
            try
            {
                rwLockLantevioState.EnterUpgradeableReadLock();
                Connect_l(onConnectedCallback_, onUnabletoConnectCallback_);
            }
            finally
            {
                rwLockLantevioState.ExitUpgradeableReadLock();
            }
        }

        /// <summary>
        /// When BeginConnect completes synchronously, this runs on the calling thread inside
        /// Connect, which already holds the upgradeable lock. The lock is therefore taken only for
        /// asynchronous completion, because a second entry from the same thread would be a
        /// recursive entry that ReaderWriterLockSlim rejects by default.
        /// </summary>
        private void TCPBeginConnectCallback(IAsyncResult result)
        {
            bool completedSynchronously = result.CompletedSynchronously;
            try
            {
                if (completedSynchronously == false)
                {
                    this.rwLockLantevioState.EnterUpgradeableReadLock();
                }

                // Any other state means an error or disconnect already intervened, so the connect
                // result is ignored.
                if (ConnectionState == LantevioConnectionStates.ESTABLISHING_TCP_CONNECTION)
                {
                    TcpClient client = (TcpClient)result.AsyncState;


                    // we have connected
                    if (client.Connected)
                    {
                        // The receiver starts before the state becomes TCP_CONNECTION_ESTABLISHED.
                        // It cannot dispatch a packet until this thread releases the upgradeable
                        // lock, so a welcome is only handled after the state change.
                        networkStream = client.GetStream();
                        InitializeTcpReceiver();
                        try
                        {
                            rwLockLantevioState.EnterWriteLock();
                            ConnectionState = LantevioConnectionStates.TCP_CONNECTION_ESTABLISHED;
                        }
                        finally
                        {
                            rwLockLantevioState.ExitWriteLock();
                        }

                        // Returns before the error call below, which is reached only when the
                        // client did not connect.
                        return;
                    }

                    // we hit some error, the host isn't there or refused connection.
                    ProcessError_l(LantevioErrorDisconnectionReason.CouldNotEstablishTcpConnection);
                }
            }
            finally
            {
                if (completedSynchronously == false)
                {
                    this.rwLockLantevioState.ExitUpgradeableReadLock();
                }
            }
        }

        #region Disconnect
        /// <summary>
        /// A read lock is enough: Disconnect_l only inspects the state and hands the real work to a
        /// new thread, which then waits for the write lock until this and every other holder has
        /// released.
        /// </summary>
        public void Disconnect(Action onDisconnected)
        {
            try
            {
                rwLockLantevioState.EnterReadLock();
                Disconnect_l(onDisconnected);
            }
            finally
            {
                rwLockLantevioState.ExitReadLock();
            }
        }

        /// <summary>
        /// When already IDLE, the callback is posted right away. Otherwise cleanup runs on a new
        /// background thread, so a caller on the receiver thread, or one inside the lock, never
        /// joins its own thread or waits on a write lock it blocks.
        /// </summary>
        private void Disconnect_l(Action onDisconnected)
        {
            if (ConnectionState == LantevioConnectionStates.IDLE)
            {
                if (onDisconnected != null)
                {
                    UiDispatcher.BeginInvoke(onDisconnected);
                }
            }
            else
            {
                Thread bgThread = new Thread(new ParameterizedThreadStart(CleanUpConnection));
                bgThread.IsBackground = true;
                bgThread.SetApartmentState(ApartmentState.STA);
                // The callback travels as the thread argument and is cast back in
                // CleanUpConnection; null means nobody is notified.
                bgThread.Start(onDisconnected);
            }
        }

        /// <summary>
        /// Holds the write lock for the whole teardown, so no send, dispatch or state check can
        /// interleave. A fully handshaked connection fails every pending request before closing;
        /// any other state just stops the receiver and closes the socket. Both branches end in
        /// IDLE, which through the ConnectionState setter reconnects an active dongle.
        /// </summary>
        private void CleanUpConnection(object onDisconnectedAction)
        {
            try
            {
                rwLockLantevioState.EnterWriteLock();

                if (ConnectionState == LantevioConnectionStates.TCP_CONNECTION_ESTABLISHED_HELLO_RESPONSE_RECEIVED)
                {
                    // With PENDING_DISCONNECTION set, ProcessError_l ignores errors raised during
                    // the teardown instead of starting a second cleanup.
                    ConnectionState = LantevioConnectionStates.PENDING_DISCONNECTION;

                    // Tell the receiver thread it's time to go home :(
                    m_stopTcpReceiver = true;
                    // This join can finish while the write lock is held because the receiver only
                    // tries the upgradeable lock in 10 ms steps and returns once it sees the flag;
                    // a blocking enter would deadlock here.
                    tcpReceiverThread.Join();
                    m_stopTcpReceiver = false;

                    // Pending RDM timeout actions of every port are posted to the UI and then
                    // cleared, so none of them fires twice.
                    foreach (T_LantevioDonglePort port in Dongle.Ports.Values)
                    {
                        foreach (Action timeoutAction in port.RdmTimeoutActions)
                        {
                            UiDispatcher.BeginInvoke(timeoutAction);
                        }
                        port.RdmTimeoutActions.Clear();
                    }

                    // Call any remaining action delegates with the timeout action.
                    foreach (ushort expectedReply in expectedReplies)
                    {
                        // A count with a port entry came from SendLantevioCommandFunction_l and
                        // gets the port timeout callback with no outbound bytes. Any other count
                        // gets the dongle timeout callback if it has one; pings and the hello have
                        // neither entry, so nothing fires for them.
                        T_LantevioDonglePort donglePort;
                        if (m_donglePortLookupTable.TryGetValue(expectedReply, out donglePort))
                        {
                            DelegateType_LantevioDonglePortTimeoutCallback timeoutCallbackDelegate;
                            // Removed here so the port table keeps nothing for a count that has
                            // timed out.
                            m_donglePortLookupTable.TryRemove(expectedReply, out donglePort);
                            if (m_lantevioDonglePortTimeoutLookupTable.TryRemove(expectedReply, out timeoutCallbackDelegate))
                            {
                                // Posted instead of invoked, so the callback runs on the UI thread
                                // rather than inside this write lock.
                                UiDispatcher.BeginInvoke(new Action(() =>
                                {
                                    timeoutCallbackDelegate((T_LantevioDonglePort)donglePort, LantevioTimeoutTypes.Ethernet_Timeout, null);
                                }));
                            }
                        }
                        else
                        {
                            DelegateType_LantevioTimeoutCallback timeoutCallbackDelegate;
                            // TryRemove returns false for counts without a dongle timeout, leaving
                            // them silently dropped.
                            if (m_lantevioDongleTimeoutLookupTable.TryRemove(expectedReply, out timeoutCallbackDelegate))
                            {
                                UiDispatcher.BeginInvoke(new Action(() =>
                                {
                                    timeoutCallbackDelegate(LantevioTimeoutTypes.Ethernet_Timeout);
                                }));
                            }
                        }
                    }

                    // Every port is told its RDM work is finished, whether or not it had a request
                    // pending.
                    foreach (T_LantevioDonglePort donglePort in this.Dongle.Ports.Values)
                    {
                        donglePort.NotifyRdmFinished();
                    }
                    // Cleared after the loop, because changing the list inside the foreach would
                    // break the enumeration.
                    expectedReplies.Clear();

                    // Now just clean up the network connection.
                    tcpClient.Close();
                    // Setting IDLE inside the write lock means the reconnect task started by the
                    // setter waits until this teardown releases the lock.
                    ConnectionState = LantevioConnectionStates.IDLE;
                }
                else
                {
                    // No receiver exists when the first TCP connect failed, hence the null check.
                    if (tcpReceiverThread != null)
                    {
                        m_stopTcpReceiver = true;
                        tcpReceiverThread.Join();
                        m_stopTcpReceiver = false;
                    }
                    // Only a connected client is closed.
                    if (tcpClient.Connected)
                    {
                        tcpClient.Close();
                    }
                    ConnectionState = LantevioConnectionStates.IDLE;
                }

                // Posted last, after the state is IDLE, so the callback sees the connection as
                // fully torn down.
                Action onDisconnected = (onDisconnectedAction as Action);
                if (onDisconnected != null)
                {
                    UiDispatcher.BeginInvoke(onDisconnected);
                }
            }
            finally
            {
                rwLockLantevioState.ExitWriteLock();
            }
        }
        #endregion
        #endregion

        #region Error Handling
        /// <summary>
        /// Records the reason first, then acts by state: a fully handshaked connection is torn down
        /// with no callback, and one still connecting or handshaking is torn down with its
        /// unable-to-connect callback posted afterwards. IDLE and PENDING_DISCONNECTION only keep
        /// the reason, so repeated errors during a teardown start no second cleanup.
        /// </summary>
        internal void ProcessError_l(LantevioErrorDisconnectionReason errorReason_)
        {
            LastErrorDisconnectionReason = errorReason_;

            if (ConnectionState == LantevioConnectionStates.TCP_CONNECTION_ESTABLISHED_HELLO_RESPONSE_RECEIVED)
            {
                // We have already connected properly to the dongle so clean up all our outstanding replies
                // and notify anyone who callback's with their error function.
                Disconnect_l(null);
            }
            else if ((ConnectionState != LantevioConnectionStates.IDLE) && (ConnectionState != LantevioConnectionStates.PENDING_DISCONNECTION))
            {
                // Taking and nulling the field means a second error in the same attempt, arriving
                // before cleanup runs, cannot call the callback again.
                var callbackToCall = this.m_onUnabletoConnectCallback;
                this.m_onUnabletoConnectCallback = null;
                Action notifyLantevioErrorAction = new Action(() =>
                {
                    if (callbackToCall != null)
                    {
                        callbackToCall(this.dongle);
                    }
                });

                // The action is the onDisconnected argument, so it reaches the UI only after
                // cleanup has set IDLE.
                Disconnect_l(notifyLantevioErrorAction);
            }
        }

        /// <summary>
        /// Entry point for code that holds no lock, such as the receiver's read errors. Handlers
        /// that already run inside the lock call ProcessError_l directly, since entering again
        /// would be recursive.
        /// </summary>
        internal void ProcessError(LantevioErrorDisconnectionReason errorReason_)
        {
            try
            {
                rwLockLantevioState.EnterReadLock();
                ProcessError_l(errorReason_);
            }
            finally
            {
                rwLockLantevioState.ExitReadLock();
            }
        }
        #endregion

        #region LANTEVIO TCP Initialization
        /// <summary>
        /// This method will initialize the TCP receiver thread.
        /// </summary>
        void InitializeTcpReceiver()
        {
            // Cleared before the thread starts, so a flag still set from an earlier stop cannot
            // end the new receiver on its first check.
            m_stopTcpReceiver = false;

            Thread tcpReceiver = new Thread(TcpReceiver);
            // Stored so cleanup can join this thread.
            tcpReceiverThread = tcpReceiver;
            tcpReceiver.IsBackground = true;
            // Need to make sure it's a background thread in case the user closes app in !idle state.
            tcpReceiver.SetApartmentState(ApartmentState.STA);
            tcpReceiver.Start();
        }

        [DllImport("winmm.dll")]
        internal static extern uint timeBeginPeriod(uint period);

        [DllImport("winmm.dll")]
        internal static extern uint timeEndPeriod(uint period);

        private static void Wait10ms()
        {
            // 1 ms is not used because Windows frequently destroys such short timings in practice on "busy" parents. A tick (10ms) seems to be the
            // most reliable.
            timeBeginPeriod(10);
            // The sleep lasts at least 10 ms. timeEndPeriod with the same value undoes the
            // timeBeginPeriod request, as winmm requires the two calls to be matched.
            Thread.Sleep(10);
            timeEndPeriod(10);
        }
        #endregion

        #region Tcp Receiver

        /// <summary>
        /// This method is called from the TCP Receiver thread. It handles receiving data on the TCP socket
        /// and calling the appropriate processing methods.
        /// </summary>
        private void TcpReceiver()
        {
            // Handles one packet per pass: it reads the 4-byte prefix, then the version-specific
            // rest of the header, then the body. It builds a handler action and runs it under the
            // lock only if the count is expected or 0. When no data is waiting it sleeps 10 ms and
            // polls again, and a stream that can no longer read is treated as a closed connection.
            while (!m_stopTcpReceiver)
            {
                if (networkStream.CanRead)
                {
                    // Reading only when data is available avoids blocking in Read, so the stop
                    // flag is checked at least every 10 ms while the line is quiet.
                    if (networkStream.DataAvailable)
                    {
                        bool? extractedIsLastPacket;
                        ushort extractedCount = 0;
                        ushort extractedLantevioVersion = 0;
                        extractedIsLastPacket = null;
                        System.Action lantevioPacketAction = null;
                        LantevioOverTcpFunctions function = LantevioOverTcpFunctions.UNKNOWN;
                        byte[] bodyBytes = null;

                        // Start By looking at the 4 byte LANTEVIO Header
                        byte[] headerBytes4 = new byte[4];
                        {
                            // Read can return fewer bytes than requested, so reads add up until
                            // all 4 bytes have arrived, with a 10 ms pause between attempts.
                            int bytesRead = 0;
                            while (bytesRead < headerBytes4.Length)
                            {
                                try
                                {
                                    bytesRead += networkStream.Read(headerBytes4, bytesRead, headerBytes4.Length - bytesRead);
                                }
                                catch (System.IO.IOException)
                                {
                                    // An exception caused by a requested stop ends the thread
                                    // silently; any other is reported as a closed connection.
                                    if (!m_stopTcpReceiver)
                                    {
                                        this.ProcessError(LantevioErrorDisconnectionReason.ConnectionClosed);
                                    }
                                    return;
                                }
                                if (bytesRead == headerBytes4.Length)
                                {
                                    break;
                                }
                                Wait10ms();
                            }
                        }

                        // Decode the LANTEVIO header into its relevant pieces
                        if ((headerBytes4[0] != 'B') || (headerBytes4[1] != 'J') || (headerBytes4[2] != 'P'))
                        {
                            // A prefix that does not start with the letters B, J, P means the
                            // stream is out of step; no resynchronisation is tried, and the
                            // receiver exits after reporting a closed connection.
                            if (!m_stopTcpReceiver)
                            {
                                this.ProcessError(LantevioErrorDisconnectionReason.ConnectionClosed);
                            }
                            return;
                        }

                        // LANTEVIO V2
                        ushort dataLength = 0;


                        // A space in the fourth byte marks version 1; any other byte value is
                        // taken as the version number itself, and every value other than 1 takes
                        // the V2 path below.
                        if (headerBytes4[3] == ' ')
                        {
                            extractedLantevioVersion = 1;
                        }
                        else
                        {
                            extractedLantevioVersion = headerBytes4[3];
                        }

                        // If this is a LANTEVIO v1 then get the fixed length header of 17.
                        if (extractedLantevioVersion == 1)
                        {
                            // V1 continues with 17 ASCII bytes: the count in characters 0–4, the
                            // data length in 6–10 and the function in 12–16, with characters 5 and
                            // 11 skipped.
                            headerBytes4 = new byte[17];
                            {
                                int bytesRead = 0;
                                while (bytesRead < headerBytes4.Length)
                                {
                                    try
                                    {
                                        bytesRead += networkStream.Read(headerBytes4, bytesRead, headerBytes4.Length - bytesRead);
                                    }
                                    catch (System.IO.IOException)
                                    {
                                        if (!m_stopTcpReceiver)
                                        {
                                            this.LastErrorDisconnectionReason = LantevioErrorDisconnectionReason.ConnectionClosed;
                                            this.ProcessError(LantevioErrorDisconnectionReason.ConnectionClosed);
                                        }
                                        return;
                                    }
                                    if (bytesRead == headerBytes4.Length)
                                    {
                                        break;
                                    }
                                    Wait10ms();
                                }
                            }

                            string headerString17 = Encoding.ASCII.GetString(headerBytes4);

                            function = T_LantevioValueConverters.GetLantevioOverTcpFunctionType(headerString17.Substring(12, 5));

                            // A count or length that isn't numeric, or a function code that isn't
                            // recognised, makes the packet invalid.
                            if (!ushort.TryParse(headerString17.Substring(0, 5), out extractedCount)
                                || !ushort.TryParse(headerString17.Substring(6, 5), out dataLength)
                                || (function == LantevioOverTcpFunctions.UNKNOWN))
                            {
                                if (!m_stopTcpReceiver)
                                {
                                    this.ProcessError(LantevioErrorDisconnectionReason.InvalidLantevioPacketReceived);
                                }
                                return;
                            }
                        }
                        else
                        {
                            // V2 continues with 7 binary bytes: a big-endian count (0–1), a
                            // big-endian data length (2–3), the last-packet flag (4) and a
                            // big-endian function code (5–6).
                            headerBytes4 = new byte[7];
                            {
                                int bytesRead = 0;
                                while (bytesRead < headerBytes4.Length)
                                {
                                    try
                                    {
                                        bytesRead += networkStream.Read(headerBytes4, bytesRead, headerBytes4.Length - bytesRead);
                                    }
                                    catch (System.IO.IOException)
                                    {
                                        if (!m_stopTcpReceiver)
                                        {
                                            this.LastErrorDisconnectionReason = LantevioErrorDisconnectionReason.ConnectionClosed;
                                            this.ProcessError(LantevioErrorDisconnectionReason.ConnectionClosed);
                                        }
                                        return;
                                    }
                                    if (bytesRead == headerBytes4.Length)
                                    {
                                        break;
                                    }
                                    Wait10ms();
                                }
                            }

                            // Count
                            byte[] tempBin1 = new byte[2];
                            Array.Copy(headerBytes4, 0, tempBin1, 0, 2);
                            // E.g. bytes 0x01 0x2C give count 300.
                            extractedCount = BigEndianBitConverter.ToUInt16(tempBin1, 0);

                            // Length
                            byte[] tempBin2 = new byte[2];
                            Array.Copy(headerBytes4, 2, tempBin2, 0, 2);
                            dataLength = BigEndianBitConverter.ToUInt16(tempBin2, 0);

                            // Last Packet
                            if (headerBytes4[4] == 0)
                            {
                                // The flag must be exactly 0 or 1; any other value makes the
                                // packet invalid. V1 leaves it null.
                                extractedIsLastPacket = false;
                            }
                            else if (headerBytes4[4] == 1)
                            {
                                extractedIsLastPacket = true;
                            }
                            else
                            {
                                if (!m_stopTcpReceiver)
                                {
                                    this.ProcessError(LantevioErrorDisconnectionReason.InvalidLantevioPacketReceived);
                                }
                                return;
                            }

                            // Function
                            byte[] tempBin3 = new byte[2];
                            Array.Copy(headerBytes4, 5, tempBin3, 0, 2);
                            function = T_LantevioValueConverters.GetLantevioOverTcpFunctionType(BigEndianBitConverter.ToUInt16(tempBin3, 0));

                        }

                        // dataLength covers the whole packet, including the header already read: 4
                        // + 17 = 21 bytes for V1 and 4 + 7 = 11 for V2. E.g. a V2 length of 27
                        // leaves 16 body bytes, and a V1 length of 30 leaves 9.
                        int totalPacketLength = 0;

                        if (extractedLantevioVersion == 1)
                        {
                            // LANTEVIO V1 data length
                            totalPacketLength = dataLength - 21; //because the fixed length
                        }
                        else
                        {
                            // LANTEVIO V2 data length
                            totalPacketLength = dataLength - 11; // because the fixed length
                        }

                        // A declared length shorter than the header cannot be framed, so the
                        // connection is dropped.
                        if (totalPacketLength < 0)
                        {
                            if (!m_stopTcpReceiver)
                            {
                                this.ProcessError(LantevioErrorDisconnectionReason.InvalidLantevioPacketReceived);
                            }
                            return;
                        }

                        // An empty body is allowed only for a ping response.
                        if (totalPacketLength == 0)
                        {
                            if (function == LantevioOverTcpFunctions.LANTEVIO_TCP_PING_RESPONSE)
                            {
                                lantevioPacketAction = () =>
                                {
                                    ProcessLantevioPingResponse_l(extractedCount);
                                };
                            }
                            else
                            {
                                if (!m_stopTcpReceiver)
                                {
                                    this.ProcessError(LantevioErrorDisconnectionReason.InvalidLantevioPacketReceived);
                                }
                                return;
                            }
                        }
                        else
                        {
                            // Append the rest of the packet
                            byte[] restOfPacket = new byte[totalPacketLength];
                            {
                                // Same accumulating read as for the header, sized from the
                                // declared length.
                                int bytesRead = 0;
                                while (bytesRead < restOfPacket.Length)
                                {
                                    try
                                    {
                                        bytesRead += networkStream.Read(restOfPacket, bytesRead, restOfPacket.Length - bytesRead);
                                    }
                                    catch (System.IO.IOException)
                                    {
                                        if (!m_stopTcpReceiver)
                                        {
                                            this.ProcessError(LantevioErrorDisconnectionReason.ConnectionClosed);
                                        }
                                        return;
                                    }
                                    if (bytesRead == restOfPacket.Length)
                                    {
                                        break;
                                    }
                                    Wait10ms();
                                }
                            }
                            // Read Data
                            if (extractedLantevioVersion == 1)
                            {
                                // V1 bodies begin with a single space separator, which is
                                // stripped: the 9 bytes in the example above become an 8-byte
                                // body. restOfPacket has at least one byte here because empty
                                // bodies were handled earlier.
                                if (Encoding.ASCII.GetString(restOfPacket, 0, 1).First() != ' ')
                                {
                                    this.ProcessError(LantevioErrorDisconnectionReason.InvalidLantevioPacketReceived);
                                    return;
                                }
                                else
                                {
                                    bodyBytes = new byte[restOfPacket.Length - 1];
                                    Array.Copy(restOfPacket, 1, bodyBytes, 0, restOfPacket.Length - 1);
                                }
                            }
                            else
                            {
                                bodyBytes = restOfPacket;
                            }

                            // Handlers are only built here, not run, because they must execute
                            // under the lock and only for expected counts. Each lambda captures
                            // locals declared inside this pass, so it sees this packet's values.
                            if (function == LantevioOverTcpFunctions.LANTEVIO_TCP_WELCOME)
                            {
                                lantevioPacketAction = () => ProcessLantevioWelcome_l(extractedLantevioVersion, bodyBytes);
                            }
                            else if (function == LantevioOverTcpFunctions.LANTEVIO_TCP_HELLO_RESPONSE)
                            {
                                lantevioPacketAction = () => ProcessLantevioHelloResponse_l(extractedLantevioVersion, bodyBytes);
                            }
                            else if (function == LantevioOverTcpFunctions.LANTEVIO_TCP_GET_DONGLE_SETTING_RESPONSE)
                            {
                                // Get and set setting responses share one handler, which looks the
                                // count up in the shared settings table.
                                lantevioPacketAction = () => ProcessLantevioAllSettingResponse_l(extractedLantevioVersion, extractedCount, bodyBytes);
                            }
                            else if (function == LantevioOverTcpFunctions.LANTEVIO_TCP_SET_DONGLE_SETTING_RESPONSE)
                            {
                                lantevioPacketAction = () => ProcessLantevioAllSettingResponse_l(extractedLantevioVersion, extractedCount, bodyBytes);
                            }
                            else if (function == LantevioOverTcpFunctions.LANTEVIO_TCP_COMMAND_RESPONSE)
                            {
                                lantevioPacketAction = () => ProcessLantevioCommandResponse_l(extractedLantevioVersion, extractedCount, extractedIsLastPacket, bodyBytes);
                            }
                            else if (function == LantevioOverTcpFunctions.LANTEVIO_TCP_PING_RESPONSE)
                            {
                                lantevioPacketAction = () => ProcessLantevioPingResponse_l(extractedCount);
                            }
                            else
                            {
                                if (!m_stopTcpReceiver)
                                {
                                    this.ProcessError(LantevioErrorDisconnectionReason.InvalidLantevioPacketReceived);
                                }
                                return;
                            }
                        }

                       

                        if (lantevioPacketAction != null)
                        {
                            bool containsCount = false;
                            bool lockTaken = false;
                            // Tries the upgradeable lock in 10 ms steps. If cleanup, which holds
                            // the write lock while joining this thread, sets the stop flag, the
                            // thread returns instead of deadlocking.
                            while (!lockTaken)
                            {
                                if (m_stopTcpReceiver)
                                {
                                    return;
                                }
                                if (rwLockLantevioState.TryEnterUpgradeableReadLock(10))
                                {
                                    lockTaken = true;
                                    try
                                    {
                                        // The count is tested before any removal, so the packet
                                        // that retires a count is still dispatched below.
                                        containsCount = expectedReplies.Contains(extractedCount);
                                        if (containsCount)
                                        {
                                            try
                                            {
                                                rwLockLantevioState.EnterWriteLock();
                                                if (extractedLantevioVersion == 1) // If not then there will be another packet with the be the last packet soon.
                                                {
                                                    // In V1 a command response retires its count only
                                                    // when it reports discovery complete; any other V1
                                                    // reply retires the count on its first packet. In V2
                                                    // a count is retired when the last-packet flag is 1.
                                                    bool isLastReply = true;
                                                    if (function == LantevioOverTcpFunctions.LANTEVIO_TCP_COMMAND_RESPONSE)
                                                    {
                                                        isLastReply = (T_Lantevio1Codec.Decode_CommandResponse(bodyBytes).Command == LantevioOverTcpCommands.LANTEVIO_TCP_COMMAND_RDM_DISCOVERY_COMPLETE);
                                                    }

                                                    if (isLastReply)
                                                    {
                                                        expectedReplies.Remove(extractedCount);
                                                    }
                                                }
                                                else
                                                {
                                                    {
                                                        if (extractedIsLastPacket.HasValue && extractedIsLastPacket.Value)
                                                        {
                                                            expectedReplies.Remove(extractedCount);
                                                        }
                                                    }
                                                }
                                            }
                                            finally
                                            {
                                                rwLockLantevioState.ExitWriteLock();
                                            }
                                        }

                                        // NextCount never issues 0, so count-0 packets are
                                        // dispatched without a registration; any other unlisted
                                        // count is read and then discarded.
                                        if (containsCount || (extractedCount == 0))
                                        {
                                            // The handler runs on this thread while the
                                            // upgradeable lock is held; handlers upgrade to the
                                            // write lock for their changes and call ProcessError_l
                                            // directly.
                                            lantevioPacketAction();
                                        }

                                        lantevioPacketAction = null;
                                    }
                                    finally
                                    {
                                        rwLockLantevioState.ExitUpgradeableReadLock();
                                    }
                                }
                            }
                        }
                    }
                    // Pauses between packets as well as while idle, so each pass handles at most
                    // one packet every 10 ms or so.
                    Wait10ms();
                }
                else
                {
                    // A stream that can no longer be read is treated as a closed connection.
                    if (!m_stopTcpReceiver)
                    {
                        this.ProcessError(LantevioErrorDisconnectionReason.ConnectionClosed);
                    }

                    return;
                }
            }
        }
        #endregion

        #region Page 13
        /// <summary>
        /// Answers the dongle's first challenge and sends a fresh challenge of our own in one
        /// hello. The new challenge replaces any earlier one, so only the answer to the latest
        /// hello is accepted. The body codec follows Dongle.TcpProtocolVersion, which
        /// ProcessLantevioWelcome_l has just set.
        /// </summary>
        private void SendLantevioHelloFunction_l(byte[] encryptionChallenge1_)
        {
            string challengeStr = GenerateAlphaNumericRandomString(15);
            m_lantevioHelloChallenge = Encoding.ASCII.GetBytes(challengeStr);

            PacketValue_LantevioHello valueToEncode = new PacketValue_LantevioHello();
            valueToEncode.EncryptionChallenge1Response = CalculateEncryptionResponse(encryptionChallenge1_);
            valueToEncode.EncryptionChallenge2Challenge = m_lantevioHelloChallenge;

            byte[] bodyBytes;
            if (this.Dongle.TcpProtocolVersion == 1)
            {
                bodyBytes = T_Lantevio1Codec.Encode_HelloBody(valueToEncode);
            }
            else
            {
                bodyBytes = T_Lantevio2Codec.Encode_HelloBody(valueToEncode);
            }

            lock (lockCurrentCount)
            {
                try
                {
                    rwLockLantevioState.EnterWriteLock();
                    // Only the count is registered: the hello has no callbacks, and its response
                    // is handled by state instead.
                    expectedReplies.Add(CurrentCount);
                }
                finally
                {
                    rwLockLantevioState.ExitWriteLock();
                }
                // Sent while lockCurrentCount is still held, so the count added above is the one
                // ProcessSend_l writes.
                this.ProcessSend_l(LantevioOverTcpFunctions.LANTEVIO_TCP_HELLO, bodyBytes);
            }
        }
        #endregion

        #region Page 15
        /// <summary>
        /// Registers the reply and timeout callbacks under the current count before sending, so a
        /// reply cannot arrive ahead of its registration. The reply callback later receives the raw
        /// body and the protocol version, and decodes them itself.
        /// </summary>
        internal void SendLantevioGetDongleSettingFunction_l(DelegateType_LantevioInternalUse onReplyReceived_,
            DelegateType_LantevioTimeoutCallback onTimeout_, byte[] data_)
        {
            lock (lockCurrentCount)
            {
                try
                {
                    rwLockLantevioState.EnterWriteLock();
                    // Indexer assignment overwrites any leftover entry for a reused count, e.g.
                    // after the count wraps from 65534 to 1.
                    m_settingsReplyLookupTable[CurrentCount] = onReplyReceived_;
                    m_lantevioDongleTimeoutLookupTable[CurrentCount] = onTimeout_;
                    expectedReplies.Add(CurrentCount);
                }
                finally
                {
                    rwLockLantevioState.ExitWriteLock();
                }
                this.ProcessSend_l(LantevioOverTcpFunctions.LANTEVIO_TCP_GET_DONGLE_SETTING, data_);
            }
        }

        /// <summary>
        /// Same registration as the get request, sharing the settings and dongle timeout tables,
        /// but with the set function code.
        /// </summary>
        internal void SendLantevioSetDongleSettingFunction_l(DelegateType_LantevioInternalUse onReplyReceived_,
            DelegateType_LantevioTimeoutCallback onTimeout_, byte[] data_)
        {
            lock (lockCurrentCount)
            {
                try
                {
                    rwLockLantevioState.EnterWriteLock();
                    m_settingsReplyLookupTable[CurrentCount] = onReplyReceived_;
                    m_lantevioDongleTimeoutLookupTable[CurrentCount] = onTimeout_;
                    expectedReplies.Add(CurrentCount);
                }
                finally
                {
                    rwLockLantevioState.ExitWriteLock();
                }
                ProcessSend_l(LantevioOverTcpFunctions.LANTEVIO_TCP_SET_DONGLE_SETTING, data_);
            }
        }

        /// <summary>
        /// Checks the command kind and the port before any registration, so an exception leaves
        /// every table untouched. The port, callbacks and outbound data are stored under the
        /// current count. DMX values are not added to expectedReplies, so any reply carrying their
        /// count is discarded by the receiver.
        /// </summary>
        internal void SendLantevioCommandFunction_l(byte portNumber_,  LantevioOverTcpCommands lantevioOverTcpCommand, 
            DelegateType_LantevioCommandNormalCallback onNormalResponseReceived,
            DelegateType_LantevioDonglePortTimeoutCallback onTimeout, Action onDiscoveryCompleteConfirmation,
            byte[] data_ = null)
        {
            lock (lockCurrentCount)
            {
                // Check Valid command
                switch (lantevioOverTcpCommand)
                {
                    case LantevioOverTcpCommands.LANTEVIO_TCP_COMMAND_RDM_DISCOVERY:
                    case LantevioOverTcpCommands.LANTEVIO_TCP_COMMAND_RDM_INCREMENTAL_DISCOVERY:
                    case LantevioOverTcpCommands.LANTEVIO_TCP_COMMAND_RDM_BYTES:
                    case LantevioOverTcpCommands.LANTEVIO_TCP_COMMAND_DMX_VALUES:
                        break;
                    default:
                        throw new InvalidOperationException("The LANTEVIOCommandFunction specified is invalid for PC -> Dongle communications");
                }

                // Ports are numbered from 1 to NumberOfPorts inclusive; on a two-port dongle, 0
                // and 3 are rejected.
                if ((portNumber_ < 1) || (portNumber_ > this.Dongle.NumberOfPorts))
                {
                    throw new InvalidOperationException("The port number you specified does not exist on this dongle.");
                }

                // Encode our data into a command, making sure the command function is correct.
                PacketValue_LantevioCommand valueToEncode = new PacketValue_LantevioCommand();
                valueToEncode.Command = lantevioOverTcpCommand;
                valueToEncode.Data = data_;
                valueToEncode.PortNumber = portNumber_;

                byte[] bodyBytes;
                // The body codec follows the protocol version agreed during the welcome.
                if (this.Dongle.TcpProtocolVersion == 1)
                {
                    bodyBytes = T_Lantevio1Codec.Encode_CommandBody(valueToEncode);
                }
                else
                {
                    bodyBytes = T_Lantevio2Codec.Encode_CommandBody(valueToEncode);
                }

                try
                {
                    rwLockLantevioState.EnterWriteLock();
                    // The port is recorded per count so a reply, or cleanup, knows which port to
                    // notify.
                    this.m_donglePortLookupTable[CurrentCount] = (T_LantevioDonglePort) this.Dongle.GetPort(portNumber_);
                    m_lantevioCommandNormalCallbackLookupTable[CurrentCount] = onNormalResponseReceived;
                    m_lantevioDonglePortTimeoutLookupTable[CurrentCount] = onTimeout;
                    if ((lantevioOverTcpCommand == LantevioOverTcpCommands.LANTEVIO_TCP_COMMAND_RDM_DISCOVERY) ||
                        (lantevioOverTcpCommand == LantevioOverTcpCommands.LANTEVIO_TCP_COMMAND_RDM_INCREMENTAL_DISCOVERY))
                    {
                        // Only discovery commands store a completion action; for other commands
                        // the argument is ignored.
                        m_lantevioDiscoveryCompleteActionLookupTable[CurrentCount] = onDiscoveryCompleteConfirmation;
                    }

                    // Stored even when null, and passed back to the timeout callback if the dongle
                    // reports an RDM timeout.
                    m_rdmRawBytesLookupTable[CurrentCount] = data_;

                    // Don't expect a reply for dmx
                    if (lantevioOverTcpCommand != LantevioOverTcpCommands.LANTEVIO_TCP_COMMAND_DMX_VALUES)
                    {
                        this.expectedReplies.Add(CurrentCount);
                    }
                }
                finally
                {
                    rwLockLantevioState.ExitWriteLock();
                }

                ProcessSend_l(LantevioOverTcpFunctions.LANTEVIO_TCP_COMMAND, bodyBytes);
            }
        }
        #endregion

        #region Page 17
        /// <summary>
        /// Sends a Ping function to the LANTEVIO device with the associated connection.
        /// </summary>
        internal void SendLantevioPingFunction_l()
        {
            // Four or more unanswered pings count as an unresponsive dongle: the backlog is
            // cleared and the error is reported through ProcessError_l. The health level is then
            // set from the backlog, and a new ping with no body is registered in the backlog and
            // in expectedReplies before it is sent.
            if (outstandingPingReplies.Count >= 4)
            {
                try
                {
                    this.rwLockLantevioState.EnterWriteLock();
                    outstandingPingReplies.Clear();
                }
                finally
                {
                    this.rwLockLantevioState.ExitWriteLock();
                }
                this.ProcessError_l(LantevioErrorDisconnectionReason.UnresponsiveDongle);
            }

            // E.g. one pending ping gives Slow, two or three give Problematic.
            if (outstandingPingReplies.Count() >= 2)
            {
                this.ConnectionHealth = LantevioConnectionHealthLevels.Problematic;
            }
            else if (outstandingPingReplies.Count() >= 1)
            {
                this.ConnectionHealth = LantevioConnectionHealthLevels.Slow;
            }
            else
            {
                this.ConnectionHealth = LantevioConnectionHealthLevels.Good;
            }

            lock (lockCurrentCount)
            {
                try
                {
                    rwLockLantevioState.EnterWriteLock();
                    // The send time is kept so ProcessLantevioPingResponse_l can prune pings that
                    // are never answered.
                    outstandingPingReplies.Add(new LantevioPingPacketInformation(System.DateTime.Now, CurrentCount));
                    expectedReplies.Add(currentCount);
                }
                finally
                {
                    rwLockLantevioState.ExitWriteLock();
                }

                ProcessSend_l(LantevioOverTcpFunctions.LANTEVIO_TCP_PING, null);
            }
        }
        #endregion

        #region Page 11
        /// <summary>
        /// Sends a Function to the LANTEVIO device with the associated connection.
        /// </summary>
        /// <param name="function_">A valid LANTEVIO function (as described in the LANTEVIO over TCP protocol document). The function will be
        /// transformed into its right code so calling code does not have to worry about the function's proper code.</param>
        /// <param name="bodyBytes_">Optional (if function does not have a body). The body of the function as described in the LANTEVIO
        ///  over TCP protocol document.</param>
        private void ProcessSend_l(LantevioOverTcpFunctions function_, byte[] bodyBytes_)
        {
            // Create message we want to send (in bytes).
            byte[] bytesToSend;
            // Frames the body with the header for the dongle's protocol version, using the current
            // count.
            if (this.Dongle.TcpProtocolVersion == 1)
            {
                bytesToSend = T_Lantevio1Codec.Encode_TcpHeader(this.CurrentCount, function_, bodyBytes_);
            }
            else
            {
                bytesToSend = T_Lantevio2Codec.Encode_TcpHeader(this.CurrentCount, function_, bodyBytes_);
            }

            // Send Message.
            try
            {
                // Locking the stream stops concurrent writes from mixing the bytes of two packets.
                lock (networkStream)
                {
                    networkStream.Write(bytesToSend, 0, bytesToSend.Length);
                }
            }
            catch (System.IO.IOException)
            {
                // A write on a closed or disposed stream is reported as a closed connection
                // instead of being thrown to the caller.
                this.ProcessError_l(LantevioErrorDisconnectionReason.ConnectionClosed);
            }
            catch (System.ObjectDisposedException)
            {
                this.ProcessError_l(LantevioErrorDisconnectionReason.ConnectionClosed);
            }

            // The count advances even when the write failed, so the next request never reuses it.
            NextCount();
        }
        #endregion

        #region Process Lantevio Request
        private void ProcessLantevioWelcome_l(ushort lantevioProtocolVersion_, byte[] bodyBytes_)
        {
            // A welcome is accepted only right after the TCP connect; in any other state it makes
            // the packet invalid.
            if (ConnectionState == LantevioConnectionStates.TCP_CONNECTION_ESTABLISHED)
            {
                PacketValue_LantevioWelcome decodedValue;
                if (lantevioProtocolVersion_ == 1)
                {
                    decodedValue = T_Lantevio1Codec.Decode_WelcomeBody(bodyBytes_);
                }
                else
                {
                    decodedValue = T_Lantevio2Codec.Decode_WelcomeBody(bodyBytes_);
                }

                if (decodedValue.IsValid)
                {
                    // The protocol version is capped at 2, so a dongle desiring 3 is run as V2;
                    // every later encode uses this value.
                    this.Dongle.TcpProtocolVersion = (ushort) Math.Min(decodedValue.DesiredProtocolVersion, (ushort)2);

                    //
                    // update CLP rev 0 information
                    //
                    this.Dongle.ModelName = decodedValue.ModelName;
                    this.Dongle.FirmwareVersion = decodedValue.FirmwareVersion;
                    this.Dongle.FriendlyName = decodedValue.FriendlyName;
                    this.Dongle.DeviceBrand = decodedValue.DeviceBrand;

                    //
                    // update MetaData
                    //
                    this.Dongle.ModelName = decodedValue.ModelName;
                    this.Dongle.SerialNumber = decodedValue.SerialNumber;

                    // The hello is sent before the state moves to HELLO_SENT. The hello response
                    // is handled on this same receiver thread, so it cannot be processed before
                    // this handler finishes.
                    this.SendLantevioHelloFunction_l(decodedValue.EncryptionChallenge1);
                    try
                    {
                        rwLockLantevioState.EnterWriteLock();
                        ConnectionState = LantevioConnectionStates.TCP_CONNECTION_ESTABLISHED_HELLO_SENT;
                    }
                    finally
                    {
                        rwLockLantevioState.ExitWriteLock();
                    }

                }
                else
                {
                    // The failure reason is chosen in order: unknown brand first, then unknown
                    // model, otherwise a generic invalid packet.
                    if (decodedValue.DeviceBrand == LantevioDeviceBrands.UNKNOWN)
                    {
                        if (!m_stopTcpReceiver)
                        {
                            LantevioErrorDisconnectionReason reason = LantevioErrorDisconnectionReason.UnsupportedDeviceBrand;
                            this.LastErrorDisconnectionReason = LantevioErrorDisconnectionReason.UnsupportedDeviceBrand;
                            this.ProcessError_l(reason);
                        }
                    }
                    else if (decodedValue.ModelName == DongleModels.UNKNOWN)
                    {
                        if (!m_stopTcpReceiver)
                        {
                            this.ProcessError_l(LantevioErrorDisconnectionReason.UnsupportedModelName);
                        }
                    }
                    else
                    {
                        if (!m_stopTcpReceiver)
                        {
                            this.ProcessError_l(LantevioErrorDisconnectionReason.InvalidLantevioPacketReceived);
                        }
                    }
                }
            }
            else
            {
                if (!m_stopTcpReceiver)
                {
                    this.ProcessError_l(LantevioErrorDisconnectionReason.InvalidLantevioPacketReceived);
                }
            }
        }

        private void ProcessLantevioHelloResponse_l(ushort lantevioProtocolVersion_, byte[] receivedBytes)
        {
            // Valid only in HELLO_SENT; a hello response in any other state makes the packet
            // invalid.
            if (ConnectionState == LantevioConnectionStates.TCP_CONNECTION_ESTABLISHED_HELLO_SENT)
            {
                // The expected answer is computed locally from the challenge sent in the hello and
                // must match the dongle's answer byte for byte.
                byte[] correctAnswer = CalculateEncryptionResponse(m_lantevioHelloChallenge);


                PacketValue_LantevioHelloResponse decodedValue;
                if (lantevioProtocolVersion_ == 1)
                {
                    decodedValue = T_Lantevio1Codec.Decode_HelloResponse(receivedBytes);
                }
                else
                {
                    decodedValue = T_Lantevio2Codec.Decode_HelloResponse(receivedBytes);
                }

                if (correctAnswer.SequenceEqual(decodedValue.EncryptionChallenge2Response))
                {
                    try
                    {
                        rwLockLantevioState.EnterWriteLock();
                        ConnectionState = LantevioConnectionStates.TCP_CONNECTION_ESTABLISHED_HELLO_RESPONSE_RECEIVED;
                    }
                    finally
                    {
                        rwLockLantevioState.ExitWriteLock();
                    }

                    // Only after the state change is the dongle offered to the agent for pinging.
                    T_LantevioAgent.NotifyNewDongleReadyForLantevioPing();

                    // The unable-to-connect callback is read now and reused as the timeout handler
                    // for GetDongleInfo, so a dongle that passes the handshake but doesn't answer
                    // the info request is still reported as unable to connect.
                    var callback = this.m_onUnabletoConnectCallback;
                    DelegateType_LantevioTimeoutCallback onTimeoutGetDongleInfo = (timeoutType) =>
                    {
                        if (callback != null)
                        {
                            callback(this.Dongle);
                        }
                    };

                    Action getDongleInfo = () =>
                    {
                        Dongle.GetDongleInfo(m_onConnectedCallback, onTimeoutGetDongleInfo);
                    };

                    // GetDongleInfo runs on the UI thread with the original on-connected callback.
                    UiDispatcher.BeginInvoke(getDongleInfo);
                }
                else
                {
                    if (!m_stopTcpReceiver)
                    {
                        this.ProcessError_l(LantevioErrorDisconnectionReason.IncorrectChallengeResponse);
                    }
                }
            }
            else
            {
                if (!m_stopTcpReceiver)
                {
                    this.ProcessError_l(LantevioErrorDisconnectionReason.InvalidLantevioPacketReceived);
                }
            }
        }

        /// <summary>
        /// Removes the answered ping if it is still listed, then drops every ping older than 20
        /// seconds, so a ping lost long ago stops weighing on the health level. E.g. a ping sent 25
        /// seconds before this reply is dropped, while one sent 15 seconds before stays.
        /// </summary>
        private void ProcessLantevioPingResponse_l(ushort extractedCount_)
        {
            try
            {
                this.rwLockLantevioState.EnterWriteLock();

                LantevioPingPacketInformation tempPingPacket = outstandingPingReplies.Find(o => (o.count == extractedCount_));
                if (tempPingPacket != null)
                {
                    outstandingPingReplies.Remove(tempPingPacket);
                }

                List<LantevioPingPacketInformation> packetsToDelete = new List<LantevioPingPacketInformation>();
                foreach (LantevioPingPacketInformation packet in outstandingPingReplies)
                {
                    // Stale pings are collected first and removed after the loop, since removing
                    // them during the enumeration would throw.
                    if (packet.timeStamp < DateTime.Now.AddSeconds(-20))
                    {
                        packetsToDelete.Add(packet);
                    }
                }

                foreach (LantevioPingPacketInformation packet in packetsToDelete)
                {
                    outstandingPingReplies.Remove(packet);
                }
            }
            finally
            {
                this.rwLockLantevioState.ExitWriteLock();
            }
        }

        /// <summary>
        /// Posts the stored callback with the raw body and protocol version to the UI; the entry
        /// stays in the table, and a count without an entry is ignored.
        /// </summary>
        private void ProcessLantevioAllSettingResponse_l(ushort lantevioProtocolVersion_, ushort extractedCount_, byte[] bodyBytes_)
        {
            DelegateType_LantevioInternalUse getCallbackDelegate;
            if (m_settingsReplyLookupTable.TryGetValue(extractedCount_, out getCallbackDelegate))
            {
                Action action = () =>
                {
                    getCallbackDelegate(bodyBytes_, lantevioProtocolVersion_);
                };

                UiDispatcher.BeginInvoke(action);
            }
        }

        /// <summary>
        /// Holds the write lock throughout and accepts replies only when connected or pending
        /// disconnection. A missing table entry for the count ends processing silently. A final
        /// packet (V2 flag set, or a V1 discovery complete) finishes the port's RDM work, posts the
        /// discovery completion and removes all four entries; V1 stops there, while V2 still
        /// delivers the final packet's data.
        /// </summary>
        private void ProcessLantevioCommandResponse_l(ushort lantevioProtocolVersion_, ushort extractedCount, bool? extractedIsLastPacket, byte[] bodyBytes_)
        {
            try
            {
                this.rwLockLantevioState.EnterWriteLock();

                if ((ConnectionState == LantevioConnectionStates.TCP_CONNECTION_ESTABLISHED_HELLO_RESPONSE_RECEIVED)
                    || (ConnectionState == LantevioConnectionStates.PENDING_DISCONNECTION))
                {
                    PacketValue_LantevioCommandResponse decodedValue;

                    if (lantevioProtocolVersion_ == 1)
                    {
                        decodedValue = T_Lantevio1Codec.Decode_CommandResponse(bodyBytes_);
                    }
                    else
                    {
                        decodedValue = T_Lantevio2Codec.Decode_CommandResponse(bodyBytes_);
                    }

                    
                    // A body that fails to decode makes the packet invalid.
                    if (decodedValue.IsValid)
                    {
                        T_LantevioDonglePort sourceDonglePort;
                        if (this.m_donglePortLookupTable.TryGetValue(extractedCount, out sourceDonglePort) == false)
                        {
                            return;
                        }

                        DelegateType_LantevioCommandNormalCallback normalCallbackDelegate;
                        if (m_lantevioCommandNormalCallbackLookupTable.TryGetValue(extractedCount, out normalCallbackDelegate) == false)
                        {
                            return;
                        }

                        DelegateType_LantevioDonglePortTimeoutCallback timeoutCallbackDelegate;
                        if (m_lantevioDonglePortTimeoutLookupTable.TryGetValue(extractedCount, out timeoutCallbackDelegate) == false)
                        {
                            return;
                        }

                        byte[] originalOutboundRawRdmBytes;
                        if (this.m_rdmRawBytesLookupTable.TryGetValue(extractedCount, out originalOutboundRawRdmBytes) == false)
                        {
                            return;
                        }

                        {
                            // && binds tighter than ||, so this reads as: a V2 last packet, or a
                            // V1 discovery complete.
                            if (extractedIsLastPacket.HasValue && extractedIsLastPacket.Value 
                                || (lantevioProtocolVersion_ == 1) && (decodedValue.Command == LantevioOverTcpCommands.LANTEVIO_TCP_COMMAND_RDM_DISCOVERY_COMPLETE))
                            {
                                sourceDonglePort.NotifyRdmFinished();

                                Action completeDiscoveryActionToCall;
                                if (this.m_lantevioDiscoveryCompleteActionLookupTable.TryRemove(extractedCount, out completeDiscoveryActionToCall))
                                {
                                    UiDispatcher.BeginInvoke(completeDiscoveryActionToCall);
                                }

                                // TryRemove writes the removed values back into the same locals,
                                // so the callbacks below still have them.
                                m_donglePortLookupTable.TryRemove(extractedCount, out sourceDonglePort);
                                m_lantevioCommandNormalCallbackLookupTable.TryRemove(extractedCount, out normalCallbackDelegate);
                                m_lantevioDonglePortTimeoutLookupTable.TryRemove(extractedCount, out timeoutCallbackDelegate);
                                m_rdmRawBytesLookupTable.TryRemove(extractedCount, out originalOutboundRawRdmBytes);

                                // if this is lantevio v1 protocol then don't wait for the end of the packet just time the command is
                                // non-idempodent we need it out of the queue.
                                if (lantevioProtocolVersion_ == 1)
                                {
                                    return;
                                }
                            }
                        }


                        // RDM bytes go to the normal callback with the decoded data, and an RDM
                        // timeout goes to the port timeout callback with the original outbound
                        // data; both are posted to the UI thread.
                        if (decodedValue.Command == LantevioOverTcpCommands.LANTEVIO_TCP_COMMAND_RDM_BYTES)
                        {
                            // In V1 each RDM reply also finishes the port's RDM work; in V2 that
                            // happens only on the final packet, above.
                            if (lantevioProtocolVersion_ == 1)
                            {
                                sourceDonglePort.NotifyRdmFinished();
                            }

                            Action action = () =>
                            {
                                normalCallbackDelegate(sourceDonglePort, decodedValue.Data);
                            };

                            UiDispatcher.BeginInvoke(action);
                        }
                        else if ((decodedValue.Command == LantevioOverTcpCommands.LANTEVIO_TCP_COMMAND_RDM_TIMEOUT))
                        {
                            if (lantevioProtocolVersion_ == 1)
                            {
                                sourceDonglePort.NotifyRdmFinished();
                            }

                            // The timeout type separates an RDM get/set timeout reported by the
                            // dongle from the Ethernet_Timeout used during cleanup.
                            Action action = () =>
                            {
                                timeoutCallbackDelegate(sourceDonglePort, LantevioTimeoutTypes.RDM_GetSetTimeout, originalOutboundRawRdmBytes);
                            };

                            UiDispatcher.BeginInvoke(action);
                        }
                    }
                    else
                    {
                        if (!m_stopTcpReceiver)
                        {
                            this.ProcessError_l(LantevioErrorDisconnectionReason.InvalidLantevioPacketReceived);
                        }
                    }
                }
            }
            finally
            {
                this.rwLockLantevioState.ExitWriteLock();
            }
        }

        #endregion
    }
}
