using System;
using Program;
using System.Net;
using System.Linq;
using CommonLibrary;
using System.Threading;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Threading.Tasks;
using StatePersistence.Types.LANTEVIO;
using System.Net.NetworkInformation;

namespace LANTEVIO
{
    /// <summary>
    /// Encapsulates all of the functions required for interfacing with a dongle (D1 or D2) using LANTEVIO.
    /// This includes getting and setting the settings of the dongle (e.g. friendly name, ip address etc) as well as setting and getting the
    /// dmx frames to be sent by the dongle.
    /// This class also acts as a bridge between the higher level DongleBrowser framework, where the 'INotifyPropertyChange' pattern is used
    /// extensively to indicate changes to the dongle and the underlying LANTEVIO framework where LANTEVIO callbacks are used extensively.
    /// </summary>
    public class T_LantevioDongle : INotifyPropertyChangedWrapper, IStatePersistent, IArtnetNode, IIpAddressable
    {
        #region -------------------------- m a i n   f u n c t i o n s ------------------------------------------

        /// <summary>
        /// This constructor sets only the address. Brand, model and other values stay at their
        /// UNKNOWN or empty defaults until GetDongleInfo or a setter fills them, and Ports stays
        /// empty until a model is set.
        /// </summary>
        internal T_LantevioDongle(IPAddress ipAddress)
        {
            this.IpAddress = ipAddress;

            this.m_tcpConnection = new T_LantevioOverTcp(this);
            this.m_udpConnection = new T_LantevioOverUdp(this);
        }

        internal T_LantevioDongle(LantevioDeviceBrands deviceBrand_, DongleModels modelName_, double firmwareVersion_, string serialNumber_, string friendlyName_, IPAddress ipAddress_)
        {
            this.IpAddress = ipAddress_;
            this.SerialNumber = serialNumber_;
            this.DeviceBrand = deviceBrand_;
            // Setting ModelName here also builds the port dictionary. This must happen before any
            // response handler calls GetPort.
            this.ModelName = modelName_;
            this.FirmwareVersion = firmwareVersion_;
            this.FriendlyName = friendlyName_;

            this.m_tcpConnection = new T_LantevioOverTcp(this);
            this.m_udpConnection = new T_LantevioOverUdp(this);

        }
        #endregion

        #region -------------------------- g e t   t h e   p o r t    m e t h o d ------------------------------

        /// <summary>
        /// Gets the port object associated with this dongle.
        /// </summary>
        /// <param name="portNumber"></param>
        /// <returns></returns>
        public T_LantevioDonglePort GetPort(byte portNumber)
        {
            // Returns null when the port number is not a key. Valid keys run from 1 to
            // NumberOfPorts.
            if (this.Ports.Keys.Contains(portNumber)) return this.Ports[portNumber];
            return null;
        }
        #endregion
        #region -------------------------- c o n n e c t i o n s --------------------------------------------

        T_LantevioOverTcp m_tcpConnection;
        /// <summary>
        /// The dongle specific instance of the connection to this dongle.
        /// </summary>
        public T_LantevioOverTcp TcpConnection
        {
            get
            {
                return this.m_tcpConnection;
            }
            private set
            {
                if (this.m_tcpConnection != value)
                {
                    this.m_tcpConnection = value;
                    // The property name raised here is "Connection", not "TcpConnection". Bindings
                    // must use that string.
                    NotifyPropertyChanged("Connection");
                }
            }
        }

        T_LantevioOverUdp m_udpConnection;
        /// <summary>
        /// The dongle specific instance of the Udp connection.
        /// </summary>
        public T_LantevioOverUdp UdpConnection
        {
            get
            {
                return this.m_udpConnection;
            }
            private set
            {
                if (this.m_udpConnection != value)
                {
                    this.m_udpConnection = value;
                    // The name raised includes a space, "Udp Connection". Bindings must use it
                    // exactly.
                    NotifyPropertyChanged("Udp Connection");
                }
            }
        }
        #endregion

        #region -------------------------------  b a s i c   p r o p e r t i e s --------------------------

        IPAddress m_ipAddress = null;
        /// <summary>
        /// The current Ip Address of the dongle.
        /// </summary>
        public IPAddress IpAddress
        {
            get
            {
                return this.m_ipAddress;
            }
            internal set
            {
                // If the current value is null, this always assigns and notifies, even when the
                // new value is null too. Otherwise it compares by value with Equals, not by
                // reference.
                if (this.m_ipAddress == null || this.m_ipAddress.Equals(value) == false)
                {
                    this.m_ipAddress = value;
                    NotifyPropertyChanged("IpAddress");
                }
            }
        }

        IPAddress m_subNetMask = null;
        /// <summary>
        /// The current subnet mask of the dongle.
        /// </summary>
        public IPAddress SubnetMask
        {
            get
            {
                return this.m_subNetMask;
            }
            internal set
            {
                // Uses the same rule as IpAddress: compare by value, and always assign when
                // nothing is stored yet.
                if (this.m_subNetMask == null || this.m_subNetMask.Equals(value) == false)
                {
                    this.m_subNetMask = value;
                    NotifyPropertyChanged("SubnetMask");
                }
            }
        }

        IPAddress m_defaultGateway = null;
        /// <summary>
        /// The current default gateway of the dongle.
        /// </summary>
        public IPAddress DefaultGateway
        {
            get
            {
                return this.m_defaultGateway;
            }
            internal set
            {
                // Unlike the other properties, this notifies on every assignment, even when the
                // value is unchanged.
                this.m_defaultGateway = value;
                NotifyPropertyChanged("DefaultGateway");
            }
        }

        LantevioDongleIpAddressModes m_ipAddressMode = LantevioDongleIpAddressModes.UNKNOWN;
        /// <summary>
        /// The current IP addressing mode of the dongle (DHCP or STATIC).
        /// </summary>
        public LantevioDongleIpAddressModes IpAddressMode
        {
            get
            {
                return this.m_ipAddressMode;
            }
            internal set
            {
                // Notifies on every assignment, including repeats of the same mode.
                this.m_ipAddressMode = value;
                NotifyPropertyChanged("IpAddressMode");
            }
        }

        String m_serialNumber = "";
        /// <summary>
        /// The serial number of the dongle.
        /// </summary>
        public String SerialNumber
        {
            get
            {
                return this.m_serialNumber;
            }
            internal set
            {
                if (this.m_serialNumber != value)
                {
                    this.m_serialNumber = value;
                    NotifyPropertyChanged("SerialNumber");
                }
            }
        }

