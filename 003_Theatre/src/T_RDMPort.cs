/*
 * Drives one RDM/DMX port reached through a T_LantevioDonglePort: it sends 512-byte DMX frames,
 * runs RDM discovery, keeps the list of discovered devices, polls them on a timer, and mirrors
 * every device's status messages into a port-wide list. setLANTEVIODonglePort has to be called
 * before discovery or DMX output, since both go through the stored dongle port. Discovery
 * callbacks add devices to DeviceList, and each Add copies that device's status messages and hooks
 * its message collection; on completion the caller's callback runs and, with INIT_AUTO set, every
 * listed device is initialised. A timer started in the constructor advances a per-device poll
 * state machine by one step per tick, and connection-state events from the agent stop or restart
 * that timer. Port and device copies of a status message are paired by device UID, timestamp and
 * text, and acknowledgements and removals are carried across in both directions.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using LANTEVIO;
using System.Timers;
using CommonLibrary;
using Program;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using StatePersistence.Types.Theatre;
using System.ComponentModel;

namespace Theatre
{
    public class T_RDMPort : INotifyPropertyChangedWrapper, IDisposable, IStatePersistent, IDMXPatchable
    {
        #region Fields
        private readonly log4net.ILog m_logger = log4net.LogManager.GetLogger(typeof(T_RDMPort));
        public int DISCOVER_N_DEVICES = -1; //By default, discover all the devices in the Port. 
        public bool INIT_AUTO = true; // By default enable automatic device initialization when discovery on a port is complete
        public bool AUTO_STATUS_POLL = true;
        public bool AUTO_SENSORS_POLL = true;
        public int PortNumber = 0;
        /// <summary>
        /// Read only once, in the constructor, to set the timer interval, so changing it after
        /// construction has no effect on polling.
        /// </summary>
        public int PollingPeriod = 2000;
        /// <summary>
        /// Holds the last full DMX frame given to DmxBuffer; one byte per channel, 512 channels.
        /// </summary>
        private byte[] m_dmxBuffer = new byte[512];
        private T_LantevioDonglePort m_lantevioDonglePort;
        /// <summary>
        /// m_pollingDeviceIndex, m_pollState and m_pollingSensorIndex together record where the
        /// poller stopped, so each timer tick resumes from the same device, stage and sensor.
        /// </summary>
        private int m_pollingDeviceIndex = 0;
        private System.Timers.Timer m_pollingTimer;
        private T_PollState m_pollState = T_PollState.DEVICE_PRESENCE;
        private int m_pollingSensorIndex = 0;

        /// <summary>
        /// Built by setLANTEVIODonglePort and replaced by RestartDevice, in both cases from the
        /// current dongle port.
        /// </summary>
        public T_RDMMasterMessageHandler RDMMasterMessageHandler;

        #endregion

        #region Property - DmxBuffer
        /// <summary>
        /// Setting a 512-byte array stores that reference, queues it as DMX output and raises the
        /// change notification; an array of any other length is silently ignored, so nothing is
        /// sent and no notification fires. Writing into the array returned by get does not send
        /// anything.
        /// </summary>
        public byte[] DmxBuffer
        {
            get
            {
                return m_dmxBuffer;
            }
            set
            {
                // some error checking here
                if (value.Length != 512)
                    return; //what are you doing!
                m_dmxBuffer = value;
                WriteDMXToOutput(DmxBuffer);
                NotifyPropertyChanged("DmxBuffer");
            }
        }
        #endregion

        #region Initialise Polling
        /// <summary>
        /// Resets only the stage and the sensor cursor; the device index keeps its value.
        /// </summary>
        private void InitialisePolling()
        {
            this.m_pollState = T_PollState.DEVICE_PRESENCE;
            this.m_pollingSensorIndex = 0;
        }
        #endregion

        #region new Dispath Polling method

        /// <summary>
        /// Handles each tick of the polling timer and does at most one step of work for one device.
        /// Example for a device with status messages, no proxied-count support, three sensors and
        /// no wireless support: tick 1 sends the status request and moves to SENSORS, ticks 2 to 4
        /// poll sensors 0, 1 and 2, and on tick 4 the index reaches 3, so the stage returns to
        /// DEVICE_PRESENCE and the next device is taken. At the default 2000 ms period that device
        /// takes about 8 seconds per round.
        /// </summary>
        private void DispatchPollMessage(object sender, System.Timers.ElapsedEventArgs e)
        {
            if (DeviceList == null || DeviceList.Count == 0)
                return;

            // The index can point past the end after devices are removed, or after the last device
            // was advanced past; in either case polling wraps to the first device.
            if (m_pollingDeviceIndex > DeviceList.Count -1)
                m_pollingDeviceIndex = 0;

            try
            {
                T_RDMDevice dev = DeviceList[m_pollingDeviceIndex];
                // A device that still has queued messages is skipped so polls don't pile up behind
                // pending traffic. The final else branch still advances the index, so one busy
                // device never stalls the rotation; like every move to the next device, it starts
                // that device at the presence stage.
                if (dev.IsReady && !dev.IsHalted && dev.IsOnline && !dev.RDMMessageHandler.ItemsOnQueue)
                {
                    switch (this.m_pollState)
                    {
                        case T_PollState.DEVICE_PRESENCE:
                            // poll active/inactive status
                            if (dev.IsStatusMessageSupported)
                            {
                               dev.UpdateStatusMessages();
                            }
                            else
                            {
                                // Update Device Alive Status
                                dev.UpdateDeviceAlive();
                            }

                          

                            // The next stage is chosen from what the device supports, in the fixed
                            // order proxied count, sensors, wireless; with none of these supported
                            // the device is done after one tick.
                            if (dev.IsProxiedDevicesCountSupported)
                                this.m_pollState = T_PollState.PROXIED_DEVICES_COUNT;
                            else if (dev.IsSensorsSupported)
                            {
                                this.m_pollState = T_PollState.SENSORS;
                                // The sensor cursor has to start at zero each time a device enters
                                // SENSORS, because the cursor is shared across all devices and
                                // would otherwise hold the previous device's position.
                                this.m_pollingSensorIndex = 0; // this is needed
                            }
                            else if (dev.IsWirelessSolutionsDevice)
                                this.m_pollState = T_PollState.WIRELESS_SOLUTIONS;
                            else
                                m_pollingDeviceIndex++;
                            break;

                        case T_PollState.PROXIED_DEVICES_COUNT:
                            dev.UpdateProxiedDevicesCount();
                         
                            // Same order of stages as above, with proxied count already done.
                            if (dev.IsSensorsSupported)
                            {
                                this.m_pollState = T_PollState.SENSORS;
                                this.m_pollingSensorIndex = 0;
                            }
                            else if (dev.IsWirelessSolutionsDevice)
                                this.m_pollState = T_PollState.WIRELESS_SOLUTIONS;
                            else
                            {
                                this.m_pollState = T_PollState.DEVICE_PRESENCE;
                                m_pollingDeviceIndex++;
                            }
                            break;

                        // With zero sensors the first test fails and the second passes, so the
                        // device leaves this stage in the same tick without polling anything.
                        case T_PollState.SENSORS:
                            //only do one sensor per poll
                            if (this.m_pollingSensorIndex < dev.Sensors.Count())
                            {
                                // Entries that are not T_Sensor are skipped but still counted, so
                                // the cursor always advances.
                                T_Sensor sens = dev.Sensors[this.m_pollingSensorIndex] as T_Sensor;
                                if (sens != null)
                                    sens.PollSensorValue();
                                this.m_pollingSensorIndex++;
                            }

                            if ((this.m_pollingSensorIndex >= dev.Sensors.Count()))
                            {
                                if (dev.IsWirelessSolutionsDevice)
                                    this.m_pollState = T_PollState.WIRELESS_SOLUTIONS;
                                else
                                {
                                    this.m_pollState = T_PollState.DEVICE_PRESENCE;
                                    m_pollingDeviceIndex++;
                                }
                            }
                            break;

                        // Each lookup may return null when the device's PID list has no such
                        // entry; that request is then skipped. Both requests go out in the same
                        // tick, then the device is finished.
                        case T_PollState.WIRELESS_SOLUTIONS:
                            //Get Signal to noise ratio
                            T_PID signalTonoise = dev.FindInPidList((ushort)ParameterId.ACNW_40_SIGNAL_STRENGTH);
                            if (signalTonoise != null)
                                signalTonoise.GetData(false);

                            //Get self test results
                            T_PID selfTest = dev.FindInPidList((ushort)0xDFFE);
                            if (selfTest != null)
                                selfTest.GetData(false);

                            this.m_pollState = T_PollState.DEVICE_PRESENCE;
                            m_pollingDeviceIndex++;
                            break;
                        // Resets the stage without moving to the next device, so the same device
                        // restarts at the presence stage on the next tick.
                        default:
                            this.m_pollState = T_PollState.DEVICE_PRESENCE;
                            break;

                    }
                }
                else if (dev.IsReady && !dev.IsHalted && !dev.IsOnline && !dev.RDMMessageHandler.ItemsOnQueue)
                {
                    //Update Device Alive Status
                    dev.UpdateDeviceAlive();
                    m_pollingDeviceIndex++;
                    this.m_pollState = T_PollState.DEVICE_PRESENCE;
                }
                else
                {
                    m_pollingDeviceIndex++;
                    this.m_pollState = T_PollState.DEVICE_PRESENCE;
                }
                
                           
            }
            catch (Exception ex)
            {
                // Any exception while polling a device is logged, and that device is skipped and
                // its stage reset, so one failing device does not stop the rotation.
                m_logger.Error("Exception in polling. ", ex);
                m_pollingDeviceIndex++;
                this.m_pollState = T_PollState.DEVICE_PRESENCE;
            }
        }
        #endregion


        public delegate void DelegateType_DiscoveryCompleteCallback();

        public string UniqueIdentifierString { get; set; }
        public T_LantevioDonglePort LantevioDonglePort
        {
            get
            {
                return m_lantevioDonglePort;
            }
        }

        /// <summary>
        /// The constructor replaces this instance and hooks DeviceListCollectionChanged to the new
        /// one; a collection assigned to this public field from outside would not have that hook.
        /// </summary>
        public ObservableCollection<T_RDMDevice> DeviceList = new ObservableCollection<T_RDMDevice>();
        
        /// <summary>
        /// Constructor of T_RDMPort
        /// </summary>
        public T_RDMPort()
        {
            // Runs before PortNumber can be changed from outside, so the identifier is always
            // built from the initial value 0, giving "Port #0".
            UniqueIdentifierString = String.Format("Port #{0}", this.PortNumber);
            DeviceList = new ObservableCollection<T_RDMDevice>();

            // StatusMessages holds port-side copies of device messages; its Remove events are
            // mirrored back to the devices.
            StatusMessages = new ObservableCollection<IStatusMessage>();
            DeviceList.CollectionChanged += DeviceListCollectionChanged;
            StatusMessages.CollectionChanged += PortStatusMsgCollectionChanged;

            //Setup Polling
            InitialisePolling();
            // System.Timers.Timer raises Elapsed on thread-pool threads, so DispatchPollMessage
            // runs off the thread that created the port. Polling starts here, before any dongle
            // port or device is set; ticks with an empty device list return at once.
            m_pollingTimer = new System.Timers.Timer();
            this.m_pollingTimer.Interval = (double)this.PollingPeriod;
            this.m_pollingTimer.Elapsed += DispatchPollMessage;
            this.m_pollingTimer.Start();

            //Handle disconnect changes
            T_LantevioAgent.onDongleConnectionStatusChange += new EventHandler<T_LantevioAgent.LantevioAgentEventArgs>(T_LantevioAgent_onDongleConnectionStatusChange); 

        }

       

        /// <summary>
        /// Only Add actions are handled, so every device added to DeviceList has its current status
        /// messages copied into the port list and its message collection hooked. Removals, resets
        /// and replacements do nothing here.
        /// </summary>
        private void DeviceListCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                foreach (object newItem in e.NewItems)
                {
                    if (newItem is T_RDMDevice)
                    {
                        T_RDMDevice newDevice = newItem as T_RDMDevice;
                        GetStatusMessagesFromNewDevice(newDevice);
                    }
                }
            }
        }

         public void setLANTEVIODonglePort(T_LantevioDonglePort lantevioDonglePort)
         {
            m_lantevioDonglePort = lantevioDonglePort;
            // The master message handler is rebuilt each time the dongle port changes, so it
            // always uses the current one.
            RDMMasterMessageHandler = new T_RDMMasterMessageHandler(lantevioDonglePort);
          }

        #region DiscoverRdmDevices
        /// <summary>
        /// Queues a full RDM discovery on the dongle port; results come back through
        /// OnDiscoveredNewDeviceFunction and the end through OnDiscoveryCompleteFunction. Only one
        /// completion callback is stored, so starting another discovery before this one completes
        /// replaces the earlier callback.
        /// </summary>
        public void DiscoverRdmDevices(DelegateType_DiscoveryCompleteCallback callback)
        {
            
            IsDiscovering = true;
            
            DelegateType_LantevioCommandNormalCallback normalCallback = OnDiscoveredNewDeviceFunction;
            DelegateType_LantevioDonglePortTimeoutCallback errCallback = OnErrorResponseReceivedFunction;
            Action completeCallback = OnDiscoveryCompleteFunction;
            discoveryCallback = callback; //store the function to be called when discovery is over

            m_lantevioDonglePort.QueueRdmDiscoveryCommand(normalCallback, errCallback, completeCallback);
        }
        #endregion

        /// <summary>
        /// Same callbacks and flow as DiscoverRdmDevices, but asks the dongle port to queue an
        /// incremental discovery command.
        /// </summary>
        public void IncrementalDiscoverRdmDevices(DelegateType_DiscoveryCompleteCallback callback)
        {
            IsDiscovering = true;

            DelegateType_LantevioCommandNormalCallback normalCallback = OnDiscoveredNewDeviceFunction;
            DelegateType_LantevioDonglePortTimeoutCallback errCallback = OnErrorResponseReceivedFunction;
            Action completeCallback = OnDiscoveryCompleteFunction;

            //Save the discovery complete callback
            discoveryCallback = callback;

            m_lantevioDonglePort.QueueRdmIncrementalDiscoveryCommand(normalCallback, errCallback, completeCallback);
        }

        #region Callbacks

        /// <summary>
        /// Decodes each discovery response; only those whose decoded parameter ID equals 0x0010 are
        /// processed, and their PROXIED_DEVICES UIDs are offered to AddNewDeviceToList. Other
        /// responses are dropped.
        /// </summary>
        private void OnDiscoveredNewDeviceFunction(T_LantevioDonglePort lantevioDonglePort, byte[] dataReceivedBack)
        {
            //build the new device
            T_RDMCodec rdmcodec = new T_RDMCodec();
            T_RDMCodecData rdmcodecdata = rdmcodec.Decode(dataReceivedBack);
            if (rdmcodecdata.ParameterID == 0x0010)
            {
                // The count is local to one response and counts only UIDs that were newly added.
                // Example with DISCOVER_N_DEVICES = 2 and UIDs A, B, C where A is already listed:
                // A is refused, B and C are added and the count reaches 2, so any further UIDs in
                // this response are skipped. With 0 nothing is added; with -1 every new UID is
                // added.
                int deviceCount = 0;
                foreach (ulong UID in rdmcodecdata.PROXIED_DEVICES)
                {
                    if(this.DISCOVER_N_DEVICES > -1) // will only discover N number of devices
                    {
                        if (deviceCount != this.DISCOVER_N_DEVICES)
                        {
                            if(AddNewDeviceToList(UID))
                                deviceCount++;
                        }
                    }
                    else if(AddNewDeviceToList(UID)) // discover everything (DISCOVER_N_DEVICES == -1)
                        deviceCount++;
                }
            }
        }
 
        #endregion
        #region DeviceList
        /// <summary>
        /// Check if a UID is in the device list.
        /// </summary>
        /// <param name="deviceUid"></param>
        /// <returns></returns>
        public bool IsDeviceInList(ulong deviceUid)
        {
            // Compares only the UID, so any sub-device with that UID also counts as a match.
            foreach (T_RDMDevice device in DeviceList)
            {
                if (device.UID == deviceUid)
                    return true;
            }
            return false;
        }

        public bool IsDeviceInList(ulong deviceUid, ushort subDeviceAddress)
        {
            foreach (T_RDMDevice device in DeviceList)
            {
                if (device.UID == deviceUid && device.SubDeviceAddress == subDeviceAddress)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Returns the first device whose UID matches, or null when there is none.
        /// </summary>
        public T_RDMDevice FindDeviceInList(ulong uid)
        {
            foreach (T_RDMDevice device in DeviceList)
            {
                if (device.UID == uid)
                    return device;
            }
            return null;
        }
        /// <summary>
        /// Returns true if new device is added successfully.
        /// </summary>
        /// <param name="UID"></param>
        /// <returns></returns>
        public bool AddNewDeviceToList(ulong UID)
        {
                // A UID that is already listed is not added again; if that device supports proxied
                // devices, its proxied list is refreshed instead and false is returned.
                if (IsDeviceInList(UID))
                {
                    T_RDMDevice moved = FindDeviceInList(UID);
                    if (moved.IsProxiedDevicesSupported)
                    {
                        moved.UpdateProxiedDevices();
                    }
                    return false;
                }

                // Add new device
                T_RDMDevice newDevice = new T_RDMDevice(UID, this);
                // Adding raises DeviceListCollectionChanged, which copies the new device's status
                // messages into the port list.
                DeviceList.Add(newDevice);
                return true;
        }
        #endregion
        #region Callbacks - ErrorResponseReceived
        /// <summary>
        /// Timeouts and error responses reported during discovery are received here and not acted
        /// on.
        /// </summary>
        private void OnErrorResponseReceivedFunction(T_LantevioDonglePort lantevioDonglePort, LantevioTimeoutTypes timeoutType, object reserved)
        {
        }
        #endregion

        #region IsDiscovering
        private bool m_isDiscovering;
        /// <summary>
        /// Raises the change notification on every set, including when the value does not change.
        /// </summary>
        public bool IsDiscovering
        {
            get{
                return m_isDiscovering;
            }
            set
            {
                m_isDiscovering = value;
                NotifyPropertyChanged("IsDiscovering");
            }
        }                   
        #endregion

        private DelegateType_DiscoveryCompleteCallback discoveryCallback;

        #region Callback - OnDiscoveryCompleteFunction
        /// <summary>
        /// Clears IsDiscovering before calling back, so the caller already sees discovery as
        /// finished. A null callback throws inside the try and is reported through the same alert
        /// as any exception from the callback.
        /// </summary>
        private void OnDiscoveryCompleteFunction()
        {
            IsDiscovering = false;
            try
            {
                discoveryCallback();

            }
            catch (Exception)
            {
                T_RDMAlert.RaiseAlert(AlertSource.Port,"Error in executing the delegate function on discovery completed.", this);

            }
            // Cleared after every completion, so each discovery run has to pass its own callback.
            discoveryCallback = null; //reset the delegate callback

            //do auto detection of device and auto initializing of device here
            if (INIT_AUTO)
            {
                this.InstantiateDevices();
            }
        }

        /// <summary>
        /// Calls InitializeDevice on every device currently in the list, including devices found by
        /// earlier discoveries.
        /// </summary>
        public void InstantiateDevices()
        {
            foreach (T_RDMDevice device in this.DeviceList)
            {
                device.InitializeDevice();
            }
        }
        #endregion

        #region Write DMX
        /// <summary>
        /// Unlike the DmxBuffer setter, a frame of the wrong length raises an exception here
        /// instead of being ignored.
        /// </summary>
        public void WriteDMXToOutput(byte[] output_)
        {
            if (output_.Length != 512)
                throw new Exception("Each DMX packet should (for the moment) be 512 bytes long");

            // This needs setLANTEVIODonglePort to have been called first, because m_lantevioDonglePort is
            // unset until then.
            m_lantevioDonglePort.QueueDmxNewValuesCommand(output_);
        }
        #endregion

        #region Connection Status

        ConnectionState m_connectionStatus;

        public ConnectionState PortConnectionStatus
        {
            get
            {
                return m_connectionStatus;
            }
            set
            {
                m_connectionStatus = value;
                NotifyPropertyChanged("PortConnectionStatus");
            }
        }

        /// <summary>
        /// The agent event is shared by all dongles, so only events for this port's own dongle are
        /// used. Reads LantevioDonglePort.Dongle and so expects setLANTEVIODonglePort to have been
        /// called.
        /// </summary>
        void T_LantevioAgent_onDongleConnectionStatusChange(object sender, T_LantevioAgent.LantevioAgentEventArgs e)
        {
            //Check to see if it is the correct dongle
            if (e.Dongle == LantevioDonglePort.Dongle)
            {
                this.PortConnectionStatus = UpdateConnectionStatus(e.Dongle.TcpConnection.ConnectionState);
                UpdatePollingStatus();
            }
        }


        /// <summary>
        /// Maps the dongle's TCP connection state onto the port's coarser state; all three
        /// established states count as CONNECTED.
        /// </summary>
        private ConnectionState UpdateConnectionStatus(LantevioConnectionStates connectionState)
        {
            switch (connectionState)
            {
                case LantevioConnectionStates.ESTABLISHING_TCP_CONNECTION:
                    {
                        return ConnectionState.CONNECTING;
                    }
                case LantevioConnectionStates.TCP_CONNECTION_ESTABLISHED:
                case LantevioConnectionStates.TCP_CONNECTION_ESTABLISHED_HELLO_SENT:
                    {
                        return ConnectionState.CONNECTED;
                    }
                case LantevioConnectionStates.TCP_CONNECTION_ESTABLISHED_HELLO_RESPONSE_RECEIVED:
                    {
                        return ConnectionState.CONNECTED;
                    }
                case LantevioConnectionStates.IDLE:
                    {
                        // Losing the connection also clears the discovery flag, since no
                        // completion callback can be expected on an idle connection.
                        this.IsDiscovering = false;
                        return ConnectionState.DISCONNECTED;
                    }
                case LantevioConnectionStates.PENDING_DISCONNECTION:
                    {
                        return ConnectionState.STANDBY;
                    }
                // Any state not listed above raises an alert and gives UNKNOWN, which keeps
                // polling running because only DISCONNECTED stops it.
                default:
                    {
                        T_RDMAlert.RaiseAlert(AlertSource.Port, "Port #" + this.PortNumber + ": Error in determining connection state", this);
                        return ConnectionState.UNKNOWN;
                    }

            }                
        }

        /// <summary>
        /// Only DISCONNECTED stops the timer; CONNECTING, CONNECTED, STANDBY and UNKNOWN all start
        /// it again if it was stopped.
        /// </summary>
        private void UpdatePollingStatus()
        {
            if (this.PortConnectionStatus == ConnectionState.DISCONNECTED)
            {
                if (this.m_pollingTimer.Enabled)
                    this.m_pollingTimer.Stop();
            }
            else
            {
                if (!this.m_pollingTimer.Enabled)
                    this.m_pollingTimer.Start();
            }
        }
        #endregion

        #region Status Message Handling
        public ObservableCollection<IStatusMessage> StatusMessages { get; private set; }

        /// <summary>
        /// Copies every status message the device already has into the port list, then hooks the
        /// device's collection so that later additions and removals are mirrored too.
        /// </summary>
        private void GetStatusMessagesFromNewDevice(T_RDMDevice newDevice)
        {
            // Obtain status messages from new device
            foreach (IStatusMessage newDeviceStatusMsg in newDevice.StatusMessages)
            {
                IStatusMessage newPortStatusMsg = EditDeviceStatusMsgForPort(newDevice.DeviceLabel, newDeviceStatusMsg);
                if (newPortStatusMsg != null)
                {
                    StatusMessages.Add(newPortStatusMsg);
                }
            }

            newDevice.StatusMessages.CollectionChanged += new NotifyCollectionChangedEventHandler(DeviceStatusMsgCollectionChanged);
        }

        /// <summary>
        /// Port copies are clones with this port's number and a message prefixed by the device
        /// label; both copies get property handlers so an acknowledgement on either side reaches
        /// the other. When the clone is not an IStatusMessage, null is returned and no handlers are
        /// attached.
        /// </summary>
        private IStatusMessage EditDeviceStatusMsgForPort(string deviceLabel, IStatusMessage deviceStatusMsg)
        {

            IStatusMessage portStatusMsg = deviceStatusMsg.Clone() as IStatusMessage;
            if (portStatusMsg != null)
            {
                portStatusMsg.PortNumber = this.PortNumber;
                portStatusMsg.Message = EquivalentPortStatusMsg(deviceLabel, deviceStatusMsg);

                //Set Status Message acknowledgement here
                portStatusMsg.PropertyChanged += new PropertyChangedEventHandler(PortStatusMsgPropertyChanged);
                deviceStatusMsg.PropertyChanged += new PropertyChangedEventHandler(DeviceStatusMsgPropertyChanged);

                return portStatusMsg;
            }
            return null;
        }

        private string EquivalentPortStatusMsg(string deviceLabel, IStatusMessage deviceStatusMsg)
        {
            // For a device labelled Dimmer1 and the text Lamp fault this gives "Device Dimmer1 -->
            // Lamp fault".
            return "Device " + deviceLabel + " --> " + deviceStatusMsg.Message;
        }

        /// <summary>
        /// Strips the prefix by length only. For label Dimmer1 the prefix "Device Dimmer1 --&gt; "
        /// is 19 characters, so "Device Dimmer1 --&gt; Lamp fault" becomes "Lamp fault". The result
        /// matches the device message only while the label is the same as when the prefix was
        /// built.
        /// </summary>
        private string EquivalentDeviceStatusMsg(string deviceLabel, IStatusMessage portStatusMsg)
        {
            int prefixLength = ("Device " + deviceLabel + " --> ").Count();
            return portStatusMsg.Message.Remove(0, prefixLength);
        }

        /// <summary>
        /// Falls back to the UID in decimal when no listed device has it, so messages from unlisted
        /// devices still get a prefix.
        /// </summary>
        private string FindDeviceLabel(ulong deviceUid_)
        {
            foreach (T_RDMDevice device in DeviceList)
            {
                if (device.UID == deviceUid_)
                {
                    return device.DeviceLabel;
                }
            }
            return deviceUid_.ToString();
        }

        /// <summary>
        /// When a message is removed from the port list, the matching device message, found by
        /// timestamp and unprefixed text, is removed from its device. The device collection handler
        /// is detached during that removal so it does not try to remove the port message again.
        /// </summary>
        private void PortStatusMsgCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Remove)
            {
                foreach (object obj in e.OldItems)
                {
                    IStatusMessage portStatusMsg = obj as IStatusMessage;
                    if (portStatusMsg != null)
                    {
                        // Find corresponding device uid
                        foreach (T_RDMDevice device in DeviceList)
                        {
                            if (portStatusMsg.DeviceUid == device.UID)
                            {
                                string equivalentDeviceMsg = EquivalentDeviceStatusMsg(device.DeviceLabel, portStatusMsg);


                                // Find corresponding status message in device with same properties
                                // Same timestamp, message
                                IStatusMessage deviceStatusMsgToRemove = null;
                                foreach (IStatusMessage statusMsg in device.StatusMessages)
                                {
                                    if (portStatusMsg.Timestamp == statusMsg.Timestamp &&
                                        equivalentDeviceMsg == statusMsg.Message)
                                    {
                                        // Obtained device status msg
                                        deviceStatusMsgToRemove = statusMsg;
                                        statusMsg.PropertyChanged -= new PropertyChangedEventHandler(DeviceStatusMsgPropertyChanged);
                                        break;
                                    }
                                }

                                device.StatusMessages.CollectionChanged -= new NotifyCollectionChangedEventHandler(DeviceStatusMsgCollectionChanged);
                                // When no device message matched, null is passed and nothing is
                                // removed. This is the usual case when the removal started on the
                                // device side, since that message is already gone.
                                device.StatusMessages.Remove(deviceStatusMsgToRemove);
                                device.StatusMessages.CollectionChanged += new NotifyCollectionChangedEventHandler(DeviceStatusMsgCollectionChanged);
                                break;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Mirrors device-side changes into the port list: added device messages get a prefixed
        /// port copy, and removed ones have their port copy, matched by UID, timestamp and prefixed
        /// text, removed along with their handlers.
        /// </summary>
        private void DeviceStatusMsgCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                foreach (object obj in e.NewItems)
                {
                    if (obj is IStatusMessage)
                    {
                        IStatusMessage newDeviceStatusMsg = obj as IStatusMessage;
                        string deviceLabel = FindDeviceLabel(newDeviceStatusMsg.DeviceUid);
                        IStatusMessage newPortStatusMsg = EditDeviceStatusMsgForPort(deviceLabel, newDeviceStatusMsg);
                        if (newPortStatusMsg != null)
                        {
                            // The port collection handler is detached around the Add so the change
                            // is not sent back to the device.
                            StatusMessages.CollectionChanged -= new NotifyCollectionChangedEventHandler(PortStatusMsgCollectionChanged);
                            StatusMessages.Add(newPortStatusMsg);
                            StatusMessages.CollectionChanged += new NotifyCollectionChangedEventHandler(PortStatusMsgCollectionChanged);
                        }
                    }
                }
            }
            else if (e.Action == NotifyCollectionChangedAction.Remove)
            {
                foreach (object obj in e.OldItems)
                {
                    // msgRemoved is an object of type IStatusMessage
                    if (obj is IStatusMessage)
                    {
                        IStatusMessage statusMsgRemovedFromDevice = obj as IStatusMessage;

                        //remove prop changed
                        statusMsgRemovedFromDevice.PropertyChanged -= new PropertyChangedEventHandler(DeviceStatusMsgPropertyChanged);

                        string deviceLabel = FindDeviceLabel(statusMsgRemovedFromDevice.DeviceUid);
                        string equivalentPortMsg = EquivalentPortStatusMsg(deviceLabel, statusMsgRemovedFromDevice);
                        IStatusMessage portStatusMsgToRemove = null;

                        // Remove from Port Status Msg List
                        // Find corresponding status message in port with same properties
                        // Same timestamp, deviceUid, message
                        foreach (IStatusMessage statusMsg in StatusMessages)
                        {
                            if (statusMsg.DeviceUid == statusMsgRemovedFromDevice.DeviceUid &&
                                statusMsg.Timestamp == statusMsgRemovedFromDevice.Timestamp &&
                                statusMsg.Message == equivalentPortMsg)
                            {
                                portStatusMsgToRemove = statusMsg;
                                break;
                            }
                        }

                        if (portStatusMsgToRemove != null)
                        {
                            portStatusMsgToRemove.PropertyChanged -= new PropertyChangedEventHandler(PortStatusMsgPropertyChanged);
                            // This removal is not guarded, so PortStatusMsgCollectionChanged runs;
                            // it finds no device message because this one has already been
                            // removed, and so removes nothing.
                            StatusMessages.Remove(portStatusMsgToRemove);
                        }

                    }
                }
            }
        }

        /// <summary>
        /// Copies a user acknowledgement from a port message to its device message, found through
        /// the first device with the same UID. The device handler is detached while setting the
        /// value so the change does not come back to the port message.
        /// </summary>
        private void PortStatusMsgPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "IsAcknowledgedByUser" && sender is IStatusMessage)
            {
                IStatusMessage portStatusMsg = sender as IStatusMessage;

                // Find Device with similar UID
                foreach (T_RDMDevice device in DeviceList)
                {
                    if (portStatusMsg.DeviceUid == device.UID)
                    {
                        string equivalentDeviceMsg = EquivalentDeviceStatusMsg(device.DeviceLabel, portStatusMsg);

                        // Find corresponding Device Status Msg with same Timestamp and message
                        foreach (IStatusMessage statusMsg in device.StatusMessages)
                        {
                            if (portStatusMsg.Timestamp == statusMsg.Timestamp && equivalentDeviceMsg == statusMsg.Message)
                            {
                                statusMsg.PropertyChanged -= new PropertyChangedEventHandler(DeviceStatusMsgPropertyChanged);
                                statusMsg.IsAcknowledgedByUser = portStatusMsg.IsAcknowledgedByUser;
                                statusMsg.PropertyChanged += new PropertyChangedEventHandler(DeviceStatusMsgPropertyChanged);
                                break;
                            }
                        }
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// The reverse of PortStatusMsgPropertyChanged: copies an acknowledgement made on a device
        /// message to its port copy, detaching the port handler while setting it to prevent a loop.
        /// </summary>
        private void DeviceStatusMsgPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "IsAcknowledgedByUser" && sender is IStatusMessage)
            {
                IStatusMessage deviceStatusMsg = sender as IStatusMessage;

                string deviceLabel = FindDeviceLabel(deviceStatusMsg.DeviceUid);
                string equivalentPortMsg = EquivalentPortStatusMsg(deviceLabel, deviceStatusMsg);

                // Find corresponding Port Status Msg with same Timestamp and message
                foreach (IStatusMessage statusMsg in StatusMessages)
                {
                    if (deviceStatusMsg.DeviceUid == statusMsg.DeviceUid && deviceStatusMsg.Timestamp == statusMsg.Timestamp && equivalentPortMsg == statusMsg.Message)
                    {
                        statusMsg.PropertyChanged -= new PropertyChangedEventHandler(PortStatusMsgPropertyChanged);
                        statusMsg.IsAcknowledgedByUser = deviceStatusMsg.IsAcknowledgedByUser;
                        statusMsg.PropertyChanged += new PropertyChangedEventHandler(PortStatusMsgPropertyChanged);
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Clear status messages from all devices in port.
        /// </summary>
        public void ClearStatusMessages()
        {
            // Only asks each device to clear its own list; the port list changes only through the
            // device collection events.
            foreach (T_RDMDevice device in DeviceList)
            {
                device.ClearStatusMessages();
            }
        }
        #endregion

        /// <summary>
        /// Does nothing unless given a StatePersistenceTypeTRdmPort. Saves the port identifier and
        /// appends one saved entry per device to the target's device list; the entries are added to
        /// whatever list the target already holds.
        /// </summary>
        public void Save(ref object persistentObject_)
        {
            StatePersistenceTypeTRdmPort port = persistentObject_ as StatePersistenceTypeTRdmPort;
            if (port != null)
            {
                // Save Port Settings
                port.UniqueIdentifierString = this.UniqueIdentifierString;

                // Save Device Settings
                if (DeviceList.Count > 0)
                {
                    foreach (T_RDMDevice device in DeviceList)
                    {
                        // The fresh object is passed by reference, so the device may fill it in or
                        // replace it before it is appended.
                        Object obj = new StatePersistenceTypeTRdmDevice();

                        device.Save(ref obj);
                        port.DeviceList.Add(obj as StatePersistenceTypeTRdmDevice);
                    }
                }
            }
        }

        #region Port Device Related Functions
        /// <summary>
        /// A device that is not in the list is neither removed nor disposed.
        /// </summary>
        public void DeleteDevice(T_RDMDevice device_)
        {
            if (DeviceList.Contains(device_))
            {
                DeviceList.Remove(device_);
                device_.Dispose();
            }
        }

        /// <summary>
        /// Replaces a device with a fresh instance that has the same UID: the old one is removed
        /// and disposed, the shared master handler is rebuilt, and the new device is added and
        /// initialised at once. If the given device was not in the list, nothing is removed but a
        /// device with its UID is still added.
        /// </summary>
        public void RestartDevice(T_RDMDevice device_)
        {
            DeleteDevice(device_);
            RDMMasterMessageHandler = new T_RDMMasterMessageHandler(m_lantevioDonglePort);
            T_RDMDevice newDevice = new T_RDMDevice(device_.UID, this);
            DeviceList.Add(newDevice);
            newDevice.InitializeDevice();

        }
        #endregion

        #region IDisposable Members

        /// <summary>
        /// Clears each device's messages, detaches the port's handlers from every device and from
        /// the port list, disposes all devices and then empties the list. The Reset raised by Clear
        /// is ignored by DeviceListCollectionChanged.
        /// </summary>
        public void Dispose()
        {
           
            ClearStatusMessages();
            foreach (T_RDMDevice device in DeviceList)
            {
                device.StatusMessages.CollectionChanged -= new NotifyCollectionChangedEventHandler(DeviceStatusMsgCollectionChanged);
                device.Dispose();
            }
            StatusMessages.CollectionChanged -= new NotifyCollectionChangedEventHandler(PortStatusMsgCollectionChanged);
            DeviceList.Clear();
        }

        #endregion

        #region Polling functions 

        #region Poll State enum
        /// <summary>
        /// The stages one device passes through while being polled, in this order; stages a device
        /// does not support are skipped.
        /// </summary>
        private enum T_PollState : int
        {
            DEVICE_PRESENCE = 0,
            PROXIED_DEVICES_COUNT = 1,
            SENSORS = 2,
            WIRELESS_SOLUTIONS = 3
        }
        #endregion




        #endregion

        /// <summary>
        /// List of IDMXAddressable objects.
        /// </summary>
        public List<IDMXAddressable> AllDevices
        {
            // Builds a new list on every read, so changes to the returned list do not change
            // DeviceList.
            get
            {
                List<IDMXAddressable> devlist = new List<IDMXAddressable>();
                foreach (T_RDMDevice d in DeviceList)
                {
                    devlist.Add(d as IDMXAddressable);
                }
                return devlist;
            }
        }

    }
}
