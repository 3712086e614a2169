/*
 * Represents one RDM responder on a T_RDMPort. It discovers the responder's parameters through a
 * chain of GET requests and turns each response into T_PID entries, sensors, slot records and
 * status messages. Every request is encoded with T_RDMCodec and queued on the device's own
 * T_RDMMessageHandler, so replies come back through RDMRxHandlerFunction and failures through
 * RDMRxTimeoutHandlerFunction. InitializeDevice starts discovery, and private events chain
 * DEVICE_INFO, SUPPORTED_PARAMETERS, per-PID setup and the final requests that set IsReady. The
 * DMX address and footprint properties read and write bytes held by PIDs in SupportedPidsList, and
 * online state spreads to parents on replies and to children on timeouts.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Text;
using LANTEVIO;
using CommonLibrary;
using StatePersistence.Types.Theatre;
using System.Diagnostics;
using System.Collections.Specialized;
using log4net;

namespace Theatre
{
    /// <summary>
    /// The same class serves a root device (SubDeviceAddress 0), a proxied device created from a
    /// PROXIED_DEVICES reply (IsProxy true), and a sub-device (nonzero SubDeviceAddress). Many
    /// branches below check SubDeviceAddress to choose between these roles.
    /// </summary>
    public class T_RDMDevice : T_DMXDevice, IDeviceWithGetSetItem, IIdentifiable, ITraversableTreeNode, IDisposable, CommonLibrary.IStatePersistent
    {
        #region Constants
        /// <summary>
        /// Manufacturer-specific PID number. It is requested only when the UID falls in the
        /// IsWirelessSolutionsDevice range and the device lists this number among its supported
        /// parameters. In that case RequestDataForWsPids also sets IsWDmxSignalStrengthSupported.
        /// </summary>
        private const ushort PARAMETER_ID_WDMX_DEVICE_RSL = 0x8040;
        #endregion

        #region Private Fields
        private readonly ILog m_logger = LogManager.GetLogger(typeof(T_RDMDevice));
        /// <summary>
        /// Upper bound on how many times HandleSlotInfoData re-sends GET:SLOT_INFO after a NACK
        /// before it raises an alert and resets the counter. The field is public and can be changed
        /// at run time.
        /// </summary>
        public int MAX_RETRY_ATTEMPTS = 3;
        /// <summary>
        /// When true, GetAdditionalInfoIfSupported calls GetData on every PID in SupportedPidsList.
        /// When false, only the device label is fetched at that stage, so the label is never
        /// requested twice.
        /// </summary>
        public bool INIT_GET_PIDS = false;
        /// <summary>
        /// Counts consecutive SLOT_INFO NACK retries. It is reset to 0 when a final SLOT_INFO ACK
        /// arrives or when MAX_RETRY_ATTEMPTS is reached.
        /// </summary>
        private int m_slotInfoRetryAttemptCounter = 0;
        /// <summary>
        /// Backing field for SensorCount. It is first set from DEVICE_INFO and raised later if more
        /// SENSOR_DEFINITION replies arrive than that packet announced.
        /// </summary>
        private byte m_sensorCount = 0;
        /// <summary>
        /// One codec instance encodes every request this device sends and decodes the packet handed
        /// to RDMRxTimeoutHandlerFunction.
        /// </summary>
        T_RDMCodec m_codec = new T_RDMCodec();
        private string m_displayLabel = String.Empty;
        private DeviceCategory m_productCategory;
        #endregion

        #region Support Flags
        /// <summary>
        /// These flags are set while ProcessPidsAndAddToList walks the declared PIDs, or when a
        /// matching reply arrives. Some of them gate follow-up requests: for example,
        /// IsSlotDescriptionSupported makes each received SLOT_INFO entry trigger a
        /// GET:SLOT_DESCRIPTION, and IsDefaultSlotValueSupported adds a GET:DEFAULT_SLOT_VALUE
        /// after the last SLOT_INFO chunk.
        /// </summary>
        public bool IsProxy = false;
        public bool IsProxiedDevicesSupported = false;
        public bool IsProxiedDevicesCountSupported = false;
        private bool m_isSubDeviceSupported = false;
        /// <summary>
        /// AddDeviceInfo checks this flag, so a device marked as a sub-device never gets its own
        /// T_RDMSubDevicesManager, even if its DEVICE_INFO reports a sub-device count.
        /// </summary>
        public bool IsSubDevice = false;
        private bool IsCommsStatusSupported = false;
        private bool IsQueuedMessageSupported = false;
        internal bool IsStatusMessageSupported = false;
        private bool IsStatusIDDescriptionSupported = false;
        private bool m_isSensorsSupported = false;
        private bool IsSlotInfoSupported = false;
        private bool IsSensorDefinitionSupported = false;
        private bool IsSlotDescriptionSupported = false;
        private bool IsDefaultSlotValueSupported = false;
        public bool IsWDmxSignalStrengthSupported = false;
        #endregion

        #region Public Properties
        /// <summary>
        /// Copied from DEVICE_INFO by AddDeviceInfo. A value above zero creates the
        /// SubDeviceManager unless IsSubDevice is set.
        /// </summary>
        public ushort SubDeviceCount { get; protected set; }
        /// <summary>
        /// 0 for a root or proxied device. A nonzero value makes this object a sub-device: requests
        /// carry this address, and status message replies are forwarded to the parent.
        /// </summary>
        public ushort SubDeviceAddress { get; protected set; }
        public uint SoftwareVersionId { get; protected set; }
        public string SoftwareVersionLabel { get; protected set; }

        public byte SensorCount
        {
            get { return m_sensorCount; }
            protected set
            {
                m_sensorCount = value;
                NotifyPropertyChanged("SensorCount");
            }
        }

        /// <summary>
        /// Declared with 'new', so this setter and its extra notification run only when the label
        /// is set through a T_RDMDevice reference. UpdateDeviceLabel writes base.DeviceLabel
        /// directly and then refreshes DisplayLabel itself.
        /// </summary>
        public new string DeviceLabel
        {
            get { return base.DeviceLabel; }
            set 
            {
                base.DeviceLabel = value;
                NotifyPropertyChanged("DeviceLabel");
            }
        }

        /// <summary>
        /// Set from DEVICE_INFO, and then overwritten with the wireless data distribution category
        /// when IsWirelessSolutionsDevice is true.
        /// </summary>
        public  DeviceCategory ProductCategory
        {
            get { return m_productCategory; }
            set
            {
                m_productCategory = value;
                NotifyPropertyChanged("ProductCategory");
            }
        }

        /// <summary>
        /// Created only in AddDeviceInfo, and only when SubDeviceCount is above 0 and IsSubDevice
        /// is false. Otherwise it stays null, which is why Dispose checks it before unsubscribing.
        /// </summary>
        public T_RDMSubDevicesManager SubDeviceManager { get; private set; }

        public bool IsSubDeviceSupported
        {
            get { return m_isSubDeviceSupported; }
            set
            {
                m_isSubDeviceSupported = value;
                NotifyPropertyChanged("IsSubDeviceSupported");
            }
        }

        public bool IsSensorsSupported
        {
            get { return m_isSensorsSupported; }
            set
            {
                m_isSensorsSupported = value;
                NotifyPropertyChanged("IsSensorsSupported");
            }
        }

        /// <summary>
        /// True when the top 16 bits of the 48-bit UID equal 0x5753 and the lower 32 bits are not
        /// all ones. For example, 0x575300000001 gives true, while 0x5753FFFFFFFF and
        /// 0x575400000000 both give false.
        /// </summary>
        public bool IsWirelessSolutionsDevice
        {
            get
            {
                if (UID < 0x575300000000ul || UID > 0x5753FFFFFFFEul)
                {
                    return false;
                }
                return true;
            }
        }

        /// <summary>
        /// Set in the constructor to "Device #" followed by the UID in decimal, and written out by
        /// Save.
        /// </summary>
        public string UniqueIdentifierString { get; set; }
        #endregion

        #region Collection Properties
        /// <summary>
        /// Its CollectionChanged event is subscribed in the constructor, so removing a status
        /// message can lower RdmAlarmsCount.
        /// </summary>
        public ObservableCollection<IStatusMessage> StatusMessages  { get; protected set; }
        public ObservableCollection<ISensor> Sensors { get; protected set; }
        /// <summary>
        /// Holds IGetSetItem, but FindInPidList, GetAdditionalInfoIfSupported and Dispose cast
        /// every item to T_PID or IDisposable. The list also acts as storage: the DMX start
        /// address, footprint, labels, slot text and proxied device text all live in the Data of
        /// PIDs found here.
        /// </summary>
        public ObservableCollection<IGetSetItem> SupportedPidsList { get; protected set; }
        #endregion

        #region Device State Fields
        /// <summary>
        /// The owning port. Its device list is used to skip proxied devices that are already known,
        /// to register new ones, and to delete this device in DeleteSelf.
        /// </summary>
        private T_RDMPort m_port;
        /// <summary>
        /// Per-device request queue created in the constructor for this UID and sub-device address.
        /// It is passed to every T_PID, sensor and status message built here, so their own GET and
        /// SET requests use the same queue.
        /// </summary>
        internal T_RDMMessageHandler RDMMessageHandler;
        /// <summary>
        /// For a sub-device, this list comes from the constructor. For a root device it starts null
        /// and is filled from SUPPORTED_PARAMETERS replies. The list is stored by reference, so the
        /// caller's list would receive those additions.
        /// </summary>
        private System.Collections.Generic.IList<ushort> m_pidsToProcess = null;
        /// <summary>
        /// The first DEVICE_INFO ACK builds the device-info PIDs and starts the discovery chain.
        /// Later DEVICE_INFO ACKs only refresh the footprint data through RefreshDeviceInfo.
        /// </summary>
        private bool m_isDeviceInfoInitialised = false;
        /// <summary>
        /// Guards InitializeDevice so the DEVICE_INFO request is sent once and each event handler
        /// is attached only once.
        /// </summary>
        private bool m_isInitialisationStarted = false;
        /// <summary>
        /// Tells HandleSlotInfoData that the current reply continues an earlier ACK_OVERFLOW chunk,
        /// so SlotInfo must be kept and extended rather than cleared.
        /// </summary>
        private bool m_isPrevSlotInfoAckOverflow = false;
        private bool m_isOnline = false;
        private bool m_isReady = false;
        private bool m_isHalted = false;
        /// <summary>
        /// Cached identify state taken from the last GET:IDENTIFY_DEVICE reply. The Identify setter
        /// only sends a SET and leaves this field unchanged.
        /// </summary>
        private bool m_identify = false;
        private int m_rdmAlarmsCount = 0;
        #endregion

        #region Constructors
        /// <summary>
        /// Used for proxied devices: sub-device address 0 and no PID list, so InitializeDevice will
        /// fetch SUPPORTED_PARAMETERS.
        /// </summary>
        public T_RDMDevice(ulong deviceUid, T_RDMPort port) : this(deviceUid, port, 0, null) { }

        /// <summary>
        /// Sends nothing on the wire; InitializeDevice must be called to start discovery. The
        /// collections and RDMMessageHandler are created before InitializeManufacturerLabel runs,
        /// because that call builds a PID with the handler and adds it to SupportedPidsList.
        /// </summary>
        public T_RDMDevice(ulong deviceUid, T_RDMPort port, ushort subDeviceAddress, List<ushort> supportedParamsId)
        {
            // Example: UID 0x0001000000FF formats as "Device #4294967551", because {0} prints the
            // ulong in decimal.
            UniqueIdentifierString = string.Format("Device #{0}", deviceUid);

            // Set up some fields
            m_UID = deviceUid;
            m_port = port;
            SubDeviceAddress = subDeviceAddress;
            m_pidsToProcess = supportedParamsId;

            // Set up some collections
            SupportedPidsList = new ObservableCollection<IGetSetItem>();
            StatusMessages = new ObservableCollection<IStatusMessage>();
            StatusMessages.CollectionChanged += new NotifyCollectionChangedEventHandler(StatusMessagesCollectionChanged);
            Sensors = new ObservableCollection<ISensor>();
            SlotInfo = new ObservableCollection<T_SlotInfo>();

            // Create the device message handler and the device_info pid.
            RDMMessageHandler = new T_RDMMessageHandler(port.RDMMasterMessageHandler, deviceUid, subDeviceAddress, RDMRxHandlerFunction, InvokeOnRdmActivity);
            
            // Set up the basic labels.
            InitializeManufacturerLabel();
            InitializeDisplayLabel(subDeviceAddress);
        }

        /// <summary>
        /// Example with UID 0x12340000ABCD: address 0 gives the manufacturer name, a newline and
        /// "12340000ABCD". Sub-device 3 gives the same text with "SubDevice 0x0003" appended
        /// straight after the hex digits, with no space between them.
        /// </summary>
        private void InitializeDisplayLabel(ushort subDeviceAddress)
        {
            if (subDeviceAddress == 0)
            {
                DisplayLabel = DeviceManufacturer + Environment.NewLine + string.Format("{0:X12}", m_UID);
            }
            else
            {
                DisplayLabel = DeviceManufacturer + Environment.NewLine + string.Format("{0:X12}", m_UID) + "SubDevice 0x" + string.Format("{0:X4}", subDeviceAddress);
            }
        }

        /// <summary>
        /// The manufacturer ID is the top 16 bits of the 48-bit UID: 0x12340000ABCD shifted right
        /// by 32 and masked gives 0x1234. That number is cast to ManufacturerNames and its
        /// description is used as the label.
        /// </summary>
        private void InitializeManufacturerLabel()
        {
            // Determine the 'Manufacturer' part of the device UID, get the
            // corresponding string from the 'ManufacturerNames' enumeration,
            // and set up a ('well-known') device manufacturer label PID for it too...
            ushort manufacturerId = (ushort)((this.UID >> 32) & 0xFFFF);
            // The label PID is created and added before the lookup, so SupportedPidsList holds a
            // MANUFACTURER_LABEL entry even when the name cannot be resolved.
            T_PID manufacturerLabelPid = CreateManufacturerLabelPid();
            try
            {
                this.DeviceManufacturer = CommonLibrary.T_EnumHelper.GetDescription((ManufacturerNames)manufacturerId);
                manufacturerLabelPid.Data = Encoding.ASCII.GetBytes(this.DeviceManufacturer);
            }
            catch
            {
                // Reached when the description lookup throws. The label PID then carries "Unknown"
                // in ASCII.
                this.DeviceManufacturer = "Unknown";
                manufacturerLabelPid.Data = Encoding.ASCII.GetBytes(this.DeviceManufacturer);
            }
        }
        #endregion
        #region helper function
	    /// <summary>
	    /// Root device chain: DEVICE_INFO reply, then GetSupportedParameters, then final
	    /// SUPPORTED_PARAMETERS reply, then ProcessPidsAndAddToList, then
	    /// GetAdditionalInfoIfSupported. A sub-device skips SUPPORTED_PARAMETERS and processes the
	    /// list given to its constructor as soon as DEVICE_INFO arrives. A second call does nothing
	    /// because of m_isInitialisationStarted.
	    /// </summary>
	    internal void InitializeDevice()
        {
            if (!m_isInitialisationStarted)
            {
                m_isInitialisationStarted = true;
                // DEVICE_INFO is addressed to this device's own sub-device address, unlike
                // SUPPORTED_PARAMETERS, which always targets sub-device 0.
                T_RDMCodecData deviceInfoReq = T_RDMMessageBuilder.CreateGetRequest(ParameterIdDefines.DEVICE_INFO, m_UID, SubDeviceAddress);
                byte[] data = m_codec.Encode(deviceInfoReq);
                RDMMessageHandler.QueueRDMMessage(data,
                        RDMRxHandlerFunction,
                        RDMRxTimeoutHandlerFunction,
                        true);

                // The handlers are attached once, guarded by m_isInitialisationStarted. Each later
                // step runs only when the matching Invoke method fires from RDMRxHandlerFunction
                // or RDMRxTimeoutHandlerFunction.
                if (SubDeviceAddress == 0)
                {
                    ReceivedDeviceInfo += GetSupportedParameters;
                    ReceivedAllPids += ProcessPidsAndAddToList;
                }
                else
                {
                    ReceivedDeviceInfo += ProcessPidsAndAddToList;
                }
                // Both paths end in GetAdditionalInfoIfSupported, which sets IsReady.
                AddedAllPidsToList += GetAdditionalInfoIfSupported;

                /* Mark the device online. */
                MarkDeviceOnline();
            }
        }

        /// <summary>
        /// Raised only by the first DEVICE_INFO ACK, and only when AddDeviceInfo did not halt the
        /// device.
        /// </summary>
        protected event Action ReceivedDeviceInfo;
        protected void InvokeReceivedDeviceInfo()
        {
            // With no subscribers, for example before InitializeDevice has run, the Invoke methods
            // do nothing.
            if (ReceivedDeviceInfo != null) ReceivedDeviceInfo();
        }
        /// <summary>
        /// Raised at the end of ProcessPidsAndAddToList, even when there was no PID list to
        /// process.
        /// </summary>
        protected event Action AddedAllPidsToList;
        protected void InvokeAddedAllPidsToList()
        {
            if (AddedAllPidsToList != null) AddedAllPidsToList();
        }
        /// <summary>
        /// Raised by the final SUPPORTED_PARAMETERS ACK, by a NACK, or by a timeout, so discovery
        /// continues even when the device returns no parameter list.
        /// </summary>
        protected event Action ReceivedAllPids;
        protected void InvokeReceivedAllPids()
        {
            if (ReceivedAllPids != null) ReceivedAllPids();
        }



        /// <summary>
        /// GetSupportedParameters - Put a GET_COMMAND SUPPORTED_PARAMETERS RDM packet on the queue.  
        /// </summary>
        private void GetSupportedParameters()
        {
            // Always addressed to sub-device 0; in the shown wiring it is only attached for root
            // devices.
            T_RDMCodecData supportedParamReq = T_RDMMessageBuilder.CreateGetRequest(ParameterIdDefines.SUPPORTED_PARAMETERS, m_UID, 0);

            RDMMessageHandler.QueueRDMMessage(m_codec.Encode(supportedParamReq),
                        RDMRxHandlerFunction,
                        RDMRxTimeoutHandlerFunction,
                        true);
        }

        /// <summary>
        ///   <para>ProcessPidsAndAddToList() </para>
        ///   <para>Basic responder initialization will have run at this point. Additional
        ///         PIDs can be retrieved and represented as T_PIDs in the supported list
        ///         of PIDs for the given device.</para> 
        /// </summary>
        private void ProcessPidsAndAddToList()
        {
            // Null when a root device got a NACK or timeout for SUPPORTED_PARAMETERS. Then no PIDs
            // are added here, but AddedAllPidsToList is still raised below.
            if (m_pidsToProcess != null)
            {
                // Sort the device pid's for each device.
                foreach (ushort pidNum in m_pidsToProcess)
                {
                    Console.WriteLine("T_RDMAbstractDevice::ProcessPidsAndAddToList():: Trying to add a PID to the list with value : " + pidNum);

                    /* The following switch statement deals with the ESTA PIDs declared by the device. */
                    if (T_PIDProcessing.IsESTAPid(pidNum))
                    {
                        // PIDs in these empty cases get no T_PID here. The manufacturer label PID
                        // already exists from the constructor, and replies for
                        // DEVICE_MODEL_DESCRIPTION and SOFTWARE_VERSION_LABEL are stored in
                        // properties by RDMRxHandlerFunction.
                        switch ((ParameterIdDefines)pidNum)
                        {
                            case ParameterIdDefines.CLEAR_STATUS_ID:
                                {
                                    break;
                                }
                            case ParameterIdDefines.SUB_DEVICE_STATUS_REPORT_THRESHOLD:
                                {
                                    break;
                                }
                            case ParameterIdDefines.DEVICE_MODEL_DESCRIPTION:
                                {
                                    break;
                                }
                            case ParameterIdDefines.MANUFACTURER_LABEL:
                                {
                                    break;
                                }
                            case ParameterIdDefines.SOFTWARE_VERSION_LABEL:
                                {
                                    break;
                                }
                            case ParameterIdDefines.SENSOR_VALUE:
                                {
                                    break;
                                }
                            case ParameterIdDefines.RECORD_SENSORS:
                                {
                                    break;
                                }
                            // A responder listing discovery PIDs, SUPPORTED_PARAMETERS,
                            // PARAMETER_DESCRIPTION or DEVICE_INFO gets an alert, and the loop
                            // continues without creating a PID for them.
                            case ParameterIdDefines.DISC_UNIQUE_BRANCH:
                                {
                                    T_RDMAlert.RaiseAlert(AlertSource.Device, "RDM Responder Implementation Error, Declared support for DISC_UNIQUE_BRANCH - continuing", this);
                                    break;
                                }
                            case ParameterIdDefines.DISC_MUTE:
                                {
                                    T_RDMAlert.RaiseAlert(AlertSource.Device, "RDM Responder Implementation Error, Declared support for DISC_MUTE - continuing", this);
                                    break;
                                }
                            case ParameterIdDefines.DISC_UN_MUTE:
                                {
                                    T_RDMAlert.RaiseAlert(AlertSource.Device, "RDM Responder Implementation Error, Declared support for DISC_UN_MUTE - continuing", this);
                                    break;
                                }
                            // Creates the count PID now.
                            // UpdateProxiedDevicesInfoInSupportedPidsList and
                            // UpdateProxiedDevicesCount refresh it later by calling GetData.
                            case ParameterIdDefines.PROXIED_DEVICE_COUNT:
                                {
                                    IsProxiedDevicesCountSupported = true;
                                    CreateProxiedDevicesCountPid();
                                    break;
                                }
                            // The reply is handled in RDMRxHandlerFunction, where each new UID
                            // becomes a child T_RDMDevice that starts its own discovery.
                            case ParameterIdDefines.PROXIED_DEVICES:
                                {
                                    T_RDMCodecData proxiedDevicesPidGetRequest = T_RDMMessageBuilder.CreateGetRequest(ParameterIdDefines.PROXIED_DEVICES, m_UID, 0);
                                    RDMMessageHandler.QueueRDMMessage(m_codec.Encode(proxiedDevicesPidGetRequest),
                                                                                RDMRxHandlerFunction,
                                                                                RDMRxTimeoutHandlerFunction,
                                                                                true);
                                    break;
                                }
                            // Only flags are recorded for these PIDs; no PID object or request is
                            // created here.
                            case ParameterIdDefines.COMMS_STATUS:
                                {
                                    IsCommsStatusSupported = true;
                                    break;
                                }
                            case ParameterIdDefines.QUEUED_MESSAGE:
                                {
                                    IsQueuedMessageSupported = true;
                                    break;
                                }
                            case ParameterIdDefines.STATUS_MESSAGES:
                                {
                                    IsStatusMessageSupported = true;
                                    break;
                                }
                            case ParameterIdDefines.STATUS_ID_DESCRIPTION:
                                {
                                    IsStatusIDDescriptionSupported = true;
                                    break;
                                }
                            case ParameterIdDefines.SUPPORTED_PARAMETERS:
                                {
                                    T_RDMAlert.RaiseAlert(AlertSource.Device, "RDM Responder Implementation Error, Declared support for SUPPORTED_PARAMETERS - continuing", this);
                                    //Never have to do any work for this message.
                                    break;
                                }
                            case ParameterIdDefines.PARAMETER_DESCRIPTION:
                                {
                                    T_RDMAlert.RaiseAlert(AlertSource.Device, "RDM Responder Implementation Error, Declared support for PARAMETER_DESCRIPTION - continuing", this);
                                    break;
                                }
                            case ParameterIdDefines.DEVICE_INFO:
                                {
                                    T_RDMAlert.RaiseAlert(AlertSource.Device, "RDM Responder Implementation Error, Declared support for DEVICE_INFO - continuing", this);
                                    break;
                                }
                            // The BOOT_SOFTWARE_VERSION_ID reply handler writes into the
                            // BOOT_SOFTWARE_VERSION_LABEL PID, so that PID is created first when
                            // it is absent.
                            case ParameterIdDefines.BOOT_SOFTWARE_VERSION_ID:
                                {
                                    if (FindInPidList((ushort)ParameterIdDefines.BOOT_SOFTWARE_VERSION_LABEL) == null)
                                    {
                                        CreateBootSoftwareVersionLabelTPid();
                                    }
                                    T_RDMCodecData bootVersionReq = T_RDMMessageBuilder.CreateGetRequest(ParameterIdDefines.BOOT_SOFTWARE_VERSION_ID, m_UID, SubDeviceAddress);
                                    RDMMessageHandler.QueueRDMMessage(m_codec.Encode(bootVersionReq),
                                                RDMRxHandlerFunction,
                                                RDMRxTimeoutHandlerFunction,
                                                false);
                                    break;
                                }
                            case ParameterIdDefines.BOOT_SOFTWARE_VERSION_LABEL:
                                {
                                    // 'continue' moves to the next declared PID. Nothing follows
                                    // the switch inside the loop, so it has the same effect as
                                    // break. Either way, a label PID already created by the
                                    // BOOT_SOFTWARE_VERSION_ID case is not added twice.
                                    if (FindInPidList((ushort)ParameterIdDefines.BOOT_SOFTWARE_VERSION_LABEL) != null)
                                    {
                                        continue;
                                    }

                                    CreateBootSoftwareVersionLabelTPid();
                                    break;
                                }
                            // PERFORM_SELFTEST yields two entries, one for the SET form and one
                            // for the GET form, both built by
                            // T_PIDProcessing.CreatePerformSelfTestPids.
                            case ParameterIdDefines.PERFORM_SELFTEST:
                                {
                                    CreateSetPerformSelfTestPid();
                                    CreateGetPerformSelfTestPid();
                                    break;
                                }
                            case ParameterIdDefines.SELF_TEST_DESCRIPTION:
                                {
                                    CreateSelfTestDescriptionPid();
                                    break;
                                }
                            // The SLOT_INFO PID holds the text built by UpdateSlotInfoPidData. Its
                            // Data is replaced each time slot records change.
                            case ParameterIdDefines.SLOT_INFO:
                                {
                                    CreateSlotInfoPid();
                                    IsSlotInfoSupported = true;
                                    break;
                                }
                            // These two flags are consulted by HandleSlotInfoData once slot
                            // records arrive, to request descriptions and default values.
                            case ParameterIdDefines.SLOT_DESCRIPTION:
                                {
                                    IsSlotDescriptionSupported = true;
                                    break;
                                }
                            case ParameterIdDefines.DEFAULT_SLOT_VALUE:
                                {
                                    IsDefaultSlotValueSupported = true;
                                    break;
                                }
                            // Read by GetAdditionalInfoIfSupported, which runs after this loop, to
                            // send one SENSOR_DEFINITION request per sensor.
                            case ParameterIdDefines.SENSOR_DEFINITION:
                                {
                                    IsSensorDefinitionSupported = true;
                                    break;
                                }
                            // The reply adds options to the LANGUAGE PID, and it is ignored if
                            // that PID is not in the list when the reply arrives.
                            case ParameterIdDefines.LANGUAGE_CAPABILITIES:
                                {
                                    T_RDMCodecData languageCapabilitiesGetRequest = T_RDMMessageBuilder.CreateGetRequest(ParameterIdDefines.LANGUAGE_CAPABILITIES, m_UID, SubDeviceAddress);
                                    RDMMessageHandler.QueueRDMMessage(m_codec.Encode(languageCapabilitiesGetRequest),
                                                                                RDMRxHandlerFunction,
                                                                                RDMRxTimeoutHandlerFunction,
                                                                                false);
                                    break;
                                }
                            default:
                                {
                                    // T_PIDProcessing.SetESTAPidParams returns null for numbers it
                                    // does not build, and those PIDs are dropped from the list.
                                    T_PID pid = T_PIDProcessing.SetESTAPidParams(this.SubDeviceAddress, pidNum, RDMMessageHandler, this);
                                    if (pid != null)
                                    {
                                        this.AddToSupportedPidsList(pid);
                                    }
                                    break;
                                }
                        }
                    }
                    /*** This deals with the vendor specific pids***/
                    else
                    {
                        // A recognised manufacturer PID is added directly. An unrecognised one
                        // gets a GET:PARAMETER_DESCRIPTION, and its PID is built from that reply
                        // by AddManufacturerPidToSupportedList.
                        T_PID pid = T_PIDProcessing.SetManfSpecificPIDs(this.SubDeviceAddress, pidNum, RDMMessageHandler, this);

                        if (pid == null)
                        {
                            //We didn't recognise the manufacturer-specific PID! 
                            //Just get whatever we can...
                            RequestInfoForUnknownManfPid(pidNum);
                        }
                        else
                        {
                            this.AddToSupportedPidsList(pid);
                            if (this.IsWirelessSolutionsDevice)
                            {
                                //Load data specific to the Wireless solutions devices..
                                this.RequestDataForWsPids(pidNum);
                            }
                        }
                    }
                }
            }

            // Continues the chain to GetAdditionalInfoIfSupported through AddedAllPidsToList.
            InvokeAddedAllPidsToList();
        }

        /// <summary>
        /// Each Create*Pid helper builds a PID and adds it straight away through
        /// AddToSupportedPidsList. The returned reference lets callers such as
        /// InitializeManufacturerLabel set its Data afterwards.
        /// </summary>
        private T_PID CreateProxiedDevicesCountPid()
        {
            T_PID proxiedDevicesCountPid = T_PIDProcessing.SetESTAPidParams(this.SubDeviceAddress, (ushort)ParameterIdDefines.PROXIED_DEVICE_COUNT, RDMMessageHandler, this);
            this.AddToSupportedPidsList(proxiedDevicesCountPid);

            return proxiedDevicesCountPid;
        }

        private T_PID CreateSlotInfoPid()
        {
            T_PID slotInfoPid = T_PIDProcessing.SetESTAPidParams(this.SubDeviceAddress, (ushort)ParameterIdDefines.SLOT_INFO, RDMMessageHandler, this);
            this.AddToSupportedPidsList(slotInfoPid);

            return slotInfoPid;
        }

        private T_PID CreateGetPerformSelfTestPid()
        {
            // The PerformSelfTestPidType argument picks the GET form here;
            // CreateSetPerformSelfTestPid asks for the SET form.
            T_PID getPerformSelfTestPid = T_PIDProcessing.CreatePerformSelfTestPids(this.SubDeviceAddress, T_PIDProcessing.PerformSelfTestPidType.GetPerformSelfTestPid, RDMMessageHandler, this);
            this.AddToSupportedPidsList(getPerformSelfTestPid);
            return getPerformSelfTestPid;
        }

        private T_PID CreateSetPerformSelfTestPid()
        {
            T_PID setPerformSelfTestPid = T_PIDProcessing.CreatePerformSelfTestPids(this.SubDeviceAddress, T_PIDProcessing.PerformSelfTestPidType.SetPerformSelfTestPid, RDMMessageHandler, this);
            this.AddToSupportedPidsList(setPerformSelfTestPid);
            return setPerformSelfTestPid;
        }

        private T_PID CreateSelfTestDescriptionPid()
        {
            T_PID selfTestDescPid = T_PIDProcessing.SetESTAPidParams(this.SubDeviceAddress, (ushort)ParameterIdDefines.SELF_TEST_DESCRIPTION, RDMMessageHandler, this);
            this.AddToSupportedPidsList(selfTestDescPid);

            return selfTestDescPid;
        }

        private T_PID CreateBootSoftwareVersionLabelTPid()
        {
            T_PID bootSoftwareVersionLabelPid = T_PIDProcessing.SetESTAPidParams(this.SubDeviceAddress, (ushort)ParameterIdDefines.BOOT_SOFTWARE_VERSION_LABEL, RDMMessageHandler, this);
            this.AddToSupportedPidsList(bootSoftwareVersionLabelPid);

            return bootSoftwareVersionLabelPid;
        }

        /// <summary>
        /// Called from the constructor, so it depends on RDMMessageHandler and SupportedPidsList
        /// already existing.
        /// </summary>
        private T_PID CreateManufacturerLabelPid()
        {
            T_PID manufacturerLabelPid = T_PIDProcessing.SetESTAPidParams(this.SubDeviceAddress, (ushort)ParameterIdDefines.MANUFACTURER_LABEL, RDMMessageHandler, this);
            this.AddToSupportedPidsList(manufacturerLabelPid);

            return manufacturerLabelPid;
        }

        /// <summary>
        /// CreateProxiedDevicesPid() - Creates the PID that lists the proxied devices.
        /// </summary>
        /// <returns></returns>
        private T_PID CreateProxiedDevicesPid()
        {
            // Unlike the other helpers, this one does not add the PID to the list and sets no
            // PidNumber. UpdateProxiedDevicesInfoInSupportedPidsList fills Data, adds the PID, and
            // later finds it by its description.
            T_PID pid = new T_PID(SubDeviceAddress, RDMMessageHandler, this);
            pid.PdlSize = 32;
            pid.DataType = DataTypeDefines.DS_ASCII;
            pid.PidCommandClass = PidCCDefines.CC_GET;
            pid.ValidMinimum = 0;
            pid.ValidMaximum = 0;
            pid.DefaultValue = 0;
            // This exact text is the key passed to FindInPidList(string) to find the PID again.
            pid.ParameterDescription = "Proxied Devices";

            return pid;
        }
        #endregion

        #region private function

        /// <summary>
        /// RequestDataForWsPids() is used to acquire data for PIDs related to wireless solutions devices.
        /// </summary>
        /// <param name="PID"></param>
        private void RequestDataForWsPids(ushort PID)
        {
            // Only the RSL PID triggers a request here; any other manufacturer PID of such a
            // device is left to its own T_PID.
            if (PID == PARAMETER_ID_WDMX_DEVICE_RSL)
            {
                IsWDmxSignalStrengthSupported = true;
                // The RSL request targets sub-device 0, whatever this device's SubDeviceAddress
                // is.
                T_RDMCodecData rslGetRequest = T_RDMMessageBuilder.CreateGetRequest(PARAMETER_ID_WDMX_DEVICE_RSL, m_UID, 0);
                RDMMessageHandler.QueueRDMMessage(m_codec.Encode(rslGetRequest),
                    RDMRxHandlerFunction,
                    RDMRxTimeoutHandlerFunction,
                    true);
            }
        }

        /// <summary>
        /// Requests information for unknown manufacturer specific PIDs
        /// </summary>
        /// <param name="pid"></param>
        private void RequestInfoForUnknownManfPid(ushort pid)
        {
            // The request is sent to sub-device 0 and carries the unknown PID number in its
            // PARAMETER_DESCRIPTION field. The reply is routed to
            // AddManufacturerPidToSupportedList.
            T_RDMCodecData paramDescriptionRequest = T_RDMMessageBuilder.CreateGetRequest(ParameterIdDefines.PARAMETER_DESCRIPTION, m_UID, 0);
            paramDescriptionRequest.PARAMETER_DESCRIPTION = pid;
            RDMMessageHandler.QueueRDMMessage(m_codec.Encode(paramDescriptionRequest),
                                                        RDMRxHandlerFunction,
                                                        RDMRxTimeoutHandlerFunction,
                                                        false);
        }

        /// <summary>
        /// Adds the PID object to the <code>supportedPidsList</code>.
        /// </summary>
        /// <param name="pid">A PID object to be added to the list of supported PIDs</param>
        internal void AddToSupportedPidsList(T_PID pid)
        {
            /* Add the PID to the list of supported PIDs, if it isn't already in it. */
            if (!SupportedPidsList.Contains(pid))
            {   
                // Duplicates are judged by Contains on the collection. AddDeviceInfo adds its PIDs
                // with Add directly and does not go through this check.
                SupportedPidsList.Add(pid);
            }
        }

        /// <summary>
        /// GetAdditionalInfoIfSupported - called after DEVICE_INFO handled and any key PIDs have been initialised
        /// </summary>
        internal void GetAdditionalInfoIfSupported()
        {
            /* Get device label, if supported */
            T_PID devLabelPid = FindInPidList((ushort)ParameterIdDefines.DEVICE_LABEL);
            // The label is shown in the tree. Subscribing to GetDataSucceeded makes every later
            // successful read of this PID refresh DisplayLabel too.
            if (devLabelPid != null)
            {
                /* When we get the device label, it is to be displayed in the GUI, so we subscribe
                 * to a local custom event that will update the display everytime we get data. */
                devLabelPid.GetDataSucceeded += UpdateDeviceLabel;
                // When INIT_GET_PIDS is true, the loop further down requests every PID including
                // this one, so the single request is skipped here.
                if (!this.INIT_GET_PIDS)
                {
                    devLabelPid.GetData(false); // Send the request.
                }
            }

            /* Then get all sensor definitions - if we can. CAnnot get a Sensor which doesn't exist. */
            if (this.IsSensorDefinitionSupported && this.SensorCount > 0)
            {
                // Sensor numbers run from 0 to SensorCount - 1. For example, SensorCount 3 queues
                // requests for sensors 0, 1 and 2. The byte counter cannot wrap because
                // SensorCount is itself a byte.
                for (byte i = 0; i < this.SensorCount; i++)
                {
                    T_RDMCodecData sensorDefinitionGetRequest = T_RDMMessageBuilder.CreateGetRequest(ParameterIdDefines.SENSOR_DEFINITION, m_UID, SubDeviceAddress);
                    sensorDefinitionGetRequest.SENSOR_DEFINITION = i;
                    RDMMessageHandler.QueueRDMMessage(m_codec.Encode(sensorDefinitionGetRequest),
                                                                RDMRxHandlerFunction,
                                                                RDMRxTimeoutHandlerFunction,
                                                                false);
                }
                
            }
            // Each item is cast to T_PID, so every entry in SupportedPidsList is expected to be
            // one.
            if (this.INIT_GET_PIDS)
            {
                foreach (IGetSetItem i in SupportedPidsList)
                {
                    var pid = (T_PID)i;
                    pid.GetData(false);
                }
            }
            // IsReady turns true once the requests are queued, not when their replies arrive.
            this.IsReady = true;
        }

        /// <summary>
        /// Copies the PID's displayed value into the base label and shows that label in place of
        /// the manufacturer and UID text.
        /// </summary>
        private void UpdateDeviceLabel(object sender_, EventArgs e_)
        {
            T_PID labelPid = sender_ as T_PID;
            if (labelPid != null)
            {
                base.DeviceLabel = labelPid.ValueToDisplay;
            }

            DisplayLabel = DeviceLabel;
        }

        /// <summary>
        /// <para>Finds the specified T_PID based on the PID ID from the list of supported PIDs for the device.</para>
        /// </summary>
        internal T_PID FindInPidList(ushort pidNumber)
        {
            // Linear search that returns the first PID with a matching number, or null. The
            // foreach casts every item to T_PID.
            foreach (T_PID pid in SupportedPidsList)
            {
                if (pid.PidNumber == pidNumber) 
                    return pid;
            }
            return null;
        }

        /// <summary>
        /// <para>Finds the specified T_PID from its string parameter description from the list of supported PIDs for the device.</para>
        /// </summary>
        internal T_PID FindInPidList(string paramDescription)
        {
            // Used for PIDs found by description rather than number, such as "DMX Footprint" and
            // "Proxied Devices". It returns the first match or null.
            foreach (T_PID pid in SupportedPidsList)
            {
                if (pid.ParameterDescription == paramDescription)
                    return pid;
            }
            return null;
        }

        /// <summary>
        /// Handles responses from non-incoming RDM messages. Parses the data from the RDM message and fills out device fields.
        /// </summary>
        /// <response>
        /// <para> Can receive error/error tags from the ToString() methods of data types in 
        ///         <c>Theatre.RDM.MessageData.VarTypes</c>, usually when incorrectly decoding a 
        ///         response. Pass these back to <c>SupportedPidsList</c> - to display to user.</para>
        /// </response>
        /// <parameters>
        /// <param name="receivedMessage">The most recent RDM message to be handled. </param>
        /// </parameters>
        internal void RDMRxHandlerFunction(T_RDMCodecData receivedMessage)
        {
            //Update online Status
            MarkDeviceOnline();

            // Dispatches by command class first, then by PortID, which the code reads as the
            // response type: 0 ACK, 1 ACK_TIMER, 2 NACK, 3 ACK_OVERFLOW. After dispatch it logs
            // NACKs and ACKs. Every reply first marks this device and its parents online.
            ushort pidNumber;
            if (receivedMessage.CommandClass == CC_Defines.GET_COMMAND_RESPONSE)
            {
                if (receivedMessage.PortID == 1)
                {
                    // ACK_TIMER replies are expected to be resolved by T_RDMMessageHandler.
                    // Receiving one here throws back to the caller of this method.
                    throw new Exception("T_RDMDevice::RDMRxHandlerFunction ACK_TIMER should be handled by T_RDMMessageHandler");
                }
                else if (receivedMessage.PortID == 3 || receivedMessage.PortID == 0)
                {
                    // ACK and ACK_OVERFLOW share this branch. Only SUPPORTED_PARAMETERS and
                    // SLOT_INFO treat them differently, so they can wait for the final chunk.
                    pidNumber = receivedMessage.ParameterID;
                    switch ((ParameterIdDefines)pidNumber)
                    {
                        // Replies for these PIDs carry nothing this device stores.
                        case ParameterIdDefines.DISC_UNIQUE_BRANCH:
                        case ParameterIdDefines.DISC_MUTE:
                        case ParameterIdDefines.DISC_UN_MUTE:
                        case ParameterIdDefines.PROXIED_DEVICE_COUNT:
                        case ParameterIdDefines.COMMS_STATUS:
                        case ParameterIdDefines.QUEUED_MESSAGE:
                        case ParameterIdDefines.STATUS_ID_DESCRIPTION:
                        case ParameterIdDefines.CLEAR_STATUS_ID:
                        case ParameterIdDefines.SUB_DEVICE_STATUS_REPORT_THRESHOLD:
                        case ParameterIdDefines.PRODUCT_DETAIL_ID_LIST:
                        case ParameterIdDefines.BOOT_SOFTWARE_VERSION_LABEL:
                        case ParameterIdDefines.SENSOR_VALUE:
                        case ParameterIdDefines.RECORD_SENSORS:
                            {
                                break;
                            }
                        case ParameterIdDefines.PROXIED_DEVICES:
                            {
                                // Each UID not yet on the port becomes a child device. UIDs
                                // already known are skipped, so repeated PROXIED_DEVICES replies
                                // create no duplicates.
                                IsProxiedDevicesSupported = true;
                                int numberOfProxiedDevice = receivedMessage.PROXIED_DEVICES.Length;
                                for (int i = 0; i < numberOfProxiedDevice; i++)
                                {
                                    if (!m_port.IsDeviceInList(receivedMessage.PROXIED_DEVICES[i]))
                                    {
                                        // Built with the single-UID constructor (sub-device 0, no
                                        // PID list), linked into this device's ChildrenNodes, and
                                        // added to the port list before InitializeDevice queues
                                        // its own DEVICE_INFO.
                                        T_RDMDevice newProxiedDevice = new T_RDMDevice(receivedMessage.PROXIED_DEVICES[i], m_port);
                                        newProxiedDevice.ParentNode = this;
                                        newProxiedDevice.IsProxy = true;
                                        this.ChildrenNodes.Add(newProxiedDevice);
                                        

                                        m_port.DeviceList.Add(newProxiedDevice);

                                        //Add the device to the auto-initialisation queue...
                                        newProxiedDevice.InitializeDevice();
                                    }
                                }
                                
                                // Runs for every reply, including one with no new UIDs, so the
                                // "Proxied Devices" text and the count PID stay current.
                                UpdateProxiedDevicesInfoInSupportedPidsList(receivedMessage.PROXIED_DEVICES);
                                break;
                            }
                        case ParameterIdDefines.STATUS_MESSAGES:
                            {
                                HandleStatusMessage(receivedMessage);
                                break;
                            }
                        case ParameterIdDefines.SUPPORTED_PARAMETERS:
                            {
                                /* Loop through all the parameters supported and add them to our very own list. */
                                for (int i = 0; i < receivedMessage.SUPPORTED_PARAMETERS_COUNT; i++)
                                {
                                    if (m_pidsToProcess == null)
                                    {
                                        m_pidsToProcess = new List<ushort>();
                                    }

                                    m_pidsToProcess.Add(receivedMessage.SUPPORTED_PARAMETERS_ID[i]);

                                }

                                /* Unless more data follows (ACK_OVERFLOW), invoke the functions we had queued up to process these PIDs. */
                                if (receivedMessage.PortID != 3)
                                {
                                    InvokeReceivedAllPids();
                                }
                                break;
                            }
                        // The reply describes a manufacturer PID requested by
                        // RequestInfoForUnknownManfPid and becomes a new T_PID.
                        case ParameterIdDefines.PARAMETER_DESCRIPTION:
                            {
                                AddManufacturerPidToSupportedList(receivedMessage);
                                break;
                            }
                        case ParameterIdDefines.DEVICE_INFO:
                            {
                                if (!m_isDeviceInfoInitialised)
                                {
                                    try
                                    {
                                        // The value is read only to see whether the getter throws.
                                        // If it does, the category is set to 128 so AddDeviceInfo
                                        // can read a value.
                                        var d = receivedMessage.DEVICE_INFO_PRODUCT_CATEGORY;
                                    }
                                    catch
                                    {
                                        receivedMessage.DEVICE_INFO_PRODUCT_CATEGORY = 128;
                                    }
                                    AddDeviceInfo(
                                        receivedMessage.DEVICE_INFO_DEVICE_MODEL_ID,
                                        receivedMessage.DEVICE_INFO_PRODUCT_CATEGORY,
                                        receivedMessage.DEVICE_INFO_SOFTWARE_VERSION_ID,
                                        receivedMessage.DEVICE_INFO_DMX_FOOTPRINT,
                                        receivedMessage.DEVICE_INFO_DMX_PERSONALITY,
                                        receivedMessage.DEVICE_INFO_DMX_ADDRESS,
                                        receivedMessage.DEVICE_INFO_SUBDEVICE_COUNT,
                                        receivedMessage.DEVICE_INFO_SENSOR_COUNT);
                                    // Set before the halt check, so any later DEVICE_INFO reply
                                    // takes the refresh path even for a halted device.
                                    m_isDeviceInfoInitialised = true;

                                    if (IsHalted)
                                    {
                                        // A halted device does not raise ReceivedDeviceInfo. Its
                                        // discovery chain stops and IsReady is not set along this
                                        // path.
                                        break; // Just skip it for now. RDM Device has been halted for a reason (malformed packet)
                                    }

                                    InvokeReceivedDeviceInfo();
                                }
                                else
                                {
                                    // Later DEVICE_INFO replies only rewrite the footprint PID and
                                    // the start address maximum.
                                    RefreshDeviceInfo(receivedMessage.DEVICE_INFO_DMX_FOOTPRINT);
                                }
                                break;
                            }
                        case ParameterIdDefines.DEVICE_MODEL_DESCRIPTION:
                            {
                                DeviceModelDescription = receivedMessage.DEVICE_MODEL_DESCRIPTION;
                                break;
                            }
                        case ParameterIdDefines.SOFTWARE_VERSION_LABEL:
                            {
                                SoftwareVersionLabel = receivedMessage.SOFTWARE_VERSION_LABEL;
                                break;
                            }
                        // The label PID is created in ProcessPidsAndAddToList before the ID
                        // request. Example with ID 3: a label showing "N/A" becomes "v3", and a
                        // label "1.0b" becomes "v3: 1.0b".
                        case ParameterIdDefines.BOOT_SOFTWARE_VERSION_ID:
                            {
                                T_PID bootSwVersionLabelTPid = FindInPidList((ushort)ParameterIdDefines.BOOT_SOFTWARE_VERSION_LABEL);

                                if (bootSwVersionLabelTPid.ValueToDisplay == "N/A")
                                {
                                    string bootLabel = "v" + receivedMessage.BOOT_SOFTWARE_VERSION_ID;
                                    bootSwVersionLabelTPid.Data = Encoding.ASCII.GetBytes(bootLabel);
                                }
                                else
                                {
                                    string colonSpace_str = "v" + receivedMessage.BOOT_SOFTWARE_VERSION_ID + ": ";
                                    byte[] colonSpace_bytearr = Encoding.ASCII.GetBytes(colonSpace_str);
                                    byte[] tempArr = bootSwVersionLabelTPid.Data;
                                    // A new array sized for prefix plus old bytes is assigned,
                                    // then both parts are copied into it: the prefix at 0 and the
                                    // old label right after it.
                                    bootSwVersionLabelTPid.Data = new byte[tempArr.Length + colonSpace_bytearr.Length];
                                    Buffer.BlockCopy(colonSpace_bytearr, 0, bootSwVersionLabelTPid.Data, 0, colonSpace_bytearr.Length);
                                    Buffer.BlockCopy(tempArr, 0, bootSwVersionLabelTPid.Data, colonSpace_bytearr.Length, tempArr.Length);
                                }
                                break; //need this here because we don't want to bleed through and overide the previous stuff!
                            }
                        case ParameterIdDefines.SLOT_INFO:
                            {
                                HandleSlotInfoData(receivedMessage);
                                break;
                            }
                        case ParameterIdDefines.SLOT_DESCRIPTION:
                            {
                                HandleSlotDescriptionData(receivedMessage);
                                break;
                            }
                        case ParameterIdDefines.DEFAULT_SLOT_VALUE:
                            {
                                // Default values are matched to existing slots by offset, so
                                // replies that arrive before any SLOT_INFO are dropped.
                                if (this.SlotInfo.Count <= 0)
                                {
                                    break;
                                }
                                // DEFAULT_SLOT_VALUE_OFFSET and DEFAULT_SLOT_VALUE are parallel
                                // arrays. Entry i sets the default of every slot whose offset
                                // equals offset i.
                                for (int i = 0; i < receivedMessage.DEFAULT_SLOT_VALUE_OFFSET.Length; i++)
                                {
                                    foreach (T_SlotInfo slot in SlotInfo)
                                    {
                                        if (slot.SlotOffset == receivedMessage.DEFAULT_SLOT_VALUE_OFFSET[i])
                                        {
                                            slot.SlotDefaultValue = receivedMessage.DEFAULT_SLOT_VALUE[i];
                                        }
                                    }
                                }
                                this.UpdateSlotInfoPidData();
                                break;
                            }
                        case ParameterIdDefines.SENSOR_DEFINITION:
                            {
                                // Load up the sensor.
                                T_Sensor sensorToAdd = new T_Sensor(
                                    receivedMessage.SENSOR_DEFINITION_NUMBER_REQUESTED,
                                    receivedMessage.SENSOR_DEFINTION_TYPE,
                                    receivedMessage.SENSOR_DEFINITION_UNIT,
                                    receivedMessage.SENSOR_DEFINTION_PREFIX,
                                    receivedMessage.SENSOR_DEFINITION_MINIMUM_RANGE,
                                    receivedMessage.SENSOR_DEFINITION_MAXIMUM_RANGE,
                                    receivedMessage.SENSOR_DEFINITION_MINIMUM_NORM,
                                    receivedMessage.SENSOR_DEFINITION_MAXIMUM_NORM,
                                    receivedMessage.SENSOR_DEFINITION_RECORDED_V,
                                    receivedMessage.SENSOR_DEFINTION_DESCRIPTION,
                                    RDMMessageHandler,
                                    this.SubDeviceAddress,
                                    this);

                                /* Remove and overwrite the previous copy of the sensor */
                                foreach (var sensor_ in Sensors)
                                {
                                    // A sensor with the same number is unsubscribed and removed.
                                    // The loop breaks straight after Remove because continuing to
                                    // enumerate a modified ObservableCollection would throw.
                                    T_Sensor s = sensor_ as T_Sensor;
                                    if (s != null && s.SensorNumber == sensorToAdd.SensorNumber)
                                    {
                                        s.PropertyChanged -= SensorPropertyChanged;

                                        Sensors.Remove(s);
                                        string Output = string.Format("Refreshing sensor data for sensor #{0}: {1}", s.SensorNumber, s.Description);
                                        T_RDMAlert.RaiseAlert(AlertSource.Device, Output, this);
                                        break;
                                    }
                                }

                                // Subscribing lets alarm acknowledgement changes on this sensor
                                // adjust RdmAlarmsCount.
                                sensorToAdd.PropertyChanged += SensorPropertyChanged;

                                /* Add the sensor to the list. */
                                Sensors.Add(sensorToAdd);

                                /* Correct the sensor count if more sensors were defined than reported. */
                                if (SensorCount < Sensors.Count())
                                {
                                    // Example: DEVICE_INFO reported 2 sensors but a third
                                    // definition arrives; SensorCount becomes 3 and an alert is
                                    // raised.
                                    SensorCount = (byte)Sensors.Count();
                                    T_RDMAlert.RaiseAlert(AlertSource.Device, "RDM Responder Implementatoin Error: Incorrect number of sensors reported in DEVICE_INFO packet.", this);
                                }
                                break;
                            }
                        case ParameterIdDefines.DMX_START_ADDRESS:
                            {
                                // The private setter stores the address big-endian in the
                                // DMX_START_ADDRESS PID. This GET reply is also the read-back
                                // after a SET ACK, so it fires the set-succeeded event.
                                this.m_DMX512StartAddress = receivedMessage.DMX_START_ADDRESS;
                                NotifyPropertyChanged("DMX512StartAddress");

                                // Invoke our overridden set event:
                                InvokeSetAddressSucceeded();
                                break;
                            }
                        case ParameterIdDefines.IDENTIFY_DEVICE:
                            {
                                // Any nonzero value counts as identify on; the Identify property
                                // only changes here.
                                if (receivedMessage.IDENTIFY_DEVICE == 0)
                                {   
                                    m_identify = false;
                                    NotifyPropertyChanged("Identify");
                                }
                                else
                                {
                                    m_identify = true;
                                    NotifyPropertyChanged("Identify");
                                }
                                break;
                            }
                        case ParameterIdDefines.LANGUAGE_CAPABILITIES:
                            {
                                // Languages are offered as set options on the LANGUAGE PID;
                                // without that PID the reply is ignored.
                                T_PID pidVar = FindInPidList((ushort)ParameterIdDefines.LANGUAGE);
                                if (pidVar == null)
                                {
                                    break;
                                }
                                foreach (string language in receivedMessage.LANGUAGE_CAPABILITIES)
                                {
                                    LanguageCodes newLang;
                                    // Each code gets a leading underscore before parsing, so "en"
                                    // is looked up as "_en". Codes with no LanguageCodes member
                                    // are skipped without an alert.
                                    if(Enum.TryParse<LanguageCodes>("_" + language, out newLang))
                                    {
                                        // Options map the language description to its numeric
                                        // value. A value already present raises an alert instead
                                        // of being added twice.
                                        if (!pidVar.CustomSetOptions.ContainsValue(Convert.ToUInt16(newLang)))
                                        {
                                            pidVar.CustomSetOptions.Add(T_EnumHelper.GetDescription(newLang), Convert.ToUInt16(newLang));
                                        }
                                        else
                                        {
                                            T_RDMAlert.RaiseAlert(AlertSource.Device, "Responder Implementation Error - Supported language declared more than once. ", this);
                                        }
                                    }
                                }
                                break;
                            }
                        default:
                            {
                                // If we don't recognise this PID, find the corresponding PID in 
                                // our list of supported PIDs, and update the data...
                                bool foundPid = false;
                                // Any other PID is matched by number. A T_PID receives the raw
                                // parameter data, while a match of another IGetSetItem type stops
                                // the search without being changed.
                                foreach (IGetSetItem itemPIDItem in SupportedPidsList)
                                {
                                    if (itemPIDItem.PidNumber == receivedMessage.ParameterID)
                                    {
                                        if (itemPIDItem is T_PID)
                                        {
                                            (itemPIDItem as T_PID).Data = receivedMessage.ParameterData;
                                        }
                                        foundPid = true;
                                        break;
                                    }
                                }
                                if (!foundPid)
                                {
                                    T_RDMAlert.RaiseAlert(AlertSource.Device, "Error: Unable to find the requested PID 0x" + string.Format("{0:X4}", receivedMessage.ParameterID) + " in the list of supported parameters detected", this);
                                }
                                break;
                            }
                    }
                }
                else if (receivedMessage.PortID == 2)
                {
                    pidNumber = receivedMessage.ParameterID;
                    switch ((ParameterIdDefines)pidNumber)
                    {
                        case ParameterIdDefines.DEVICE_INFO:
                            {
                                // A NACK on DEVICE_INFO halts the device. ReceivedDeviceInfo is
                                // never raised, so discovery stops here.
                                IsHalted = true;
                                T_RDMAlert.RaiseAlert(AlertSource.Device, "RDM Responder Implementation error with DEVICE_INFO.", this);
                                m_logger.Debug(string.Format("RDM responder Implementation error with DEVICE_INFO. {0}", this.ToString()));
                                break;
                            }
                        case ParameterIdDefines.SUPPORTED_PARAMETERS:
                            {
                                
                                // NR_UNKNOWN_PD is taken as a plain "no list" answer, and other
                                // reasons raise an alert. Both continue the chain with whatever
                                // m_pidsToProcess holds.
                                if ((ResponseNackReasonCodeDefines)receivedMessage.NackReasonCode != ResponseNackReasonCodeDefines.NR_UNKNOWN_PD) //is NOT the unknown PID message...
                                {
                                    T_RDMAlert.RaiseAlert(AlertSource.Device, "RDM Responder Implemention error on GET:SUPPORTED_PARAMETERS. Assuming no supported parameters.", this);
                                    m_logger.Debug(string.Format("RDM Responder Implemention error on GET:SUPPORTED_PARAMETERS. Assuming no supported parameters. {0}", this.ToString()));
                                }
                                InvokeReceivedAllPids();
                                break;
                            }
                        case ParameterIdDefines.IDENTIFY_DEVICE:
                            {
                                // Only a format error is reported; other IDENTIFY_DEVICE NACKs
                                // pass silently.
                                if ((ResponseNackReasonCodeDefines)receivedMessage.NackReasonCode == ResponseNackReasonCodeDefines.NR_FORMAT_ERROR)
                                {
                                    T_RDMAlert.RaiseAlert(AlertSource.Device, "RDM Responder Implementation error on GET:IDENTIFY_DEVICE. The message may have no parameter data.", this);
                                    m_logger.Debug(string.Format("RDM Responder Implementation error on GET:IDENTIFY_DEVICE. The message may have no parameter data. {0}", this.ToString()));
                                }
                                break;
                            }
                        default:
                            {
                                break;
                            }
                    }
                }
            }
            else if (receivedMessage.CommandClass == CC_Defines.SET_COMMAND_RESPONSE)
            {
                // SET replies are handled only for ACK and NACK.
                if (receivedMessage.PortID != 1) //1 is ACK TIMER - you'll never have an ACK for a SET on the same slot
                {
                    if (receivedMessage.PortID == 0)
                    {
                        pidNumber = receivedMessage.ParameterID;
                        switch ((ParameterIdDefines)pidNumber)
                        {
                            // An ACK to a SET on these PIDs needs no follow-up.
                            case ParameterIdDefines.DISC_UNIQUE_BRANCH:
                            case ParameterIdDefines.DISC_MUTE:
                            case ParameterIdDefines.DISC_UN_MUTE:
                            case ParameterIdDefines.PROXIED_DEVICE_COUNT:
                            case ParameterIdDefines.COMMS_STATUS:
                            case ParameterIdDefines.QUEUED_MESSAGE:
                            case ParameterIdDefines.STATUS_MESSAGES:
                            case ParameterIdDefines.STATUS_ID_DESCRIPTION:
                            case ParameterIdDefines.SUPPORTED_PARAMETERS:
                            case ParameterIdDefines.PARAMETER_DESCRIPTION:
                            case ParameterIdDefines.DEVICE_INFO:
                            case ParameterIdDefines.DEVICE_MODEL_DESCRIPTION:
                            case ParameterIdDefines.MANUFACTURER_LABEL:
                            case ParameterIdDefines.DEVICE_LABEL:
                            case ParameterIdDefines.SOFTWARE_VERSION_LABEL:
                            case ParameterIdDefines.BOOT_SOFTWARE_VERSION_ID:
                            case ParameterIdDefines.BOOT_SOFTWARE_VERSION_LABEL:

                            case ParameterIdDefines.SLOT_INFO:
                            case ParameterIdDefines.SLOT_DESCRIPTION:
                            case ParameterIdDefines.DEFAULT_SLOT_VALUE:

                            case ParameterIdDefines.SENSOR_VALUE:
                            case ParameterIdDefines.SENSOR_DEFINITION:
                            case ParameterIdDefines.RECORD_SENSORS:
                                {
                                    break;
                                }
                            case ParameterIdDefines.DMX_START_ADDRESS:
                            case ParameterIdDefines.IDENTIFY_DEVICE:
                                {
                                    /* We need to find out what this value was set to. The GET response stores
                                       it, and for DMX_START_ADDRESS invokes our overridden set event. */
                                    T_RDMCodecData getRequest = T_RDMMessageBuilder.CreateGetRequest((ParameterIdDefines)pidNumber, m_UID, this.SubDeviceAddress);
                                    RDMMessageHandler.QueueRDMMessage(m_codec.Encode(getRequest),
                                                                                RDMRxHandlerFunction,
                                                                                RDMRxTimeoutHandlerFunction,
                                                                                false);
                                    break;
                                }
                            default:
                                break;
                        }
                    }
                    else if (receivedMessage.PortID == 2)
                    {
                        pidNumber = receivedMessage.ParameterID;
                        switch ((ParameterIdDefines)pidNumber)
                        {
                            case ParameterIdDefines.DMX_START_ADDRESS:
                                {
                                    // Invoke custom event:
                                    InvokeSetAddressFailed();
                                    break;
                                }
                            default:
                                break;
                        }
                    }
                }
            }

            /* Log NACK and ACK responses. */
            if (receivedMessage.PortID == 2)
            {
                // The NACK log runs after dispatch for every command class. Enum ToString prints
                // the bare number for undefined values, and any exception falls back to "Unknown".
                String pidString;
                try
                {
                    pidString = ((ParameterIdDefines)(receivedMessage.ParameterID)).ToString();
                }
                catch
                {
                    pidString = "Unknown";
                }

                String nackReasonString;
                try
                {
                    nackReasonString = ((ResponseNackReasonCodeDefines)(receivedMessage.NackReasonCode)).ToString();
                }
                catch
                {
                    nackReasonString = "Unknown";
                }

                String getSetString;
                if (receivedMessage.CommandClass == CC_Defines.GET_COMMAND)
                {
                    getSetString = "GET_COMMAND";
                }
                else if (receivedMessage.CommandClass == CC_Defines.GET_COMMAND_RESPONSE)
                {
                    getSetString = "GET_COMMAND_RESPONSE";
                }
                else if (receivedMessage.CommandClass == CC_Defines.SET_COMMAND)
                {
                    getSetString = "SET_COMMAND";
                }
                else if (receivedMessage.CommandClass == CC_Defines.SET_COMMAND_RESPONSE)
                {
                    getSetString = "SET_COMMAND_RESPONSE";
                }
                else
                {
                    getSetString = "Unknown get/set";
                }
                // Log only; nothing else depends on this output.
                Console.WriteLine("Theatre::T_RDMDevice - RDMRxHandlerFunction report NACK on " + getSetString + ": PID " + pidString + " with Reason " + nackReasonString);
            }
            // ACKs are logged here; ACK_OVERFLOW replies (PortID 3) are not.
            if(receivedMessage.PortID == 0)
            {
                String pidString;
                try
                {
                    pidString = ((ParameterIdDefines)(receivedMessage.ParameterID)).ToString();
                }
                catch
                {
                    pidString = "Unknown";
                }
                String getSetString;
                // Any command class other than GET_COMMAND_RESPONSE is labelled "Set" in this log.
                if (receivedMessage.CommandClass == CC_Defines.GET_COMMAND_RESPONSE)
                {
                    getSetString = "Get";
                }
                else
                {
                    getSetString = "Set";
                }
                
                Console.WriteLine("Theatre::T_RDMDevice - RDMRxHandlerFunction report ACK on " + getSetString + ": PID " + pidString);
            }
        }

        /// <summary>
        /// Builds one line per child device whose UID appears in the reply. Children that are not
        /// in it stay in ChildrenNodes but are left out of the text.
        /// </summary>
        private void UpdateProxiedDevicesInfoInSupportedPidsList(ulong[] proxiedDeviceUids)
        {
            StringBuilder proxiedDevicesStringBuilder = new StringBuilder();

            foreach (ITraversableTreeNode txtNode in ChildrenNodes)
            {
                T_RDMDevice rdmDevice = txtNode as T_RDMDevice;
                if (rdmDevice != null && ((proxiedDeviceUids.Contains(rdmDevice.UID))))
                {
                    proxiedDevicesStringBuilder.AppendLine(txtNode.ToString());
                }
            }   

            // Looked up by description because CreateProxiedDevicesPid sets no PID number.
            T_PID proxiedDevicesPid = FindInPidList("Proxied Devices");
            if (proxiedDevicesPid == null)
            {
                T_PID newProxiedDevicesTPid = CreateProxiedDevicesPid();
                newProxiedDevicesTPid.Data = Encoding.ASCII.GetBytes(proxiedDevicesStringBuilder.ToString());
                AddToSupportedPidsList(newProxiedDevicesTPid);
            }
            else
            {
                proxiedDevicesPid.Data = Encoding.ASCII.GetBytes(proxiedDevicesStringBuilder.ToString());
                // An existing PID raises GetDataSucceeded so listeners show the new text. A newly
                // added PID gets no such event here.
                proxiedDevicesPid.InvokeGetDataSucceeded();
            }

            T_PID proxiedDevicesCountPid = FindInPidList((ushort)ParameterIdDefines.PROXIED_DEVICE_COUNT);

            if (proxiedDevicesCountPid != null) //IMPORTANT: DON'T ASSUME THAT proxiedDevicesCountPid WILL BE IN THE LIST!!!!
            {
                // The count PID exists only if the device declared PROXIED_DEVICE_COUNT, so it is
                // refreshed only when found.
                proxiedDevicesCountPid.GetData(false);
            }
        }

        /// <summary>
        /// <para>HandleSlotInfoData() </para>
        /// <para>When this fucntion first runs, then any pervious slot info is remove. It handles both the ACK_OVERFLOW, which says that there is more slot
        ///       info to be gotten. In this case, the function is called the next time until no more slotinfo is gotten. It also supports getting the 
        ///       additional info in the ACK packet, which says that no more slot info is available. NACKS are handled by resending the SLOT_INFO GET request
        ///       a number of times, before failing.</para>
        /// </summary>
        /// <param name="receivedMessage"> A handle to the most recent received message for a requested PID - passed from the parent RDMRxHanderFunction. </param>
        private void HandleSlotInfoData(T_RDMCodecData receivedMessage)
        {
            // Any SLOT_INFO reply marks slot info as supported, whether or not the PID was
            // declared.
            IsSlotInfoSupported = true;
            if (receivedMessage.PortID == 2)
            {
                this.m_isPrevSlotInfoAckOverflow = false;
                this.SlotInfo.Clear();
                if (this.m_slotInfoRetryAttemptCounter < this.MAX_RETRY_ATTEMPTS)
                {
                    this.m_slotInfoRetryAttemptCounter++;
                    
                    T_RDMCodecData slotInfoReq = T_RDMMessageBuilder.CreateGetRequest(ParameterIdDefines.SLOT_INFO, m_UID, SubDeviceAddress);
                    RDMMessageHandler.QueueRDMMessage(m_codec.Encode(slotInfoReq),
                                RDMRxHandlerFunction,
                                RDMRxTimeoutHandlerFunction,
                                false);
                }
                else
                {
                    this.m_slotInfoRetryAttemptCounter = 0;
                    T_RDMAlert.RaiseAlert(AlertSource.Device, "Received erroneous data for SLOT_INFO from the responder", this);
                }
            }
            else
            {
                // The first reply of a chain clears old records. Replies after an ACK_OVERFLOW
                // keep and extend them.
                if (!this.m_isPrevSlotInfoAckOverflow)
                {
                    this.SlotInfo.Clear();
                }
                if (receivedMessage.PortID == 3) // This is an ACK_OVERFLOW so the responder has more data. 
                {
                    this.m_isPrevSlotInfoAckOverflow = true;
                }
                // SLOT_INFO_OFFSET, SLOT_INFO_SLOT_TYPE and SLOT_INFO_ID are parallel arrays. A
                // record whose offset already exists replaces the earlier one, so offsets 0,1
                // followed by a chunk with 1,2 leaves three records: 0, the new 1, and 2.
                for (int i = 0; i < receivedMessage.SLOT_INFO_COUNT; i++)
                {
                    T_SlotInfo newSlot = new T_SlotInfo(receivedMessage.SLOT_INFO_OFFSET[i], receivedMessage.SLOT_INFO_SLOT_TYPE[i], receivedMessage.SLOT_INFO_ID[i], m_UID);
                    T_SlotInfo duplicateSlot = null;
                    foreach (T_SlotInfo slot in this.SlotInfo)
                    {
                        if (slot.SlotOffset == newSlot.SlotOffset)
                        {
                            duplicateSlot = slot;
                        }
                    }

                    if (duplicateSlot != null)
                    {
                        this.SlotInfo.Remove(duplicateSlot);
                    }

                    this.SlotInfo.Add(newSlot);

                    if (this.IsSlotDescriptionSupported)
                    {
                        // One GET:SLOT_DESCRIPTION is queued per received slot; each reply fills
                        // that slot's description.
                        GetSlotDescription(newSlot.SlotOffset, this.SubDeviceAddress);
                    }
                }
                // Only the final ACK ends the chain: it resets the retry count and overflow flag,
                // asks for default values if supported, and rewrites the SLOT_INFO PID text.
                if (receivedMessage.PortID == 0)
                {
                    this.m_slotInfoRetryAttemptCounter = 0;
                    this.m_isPrevSlotInfoAckOverflow = false;
                    if (this.IsDefaultSlotValueSupported)
                    {
                        GetDefaultSlotValue();
                    }
                    UpdateSlotInfoPidData();
                }
            }
        }

        private void HandleSlotDescriptionData(T_RDMCodecData receivedMessage)
        {
            // The first slot with the requested offset gets the text, and the SLOT_INFO PID text
            // is rebuilt. Replies for unknown offsets, or while slot info is unsupported, are
            // ignored.
            if (this.IsSlotInfoSupported)
            {
                foreach (T_SlotInfo slot in this.SlotInfo)
                {
                    if (slot.SlotOffset == receivedMessage.SLOT_DESCRIPTION_NUMBER_REQUESTED)
                    {
                        slot.SlotDescription = receivedMessage.SLOT_DESCRIPTION_TEXT;
                        this.UpdateSlotInfoPidData();
                        return;
                    }
                }
            }
        }

        private void UpdateSlotInfoPidData()
        {
            // Each slot's PrintClass output is followed by "\n". An empty SlotInfo leaves the
            // PID's previous Data in place.
            if (this.SlotInfo.Count > 0)
            {
                StringBuilder strBulder = new StringBuilder();
                foreach (T_SlotInfo slot in this.SlotInfo)
                {
                    strBulder.Append(slot.PrintClass());
                    strBulder.Append("\n");
                }
                T_PID slotInfoPid = FindInPidList((ushort)ParameterIdDefines.SLOT_INFO);
                if (slotInfoPid != null)
                {
                    slotInfoPid.Data = System.Text.Encoding.ASCII.GetBytes(strBulder.ToString());
                }
            }
        }

        private void GetSlotDescription(UInt16 slotOffset_, UInt16 subdeviceAddress_)
        {
            T_RDMCodecData getSlotDescReq = T_RDMMessageBuilder.CreateGetRequest(ParameterIdDefines.SLOT_DESCRIPTION, UID, subdeviceAddress_);
            // The requested slot offset goes in the SLOT_DESCRIPTION field; the reply echoes it as
            // SLOT_DESCRIPTION_NUMBER_REQUESTED.
            getSlotDescReq.SLOT_DESCRIPTION = slotOffset_;

            RDMMessageHandler.QueueRDMMessage(m_codec.Encode(getSlotDescReq),
                                                    RDMRxHandlerFunction,
                                                    RDMRxTimeoutHandlerFunction,
                                                    false);
        }

        private void HandleStatusMessage(T_RDMCodecData receivedMessage)
        {
            // A sub-device passes the reply to its parent's RDMRxHandlerFunction, so status
            // messages collect on the root device. Without a T_RDMDevice parent the reply is
            // dropped.
            if (this.SubDeviceAddress != 0)
            {
                if (ParentNode is T_RDMDevice)
                {
                    ((T_RDMDevice)ParentNode).RDMRxHandlerFunction(receivedMessage);
                }
            }
            else
            {
                // The STATUS_MESSAGES_* fields are parallel arrays, and the count is taken from
                // the message ID array.
                int numberOfMessage = receivedMessage.STATUS_MESSAGES_STATUS_MESSAGE_ID.Length;
                for (int i = 0; i < numberOfMessage; i++)
                {
                    T_StatusMessage newStatus = new T_StatusMessage(
                                receivedMessage.STATUS_MESSAGES_SUB_DEVICE_ID[i],
                                m_UID, receivedMessage.STATUS_MESSAGES_STATUS_TYPE[i],
                                receivedMessage.STATUS_MESSAGES_STATUS_MESSAGE_ID[i],
                                receivedMessage.STATUS_MESSAGES_DATA_VALUE_1[i],
                                receivedMessage.STATUS_MESSAGES_DATA_VALUE_2[i],
                                RDMMessageHandler, IsStatusIDDescriptionSupported, System.DateTime.Now);
                    // Each new status message adds one alarm before it is subscribed.
                    // Acknowledging it or removing it unacknowledged takes that alarm away again.
                    this.RdmAlarmsCount++;
                    newStatus.PropertyChanged += new PropertyChangedEventHandler(StatusMessagePropertyChanged);
                    this.StatusMessages.Add(newStatus);
                }
            }
        }

        /// <summary>
        /// Called only once per device, from the first DEVICE_INFO ACK. It adds the device-info
        /// PIDs, then uses them to check footprint and address before it sets up sensors and
        /// sub-devices.
        /// </summary>
        private void AddDeviceInfo(ushort deviceModelId_, ushort infoProductCategory_, uint softwareVersionId_, ushort dmxFootprint_, ushort dmxPersonality_, ushort dmxAddress_, ushort subDeviceCount_, byte sensorCount_)
        {
            List<T_PID> tmpPidList = new List<T_PID>();
            try
            {
                tmpPidList = T_PIDProcessing.SetDeviceInfoPids(this.m_UID, this.SubDeviceAddress, deviceModelId_, infoProductCategory_, softwareVersionId_, dmxFootprint_, dmxPersonality_, dmxAddress_, subDeviceCount_, sensorCount_, RDMMessageHandler, this);
            }
            catch
            {
                // If T_PIDProcessing.SetDeviceInfoPids throws, the device is halted and nothing
                // from this packet is stored.
                IsHalted = true;
                T_RDMAlert.RaiseAlert(AlertSource.Device, "Malformed DEVICE_INFO packet. Halting the device", this);
                m_logger.Debug(string.Format("Malformed DEVICE_INFO packet. Halting the device. {0}", this.ToString()));
                return;
            }
            

            foreach (T_PID pid in tmpPidList)
            {
                // Added without the duplicate check, since this method runs only once per device.
                this.SupportedPidsList.Add(pid);
                
                
            }
            this.ProductCategory = (DeviceCategory)infoProductCategory_;
            this.SensorCount = sensorCount_;
            this.SubDeviceCount = subDeviceCount_;

            if (this.SensorCount > 0)
            {
                this.IsSensorsSupported = true;
            }
            // Sub-device discovery is managed only from a device that is not itself a sub-device.
            if (this.SubDeviceCount > 0 && this.IsSubDevice == false)
            {
                this.IsSubDeviceSupported = true;
                this.SubDeviceManager = new T_RDMSubDevicesManager(m_port, this);
                this.SubDeviceManager.SubDevicesDiscoveryCompleted += this.HandleSubDevicesDiscoveryCompleted;
                this.SubDeviceManager.SubDevicesDiscoveryFailed += this.HandleSubDevicesDiscoveryFailed;
            }

            // DMX512Footprint reads the "DMX Footprint" PID added above. With footprint 0, the
            // address PID's Data is set to null, so DMX512StartAddress reads as null.
            if (this.DMX512Footprint != 0)
            {
                this.m_DMX512StartAddress = dmxAddress_;
            }
            else
            {
                this.m_DMX512StartAddress = null;
            }

            ushort? address = this.m_DMX512StartAddress;
            if (address != null) // Is the start address suppoerted? Check for error out of range.
            {
                address = this.m_DMX512StartAddress;
                // The address is checked only when it is present. For example, 513 halts the
                // device, while 0 and 512 pass.
                if (!(address <= 512))
                {
                    IsHalted = true;
                    T_RDMAlert.RaiseAlert(AlertSource.Device, "Device reports a DMX512 address is out of range 0-512 - halting device", this);
                }
            }

            // With footprint 0 the address is expected to be 0xFFFF; anything else raises an alert
            // but does not halt the device.
            if ((this.DMX512Footprint == 0) && (dmxAddress_ != 0xFFFF))
            {
                T_RDMAlert.RaiseAlert(AlertSource.Device, "DEVICE_INFO packet implementation error - Footprint is 0 but address is not 0xFFFF - continuing", this);
            }

            if (this.IsWirelessSolutionsDevice)
            {
                this.ProductCategory = DeviceCategory.PRODUCT_CATEGORY_MANF_SPECIFIC_WDMX_WIRELESS_DATA_DISTRIBUTION;
            }

        }

        private void RefreshDeviceInfo(ushort dmxFootprint_)
        {
            T_PID dmxFootprintPid = this.FindInPidList("DMX Footprint");
            if (dmxFootprintPid != null)
            {
                // Stored big-endian. For example, footprint 16 becomes {0x00, 0x10}, reversed from
                // BitConverter's output on little-endian machines.
                dmxFootprintPid.Data = BitConverter.IsLittleEndian ? BitConverter.GetBytes(dmxFootprint_).Reverse().ToArray() : BitConverter.GetBytes(dmxFootprint_);
            }

            T_PID dmxAddressPid = FindInPidList((ushort)ParameterIdDefines.DMX_START_ADDRESS);
            if (dmxAddressPid != null)
            {
                // The highest start address that still fits the footprint in 512 slots. For
                // example, footprint 4 gives 509 and footprint 1 gives 512. Footprint 0 gives 513,
                // because the arithmetic is done in int before the uint cast.
                dmxAddressPid.ValidMaximum = (uint)(512 - (dmxFootprint_ - 1));
            }

        }

        private void AddManufacturerPidToSupportedList(T_RDMCodecData receivedMessage_)
        {
            // Builds the PID from the PARAMETER_DESCRIPTION reply: number, description, PDL size,
            // data type, command class, range and default.
            T_PID manufacturerPid = new T_PID(this.SubDeviceAddress, this.RDMMessageHandler, this);
            manufacturerPid.PidNumber = receivedMessage_.PARAMETER_DESCRIPTION_PID_REQUESTED;
            manufacturerPid.ParameterDescription = receivedMessage_.PARAMETER_DESCRIPTION_DESCRIPTION;
            manufacturerPid.PdlSize = receivedMessage_.PARAMETER_DESCRIPTION_PDL_SIZE;
            try
            {
                manufacturerPid.DataType = (DataTypeDefines)receivedMessage_.PARAMETER_DESCRIPTION_DATA_TYPE;
                // A data type value of 0x09 is stored as DS_NOT_DEFINED, the same value used when
                // the assignment throws.
                if ((byte)manufacturerPid.DataType == 0x09)
                {
                    manufacturerPid.DataType = DataTypeDefines.DS_NOT_DEFINED;
                }
            }
            catch
            {
                manufacturerPid.DataType = DataTypeDefines.DS_NOT_DEFINED;
            }
            manufacturerPid.PidCommandClass = receivedMessage_.PARAMETER_DESCRIPTION_CC;
            manufacturerPid.ValidMinimum = receivedMessage_.PARAMETER_DESCRIPTION_MININUM;
            manufacturerPid.ValidMaximum = receivedMessage_.PARAMETER_DESCRIPTION_MAXIMUM;
            manufacturerPid.DefaultValue = receivedMessage_.PARAMETER_DESCRIPTION_DEFAULT_V;
            this.AddToSupportedPidsList(manufacturerPid);
        }
        #endregion

        /// <summary>
        /// <para>RDMRxTimeoutHandlerFunction() </para>
        /// <para>This deals with time outs from either a GET or a SET. The GET timeouts are dealt with first, then it checks
        ///         whether the SET was the failure point. IF SET, it is assumed to be a time tout on a DMX512 address set instruction.
        /// </para>
        /// </summary>
        /// <param name="timeoutType">LANTEVIO.LantevioTimeoutTypes </param>
        /// <param name="information">The RDM packet that was handled at the time of the timeout.</param>
        internal void RDMRxTimeoutHandlerFunction(LantevioTimeoutTypes timeoutType, Object information)
        {
            // Handles timeouts for any request sent by this device. It decodes the sent packet to
            // learn which PID failed, reacts for DEVICE_INFO, SUPPORTED_PARAMETERS and
            // DMX_START_ADDRESS, and then marks the device and its children offline.
            Console.WriteLine(String.Format("T_RDMDevice: Timeout. {0}", this.ToString()));
            
            // The information object is cast to byte[], so it is expected to be the encoded packet
            // or null.
            byte[] information_byteArray = (byte[])information; //this is the byte graph for a given packet (in byte[])
            T_RDMCodecData temp = new T_RDMCodecData();
            try
            {
                if (information_byteArray == null)
                {
                    // A null packet is treated as a failed start address set.
                    InvokeSetAddressFailed();
                }
                else
                {
                    // Byte 6 is cleared in the passed array itself before decoding.
                    information_byteArray[6] = 0;
                    temp = m_codec.Decode((byte[])information); //if not information, the QUEUE message handler will handle the error. 
                }
            }
            catch
            {
                // Having problem decoding while the device is significant only of the device does not support the queue event - this is a 
                // special case of decoding errors.
                if (information_byteArray[11] == 0 && information_byteArray[12] == 0x20)
                {
                    // When decoding fails and bytes 11 and 12 hold 0x00 and 0x20, the method
                    // raises this alert and returns early, so the device stays online. Any other
                    // decode failure continues with the empty T_RDMCodecData created above.
                    T_RDMAlert.RaiseAlert(AlertSource.Device, "Responder Implementation Error - Device did not respond to GET:QUEUED_MESSAGE - continuing");
                    return;
                }
            }

            switch ((ParameterIdDefines)temp.ParameterID)
            {
                case ParameterIdDefines.DEVICE_INFO:
                    {
                        // Without a DEVICE_INFO reply, the discovery chain cannot start, so the
                        // device is halted.
                        IsHalted = true;
                        T_RDMAlert.RaiseAlert(AlertSource.Device, "Device did not respond to GET:DEVICE_INFO - halted", this);
                        break;
                    }
                case ParameterIdDefines.SUPPORTED_PARAMETERS:
                    {
                        T_RDMAlert.RaiseAlert(AlertSource.Device, "Device did not respond to GET:SUPPORTED_PARAMETERS (expected NACK), assuming device has no additional supported parameters - continuing", this);
                        // A timeout on SUPPORTED_PARAMETERS still advances the chain, as a NACK
                        // would.
                        InvokeReceivedAllPids();
                        break;
                    }
                case ParameterIdDefines.DMX_START_ADDRESS:
                    {
                        T_RDMAlert.RaiseAlert(AlertSource.Device, "Device did not respond to GET:DMX_START_ADDRESS, however device supports a DMX address - continuing?", this);
                        InvokeSetAddressFailed();
                        break;
                    }
            }
            // Every timeout that reaches this point marks this device and all its children
            // offline, whatever the PID.
            MarkDeviceOffline();
        }

        /// <summary>
        /// Walks up through the parent devices, so a reply from a proxied device also marks its
        /// proxy online.
        /// </summary>
        public void MarkDeviceOnline()
        {
            this.IsOnline = true;
            T_RDMDevice parentNode = m_parentNode as T_RDMDevice;
            if (parentNode != null)
            {
                parentNode.MarkDeviceOnline();
            }
        }

        /// <summary>
        /// Walks down through child devices recursively; parents are left unchanged.
        /// </summary>
        public void MarkDeviceOffline()
        {
            this.IsOnline = false;
            foreach (var node_ in ChildrenNodes)
            {
                var device = node_ as T_RDMDevice;
                if (device != null)
                {
                    device.MarkDeviceOffline();
                }
            }
        }

        public bool IsOnline
        {
            get { return m_isOnline; }

            protected set
            {
                m_isOnline = value;
                NotifyPropertyChanged("IsOnline");
            }
        }

        public bool IsReady
        {
            get{ return m_isReady; }

            protected set
            {
                m_isReady = value;
                NotifyPropertyChanged("IsReady");
            }
        }

        /// <summary>
        /// Set by a DEVICE_INFO NACK or timeout, a malformed DEVICE_INFO, or an out-of-range start
        /// address. A halted device does not raise ReceivedDeviceInfo.
        /// </summary>
        public bool IsHalted
        {
            get { return m_isHalted; }

            protected set
            {
                m_isHalted = value;
                NotifyPropertyChanged("IsHalted");
            }
        }

        /// <summary>
        /// Raised when there is an RDM packet transmitted from or received by this device.
        /// </summary>
        public event EventHandler<EventArgs> OnRdmActivity;

        /// <summary>
        /// Passed to T_RDMMessageHandler in the constructor as its activity callback.
        /// </summary>
        private void InvokeOnRdmActivity()
        {
            // Copy to a temporary variable to prevent bad things happening on another thread.
            EventHandler<EventArgs> handler = OnRdmActivity;
            if (handler != null)
                handler(this, new EventArgs());
        }


        /// <summary>
        /// DMX_START_ADDRESSS
        /// </summary>
        private ushort? m_DMX512StartAddress
        {
            // Backed by the DMX_START_ADDRESS PID rather than a field, so it returns null until
            // that PID exists and has Data.
            get
            {
                T_PID dmxAddressPid = FindInPidList((ushort)ParameterIdDefines.DMX_START_ADDRESS);
                if (dmxAddressPid != null && dmxAddressPid.Data != null)
                {
                    // Big-endian decode of the first two bytes. For example, {0x01, 0x2C} gives
                    // 300.
                    return (UInt16)((dmxAddressPid.Data[0] << 8) + dmxAddressPid.Data[1]);
                }
                return null;
            }

            // Writes nothing when the PID is absent. Null clears the PID's Data. Any other value
            // is stored big-endian, so 300 becomes {0x01, 0x2C}.
            set
            {
                T_PID dmxAddressPid = FindInPidList((ushort)ParameterIdDefines.DMX_START_ADDRESS);
                if (dmxAddressPid != null)
                {
                    try
                    {
                        if (value == null)
                        {
                            dmxAddressPid.Data = null;
                            return;
                        }
                        ushort tempValue = (ushort)value;
                        dmxAddressPid.Data = BitConverter.IsLittleEndian ? BitConverter.GetBytes(tempValue).Reverse().ToArray() : BitConverter.GetBytes(tempValue);
                    }
                    catch
                    {
                        T_RDMAlert.RaiseAlert(AlertSource.Device, "Invalid format encountered for DMX start address: " + value, this);
                    }
                }
            }
        }

        /// <summary>
        /// The setter never changes the stored value. It queues a SET, and the value updates only
        /// when the SET ACK's follow-up GET reply arrives in RDMRxHandlerFunction.
        /// </summary>
        public override ushort? DMX512StartAddress
        {
            get
            {
                return this.m_DMX512StartAddress;
            }
            set
            {
                const int max = 512;
                // Devices with no stored address, because the PID is missing or the footprint is
                // 0, ignore the set.
                if (this.m_DMX512StartAddress != null)
                {
                    T_RDMCodecData msgdata = T_RDMMessageBuilder.CreateSetRequest(ParameterIdDefines.DMX_START_ADDRESS, this.m_UID, this.SubDeviceAddress);
                    // Values above 512 are sent as 512, so 600 becomes 512. A null value reads as
                    // 0 here, fails the comparison, and then nothing is sent.
                    if (value.GetValueOrDefault() > max)
                    {
                        msgdata.DMX_START_ADDRESS = 512;
                    }
                    else if (value != null)
                    {
                        msgdata.DMX_START_ADDRESS = (ushort)value;
                    }

                    if (value != null)
                    {
                        RDMMessageHandler.QueueRDMMessage(m_codec.Encode(msgdata),
                                                       RDMRxHandlerFunction,
                                                       RDMRxTimeoutHandlerFunction,
                                                       true);
                    }
                }
            }
        }

        public override ushort DMX512Footprint
        {
            get
            {
                // Read big-endian from the first two data bytes; for example {0x00, 0x10} gives
                // 16. It returns 0 when the "DMX Footprint" PID is missing.
                T_PID dmxFootprintTPid = FindInPidList("DMX Footprint");
                if (dmxFootprintTPid != null)
                {
                    return (UInt16)((dmxFootprintTPid.Data[0] << 8) + dmxFootprintTPid.Data[1]);
                }
                else
                {
                    return 0;
                }
            }
            set
            {
                // The footprint comes only from the device, so setting it raises an alert and
                // changes nothing.
                T_RDMAlert.RaiseAlert(AlertSource.Device, "Invalid action: Attempted to set the DMX footprint - continuing", this);
            }
        }

        internal void UpdateStatusMessages()
        {
            // A poll is queued only when the handler's queue is empty, so repeated calls do not
            // pile up requests. The request always targets sub-device 0 with its STATUS_MESSAGES
            // field set to 0x02.
            if (!this.RDMMessageHandler.ItemsOnQueue)
            {
                T_RDMCodecData getstatusReq = T_RDMMessageBuilder.CreateGetRequest(ParameterIdDefines.STATUS_MESSAGES, this.m_UID, 0);
                getstatusReq.STATUS_MESSAGES = 0x02;

                this.RDMMessageHandler.QueueRDMMessage(m_codec.Encode(getstatusReq),
                    RDMRxHandlerFunction,
                    RDMRxTimeoutHandlerFunction,
                    false);
            }
        }

        public void ClearStatusMessages()
        {
            // Iterates over a ToArray snapshot so the collection can be changed inside the loop.
            // Each removal goes through StatusMessagesCollectionChanged, which removes one alarm
            // per unacknowledged message.
            foreach (var status in StatusMessages.ToArray())
            {
                StatusMessages.Remove(status);
            }
        }

        public void ACKAllStatusMessages()
        {
            // Each acknowledgement goes through StatusMessagePropertyChanged, which lowers
            // RdmAlarmsCount by one per message that raises the change.
            foreach (var statusMessage_ in this.StatusMessages)
            {
                if (statusMessage_ is T_StatusMessage)
                {
                    (statusMessage_ as T_StatusMessage).IsAcknowledgedByUser = true;
                }
            }
        }

        private void GetDefaultSlotValue()
        {
            T_RDMCodecData getDefaultSlotInfoReq = T_RDMMessageBuilder.CreateGetRequest(ParameterIdDefines.DEFAULT_SLOT_VALUE, this.m_UID, SubDeviceAddress);
            // The reply sets SlotDefaultValue on matching slots and rebuilds the SLOT_INFO text.
            RDMMessageHandler.QueueRDMMessage(m_codec.Encode(getDefaultSlotInfoReq),
                                                    RDMRxHandlerFunction,
                                                    RDMRxTimeoutHandlerFunction,
                                                    false);
        }

        public bool Identify
        {
            get
            {
                return m_identify;
            }

            // Only queues a SET:IDENTIFY_DEVICE. The getter keeps the old value until the ACK's
            // follow-up GET reply updates m_identify.
            set
            {
                T_RDMCodecData getIdentifyReq = T_RDMMessageBuilder.CreateSetRequest(ParameterIdDefines.IDENTIFY_DEVICE, this.m_UID, this.SubDeviceAddress);
                if(value)
                {
                    getIdentifyReq.IDENTIFY_DEVICE = 1;
                }
                else
                {
                    getIdentifyReq.IDENTIFY_DEVICE = 0;
                }
                RDMMessageHandler.QueueRDMMessage(m_codec.Encode(getIdentifyReq),
                                                    RDMRxHandlerFunction,
                                                    RDMRxTimeoutHandlerFunction,
                                                    true);
            }
        }

        internal void UpdateDeviceAlive()
        {
            // Queues a GET:IDENTIFY_DEVICE only when the queue is empty. A reply marks the device
            // online and refreshes Identify, while a timeout marks it offline.
            if (!RDMMessageHandler.ItemsOnQueue)
            {
                //This should send a get identify request to the device
                T_RDMCodecData codecDataTemp = T_RDMMessageBuilder.CreateGetRequest(ParameterIdDefines.IDENTIFY_DEVICE, this.m_UID, this.SubDeviceAddress);
                RDMMessageHandler.QueueRDMMessage(m_codec.Encode(codecDataTemp),
                    RDMRxHandlerFunction,
                    RDMRxTimeoutHandlerFunction,
                    false);
            }
        }

        internal void UpdateProxiedDevicesCount()
        {
            // Does nothing when the device did not declare PROXIED_DEVICE_COUNT.
            T_PID proxiedDeviceCountPid = FindInPidList((ushort)ParameterIdDefines.PROXIED_DEVICE_COUNT);
            if (proxiedDeviceCountPid != null)
            {
                proxiedDeviceCountPid.GetData(false);
            }
        }

        internal void UpdateProxiedDevices()
        {
            // Update proxied devices, but ONLY if this device is a root device
            if (SubDeviceAddress != 0)
                return;

            // Re-requests PROXIED_DEVICES; the reply adds any new child devices and refreshes the
            // "Proxied Devices" text.
            T_RDMCodecData getProxiedDevicesReq = T_RDMMessageBuilder.CreateGetRequest(ParameterIdDefines.PROXIED_DEVICES, this.m_UID, SubDeviceAddress);

            RDMMessageHandler.QueueRDMMessage(m_codec.Encode(getProxiedDevicesReq),
                                                RDMRxHandlerFunction,
                                                RDMRxTimeoutHandlerFunction,
                                                false);
        }

        /// <summary>
        /// Counts unacknowledged alarms. Status messages add one when they arrive, and
        /// acknowledgement changes on status messages and sensors move the count up or down. For
        /// example, 3 new messages give 3; acknowledging one leaves 2; clearing the rest leaves 0.
        /// </summary>
        public int RdmAlarmsCount
        {
            get { return m_rdmAlarmsCount; }
            set
            {
                m_rdmAlarmsCount = value;
                NotifyPropertyChanged("RdmAlarmsCount");
            }
        }

        private void SensorPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Sensors never add to the count when they are created; only acknowledgement changes
            // move it, by one step each way.
            if (e.PropertyName == "IsSensorAlarmUserAcknowledged" && sender is T_Sensor)
            {
                if ((sender as T_Sensor).IsSensorAlarmUserAcknowledged)
                {
                    RdmAlarmsCount--;
                }
                else
                {
                    RdmAlarmsCount++;
                }
            }
        }

        private void StatusMessagePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Acknowledging a status message lowers the count by one, and un-acknowledging raises
            // it by one.
            if (e.PropertyName == "IsAcknowledgedByUser" && sender is T_StatusMessage)
            {
                if ((sender as T_StatusMessage).IsAcknowledgedByUser)
                {
                    RdmAlarmsCount--;
                }
                else
                {
                    RdmAlarmsCount++;
                }
            }
        }

        private void StatusMessagesCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Only removals are handled: each removed T_StatusMessage is unsubscribed, and an
            // unacknowledged one takes one alarm off the count.
            if (e.Action == NotifyCollectionChangedAction.Remove)
            {
                foreach(object oldObject_ in e.OldItems)
                {
                    if (oldObject_ is T_StatusMessage)
                    {
                        (oldObject_ as T_StatusMessage).PropertyChanged -= StatusMessagePropertyChanged;
                        if (!(oldObject_ as T_StatusMessage).IsAcknowledgedByUser)
                        {
                            RdmAlarmsCount--;
                        }
                    }
                }
            }
        }

        private void HandleSubDevicesDiscoveryCompleted()
        {
            
        }

        private void HandleSubDevicesDiscoveryFailed()
        {

        }

        private void HandleProxiesBeforeDeletingDevice()
        {            
            // Move devices to new parents
            if (ParentNode != null && ChildrenNodes != null && ChildrenNodes.Count > 0)
            {
                foreach (var child in ChildrenNodes)
                {
                    if (child is T_RDMDevice)
                        (child as T_RDMDevice).ParentNode = this.ParentNode;
                }
            }
        }

        private void HandleSubDevicesBeforeDeletingDevice()
        {
            
        }

        public void DeleteSelf()
        {
            // The port decides how the device is removed; this method only passes itself on.
            m_port.DeleteDevice(this);
        }

        public string PrintClass()
        {
            // Multi-line summary; the start address line appears only when the footprint is
            // nonzero.
            string strToPrint = "";
            strToPrint = strToPrint + "Device UID: " + (string.Format("{0:X12}", this.m_UID)) + "\n";
            strToPrint = strToPrint + "Device Model Description: " + DeviceModelDescription + "\n";
            strToPrint = strToPrint + "Device Label: " + DeviceLabel + "\n";
            strToPrint = strToPrint + "Device Manufacturer: " + DeviceManufacturer + "\n";
            strToPrint = strToPrint + "DMX512 Footprint: " + DMX512Footprint + "\n";
            if(DMX512Footprint!=0)
            {
                strToPrint = strToPrint + "DMX512 Start Address: " + DMX512StartAddress + "\n";
            }
            strToPrint = strToPrint + "Number of PIDs Supported: " + SupportedPidsList.Count() + "\n";
            strToPrint = strToPrint + "Number of Sensors Support: " + Sensors.Count();
            return strToPrint;
        }

        public override string ToString()
        {
            // Example: UID 0x12340000ABCD gives "UID: 12340000ABCD Manf: " followed by the
            // manufacturer label.
            return "UID: " + (string.Format("{0:X12}", this.m_UID)) + " Manf: " + DeviceManufacturer;
        }

        public void Save(ref object persistentObject_)
        {
            // Only a StatePersistenceTypeTRdmDevice receives data, and only the UID and
            // UniqueIdentifierString are written; any other object is left untouched.
            var rdmDevice = persistentObject_ as StatePersistenceTypeTRdmDevice;
            if (rdmDevice != null)
            {
                rdmDevice.Uid = this.UID;
                rdmDevice.UniqueIdentifierString = this.UniqueIdentifierString;
            }
        }

        #region Miscellaneous
        /// <summary>
        /// Starts as manufacturer plus UID text from InitializeDisplayLabel and is replaced by the
        /// device label once GET:DEVICE_LABEL succeeds.
        /// </summary>
        public override string DisplayLabel
        {
            get
            {
                return m_displayLabel;
            }

            protected set
            {
                m_displayLabel = value;
                NotifyPropertyChanged("DisplayLabel");
            }
        }
        #endregion

        #region ITraversableTreeNode implementation
        private ITraversableTreeNode m_parentNode;

        /// <summary>
        /// Set on proxied devices when they are created. MarkDeviceOnline follows it upward through
        /// m_parentNode, and HandleStatusMessage uses it to forward replies from sub-devices.
        /// </summary>
        public ITraversableTreeNode ParentNode
        {
            get
            {
                return m_parentNode;
            }

            set
            {
                m_parentNode = value;
                NotifyPropertyChanged("ParentNode");
            }
        }

        private ObservableCollection<ITraversableTreeNode> m_childrenNodes;

        public ObservableCollection<ITraversableTreeNode> ChildrenNodes
        {
            get
            {
                // Created on first access, so ChildrenNodes never returns null.
                if (m_childrenNodes == null)
                {
                    m_childrenNodes = new ObservableCollection<ITraversableTreeNode>();
                }

                return m_childrenNodes;
            }
        }

        #endregion

        /// <summary>
        /// Reparents child devices first, then unsubscribes this device's handlers from sensors,
        /// status messages and the sub-device manager, clears Sensors, and finally disposes every
        /// PID. SupportedPidsList itself is not cleared.
        /// </summary>
        public void Dispose()
        {
            this.HandleProxiesBeforeDeletingDevice();
            this.HandleSubDevicesBeforeDeletingDevice();
            foreach (var sensor in this.Sensors)
            {
                ((INotifyPropertyChanged)sensor).PropertyChanged -= SensorPropertyChanged;
            }
            this.Sensors.Clear();
            foreach (var statusmessage in this.StatusMessages)
            {
                ((INotifyPropertyChanged)statusmessage).PropertyChanged -= StatusMessagePropertyChanged;
            }
            this.StatusMessages.CollectionChanged -= StatusMessagesCollectionChanged;
            if (this.SubDeviceManager != null)
            {
                this.SubDeviceManager.SubDevicesDiscoveryCompleted -= HandleSubDevicesDiscoveryCompleted;
                this.SubDeviceManager.SubDevicesDiscoveryFailed -= HandleSubDevicesDiscoveryFailed;
            }
            // Every item is cast to IDisposable, so each PID in the list is expected to implement
            // it.
            foreach (var pid in this.SupportedPidsList)
            {
                ((IDisposable)pid).Dispose();
            }
        }
       
    }
}