        LantevioDeviceBrands m_deviceBrand = LantevioDeviceBrands.UNKNOWN;
        /// <summary>
        /// The brand of the dongle. 
        /// </summary>
        public LantevioDeviceBrands DeviceBrand
        {
            get
            {
                return this.m_deviceBrand;
            }
            internal set
            {
                if (this.m_deviceBrand != value)
                {
                    this.m_deviceBrand = value;
                    NotifyPropertyChanged("DeviceBrand");
                }
            }
        }

        String m_friendlyName = null;
        /// <summary>
        /// The friendly name of the dongle.
        /// </summary>
        public String FriendlyName
        {
            get { return this.m_friendlyName; }
            internal set {
                if (this.m_friendlyName != value)
                {
                    this.m_friendlyName = value;
                    NotifyPropertyChanged("FriendlyName");
                }
            }
        }

        double m_firmwareVersion = 0.00;
        /// <summary>
        /// The firmware version of the dongle
        /// </summary>
        public double FirmwareVersion
        {
            get
            { 
                return this.m_firmwareVersion;
            }
            internal set
            {
                if (this.m_firmwareVersion != value)
                {
                    this.m_firmwareVersion = value;
                    NotifyPropertyChanged("FirmwareVersion");
                    // IsBrowserCompatible is derived from the firmware version and has no setter,
                    // so its change is raised here.
                    NotifyPropertyChanged("IsBrowserCompatible");
                }
            }
        }

        /// <summary>
        /// The compatibility of the dongle's firmware version with the browser.
        /// </summary>
        public VersionCompatibility IsBrowserCompatible
        {
            get
            {
                return T_FirmwareExpert.CheckCompatibility(this.FirmwareVersion);
            }
        }

        DongleModels m_modelName = DongleModels.UNKNOWN;
        /// <summary>
        /// The model name of the dongle.
        /// </summary>
        public DongleModels ModelName
        {
            get { return this.m_modelName;; }
            internal set {
                // Changing the model resizes the port dictionary so that it always holds keys 1 to
                // n, where n is the port count for the model.
                if (this.m_modelName != value) //if the model names don't match, update and add/remove ports as required.
                {
                    this.m_modelName = value;

                    ushort newNumberOfPorts = T_ModelNameExpert.GetNumberofPorts(value);

                    //Remove superfluous ports if they exist.
                    foreach (byte portNumber in this.Ports.Keys)
                    {
                        if (portNumber <= 0 || portNumber > newNumberOfPorts)
                        {
                            T_LantevioDonglePort port;
                            this.Ports.TryRemove(portNumber, out port);
                        }
                    }

                    //Add the missing ports if they don't exist. Ports are numbered from 1 to n where n is the number of ports
                    for (byte i = 1; i <= newNumberOfPorts; i++)
                    {
                        // The new port is built with this dongle and its number. This loop does
                        // not insert anything into Ports itself.
                        if (!this.Ports.Keys.Contains(i))
                        {
                            T_LantevioDonglePort port = new T_LantevioDonglePort(this,i);
                        }
                    }

                    // Notified after the ports are reconciled, so listeners see the new port set.
                    NotifyPropertyChanged("ModelName");
                }
            }
        }

        /// <summary>
        /// True if the dongle is Artnet3 or higher compatible. Assumes that the firmware version variable is correctly binded (i.e. tcp info is coming in and is being decoded correctly)
        /// </summary>
        public Boolean IsArtnet3Compatible
        {
            get
            {
                // The comparison is strict. For example, a firmware version of 20120202 gives
                // true, and exactly 20120201 gives false.
                return (this.FirmwareVersion > 2.0120201E7);
            }
        }

        //store the highest lantevio versions of the dongle in the dongle object. If_greater than 1 - we will decode all setting values and enumerations as 1.2. If it is one, use 1.1
        ushort m_tcpProtocolVersion;
        internal ushort TcpProtocolVersion
        {
            set
            {
                m_tcpProtocolVersion = value;
            }
            get
            {
                return this.m_tcpProtocolVersion;
            }
        }
        ushort m_udpProtocolVersion;
        internal ushort UdpProtocolVersion
        {
            set
            {
                this.m_udpProtocolVersion = value;
            }
            get
            {
                return this.m_udpProtocolVersion;
            }
        }

        internal object lock_protocolVersionVariables = new object();


        /// <summary>
        /// Is the dongle active, in other words does it have an ongoing connection.
        /// </summary>
        public Boolean IsActive
        {
            get
            {
                // A dongle counts as active only while this exact instance is in the agent's
                // active list.
                return T_LantevioAgent.ActiveDongles.Contains(this);
            }
        }

        /// <summary>
        /// The number of ports on the dongle, irrespective of universe association (i.e. the number of ports the dongle actually has).
        /// </summary>
        public ushort NumberOfPorts
        {
            get
            {
                // This counts the entries actually present in Ports, so it can differ from
                // NumberOfPortsToDisplay.
                return (ushort)this.Ports.Count();
            }
        }

        /// <summary>
        /// The number of ports to display for the dongle's model.
        /// </summary>
        public ushort NumberOfPortsToDisplay
        {
            get
            {
                return T_ModelNameExpert.NumberOfPortsToDisplay(this.ModelName);
            }
        }
        /// <summary>
        /// A dictionary of ports associated with the dongle. Ports are numbered from 1 to n where n is the number of ports.
        /// </summary>
        internal ConcurrentDictionary<byte, T_LantevioDonglePort> Ports = new ConcurrentDictionary<byte, T_LantevioDonglePort>();
                

        byte[] attachedUid = null;
        /// <summary>
        /// The Uid of the Rdm Device attached to this dongle (only applicable to Artnet dongles, otherwise its null.
        /// </summary>
        public byte[] AttachedUid
        {
            get
            {
                return this.attachedUid;
            }
            private set
            {
                // Arrays are compared by reference, so a new array with the same bytes still
                // raises AttachedUid.
                if (this.attachedUid != value)
                {
                    this.attachedUid = value;
                    NotifyPropertyChanged("AttachedUid");
                }
            }
        }
        #endregion

        #region ---------------------------- g e t / s e t   D o n g l e   S e t t i n g s -----------------------
                
        #region --------------------------- D o n g l e   S e t t i n g   G e t t e r s ---------------------------

        /// <summary>
        /// Releases the line before notifying the caller, so that a timed-out transaction never
        /// blocks the queued ones.
        /// </summary>
        private void DongleSetting_TimeoutHandler(LantevioTimeoutTypes timeoutType_)
        {
            this.NotifySettingFinished();

            if (this.dongleSetting_onTimeout != null)
            {
                this.dongleSetting_onTimeout(timeoutType_);
            }
        }

        DelegateType_LantevioDongleCallback dongleGetSetting_onResponse = null;
        DelegateType_LantevioTimeoutCallback dongleSetting_onTimeout = null;

