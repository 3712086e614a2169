/*
 * Keeps the program's registry of known LANTEVIO dongles in three lists: active, inactive and
 * transitional. It also runs two timers that send queued DMX packets and pings to dongles whose
 * TCP connection has reached the hello-response-received state. InitializeNetworking must run
 * once, after UiDispatcher is set, so that timer handlers are attached and events can be queued to
 * the UI thread. NewManualDongle connects to an IP address, then disconnects, and on the
 * disconnect callback records the dongle unless one with the same serial number is already known.
 * Marking a dongle active or inactive moves it between lists and opens or closes its TCP
 * connection. Save persists the active and inactive lists.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Net;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Threading;

namespace LANTEVIO
{
    /// <summary>
    /// A dongle is meant to be in exactly one of activeDongles, inActiveDongles or
    /// transitionDongles, and always in allKnownDongles. Changes to the lists take
    /// rwLockDongleLists for writing; when both locks are held, the list lock is taken before a
    /// dongle's rwLockLantevioState.
    /// </summary>
    public static class T_LantevioAgent
    {
        #region Fields

        /// <summary>
        /// Events and manual-dongle results are queued here with BeginInvoke. It must be set before
        /// InitializeNetworking, which throws if it is null.
        /// </summary>
        private static Dispatcher uiDispatcher;
        /// <summary>
        /// Success and failure callbacks for the one pending NewManualDongle request. They are
        /// static because the connection callbacks only receive the dongle.
        /// </summary>
        private static DelegateType_LantevioDongleCallback NewManualDongle_onSuccess;
        private static Action NewManualDongle_onFailure;
        /// <summary>
        /// After this many consecutive DmxSendTimer ticks with nothing sent, the timer stops
        /// itself. NotifyNewDmxData starts it again.
        /// </summary>
        private const UInt16 DmxNothingSentCounterLimit = 44;

        internal static object lockSendLantevioPacket = new object();
        public static ReaderWriterLockSlim rwLockDongleLists = new ReaderWriterLockSlim();
        /// <summary>
        /// Raises DmxSendTimer_Elapsed at the interval given to the MicroTimer constructor. It is
        /// started on demand by NotifyNewDmxData, not by InitializeNetworking.
        /// </summary>
        private static MicroLibrary.MicroTimer DmxSendTimer = new MicroLibrary.MicroTimer(22727L);
        /// <summary>
        /// Fires every 2000 milliseconds once started. This instance is also the lock object that
        /// keeps its start and stop steps from interleaving.
        /// </summary>
        private static System.Timers.Timer LantevioPingTimer = new System.Timers.Timer(2000d);
        internal static ObservableCollection<T_LantevioDongle> allKnownDongles = new ObservableCollection<T_LantevioDongle>();
        /// <summary>
        /// A live read-only view: callers see changes to allKnownDongles but cannot add or remove
        /// entries themselves.
        /// </summary>
        public static ReadOnlyObservableCollection<T_LantevioDongle> AllKnownDongles = new ReadOnlyObservableCollection<T_LantevioDongle>(allKnownDongles);
        /// <summary>
        /// Set once by InitializeNetworking; a second call throws.
        /// </summary>
        private static bool networkInitialized = false;
        /// <summary>
        /// Set at the start of a NewManualDongle request. It is cleared by the already-connected
        /// early return, by NewManualDongle_Failed, or after the disconnect callback in
        /// NewManualDongle_Successful. While it is set, further requests return at once without
        /// calling either callback.
        /// </summary>
        private static bool NewManualDongle_Busy = false;
        internal static ObservableCollection<T_LantevioDongle> activeDongles = new ObservableCollection<T_LantevioDongle>();
        private static ReadOnlyObservableCollection<T_LantevioDongle> m_activeDongles = new ReadOnlyObservableCollection<T_LantevioDongle>(activeDongles);
        internal static ObservableCollection<T_LantevioDongle> inActiveDongles = new ObservableCollection<T_LantevioDongle>();
        private static ReadOnlyObservableCollection<T_LantevioDongle> m_inActiveDongles = new ReadOnlyObservableCollection<T_LantevioDongle>(inActiveDongles);
        internal static ObservableCollection<T_LantevioDongle> transitionDongles = new ObservableCollection<T_LantevioDongle>();
        private static ReadOnlyObservableCollection<T_LantevioDongle> m_transitionDongles = new ReadOnlyObservableCollection<T_LantevioDongle>(transitionDongles);
        /// <summary>
        /// Counts consecutive idle DMX ticks and is reset to zero by any tick that sends a packet.
        /// </summary>
        private static UInt16 DmxNothingSentCounter = 0;

        #endregion

        #region Timer Resolution

        /// <summary>
        /// winmm timeBeginPeriod raises system timer resolution to the given number of
        /// milliseconds. Each call here is paired with timeEndPeriod using the same value.
        /// </summary>
        [DllImport("winmm.dll", EntryPoint = "timeBeginPeriod")]
        static internal extern uint timeBeginPeriod(uint period);

        [DllImport("winmm.dll", EntryPoint = "timeEndPeriod")]
        static internal extern uint timeEndPeriod(uint period);

        #endregion

        #region UI Dispatcher

        public static Dispatcher UiDispatcher
        {
            get
            {
                return uiDispatcher;
            }
            set
            {
                uiDispatcher = value;
            }
        }

        #endregion

        #region Events

        public static event EventHandler<LantevioAgentEventArgs> onDongleConnectionStatusChange;
        /// <summary>
        /// Queues the handler call on UiDispatcher and returns before any subscriber runs. The
        /// dongle is passed both as sender and inside the event args.
        /// </summary>
        static internal void RaiseOnDongleConnectionStatusChange(T_LantevioDongle dongle)
        {
            if (onDongleConnectionStatusChange != null)
            {
                Action raiseAction = new Action(() =>
                {
                    onDongleConnectionStatusChange(dongle, new LantevioAgentEventArgs(dongle));
                });
                UiDispatcher.BeginInvoke(raiseAction, new object[0]);
            }
        }

        public static event EventHandler<LantevioAgentEventArgs> onNewDongleDetected;
        /// <summary>
        /// Like the status-change event, but forwards the caller-built args unchanged and invokes
        /// handlers asynchronously on the UI thread.
        /// </summary>
        static internal void RaiseOnNewDongleDetected(T_LantevioDongle dongle, LantevioAgentEventArgs e)
        {
            if (onNewDongleDetected != null)
            {
                Action raiseAction = new Action(() =>
                {
                    onNewDongleDetected(dongle, e);
                });
                UiDispatcher.BeginInvoke(raiseAction, new object[0]);
            }
        }

        #endregion

        #region Initialization

        /// <summary>
        /// Throws ProgrammersFaultException if UiDispatcher is null or if networking is already
        /// initialized. It attaches the timer handlers but starts neither timer.
        /// </summary>
        public static void InitializeNetworking()
        {
            if (networkInitialized == false)
            {
                if (UiDispatcher == null)
                {
                    throw new Program.ProgrammersFaultException("The UI Dispatcher has not been set. Set the UI Dispatcher prior to calling the InitializeNetworking method.");
                }
                T_LantevioOverUdp.InitializeUdpNetworking();
                DmxSendTimer.MicroTimerElapsed += new MicroLibrary.MicroTimer.MicroTimerElapsedEventHandler(DmxSendTimer_Elapsed);
                LantevioPingTimer.Elapsed += new System.Timers.ElapsedEventHandler(LantevioPingTimer_Elapsed);
                networkInitialized = true;
                return;
            }
            throw new Program.ProgrammersFaultException("The network is already initialized");
        }

        #endregion

        #region Dongle Creation

        /// <summary>
        /// Builds a dongle object for the given address without connecting it or adding it to any
        /// list.
        /// </summary>
        public static T_LantevioDongle CreateTestDongle(IPAddress ipAddress_)
        {
            return new T_LantevioDongle(ipAddress_);
        }

        /// <summary>
        /// Returns silently while another request is pending. Otherwise it scans allKnownDongles
        /// for a dongle with the same IP whose connection is not IDLE and reports that one through
        /// onSuccess_ on the UI thread. If none matches, it creates a new dongle and starts
        /// Connect_l. The result then arrives at NewManualDongle_Successful or
        /// NewManualDongle_Failed.
        /// </summary>
        public static void NewManualDongle(IPAddress dongleIP, DelegateType_LantevioDongleCallback onSuccess_, Action onFailure_)
        {
            if (NewManualDongle_Busy)
            {
                return;
            }
            NewManualDongle_Busy = true;

            try
            {
                // The list read lock is taken before each dongle's state lock, following the order
                // documented on the class.
                rwLockDongleLists.EnterReadLock();
                foreach (T_LantevioDongle knownDongle in allKnownDongles)
                {
                    T_LantevioDongle thisDongle = knownDongle;
                    try
                    {
                        thisDongle.TcpConnection.rwLockLantevioState.EnterUpgradeableReadLock();
                        // A matching dongle in the IDLE state is not reused. A fresh object is
                        // connected instead and later matched by serial number.
                        if (thisDongle.IpAddress.Equals(dongleIP) && (thisDongle.TcpConnection.ConnectionState != LantevioConnectionStates.IDLE))
                        {
                            NewManualDongle_Busy = false;
                            Action successAction = new Action(() =>
                            {
                                onSuccess_(thisDongle);
                            });
                            UiDispatcher.BeginInvoke(successAction, new object[0]);
                            // Returning here still runs both finally blocks, so the dongle lock
                            // and the list lock are released.
                            return;
                        }
                    }
                    finally
                    {
                        thisDongle.TcpConnection.rwLockLantevioState.ExitUpgradeableReadLock();
                    }
                }
            }
            finally
            {
                rwLockDongleLists.ExitReadLock();
            }

            T_LantevioDongle newDongle = new T_LantevioDongle(dongleIP);
            // Stored before connecting so the connection callbacks can find them. The Busy flag
            // keeps a second request from overwriting them while this one is pending.
            NewManualDongle_onSuccess = onSuccess_;
            NewManualDongle_onFailure = onFailure_;
            try
            {
                // Connect_l is called while the dongle's upgradeable state lock is held, like the
                // other _l calls in this class that run under a lock.
                newDongle.TcpConnection.rwLockLantevioState.EnterUpgradeableReadLock();
                newDongle.TcpConnection.Connect_l(new DelegateType_LantevioDongleCallback(NewManualDongle_Successful), new DelegateType_LantevioDongleCallback(NewManualDongle_Failed));
            }
            finally
            {
                newDongle.TcpConnection.rwLockLantevioState.ExitUpgradeableReadLock();
            }
        }

        /// <summary>
        /// Closes the new connection right away. Once disconnected, the dongle is looked up by
        /// SerialNumber and either merged into an existing entry or added as a new one.
        /// </summary>
        private static void NewManualDongle_Successful(T_LantevioDongle dongle)
        {
            Action onDisconnected = new Action(() =>
            {
                try
                {
                    // The upgradeable read lock allows the lookup and then an upgrade to write
                    // only when adding. Only one thread can hold it at a time, so no other
                    // upgrader can add the same serial number between lookup and add.
                    rwLockDongleLists.EnterUpgradeableReadLock();
                    T_LantevioDongle existingDongle = FindDongle_l(dongle.SerialNumber);
                    if (existingDongle != null)
                    {
                        // The existing entry keeps its identity and list membership and only takes
                        // the new IpAddress. The freshly created object is not added to any list.
                        existingDongle.IpAddress = dongle.IpAddress;
                        // This runs directly on the thread that runs the disconnect callback, not
                        // through UiDispatcher as in the early-return path of NewManualDongle.
                        NewManualDongle_onSuccess(existingDongle);
                    }
                    else
                    {
                        try
                        {
                            rwLockDongleLists.EnterWriteLock();
                            allKnownDongles.Add(dongle);
                            // Dongles added here start in inActiveDongles; MarkDongleAsActive
                            // moves them later.
                            inActiveDongles.Add(dongle);
                        }
                        finally
                        {
                            rwLockDongleLists.ExitWriteLock();
                        }
                        NewManualDongle_onSuccess(dongle);
                    }
                }
                finally
                {
                    rwLockDongleLists.ExitUpgradeableReadLock();
                }
                // Cleared only after the lists are updated and the success callback has returned.
                NewManualDongle_Busy = false;
            });
            dongle.TcpConnection.Disconnect(onDisconnected);
        }

        private static void NewManualDongle_Failed(T_LantevioDongle dongle)
        {
            NewManualDongle_Busy = false;
            // The failure callback is queued to the UI thread; the flag is cleared first so a new
            // request can start.
            UiDispatcher.BeginInvoke(NewManualDongle_onFailure, new object[0]);
        }

        #endregion

        #region Dongle Lists

        public static ReadOnlyObservableCollection<T_LantevioDongle> ActiveDongles
        {
            get
            {
                return m_activeDongles;
            }
        }

        public static ReadOnlyObservableCollection<T_LantevioDongle> InActiveDongles
        {
            get
            {
                return m_inActiveDongles;
            }
        }

        public static ReadOnlyObservableCollection<T_LantevioDongle> TransitionDongles
        {
            get
            {
                return m_transitionDongles;
            }
        }

        /// <summary>
        /// Holds the list write lock for the whole move-and-connect step.
        /// </summary>
        public static void MarkDongleAsActive(T_LantevioDongle dongle_)
        {
            try
            {
                rwLockDongleLists.EnterWriteLock();
                MarkDongleAsActive_l(dongle_);
            }
            finally
            {
                rwLockDongleLists.ExitWriteLock();
            }
        }

        /// <summary>
        /// Acts only on dongles in InActiveDongles; active or transitional dongles are left as they
        /// are. The dongle is moved to activeDongles before the connect starts, and no failure
        /// callback is passed.
        /// </summary>
        private static void MarkDongleAsActive_l(T_LantevioDongle dongle_)
        {
            if (InActiveDongles.Contains(dongle_))
            {
                inActiveDongles.Remove(dongle_);
                activeDongles.Add(dongle_);
                try
                {
                    // The dongle's state lock is taken while the list write lock is held, matching
                    // the list-then-dongle order.
                    dongle_.TcpConnection.rwLockLantevioState.EnterUpgradeableReadLock();
                    dongle_.TcpConnection.Connect_l(new DelegateType_LantevioDongleCallback(OnMarkAsActive_Connected), null);
                }
                finally
                {
                    dongle_.TcpConnection.rwLockLantevioState.ExitUpgradeableReadLock();
                }
            }
        }

        /// <summary>
        /// Nothing is needed on success because the dongle already sits in activeDongles.
        /// </summary>
        private static void OnMarkAsActive_Connected(T_LantevioDongle dongle_)
        {
        }

        public static void MarkDongleAsInactive(T_LantevioDongle dongle_)
        {
            try
            {
                rwLockDongleLists.EnterWriteLock();
                MarkDongleAsInactive_l(dongle_);
            }
            finally
            {
                rwLockDongleLists.ExitWriteLock();
            }
        }

        /// <summary>
        /// Acts only on dongles in ActiveDongles. The dongle stays in transitionDongles until
        /// Disconnect invokes its callback, which takes the write lock again to move it into
        /// inActiveDongles.
        /// </summary>
        private static void MarkDongleAsInactive_l(T_LantevioDongle dongle_)
        {
            if (ActiveDongles.Contains(dongle_))
            {
                activeDongles.Remove(dongle_);
                transitionDongles.Add(dongle_);
                dongle_.TcpConnection.Disconnect(new Action(() =>
                {
                    try
                    {
                        rwLockDongleLists.EnterWriteLock();
                        transitionDongles.Remove(dongle_);
                        inActiveDongles.Add(dongle_);
                    }
                    finally
                    {
                        rwLockDongleLists.ExitWriteLock();
                    }
                }));
            }
        }

        /// <summary>
        /// The caller must hold rwLockDongleLists. It does a linear scan, returns the first dongle
        /// whose SerialNumber equals the argument, and returns null when none does.
        /// </summary>
        static internal T_LantevioDongle FindDongle_l(string serialNumber_)
        {
            foreach (T_LantevioDongle dongle in allKnownDongles)
            {
                if (dongle.SerialNumber == serialNumber_)
                {
                    return dongle;
                }
            }
            return null;
        }

        #endregion

        #region Timers

        /// <summary>
        /// Calls made while the timer is running have no effect.
        /// </summary>
        static internal void NotifyNewDmxData()
        {
            if (DmxSendTimer.Enabled == false)
            {
                DmxSendTimer.Start();
            }
        }

        /// <summary>
        /// Locked together with the stop in LantevioPingTimer_Elapsed, so a start cannot be lost to
        /// a stop running at the same moment.
        /// </summary>
        static internal void NotifyNewDongleReadyForLantevioPing()
        {
            lock (LantevioPingTimer)
            {
                if (LantevioPingTimer.Enabled == false)
                {
                    LantevioPingTimer.Start();
                }
            }
        }

        /// <summary>
        /// Each tick sends at most one queued packet per port of every ready dongle, sleeping 2 ms
        /// after each send, all under the list lock. For example, three ready dongles with two busy
        /// ports each give six packets and about 12 ms of sleeping in one tick.
        /// </summary>
        private static void DmxSendTimer_Elapsed(object sender, MicroLibrary.MicroTimerEventArgs e)
        {
            bool nothingSent = true;
            try
            {
                rwLockDongleLists.EnterUpgradeableReadLock();
                foreach (T_LantevioDongle dongle in AllKnownDongles)
                {
                    try
                    {
                        dongle.TcpConnection.rwLockLantevioState.EnterUpgradeableReadLock();
                        if (dongle.TcpConnection.ConnectionState == LantevioConnectionStates.TCP_CONNECTION_ESTABLISHED_HELLO_RESPONSE_RECEIVED)
                        {
                            foreach (KeyValuePair<byte, T_LantevioDonglePort> portEntry in dongle.Ports)
                            {
                                T_LantevioDonglePort port = portEntry.Value;
                                if (port.DmxSendActionQueue.Count != 0)
                                {
                                    port.SendOneQueuedDmxPacket_l();
                                    nothingSent = false;
                                    // Raising the timer resolution to 2 ms lets Thread.Sleep(2)
                                    // last close to 2 ms instead of a coarser default tick.
                                    timeBeginPeriod(2u);
                                    Thread.Sleep(2);
                                    timeEndPeriod(2u);
                                }
                            }
                        }
                    }
                    finally
                    {
                        dongle.TcpConnection.rwLockLantevioState.ExitUpgradeableReadLock();
                    }
                }
            }
            finally
            {
                rwLockDongleLists.ExitUpgradeableReadLock();
            }

            // The counter is not reset when the timer stops. For example, a tick at 43 that sends
            // nothing reaches 44 and stops the timer. After a restart, one more idle tick makes it
            // 45 and stops it again, while any send resets it to 0.
            if (nothingSent)
            {
                DmxNothingSentCounter++;
            }
            else
            {
                DmxNothingSentCounter = 0;
            }
            if (DmxNothingSentCounter >= DmxNothingSentCounterLimit)
            {
                DmxSendTimer.Stop();
            }
        }

        /// <summary>
        /// Pings every ready dongle once per tick and sleeps 2 ms after every dongle, ready or not.
        /// If no dongle was pinged, the timer stops until NotifyNewDongleReadyForLantevioPing
        /// starts it again.
        /// </summary>
        private static void LantevioPingTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            bool nothingSent = true;
            try
            {
                rwLockDongleLists.EnterReadLock();
                foreach (T_LantevioDongle dongle in AllKnownDongles)
                {
                    try
                    {
                        dongle.TcpConnection.rwLockLantevioState.EnterUpgradeableReadLock();
                        if (dongle.TcpConnection.ConnectionState == LantevioConnectionStates.TCP_CONNECTION_ESTABLISHED_HELLO_RESPONSE_RECEIVED)
                        {
                            dongle.TcpConnection.SendLantevioPingFunction_l();
                            nothingSent = false;
                        }
                    }
                    finally
                    {
                        dongle.TcpConnection.rwLockLantevioState.ExitUpgradeableReadLock();
                    }
                    timeBeginPeriod(2u);
                    Thread.Sleep(2);
                    timeEndPeriod(2u);
                }
            }
            finally
            {
                rwLockDongleLists.ExitReadLock();
            }

            if (nothingSent)
            {
                // Locked with NotifyNewDongleReadyForLantevioPing so that a start and this stop
                // cannot interleave.
                lock (LantevioPingTimer)
                {
                    LantevioPingTimer.Stop();
                }
            }
        }

        #endregion

        #region State Persistence

        /// <summary>
        /// Returns without writing anything unless the argument is a StatePersistenceContainer.
        /// Otherwise it writes the active dongles, then calls MarkDongleAsInactive for each
        /// transitional dongle, then writes the inactive dongles into the container.
        /// </summary>
        public static void Save(ref object persistentObject_)
        {
            StatePersistence.StatePersistenceContainer container = persistentObject_ as StatePersistence.StatePersistenceContainer;
            if (container == null)
            {
                return;
            }

            if (ActiveDongles.Count > 0)
            {
                foreach (T_LantevioDongle dongle in ActiveDongles)
                {
                    object persistentDongle = new StatePersistence.Types.LANTEVIO.StatePersistenceTypeLantevioDongle();
                    dongle.Save(ref persistentDongle);
                    container.StatePersistentLantevioAgent.ActiveDongles.Add(persistentDongle as StatePersistence.Types.LANTEVIO.StatePersistenceTypeLantevioDongle);
                }
            }
            if (TransitionDongles.Count > 0)
            {
                // The loop runs over a copy so it does not enumerate transitionDongles while
                // MarkDongleAsInactive or a disconnect callback changes the lists.
                List<T_LantevioDongle> transitionCopy = new List<T_LantevioDongle>();
                foreach (T_LantevioDongle dongle in TransitionDongles)
                {
                    transitionCopy.Add(dongle);
                }
                foreach (T_LantevioDongle dongle in transitionCopy)
                {
                    MarkDongleAsInactive(dongle);
                }
            }
            if (InActiveDongles.Count > 0)
            {
                foreach (T_LantevioDongle dongle in InActiveDongles)
                {
                    object persistentDongle = new StatePersistence.Types.LANTEVIO.StatePersistenceTypeLantevioDongle();
                    dongle.Save(ref persistentDongle);
                    container.StatePersistentLantevioAgent.InactiveDongles.Add(persistentDongle as StatePersistence.Types.LANTEVIO.StatePersistenceTypeLantevioDongle);
                }
            }
        }

        #endregion

        /// <summary>
        /// Carries the dongle an event refers to. RaiseOnDongleConnectionStatusChange passes the
        /// same object as the event sender.
        /// </summary>
        public class LantevioAgentEventArgs : EventArgs
        {
            public T_LantevioDongle Dongle;

            public LantevioAgentEventArgs(T_LantevioDongle dongle)
            {
                Dongle = dongle;
            }
        }
    }
}