        /// <summary>
        /// Get all setting params of a dongle in one LANTEVIO transaction. Note that this is used on initial dongle acquisition and browsing
        /// </summary> 
        /// <param name="onResponse_">The callback to be called if the associated request is successfully.</param>
        /// <param name="onTimeout_">The callback to be called if the associated request times out.</param>
        public void GetDongleInfo(DelegateType_LantevioDongleCallback onResponse_, DelegateType_LantevioTimeoutCallback onTimeout_)
        {
            this.SettingSendActionQueue.Enqueue(
                () =>
                {
                    dongleGetSetting_onResponse = onResponse_;
                    this.dongleSetting_onTimeout = onTimeout_;

                    try //enter the tcp connection state lock
                    {
                        // The upgradeable read lock keeps the TCP connection state fixed while the
                        // transport is chosen and the message is sent. Only one thread can hold
                        // the upgradeable lock at a time.
                        TcpConnection.rwLockLantevioState.EnterUpgradeableReadLock(); //enter a state where we will decide on reading or writing later

                        // TCP is used only after the hello response has arrived. In every other
                        // state the request goes over UDP, and it is always encoded with the
                        // version 2 codec.
                        if (TcpConnection.ConnectionState == LantevioConnectionStates.TCP_CONNECTION_ESTABLISHED_HELLO_RESPONSE_RECEIVED)
                        {
                            byte[] lantevioDongleGetSettingMessage;
                            // A protocol version of 1 selects the version 1 codec. Any other
                            // value, including 0 before negotiation, selects version 2.
                            if (this.TcpProtocolVersion == 1) //encode the first version of the message
                            {
                                lantevioDongleGetSettingMessage = T_Lantevio1Codec.Encode_DongleGetSetting(LantevioDongleSettingTypes.DONGLE_INFO);
                            }
                            else //encode the latest version of the setting message.
                            {
                                lantevioDongleGetSettingMessage = T_Lantevio2Codec.Encode_DongleGetSetting(LantevioDongleSettingTypes.DONGLE_INFO);
                            }

                            //Send the lantevio get dongle setting transaction over tcp
                            TcpConnection.SendLantevioGetDongleSettingFunction_l(GetDongleInfo_InfoReceivedHandler, DongleSetting_TimeoutHandler, lantevioDongleGetSettingMessage);
                        }
                        else
                        {
                            byte[] lantevioDongleGetSettingMessage = T_Lantevio2Codec.Encode_DongleGetSetting(LantevioDongleSettingTypes.DONGLE_INFO);
                            this.UdpConnection.Send(LantevioOverUdpFunctions.LANTEVIO_UDP_GET_DONGLE_SETTING, this.GetDongleInfo_InfoReceivedHandler, this.DongleSetting_TimeoutHandler, lantevioDongleGetSettingMessage);
                        }
                    }
                    finally
                    {
                        TcpConnection.rwLockLantevioState.ExitUpgradeableReadLock(); //turn off the read/write.
                    }
                });
            // Wakes the dispatcher. If no transaction is in progress, the action just queued runs
            // now.
            NotifyNewSetting();
        }

        private object lockDongleSettingLine = new object();
        internal ConcurrentQueue<Action> SettingSendActionQueue = new ConcurrentQueue<Action>();
        AutoResetEvent dongleSettingsSignal = new AutoResetEvent(true);
        Action dongleSettingsNextInLine = null;

        /// <summary>
        /// Every transaction must end here, exactly once, through its response or its timeout.
        /// Otherwise the signal is never set again and every queued setting action waits forever.
        /// </summary>
        internal void NotifySettingFinished()
        {
            // The signal is set before NotifyNewSetting so that the task it starts can pass
            // WaitOne straight away.
            dongleSettingsSignal.Set();
            NotifyNewSetting();
        }

        internal void NotifyNewSetting()
        {
            //if the queue has anything in it, dequeue and execute
            Task task = new Task(new Action(
                () =>
                {
                    bool newActionFetched_l = false;
                    // Only one action is held in dongleSettingsNextInLine at a time. Every
                    // NotifyNewSetting call starts a task, but a task that finds the slot already
                    // taken does nothing and leaves its action in the queue. A later
                    // NotifySettingFinished will pick that action up.
                    lock (lockDongleSettingLine)
                    {
                        //if we have not fetched a new action, and the action queue has a new action, fetch it and set the flag to true
                        if(dongleSettingsNextInLine == null && SettingSendActionQueue.TryDequeue(out dongleSettingsNextInLine) && dongleSettingsNextInLine != null)
                        {
                            newActionFetched_l = true;
                        }
                    }

                    //wait for the current transaction to complete and execute the next action if we have fetched it
                    if (newActionFetched_l)
                    {
                        // Blocks until the previous transaction has released the line. The event
                        // starts signalled, so the first action runs at once, and as an
                        // AutoResetEvent it lets one waiter through per Set. That Set comes from
                        // NotifySettingFinished in a response or timeout handler.
                        this.dongleSettingsSignal.WaitOne();
                        //we have to alias the setting next in line to make sure that it is not overwritten
                        Action nextAction = dongleSettingsNextInLine;
                        dongleSettingsNextInLine = null;
                        nextAction();
                    }
                }));
            task.Start();
        }

        /// <summary>
        /// The line is released first, so that a slow decoder or callback does not hold up the next
        /// queued setting action.
        /// </summary>
        private void GetDongleInfo_InfoReceivedHandler(byte[] information_, UInt16 lantevioProtocolVersion_)
        {
            //Notify the next setting action that the transaction is finished (unblock it from proceeding)
            this.NotifySettingFinished();

            /// Decode the information received - if the information is invalid, call the response handler and return.
            IValidatableValues decodedInformation = null;
            // Only protocol versions 1 and 2 are decoded. Any other version leaves
            // decodedInformation null, and the error branch below reports the response.
            if (lantevioProtocolVersion_ == 1)
            {
                decodedInformation = T_Lantevio1Codec.Decode_DongleGetSetting_Response(information_, this.ModelName);
            }
            else if(lantevioProtocolVersion_ == 2)
            {
                decodedInformation = T_Lantevio2Codec.Decode_DongleGetSetting_Response(information_, this.ModelName);
            }

            //the decoded information is valid
            if(decodedInformation != null) //new dongle found
            {
                //....and update the common settings
                ICommonDongleInfo commonInfo = decodedInformation as ICommonDongleInfo;
                // A decoded value that is not ICommonDongleInfo returns without calling
                // dongleGetSetting_onResponse. The line has already been released above.
                if (commonInfo == null)
                {
                    return;
                }

                this.FriendlyName = commonInfo.FriendlyName;
                this.IpAddress = commonInfo.IpAddress;
                this.SubnetMask = commonInfo.SubnetMask;
                this.DefaultGateway = commonInfo.DefaultGateway;
                this.FirmwareVersion = commonInfo.FirmwareVersion;
                // A default (zero) IP mode from the dongle is treated as MANUAL_IP.
                this.IpAddressMode = commonInfo.IpMode == default(LantevioDongleIpAddressModes) ? LantevioDongleIpAddressModes.MANUAL_IP : commonInfo.IpMode;

                //....and update stuff
                switch (this.ModelName)
                {
                    //we are expecting information on a D1 or D2 dongle.
                    case (DongleModels.D1):
                    case (DongleModels.D1E_1_21):
                    case (DongleModels.D1E_1_31):
                    case (DongleModels.D1E_1_32):
                    case (DongleModels.D2):
                    case (DongleModels.D2M):
                        {
                            // An invalid or wrongly typed value still calls the response callback,
                            // so the caller learns that the transaction ended.
                            if(decodedInformation.IsValid && decodedInformation is DongleSettingValue_D1D2DongleInfo) HandleDmxDongleInfo((DongleSettingValue_D1D2DongleInfo)decodedInformation);
                            else if (dongleGetSetting_onResponse != null) dongleGetSetting_onResponse(this); //we have finished with the decoding of setting response
                        }
                        break;

                    //we are expecting information on an A1 dongle.
                    case (DongleModels.A1):
                        {
                            if (decodedInformation.IsValid && decodedInformation is DongleSettingValue_A1DongleInfo) HandleArtnetDongleInfo((DongleSettingValue_A1DongleInfo)decodedInformation);
                            else if (dongleGetSetting_onResponse != null) dongleGetSetting_onResponse(this); //we have finished with the decoding of setting response
                        }
                        break;
                    default:
                        {
                        }
                        break;
                }
            }
            else //error in information received, notify upper layer (dongle class) so that the dongle may interpret this as the device not existing.
            {
                if (dongleGetSetting_onResponse != null) dongleGetSetting_onResponse(this);
            }
        }

        private void HandleDmxDongleInfo(DongleSettingValue_D1D2DongleInfo decodedInformation)
        {
            DongleSettingValue_D1D2DongleInfo d1d2Info = (DongleSettingValue_D1D2DongleInfo)decodedInformation;
            // GetPort returns null when the model has fewer ports. Both ports 1 and 2 must exist
            // for these assignments.
            T_LantevioDonglePort port1 = this.GetPort(1); //get port 1 of the dongle
            T_LantevioDonglePort port2 = this.GetPort(2); //get port2 of the dongle

            // The per-port arrays are indexed by port number, 1 and 2, not from 0.
            port1.DmxSource = d1d2Info.PortDmxModes[1]; //set the dmx mode for port 1
            port2.DmxSource = d1d2Info.PortDmxModes[2]; //set the dmx mode for port 2
            port1.SwIn = d1d2Info.SwIn[1];
            port1.SwOut = d1d2Info.SwOut[1];
            port2.SwIn = d1d2Info.SwIn[2];
            port2.SwOut = d1d2Info.SwOut[2];

            this.SubSwitch = d1d2Info.SubSwitch;
            this.NetSwitch = d1d2Info.NetSwitch;

            try
            {
                // This is separate from the assignments above so that a dongle without sACN data
                // still updates everything else. A failure here only leaves the sACN universes
                // unchanged.
                port1.SacnUniverseNumber = d1d2Info.SacnUniverse[0];
                port2.SacnUniverseNumber = d1d2Info.SacnUniverse[1];
            }
            catch
            {
                //if the dongle firmware is earlier than 1.0120201.0 then it won't return a valid sacn universe.
                //It is fine as long as a failure in parsing sACN just results in a C_Port not getting updated.
                //The C_Dongle UI binding is just there to signify compatibility anyway.
            }

            if (this.dongleGetSetting_onResponse != null) this.dongleGetSetting_onResponse(this); //we have finished with the decoding of setting response
        }

        private void HandleArtnetDongleInfo(DongleSettingValue_A1DongleInfo decodedInformation)
        {
            DongleSettingValue_A1DongleInfo dongleInfo = (DongleSettingValue_A1DongleInfo)decodedInformation; //cast to the appropriate type
            T_LantevioDonglePort port1 = this.GetPort(1); //get port 1 of the dongle
            T_LantevioDonglePort port2 = this.GetPort(2); //get port2 of the dongle

            // A null or all-zero UID leaves the previous AttachedUid in place, so a reply without
            // a detected device does not clear a known one. For example, {0,0,0,0,0,0} is ignored,
            // while {0,0,0,0,0,1} is stored.
            if (dongleInfo.AttachedUid != null) //update the attached uid only if its not null
            {
                Boolean allZero = true;
                for (int i = 0; i < dongleInfo.AttachedUid.Length; i++)
                {
                    if (dongleInfo.AttachedUid[i] != 0) //if any value is non zero, the uid is valid
                    {
                        allZero = false;
                        break;
                    }
                }
                if (!allZero)
                {
                    this.AttachedUid = dongleInfo.AttachedUid;
                }
            }

            port1.DmxSource = dongleInfo.PortDmxModes[1]; //set the dmx mode for port 1
            // On A1 dongles the switch values are single values and are applied to port 1 only.
            // Port 2 gets just its DMX mode.
            port1.SwIn = dongleInfo.SwIn;
            port1.SwOut = dongleInfo.SwOut;
            port2.DmxSource = dongleInfo.PortDmxModes[2]; //set the dmx mode for port 2

            this.SubSwitch = dongleInfo.SubSwitch;
            this.NetSwitch = dongleInfo.NetSwitch;

            if (this.dongleGetSetting_onResponse != null) this.dongleGetSetting_onResponse(this); //we have finished with the decoding of setting response

        }
        #endregion

        #region ------------------------ D o n g l e   S e t t i n g   S e t t e r s ------------------------------
        DelegateType_LantevioSetDongleSettingsCallback dongleSetSetting_onResponse = null;
        DongleSettingValue_FriendlyName newFriendlyNameSettingValue;

        /// <summary>
        /// Set the friendly name setting value on the dongle.
        /// </summary>
        /// <param name="newFriendlyName_">The new friendly name.</param>
        /// <param name="onResponse_">The response for the set friendly name value transaction.</param>
        /// <param name="onTimeout_">The timeout for the set friendly name value transaction.</param>
        public void SetFriendlyName(String newFriendlyName_, DelegateType_LantevioSetDongleSettingsCallback onResponse_, DelegateType_LantevioTimeoutCallback onTimeout_)
        {
            SettingSendActionQueue.Enqueue(
                ()=>
                {
                    this.dongleSetSetting_onResponse = onResponse_;
                    this.dongleSetting_onTimeout = onTimeout_;
                    this.newFriendlyNameSettingValue = new DongleSettingValue_FriendlyName() { FriendlyName = newFriendlyName_ };

                    try //enter the tcp connection state lock
                    {
                        TcpConnection.rwLockLantevioState.EnterUpgradeableReadLock(); //enter a state where we will decide on reading or writing later

                        if (TcpConnection.ConnectionState == LantevioConnectionStates.TCP_CONNECTION_ESTABLISHED_HELLO_RESPONSE_RECEIVED)
                        {
                            byte[] lantevioDongleSetFriendlyNameMessage;
                            if (this.TcpProtocolVersion == 1) //encode the first version of the message
                            {
                                lantevioDongleSetFriendlyNameMessage = T_Lantevio1Codec.Encode_DongleSetSetting(LantevioDongleSettingTypes.FRIENDLY_NAME, this.newFriendlyNameSettingValue);
                            }
                            else //encode the latest version of the setting message.
                            {
                                lantevioDongleSetFriendlyNameMessage = T_Lantevio2Codec.Encode_DongleSetSetting(LantevioDongleSettingTypes.FRIENDLY_NAME, this.newFriendlyNameSettingValue);
                            }

                            //Send the lantevio get dongle setting transaction over tcp
                            TcpConnection.SendLantevioSetDongleSettingFunction_l(this.SetFriendlyName_ResponseHandler, this.DongleSetting_TimeoutHandler, lantevioDongleSetFriendlyNameMessage);
                        }
                        else
                        {
                            byte[] lantevioDongleSetFriendlyNameMessage = T_Lantevio2Codec.Encode_DongleSetSetting(LantevioDongleSettingTypes.FRIENDLY_NAME, this.newFriendlyNameSettingValue);
                            this.UdpConnection.Send(LantevioOverUdpFunctions.LANTEVIO_UDP_SET_DONGLE_SETTING, this.SetFriendlyName_ResponseHandler, this.DongleSetting_TimeoutHandler, lantevioDongleSetFriendlyNameMessage);
                        }
                    }
                    finally
                    {
                        TcpConnection.rwLockLantevioState.ExitUpgradeableReadLock(); //turn off the read/write.
                    }
                });

            NotifyNewSetting();
        }

        private void SetFriendlyName_ResponseHandler(byte[] informationReceived_, UInt16 lantevioProtocolVersion)
        {
            this.NotifySettingFinished();

            Boolean writeSuccess;
            if (lantevioProtocolVersion == 1)
            {
                writeSuccess = T_Lantevio1Codec.Decode_AllSetSetting_Response(informationReceived_);
            }
            else
            {
                writeSuccess = T_Lantevio2Codec.Decode_AllSetSetting_Response(informationReceived_);
            }

            // The cached name changes only after the dongle confirms the write. A failed write
            // keeps the old name and still reports false.
            if (writeSuccess) //update the friendly name
            {
                this.FriendlyName = this.newFriendlyNameSettingValue.FriendlyName; 
            }

            // This assumes that an onResponse_ was supplied. It is invoked without a null check.
            this.dongleSetSetting_onResponse(this, writeSuccess, null);
        }

        /// <summary>
        /// Set the IP Address setting value parameters on the dongle.
        /// </summary>
        /// <param name="newIpAddress_">The new ip address.</param>
        /// <param name="newSubnetMask_">The new subnet mask.</param>
        /// <param name="newDefaultGateway_">The new default gateway.</param>
        /// <param name="newIpAddressMode_">The new ip addressing mode.</param>
        /// <param name="onResponse_">The response for the set ip address value transaction.</param>
        /// <param name="onTimeout_">The timeout for the set ip address value transaction.</param>
        public void SetIpSettings(IPAddress newIpAddress_, IPAddress newSubnetMask_, IPAddress newDefaultGateway_, LantevioDongleIpAddressModes newIpAddressMode_, DelegateType_LantevioSetDongleSettingsCallback onResponse_, DelegateType_LantevioTimeoutCallback onTimeout_, Boolean forceChange_ = false)
        {
            // Each address is copied from its bytes, so a later change by the caller to the
            // IPAddress objects passed in cannot alter the values sent when the queued action
            // runs. A null argument throws here, on the caller's thread, before anything is
            // queued.
            newIpAddress_ = new IPAddress(newIpAddress_.GetAddressBytes());
            newSubnetMask_ = new IPAddress(newSubnetMask_.GetAddressBytes());
            newDefaultGateway_ = new IPAddress(newDefaultGateway_.GetAddressBytes());

            SettingSendActionQueue.Enqueue(
                () =>
                {
                    this.dongleSetSetting_onResponse = onResponse_;
                    this.dongleSetting_onTimeout = onTimeout_;
                    this.newDongleIpSettingValue = new DongleSettingValue_IpAddress()
                    {
                        IpAddress = newIpAddress_,
                        SubnetMask = newSubnetMask_,
                        DefaultGateway = newDefaultGateway_,
                        IpAddressMode = newIpAddressMode_
                    };

                    try //enter the tcp connection state lock
                    {
                        TcpConnection.rwLockLantevioState.EnterUpgradeableReadLock(); //enter a state where we will decide on reading or writing later

                        if (TcpConnection.ConnectionState == LantevioConnectionStates.TCP_CONNECTION_ESTABLISHED_HELLO_RESPONSE_RECEIVED)
                        {
                            byte[] lantevioDongleSetIpAddressMessage;
                            if (this.TcpProtocolVersion == 1) //encode the first version of the message
                            {
                                lantevioDongleSetIpAddressMessage = T_Lantevio1Codec.Encode_DongleSetSetting(LantevioDongleSettingTypes.IP_ADDRESS, this.newDongleIpSettingValue);
                            }
                            else //encode the latest version of the setting message.
                            {
                                lantevioDongleSetIpAddressMessage = T_Lantevio2Codec.Encode_DongleSetSetting(LantevioDongleSettingTypes.IP_ADDRESS, this.newDongleIpSettingValue);
                            }

                            //Send the lantevio get dongle setting transaction over tcp
                            TcpConnection.SendLantevioSetDongleSettingFunction_l(this.SetDongleIp_ResponseHandler, this.DongleSetting_TimeoutHandler, lantevioDongleSetIpAddressMessage);
                        }
                        else
                        {
                            byte[] lantevioDongleSetIpAddressMessage = T_Lantevio2Codec.Encode_DongleSetSetting(LantevioDongleSettingTypes.IP_ADDRESS, this.newDongleIpSettingValue);
                            this.UdpConnection.Send(LantevioOverUdpFunctions.LANTEVIO_UDP_SET_DONGLE_SETTING, this.SetDongleIp_ResponseHandler, this.DongleSetting_TimeoutHandler, lantevioDongleSetIpAddressMessage);
                        }
                    }
                    finally
                    {
                        TcpConnection.rwLockLantevioState.ExitUpgradeableReadLock(); //turn off the read/write.
                    }
                });
            
            NotifyNewSetting();
        }

        DongleSettingValue_IpAddress newDongleIpSettingValue;

        private void SetDongleIp_ResponseHandler(byte[] informationReceived_, UInt16 lantevioVersion_)
        {
            this.NotifySettingFinished();

            Boolean writeSuccess;
            if (lantevioVersion_ == 1)
            {
                writeSuccess = T_Lantevio1Codec.Decode_AllSetSetting_Response(informationReceived_);
            }
            else
            {
                writeSuccess = T_Lantevio2Codec.Decode_AllSetSetting_Response(informationReceived_);
            }
            
            // All four IP values are taken from the pending setting together, and only on success.
            if (writeSuccess) //update the ip settings
            {
                this.IpAddress = this.newDongleIpSettingValue.IpAddress;
                this.SubnetMask = this.newDongleIpSettingValue.SubnetMask;
                this.DefaultGateway = this.newDongleIpSettingValue.DefaultGateway;
                this.IpAddressMode = this.newDongleIpSettingValue.IpAddressMode;
                this.dongleSetSetting_onResponse(this, true, null);
            }
            else // There was no transaction. The IpAddress is returned to force a SetNonPermanentSocketException, but this is only looked at for Ethernet Connections.
            {
                IPAddress returnIpAddress = IPAddress.Parse("1.1.1.1");
                this.dongleSetSetting_onResponse(this, false, returnIpAddress);
            }
        }

        /// <summary>
        /// Set the Mac Address, Uid, and Serial Number setting value parameters on the dongle.
        /// </summary>
        /// <param name="newMacAddress_">The new mac address.</param>
        /// <param name="newUid_">The new uid.</param>
        /// <param name="newSerialNumber_">The new serial number.</param>
        /// <param name="onResponse_">The response for the set mac address, uid and serial number transaction.</param>
        /// <param name="onTimeout_">The timeout for the set mac address, uid and serial number transaction.</param>
        public void SetMacAddressUidSerialNumber(PhysicalAddress newMacAddress_, PhysicalAddress newUid_, String newSerialNumber_, DelegateType_LantevioSetDongleSettingsCallback onResponse_, DelegateType_LantevioTimeoutCallback onTimeout_)
        {
            SettingSendActionQueue.Enqueue(
                () =>
                {
                    this.dongleSetSetting_onResponse = onResponse_;
                    this.dongleSetting_onTimeout = onTimeout_;
                    this.newMacAddressUidSerialNumberSettingValue = new DongleSettingValue_MacAddressUidSerialNumber()
                    {
                        MacAddress = newMacAddress_,
                        Uid = newUid_,
                        SerialNumber = newSerialNumber_,
                    };

                    try //enter the tcp connection state lock
                    {
                        TcpConnection.rwLockLantevioState.EnterUpgradeableReadLock(); //enter a state where we will decide on reading or writing later

                        if (TcpConnection.ConnectionState == LantevioConnectionStates.TCP_CONNECTION_ESTABLISHED_HELLO_RESPONSE_RECEIVED)
                        {
                            byte[] lantevioDongleSetIpAddressMessage;
                            if (this.TcpProtocolVersion == 1) //encode the first version of the message
                            {
                                lantevioDongleSetIpAddressMessage = T_Lantevio1Codec.Encode_DongleSetSetting(LantevioDongleSettingTypes.MAC_ADDRESS_UID_SERIALNUMBER, this.newMacAddressUidSerialNumberSettingValue);
                            }
                            else //encode the latest version of the setting message.
                            {
                                lantevioDongleSetIpAddressMessage = T_Lantevio2Codec.Encode_DongleSetSetting(LantevioDongleSettingTypes.MAC_ADDRESS_UID_SERIALNUMBER, this.newMacAddressUidSerialNumberSettingValue);
                            }

                            //Send the lantevio get dongle setting transaction over tcp
                            TcpConnection.SendLantevioSetDongleSettingFunction_l(this.SetMacAddressUidSerialNumber_ResponseHandler, this.DongleSetting_TimeoutHandler, lantevioDongleSetIpAddressMessage);
                        }
                        else
                        {
                            byte[] lantevioDongleSetMacAddressMessage = T_Lantevio2Codec.Encode_DongleSetSetting(LantevioDongleSettingTypes.MAC_ADDRESS_UID_SERIALNUMBER, this.newMacAddressUidSerialNumberSettingValue);
                            this.UdpConnection.Send(LantevioOverUdpFunctions.LANTEVIO_UDP_SET_DONGLE_SETTING, this.SetMacAddressUidSerialNumber_ResponseHandler, this.DongleSetting_TimeoutHandler, lantevioDongleSetMacAddressMessage);
                        }
                    }
                    finally
                    {
                        TcpConnection.rwLockLantevioState.ExitUpgradeableReadLock(); //turn off the read/write.
                    }
                });
            NotifyNewSetting();
        }

        DongleSettingValue_MacAddressUidSerialNumber newMacAddressUidSerialNumberSettingValue;

        private void SetMacAddressUidSerialNumber_ResponseHandler(byte[] informationReceived_, UInt16 lantevioProtocolVersion_)
        {
            this.NotifySettingFinished();

            Boolean writeSuccess = false;
            if (lantevioProtocolVersion_ == 1)
            {
                writeSuccess = T_Lantevio1Codec.Decode_AllSetSetting_Response(informationReceived_);
            }
            else
            {
                writeSuccess = T_Lantevio2Codec.Decode_AllSetSetting_Response(informationReceived_);
            }

            if (writeSuccess) //update the mac address uid and serial number
            {
                // Only the serial number is cached locally. The MAC address and UID are sent but
                // not kept on this object.
                this.SerialNumber = this.newMacAddressUidSerialNumberSettingValue.SerialNumber; //update the serial number
            }

            this.dongleSetSetting_onResponse(this, writeSuccess, null);
        }

        /// <summary>
        /// Restart the dongle.
        /// </summary>
        /// <param name="onResponse_">The response for the restart dongle transaction.</param>
        /// <param name="onTimeout_">The timeout for the restart dongle transaction.</param>
        public void Restart(DelegateType_LantevioSetDongleSettingsCallback onResponse_, DelegateType_LantevioTimeoutCallback onTimeout_)
        {
            //Send a restart message. Here we don't care if we get a response or not, because if the restart is successful the dongle will reset (therefore break the tcp connection).
            SettingSendActionQueue.Enqueue(
                () =>
                {
                    this.dongleSetSetting_onResponse = onResponse_;
                    this.dongleSetting_onTimeout = onTimeout_;

                    try //enter the tcp connection state lock
                    {
                        TcpConnection.rwLockLantevioState.EnterUpgradeableReadLock(); //enter a state where we will decide on reading or writing later

                        if (TcpConnection.ConnectionState == LantevioConnectionStates.TCP_CONNECTION_ESTABLISHED_HELLO_RESPONSE_RECEIVED)
                        {
                            byte[] lantevioDongleRestartMessage;
                            if (this.TcpProtocolVersion == 1) //encode the first version of the message
                            {
                                lantevioDongleRestartMessage = T_Lantevio1Codec.Encode_DongleSetSetting(LantevioDongleSettingTypes.RESTART, null);
                            }
                            else //encode the latest version of the setting message.
                            {
                                lantevioDongleRestartMessage = T_Lantevio2Codec.Encode_DongleSetSetting(LantevioDongleSettingTypes.RESTART, null);
                            }

                            //Send the lantevio get dongle setting transaction over tcp
                            TcpConnection.SendLantevioSetDongleSettingFunction_l(Restart_ResponseHandler, DongleSetting_TimeoutHandler, lantevioDongleRestartMessage);
                            Console.WriteLine("T_LantevioDongle --> Sending restart instruction over TCP");

                        }
                        else
                        {
                            byte[] lantevioDongleRestartMessage;
                            lantevioDongleRestartMessage = T_Lantevio2Codec.Encode_DongleSetSetting(LantevioDongleSettingTypes.RESTART, null);

                            //Send the lantevio get dongle setting transaction over udp
                            UdpConnection.Send(LantevioOverUdpFunctions.LANTEVIO_UDP_SET_DONGLE_SETTING, Restart_ResponseHandler, DongleSetting_TimeoutHandler, lantevioDongleRestartMessage);
                            Console.WriteLine("T_LantevioDongle --> Sending restart instruction over UDP");

                        }
                    }
                    finally
                    {
                        // The line is released once, by Restart_ResponseHandler if a reply arrives,
                        // or by the timeout handler if the dongle restarts without answering.
                        TcpConnection.rwLockLantevioState.ExitUpgradeableReadLock(); //turn off the read/write.
                    }
                });

            NotifyNewSetting();
        }

        private void Restart_ResponseHandler(byte[] informationReceived_, UInt16 lantevioProtocolVersion_)
        {
            var onResponse = this.dongleSetSetting_onResponse;
            this.NotifySettingFinished();

            Boolean writeSuccess;
            if (lantevioProtocolVersion_ == 1)
            {
                writeSuccess = T_Lantevio1Codec.Decode_AllSetSetting_Response(informationReceived_);
            }
            else
            {
                writeSuccess = T_Lantevio2Codec.Decode_AllSetSetting_Response(informationReceived_);
            }

            if (onResponse != null) onResponse(this, writeSuccess, null);
        }

        /// <summary>
        /// Send a transaction to trigger the firmware update mode.
        /// </summary>
        /// <param name="onResponseReceived_">The handler for the update firmware function.</param>
        /// <param name="onTimeout_">The handler for the timeout in the firmware update function.</param>
        public void SetFirmwareUpdateMode(DelegateType_LantevioSetDongleSettingsCallback onResponseReceived_, DelegateType_LantevioTimeoutCallback onTimeout_)
        {
            SettingSendActionQueue.Enqueue(
                () =>
                {
                    this.dongleSetSetting_onResponse = onResponseReceived_;
                    this.dongleSetting_onTimeout = onTimeout_;

                    try //enter the tcp connection state lock
                    {
                        TcpConnection.rwLockLantevioState.EnterUpgradeableReadLock(); //enter a state where we will decide on reading or writing later

                        if (TcpConnection.ConnectionState == LantevioConnectionStates.TCP_CONNECTION_ESTABLISHED_HELLO_RESPONSE_RECEIVED)
                        {
                            byte[] lantevioDongleSetFirmwareMessage;
                            if (this.TcpProtocolVersion == 1) //encode the first version of the message
                            {
                                lantevioDongleSetFirmwareMessage = T_Lantevio1Codec.Encode_DongleSetSetting(LantevioDongleSettingTypes.UPDATE_FIRMWARE, null);
                            }
                            else //encode the latest version of the setting message.
                            {
                                lantevioDongleSetFirmwareMessage = T_Lantevio2Codec.Encode_DongleSetSetting(LantevioDongleSettingTypes.UPDATE_FIRMWARE, null);
                            }

                            //Send the lantevio get dongle setting transaction over tcp
                            TcpConnection.SendLantevioSetDongleSettingFunction_l(this.SetFirmwareUpdateMode_ResponseHandler, this.DongleSetting_TimeoutHandler, lantevioDongleSetFirmwareMessage);
                        }
                        else
                        {
                            // Over UDP this message is built with the get-setting encoder, while
                            // the TCP branch uses the set-setting encoder.
                            byte[] lantevioDongleSetFirmwareMessage = T_Lantevio2Codec.Encode_DongleGetSetting(LantevioDongleSettingTypes.UPDATE_FIRMWARE);
                            this.UdpConnection.Send(LantevioOverUdpFunctions.LANTEVIO_UDP_SET_DONGLE_SETTING, this.SetFirmwareUpdateMode_ResponseHandler, this.DongleSetting_TimeoutHandler, lantevioDongleSetFirmwareMessage);

                        }
                    }
                    finally
                    {
                        TcpConnection.rwLockLantevioState.ExitUpgradeableReadLock(); //turn off the read/write.
                    }
                });

            NotifyNewSetting();
        }

        /// <summary>
        /// The response is decoded before the line is released. This is the reverse of the order in
        /// the other set handlers.
        /// </summary>
        private void SetFirmwareUpdateMode_ResponseHandler(byte[] bodyBytes_, UInt16 lantevioProtocolVersion_)
        {
            Boolean decodeSuccess;
            if (lantevioProtocolVersion_ == 1)
            {
                decodeSuccess = T_Lantevio1Codec.Decode_AllSetSetting_Response(bodyBytes_);
            }
            else
            {
                decodeSuccess = T_Lantevio2Codec.Decode_AllSetSetting_Response(bodyBytes_);
            }

            this.NotifySettingFinished();

            this.dongleSetSetting_onResponse(this, decodeSuccess, null);
        }

        /// <summary>
        /// Send a transaction to reset the a Dual Universe A1 dongle UID binding, causing it to redetect attached UIDs.
        /// </summary>
        /// <param name="onResponse_">The response for the A1 Uid binding reset transaction.</param>
        /// <param name="onTimeout_">The timeout for the A1 Uid binding reset transaction.</param>
        public void ResetA1UidBinding(DelegateType_LantevioSetDongleSettingsCallback onResponse_, DelegateType_LantevioTimeoutCallback onTimeout_)
        {
            SettingSendActionQueue.Enqueue(
                () =>
                {
                    try //enter the tcp connection state lock
                    {
                        // The callbacks are stored inside the try block here. The lock is taken
                        // afterwards, still inside the try, so that the finally block can release
                        // it.
                        this.dongleSetSetting_onResponse = onResponse_;
                        this.dongleSetting_onTimeout = onTimeout_;

                        TcpConnection.rwLockLantevioState.EnterUpgradeableReadLock(); //enter a state where we will decide on reading or writing later

                        if (TcpConnection.ConnectionState == LantevioConnectionStates.TCP_CONNECTION_ESTABLISHED_HELLO_RESPONSE_RECEIVED)
                        {
                            byte[] lantevioA1UidBindingResetMessage;
                            if (this.TcpProtocolVersion == 1) //encode the first version of the message
                            {
                                lantevioA1UidBindingResetMessage = T_Lantevio1Codec.Encode_DongleSetSetting(LantevioDongleSettingTypes.RESET_A1_UID_BINDING, null);
                            }
                            else //encode the latest version of the setting message.
                            {
                                lantevioA1UidBindingResetMessage = T_Lantevio2Codec.Encode_DongleSetSetting(LantevioDongleSettingTypes.RESET_A1_UID_BINDING, null);
                            }

                            //Send the lantevio get dongle setting transaction over tcp
                            TcpConnection.SendLantevioSetDongleSettingFunction_l(ResetA1UidBinding_ResponseHandler, DongleSetting_TimeoutHandler, lantevioA1UidBindingResetMessage);
                        }
                        else
                        {
                            byte[] lantevioDongleSetIpAddressMessage = T_Lantevio2Codec.Encode_DongleSetSetting(LantevioDongleSettingTypes.RESET_A1_UID_BINDING, null);
                            this.UdpConnection.Send(LantevioOverUdpFunctions.LANTEVIO_UDP_SET_DONGLE_SETTING, this.ResetA1UidBinding_ResponseHandler, this.DongleSetting_TimeoutHandler, lantevioDongleSetIpAddressMessage);
                        }
                    }
                    finally
                    {
                        TcpConnection.rwLockLantevioState.ExitUpgradeableReadLock(); //turn off the read/write.
                    }
                });

            NotifyNewSetting();
        }

        private void ResetA1UidBinding_ResponseHandler(byte[] informationReceived_, UInt16 lantevioProtocolVersion_)
        {
            this.NotifySettingFinished();

            Boolean writeSuccess;
            if (lantevioProtocolVersion_ == 1)
            {
                writeSuccess = T_Lantevio1Codec.Decode_AllSetSetting_Response(informationReceived_);
            }
            else
            {
                writeSuccess = T_Lantevio2Codec.Decode_AllSetSetting_Response(informationReceived_);
            }

            // This reports only whether the dongle accepted the reset. No state on this object
            // changes.
            this.dongleSetSetting_onResponse(this, writeSuccess, null);
        }
        #endregion

        #endregion

        #region ---------------- u t i l i t y  -------------------------

        /// <summary>
        /// Clear the send action queue.
        /// </summary>
        internal void ClearSendActionQueues_l()
        {
            // Only the per-port queues are cleared here. SettingSendActionQueue is left as it is.
            foreach (T_LantevioDonglePort port in this.Ports.Values)
            {
                port.ClearSendActionQueues_l();
            }
        }

        public void Save(ref object persistentObject_)
        {
            // Any other type of object is left untouched and nothing is saved.
            if (persistentObject_ is StatePersistenceTypeLantevioDongle)
            {
                StatePersistenceTypeLantevioDongle persistenceObject = persistentObject_ as StatePersistenceTypeLantevioDongle;

                persistenceObject.DeviceBrand = this.DeviceBrand.ToString();
                persistenceObject.IpAddress = this.IpAddress;
                persistenceObject.SerialNumber = this.SerialNumber;
                persistenceObject.ModelName = this.ModelName.ToString();
                persistenceObject.FirmwareVersion = this.FirmwareVersion;
                persistenceObject.FriendlyName = this.FriendlyName;

                // Ports are appended to persistenceObject.Ports. Entries already in that list are
                // kept, so the object should start with an empty list.
                if (this.Ports.Count > 0)
                {
                    foreach (KeyValuePair<byte, T_LantevioDonglePort> pair in this.Ports)
                    {
                        // Each port saves into its own new persistence object, which is then added
                        // to this dongle's list.
                        Object donglePort = new StatePersistenceTypeLantevioDonglePort();
                        pair.Value.Save(ref donglePort);
                        persistenceObject.Ports.Add(donglePort as StatePersistenceTypeLantevioDonglePort);
                    }
                }
            }
        }
        #endregion

        #region ------------ Implement IArtnet Interface -----------------
        byte m_netSwitch = 0x00;
        /// <summary>
        /// The Net switch of an Artnet dongle.
        /// </summary>
        public byte NetSwitch
        {
            get
            {
                return this.m_netSwitch;
            }
            internal set
            {
                this.m_netSwitch = value;
                NotifyPropertyChanged("NetSwitch");

                // Raised for every port even when the value is unchanged. The port universe
                // numbers are derived from the Net and Sub switches.
                foreach (T_LantevioDonglePort port in this.Ports.Values)   //Ensures the Port DMX Universe is updated even if the PortModes do not change - the Universe is based off the Net and SubSwitches.
                {
                    port.NotifyPropertyChanged("ArtnetToDmxUniverseNumber");
                    port.NotifyPropertyChanged("DmxToArtnetUniverseNumber");
                }
            }
        }

        byte m_subSwitch = 0x00;
        /// <summary>
        /// The Subnet switch of an Artnet dongle.
        /// </summary>
        public byte SubSwitch
        {
            get
            {
                return this.m_subSwitch;
            }
            internal set
            {
                this.m_subSwitch = value;
                NotifyPropertyChanged("SubSwitch");

                // Same as NetSwitch: the port universe numbers depend on this switch too, so every
                // port is refreshed.
                foreach (T_LantevioDonglePort port in this.Ports.Values)   //Ensures the Port DMX Universe is updated even if the PortModes do not change - the Universe is based off the Net and SubSwitches.
                {
                    port.NotifyPropertyChanged("ArtnetToDmxUniverseNumber");
                    port.NotifyPropertyChanged("DmxToArtnetUniverseNumber");
                }
            }
        }
        #endregion
    }
}
