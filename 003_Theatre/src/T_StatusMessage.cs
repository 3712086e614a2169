/*
 * Turns one RDM status report from a device into readable text and can extend it with the device's
 * own wording. The T_StatusMessage constructor builds the text from the status type, the
 * sub-device number and a status ID with up to two data values. When the device supports it, the
 * constructor then queues a GET of STATUS_ID_DESCRIPTION through the shared message handler, and
 * RDMRxHandlerFunction later appends the reply to Message, whose changes are announced to bound
 * listeners. Clone rebuilds a copy through the same constructor, so the copy sends its own
 * request. The enums below hold command classes, data types, alert sources, product categories and
 * status values, with display text in Description attributes.
 */
using System;
using System.Linq;

using CommonLibrary;
using System.ComponentModel;

namespace Theatre
{
    /// <summary>
    /// One status report from one device or sub-device. The text is fixed at construction, except
    /// for what a device reply appends to Message. NotifyPropertyChanged, used by Message and
    /// IsAcknowledgedByUser, comes from the base wrapper.
    /// </summary>
    public class T_StatusMessage : Program.INotifyPropertyChangedWrapper, IStatusMessage, ICloneable
    {
        /// <summary>
        /// Zero means the root device and gives "Root: " in the text; any other value gives
        /// "SubDevice n: ".
        /// </summary>
        private UInt16 subDeviceID = 0;
        private StatusTypeDefines statusType = StatusTypeDefines.STATUS_NONE;
        /// <summary>
        /// Stays STS_UNKNOWN_ID only until the constructor overwrites it. It is both the switch key
        /// for the local text and the ID sent in the description request.
        /// </summary>
        private UInt16 statusMessageID = (int)StatusMessageIdDefines.STS_UNKNOWN_ID;
        private UInt16 dataValue1 = 0;
        private UInt16 dataValue2 = 0;
        /// <summary>
        /// Local text built once by the constructor. ToString returns it, so it never includes the
        /// device's reply, which goes only into Message.
        /// </summary>
        private string description = "";
        /// <summary>
        /// When true, construction sends a request over m_rdmMessageHandler, and so does every
        /// Clone, because Clone passes this flag on.
        /// </summary>
        private bool supportGetStatusDescription = false;
        private T_RDMMessageHandler m_rdmMessageHandler = null;
        private DateTime m_timestamp;

        /// <summary>
        /// Used as DestinationUID of the description request. Setting it after construction does
        /// not resend that request.
        /// </summary>
        public UInt64 DeviceUid { get; set; }

		/// <summary>
		/// Only the constructor sets this, from its argument, and Clone passes the same value to
		/// the copy.
		/// </summary>
		public DateTime Timestamp { get; private set; }
		
		/// <summary>
		/// The data values mean different things per status ID. A phase, sensor or slot number
		/// usually goes in dataValue1 and a measured value in dataValue2. Only the pairs matched by
		/// the switch below appear in the text.
		/// </summary>
		public T_StatusMessage(UInt16 subDeviceID_, UInt64 deviceUid_, UInt16 statusType_, UInt16 statusMessageID_, UInt16 dataValue1_, UInt16 dataValue2_, T_RDMMessageHandler rdmMessageHandler, bool supportGetStatusDescription_, DateTime timeStamp_)
        {
            Timestamp = timeStamp_;
            subDeviceID = subDeviceID_;
            DeviceUid = deviceUid_;
            // Casting a number to an enum keeps the number even when no member has it. Such a
            // value reaches the default case below and gives the same "Message from " prefix as
            // STATUS_NONE.
            try { statusType = (StatusTypeDefines)statusType_; } catch { statusType = StatusTypeDefines.STATUS_NONE; }
            statusMessageID = statusMessageID_;
            dataValue1 = dataValue1_;
            dataValue2 = dataValue2_;
            m_rdmMessageHandler = rdmMessageHandler;
            supportGetStatusDescription = supportGetStatusDescription_;

            switch (statusType)
            {
                case StatusTypeDefines.STATUS_ADVISORY: description = "Advisory from "; break;
                case StatusTypeDefines.STATUS_ERROR: description = "Error from "; break;
                case StatusTypeDefines.STATUS_WARNING: description = "Warning from "; break;
                case StatusTypeDefines.STATUS_NONE: description = "Message from "; break;
                default: description = "Message from "; break;
            }
            // Example: an error with subDeviceID 3 starts as "Error from SubDevice 3: ", and with
            // 0 it starts as "Error from Root: ".
            if (subDeviceID == 0)
            {
                description += "Root: ";
            }
            else
            {
                description += "SubDevice " + subDeviceID + ": ";
            }

            // An ID not listed here adds nothing, so the local text ends after the "Root: " or
            // "SubDevice n: " part.
            switch (statusMessageID)
            {
                // getSlotInfo turns dataValue1 into a SlotDefinitions member name, and the three
                // slot cases put that name straight in front of the fixed wording.
                case (int)StatusMessageIdDefines.STS_CAL_FAIL: description += "Slot " + getSlotInfo(dataValue1) + "Failed Calibration. "; break;
                case (int)StatusMessageIdDefines.STS_SENS_NOT_FOUND: description += "Slot " + getSlotInfo(dataValue1) + "Sensor Not Found. "; break;
                case (int)StatusMessageIdDefines.STS_SENS_ALWAYS_ON: description += "Slot " + getSlotInfo(dataValue1) + "Sensor Always On. "; break;

                case (int)StatusMessageIdDefines.STS_LAMP_DOUSED: description += "Lamp Doused. "; break;
                case (int)StatusMessageIdDefines.STS_LAMP_STRIKE: description += "Lamp Strike. "; break;

                // Both values print as plain unsigned decimals. For example, dataValue1 2 and
                // dataValue2 85 give "Sensor Number 2 Over Temp at 85 degrees C. ".
                case (int)StatusMessageIdDefines.STS_OVERTEMP: description += "Sensor Number " + dataValue1 + " Over Temp at " + dataValue2 + " degrees C. "; break;
                case (int)StatusMessageIdDefines.STS_UNDERTEMP: description += "Sensor Number " + dataValue1 + " Under Temp at " + dataValue2 + " degrees C. "; break;
                case (int)StatusMessageIdDefines.STS_SENS_OUT_RANGE: description += "Sensor Number " + dataValue1 + " Out of Range. "; break;

                case (int)StatusMessageIdDefines.STS_OVERVOLTAGE_PHASE: description += "Phase " + dataValue1 + " Over Voltage at " + dataValue2 + " Volts. "; break;
                case (int)StatusMessageIdDefines.STS_UNDERVOLTAGE_PHASE: description += "Phase " + dataValue1 + " Under Voltage at " + dataValue2 + " Volts. "; break;
                case (int)StatusMessageIdDefines.STS_OVERCURRENT: description += "Phase " + dataValue1 + " Over Current at " + dataValue2 + " Amps. "; break;
                case (int)StatusMessageIdDefines.STS_UNDERCURRENT: description += "Phase " + dataValue1 + " Under Current at " + dataValue2 + " Amps. "; break;
                case (int)StatusMessageIdDefines.STS_PHASE: description += "Phase " + dataValue1 + " is at " + dataValue2 + " Degrees. "; break;
                case (int)StatusMessageIdDefines.STS_PHASE_ERROR: description += "Phase " + dataValue1 + " Error. "; break;
                // The amps, volts and watts cases print only dataValue1 and ignore dataValue2.
                case (int)StatusMessageIdDefines.STS_AMPS: description += dataValue1 + " Amps. "; break;
                case (int)StatusMessageIdDefines.STS_VOLTS: description += dataValue1 + " Volts. "; break;

                case (int)StatusMessageIdDefines.STS_DIMSLOT_OCCUPIED: description += "No Dimmer. "; break;
                case (int)StatusMessageIdDefines.STS_BREAKER_TRIP: description += "Tripped Breaker. "; break;
                case (int)StatusMessageIdDefines.STS_WATTS: description += dataValue1 + " Watts. "; break;
                case (int)StatusMessageIdDefines.STS_DIM_FAILURE: description += "Dimmer Failure. "; break;
                case (int)StatusMessageIdDefines.STS_DIM_PANIC: description += "Panic Mode. "; break;

                case (int)StatusMessageIdDefines.STS_NOT_READY: description += getSlotInfo(dataValue1) + " Not Ready. "; break;
                case (int)StatusMessageIdDefines.STS_READY: description += getSlotInfo(dataValue1) + " Not Ready. "; break;
                case (int)StatusMessageIdDefines.STS_LOW_FLUID: description += getSlotInfo(dataValue1) + " Low Fluid. "; break;
                case (int)StatusMessageIdDefines.STS_FEEDBACK_ERROR: description += getSlotInfo(dataValue1) + " Feedback Error. "; break;
                case (int)StatusMessageIdDefines.STS_INDEX_ERROR: description += getSlotInfo(dataValue1) + " Index Circuit Error. "; break;

                case (int)StatusMessageIdDefines.STS_LAMP_ACCESS_OPEN: description += "Lamp Access Open. "; break;
                case (int)StatusMessageIdDefines.STS_LAMP_ALWAYS_ON: description += "Lamp on Without Command. "; break;
                case (int)StatusMessageIdDefines.STS_LOAD_FAILURE: description += "Lamp or Cable Failure. "; break;

                case (int)StatusMessageIdDefines.STS_EEPROM_ERROR: description += "EEPROM Error. "; break;
                case (int)StatusMessageIdDefines.STS_RAM_ERROR: description += "RAM Error. "; break;
                case (int)StatusMessageIdDefines.STS_FPGA_ERROR: description += "FPGA Programming Error. "; break;
                // The hex formats set a minimum width: dataValue1 0x12 prints as "0012" under X4,
                // and dataValue2 5 prints as "05" under X2.
                case (int)StatusMessageIdDefines.STS_PROXY_BROADCAST_DROPPED: description += "Proxy Drop: PID " + string.Format("{0:X4}", dataValue1) + "at TN " + string.Format("{0:X2}", dataValue2) + ". "; break;

                // X2 pads to two digits but does not cut, so a value of 0x1AB prints as "1AB".
                case (int)StatusMessageIdDefines.STS_ASC_RXOK: description += "DMX ASC " + string.Format("{0:X2}", dataValue1) + " Received OK. "; break;
                case (int)StatusMessageIdDefines.STS_ASC_DROPPED: description += "DMX ASC " + string.Format("{0:X2}", dataValue1) + " Now Dropped. "; break;

                case (int)StatusMessageIdDefines.STS_DMXNSCNONE: description += "DMX NSC Never Received. "; break;
                case (int)StatusMessageIdDefines.STS_DMX_NSCLOSS: description += "DMX NSC Received, Now Dropped. "; break;
                case (int)StatusMessageIdDefines.STS_DMXNSCERROR: description += "DMX NSC Timing or Packet Error. "; break;
                case (int)StatusMessageIdDefines.STS_DMXNSC_OK: description += "DMX NSC Received OK. "; break;

            }

            if (supportGetStatusDescription)
            {
                //Ask the device for a description of this Status ID
                T_RDMCodecData statusIdDescriptionRequest = new T_RDMCodecData();
                // The request is a GET of STATUS_ID_DESCRIPTION addressed to this message's device
                // UID and sub-device, asking for the text of statusMessageID.
                statusIdDescriptionRequest.ParameterID = (UInt16)ParameterIdDefines.STATUS_ID_DESCRIPTION;
                statusIdDescriptionRequest.DestinationUID = DeviceUid;
                statusIdDescriptionRequest.SubDevice = subDeviceID;
                statusIdDescriptionRequest.CommandClass = CC_Defines.GET_COMMAND;
                statusIdDescriptionRequest.STATUS_ID_DESCRIPTION_ID_REQUESTED = statusMessageID;

                // A new codec is created for each message and is used only to encode this one
                // request.
                T_RDMCodec codec = new T_RDMCodec();
                // m_rdmMessageHandler must be non-null whenever supportGetStatusDescription is
                // true, because it is dereferenced here with no check. A timeout of the request
                // leaves the message with its local text.
                m_rdmMessageHandler.QueueRDMMessage(codec.Encode(statusIdDescriptionRequest), RDMRxHandlerFunction, (timeoutType_, information_) => { }, false);
            }

            // Message is assigned the local text after the request has been queued. Any reply is
            // appended by RDMRxHandlerFunction to whatever Message holds when it arrives.
            this.Message = description;
        }

        /// <summary>
        /// Maps a slot number to the name of its SlotDefinitions member. A number with no named
        /// member makes Enum.GetName return null, which string concatenation treats as empty text.
        /// </summary>
        private string getSlotInfo(UInt16 dataValue1)
        {
            try
            {
                SlotDefinitions slotEnum = (SlotDefinitions)dataValue1;
                return Enum.GetName(typeof(SlotDefinitions), slotEnum);
            }
            catch
            {
                return "Unknown Slot";
            }
        }

        /// <summary>
        /// Reply callback for the request queued in the constructor. It ignores any reply whose
        /// command class is not GET_COMMAND_RESPONSE or whose parameter ID is not
        /// STATUS_ID_DESCRIPTION.
        /// </summary>
        private void RDMRxHandlerFunction(T_RDMCodecData receivedMessage)
        {
            if (receivedMessage.CommandClass == CC_Defines.GET_COMMAND_RESPONSE)
            {
                if (receivedMessage.ParameterID == (UInt16)ParameterIdDefines.STATUS_ID_DESCRIPTION)
                {
                    // Each matching reply appends once more and raises the Message change notice.
                    // The description field is left as it was.
                    Message += receivedMessage.STATUS_ID_DESCRTPTION_RESPONSE + ". ";
                }
            }
        }

        /// <summary>
        /// Text shown to listeners. It starts as the local description and can grow when the device
        /// replies.
        /// </summary>
        public string Message 
        {
            get { return m_message; }
            // The setter raises the change notice on every assignment, even when the value is the
            // same. IsAcknowledgedByUser, by contrast, raises it only on a real change.
            set 
            { 
                m_message = value; 
                NotifyPropertyChanged("Message");
            }
        }

        /// <summary>
        /// Null until the constructor assigns the local text.
        /// </summary>
        string m_message;

        /// <summary>
        /// Returns only the locally built text, not the device-supplied part that Message may hold.
        /// </summary>
        public override string ToString()
        {
            return description;
        }
		
        /// <summary>
        /// Runs the full constructor again with the stored values, so the copy rebuilds the same
        /// local text and, when supported, queues its own description request. The copy's Message
        /// therefore starts without any reply this instance has already received.
        /// </summary>
        public object Clone()
        {
            T_StatusMessage clone = new T_StatusMessage(
                subDeviceID,
                this.DeviceUid,
                (UInt16)statusType,
                statusMessageID,
                dataValue1,
                dataValue2,
                m_rdmMessageHandler,
                supportGetStatusDescription,
                this.Timestamp);

            ((T_StatusMessage)clone).PortNumber = PortNumber;
            ((T_StatusMessage)clone).IsAcknowledgedByUser = IsAcknowledgedByUser;
            // Port number and acknowledgement are not constructor arguments, so they are copied
            // here after construction. Setting IsAcknowledgedByUser on the copy raises its change
            // notice only when the value is true.
            return clone;
        }

        bool m_isAcknowledgedByUser = false;
        public bool IsAcknowledgedByUser
        {
            get { return m_isAcknowledgedByUser; }
            set
            {
                // Skips both the store and the notice when the value is unchanged.
                if (m_isAcknowledgedByUser != value)
                {
                    m_isAcknowledgedByUser = value;
                    NotifyPropertyChanged("IsAcknowledgedByUser");
                }
            }
        }

        /// <summary>
        /// Starts at -1 until a caller sets a port. Changes to it raise no notice.
        /// </summary>
        int m_portNumber = -1;
        public int PortNumber
        {
            get { return m_portNumber; }
            set
            {
                m_portNumber = value;
            }
        }
    }



    #region RDM Defines

    /// <summary>
    /// Sources that an alert can name, numbered consecutively from 0 to 11.
    /// </summary>
    public enum AlertSource
    {
        Universe = 0,
        Port = 1,
        Device = 2,
        SubDevice = 3,
        MessageHandler = 4,
        StatusMessage = 5,
        Sensor = 6,
        Browser = 7,
        Network = 8,
        System = 9,
        User = 10,
        WindowAtProgram = 11,
    };

    /// <summary>
    /// Each response class is one more than its request class: GET 0x20 is answered by 0x21, and
    /// SET 0x30 by 0x31. RDMRxHandlerFunction accepts only 0x21.
    /// </summary>
    public enum CC_Defines
    {
        GET_COMMAND = 0x20,
        GET_COMMAND_RESPONSE = 0x21,
        SET_COMMAND = 0x30,
        SET_COMMAND_RESPONSE = 0x31,
    };

    /// <summary>
    /// One-byte codes for the data type of a parameter value, from 0x00 to 0x09.
    /// </summary>
    public enum DataTypeDefines
    {
        DS_NOT_DEFINED = 0x00,
        DS_BIT_FIELD = 0x01,
        DS_ASCII = 0x02,
        DS_UNSIGNED_BYTE = 0x03,
        DS_SIGNED_BYTE = 0x04,
        DS_UNSIGNED_WORD = 0x05,
        DS_SIGNED_WORD = 0x06,
        DS_UNSIGNED_DWORD = 0x07,
        DS_SIGNED_DWORD = 0x08,
        REAL_TIME_CLOCK = 0x09,
    };


    /// <summary>
    /// Each value is a group number in the high byte plus a sub-type in the low byte. For example,
    /// DIMMER 0x05 shifted left by 8 is 0x0500, and adding 0x08 gives DC PWM 0x0508. Shifting a
    /// value right by 8 bits gives back its group. The fixture entries are written as literals but
    /// follow the same layout with group 0x01.
    /// </summary>
    public enum DeviceCategory
    {
        [Description("Not Declared")]
        PRODUCT_CATEGORY_NOT_DECLARED = 0x0000,
        [Description("Fixture (Generic)")]
        PRODUCT_CATEGORY_FIXTURE = 0x0100,
        [Description("Fixture (Fixed Head)")]
        PRODUCT_CATEGORY_FIXTURE_FIXED = 0x0101,
        [Description("Fixture (Moving Head)")]
        PRODUCT_CATEGORY_FIXTURE_MOVING_YOKE = 0x0102,
        [Description("Fixture (Moving Mirror)")]
        PRODUCT_CATEGORY_FIXTURE_MOVING_MIRROR = 0x0103,
        [Description("Fixture (Other)")]
        PRODUCT_CATEGORY_FIXTURE_OTHER = 0x01FF,

        /// <summary>
        /// FIXTURE_ACCESSORY is 0x02, so this generic entry is 0x0200 and the Other entry below it,
        /// with low byte 0xFF, is 0x02FF.
        /// </summary>
        [Description("Fixture Accessory (Generic)")]
        PRODUCT_CATEGORY_FIXTURE_ACCESSORY = ((int)DeviceCategoryGroup.FIXTURE_ACCESSORY << 8) + 0x00,
        [Description("Fixture Accessory (Color)")]
        PRODUCT_CATEGORY_FIXTURE_ACCESSORY_COLOR = ((int)DeviceCategoryGroup.FIXTURE_ACCESSORY << 8) + 0x01,
        [Description("Fixture Accessory (Yoke)")]
        PRODUCT_CATEGORY_FIXTURE_ACCESSORY_YOKE = ((int)DeviceCategoryGroup.FIXTURE_ACCESSORY << 8) + 0x02,
        [Description("Fixture Accessory (Mirror)")]
        PRODUCT_CATEGORY_FIXTURE_ACCESSORY_MIRROR = ((int)DeviceCategoryGroup.FIXTURE_ACCESSORY << 8) + 0x03,
        [Description("Fixture Accessory (Effect)")]
        PRODUCT_CATEGORY_FIXTURE_ACCESSORY_EFFECT = ((int)DeviceCategoryGroup.FIXTURE_ACCESSORY << 8) + 0x04,
        [Description("Fixture Accessory (Beam)")]
        PRODUCT_CATEGORY_FIXTURE_ACCESSORY_BEAM = ((int)DeviceCategoryGroup.FIXTURE_ACCESSORY << 8) + 0x05,
        [Description("Fixture Accessory (Other)")]
        PRODUCT_CATEGORY_FIXTURE_ACCESSORY_OTHER = ((int)DeviceCategoryGroup.FIXTURE_ACCESSORY << 8) + 0xFF,

        [Description("Projector (Generic)")]
        PRODUCT_CATEGORY_PROJECTOR = ((int)DeviceCategoryGroup.PROJECTOR << 8) + 0x00,
        [Description("Projector (Fixed Head)")]
        PRODUCT_CATEGORY_PROJECTOR_FIXED = ((int)DeviceCategoryGroup.PROJECTOR << 8) + 0x01,
        [Description("Projector (Moving Head)")]
        PRODUCT_CATEGORY_PROJECTOR_MOVING_YOKE = ((int)DeviceCategoryGroup.PROJECTOR << 8) + 0x02,
        [Description("Projector (Moving Mirror)")]
        PRODUCT_CATEGORY_PROJECTOR_MOVING_MIRROR = ((int)DeviceCategoryGroup.PROJECTOR << 8) + 0x03,
        [Description("Projector (Other)")]
        PRODUCT_CATEGORY_PROJECTOR_OTHER = ((int)DeviceCategoryGroup.PROJECTOR << 8) + 0xFF,

        [Description("Atmospheric (Generic)")]
        PRODUCT_CATEGORY_ATMOSPHERIC = ((int)DeviceCategoryGroup.ATMOSPHERIC_EFFECT << 8) + 0x00,
        [Description("Atmospheric (Effect)")]
        PRODUCT_CATEGORY_ATMOSPHERIC_EFFECT = ((int)DeviceCategoryGroup.ATMOSPHERIC_EFFECT << 8) + 0x01,
        [Description("Atmospheric (Pyro)")]
        PRODUCT_CATEGORY_ATMOSPHERIC_PYRO = ((int)DeviceCategoryGroup.ATMOSPHERIC_EFFECT << 8) + 0x02,
        [Description("Atmospheric (Other)")]
        PRODUCT_CATEGORY_ATMOSPHERIC_OTHER = ((int)DeviceCategoryGroup.ATMOSPHERIC_EFFECT << 8) + 0xFF,

        [Description("Dimmer (Generic)")]
        PRODUCT_CATEGORY_DIMMER = ((int)DeviceCategoryGroup.DIMMER << 8) + 0x00,
        [Description("Dimmer (AC Incandescent)")]
        PRODUCT_CATEGORY_DIMMER_AC_INCANDESCENT = ((int)DeviceCategoryGroup.DIMMER << 8) + 0x01,
        [Description("Dimmer (AC Fluorescent)")]
        PRODUCT_CATEGORY_DIMMER_AC_FLUORESCENT = ((int)DeviceCategoryGroup.DIMMER << 8) + 0x02,
        [Description("Dimmer (AC Cold Cathode)")]
        PRODUCT_CATEGORY_DIMMER_AC_COLDCATHODE = ((int)DeviceCategoryGroup.DIMMER << 8) + 0x03,
        [Description("Dimmer (AC Non Dimmable)")]
        PRODUCT_CATEGORY_DIMMER_AC_NONDIM = ((int)DeviceCategoryGroup.DIMMER << 8) + 0x04,
        [Description("Dimmer (AC ELV)")]
        PRODUCT_CATEGORY_DIMMER_AC_ELV = ((int)DeviceCategoryGroup.DIMMER << 8) + 0x05,
        [Description("Dimmer (AC Other)")]
        PRODUCT_CATEGORY_DIMMER_AC_OTHER = ((int)DeviceCategoryGroup.DIMMER << 8) + 0x06,
        [Description("Dimmer (DC Level)")]
        PRODUCT_CATEGORY_DIMMER_DC_LEVEL = ((int)DeviceCategoryGroup.DIMMER << 8) + 0x07,
        [Description("Dimmer (DC PWM)")]
        PRODUCT_CATEGORY_DIMMER_DC_PWM = ((int)DeviceCategoryGroup.DIMMER << 8) + 0x08,
        [Description("Dimmer (CS LED)")]
        PRODUCT_CATEGORY_DIMMER_CS_LED = ((int)DeviceCategoryGroup.DIMMER << 8) + 0x09,
        [Description("Dimmer (Other)")]
        PRODUCT_CATEGORY_DIMMER_OTHER = ((int)DeviceCategoryGroup.DIMMER << 8) + 0xFF,

        [Description("Power (Generic)")]
        PRODUCT_CATEGORY_POWER = ((int)DeviceCategoryGroup.POWER << 8) + 0x00,
        [Description("Power (Control)")]
        PRODUCT_CATEGORY_POWER_CONTROL = ((int)DeviceCategoryGroup.POWER << 8) + 0x01,
        [Description("Power (Source)")]
        PRODUCT_CATEGORY_POWER_SOURCE = ((int)DeviceCategoryGroup.POWER << 8) + 0x02,
        [Description("Power (Other)")]
        PRODUCT_CATEGORY_POWER_OTHER = ((int)DeviceCategoryGroup.POWER << 8) + 0xFF,

        [Description("Scenic (Generic)")]
        PRODUCT_CATEGORY_SCENIC = ((int)DeviceCategoryGroup.SCENIC << 8) + 0x00,
        [Description("Scenic (Drive)")]
        PRODUCT_CATEGORY_SCENIC_DRIVE = ((int)DeviceCategoryGroup.SCENIC << 8) + 0x01,
        [Description("Scenic (Other)")]
        PRODUCT_CATEGORY_SCENIC_OTHER = ((int)DeviceCategoryGroup.SCENIC << 8) + 0xFF,

        [Description("Data (Generic)")]
        PRODUCT_CATEGORY_DATA = ((int)DeviceCategoryGroup.DATA << 8) + 0x00,
        [Description("Data (Distribution)")]
        PRODUCT_CATEGORY_DATA_DISTRIBUTION = ((int)DeviceCategoryGroup.DATA << 8) + 0x01,
        [Description("Data (Conversion)")]
        PRODUCT_CATEGORY_DATA_CONVERSION = ((int)DeviceCategoryGroup.DATA << 8) + 0x02,
        [Description("Data (Other)")]
        PRODUCT_CATEGORY_DATA_OTHER = ((int)DeviceCategoryGroup.DATA << 8) + 0xFF,

        [Description("AV (Generic)")]
        PRODUCT_CATEGORY_AV = ((int)DeviceCategoryGroup.AV << 8) + 0x00,
        [Description("AV (Audio)")]
        PRODUCT_CATEGORY_AV_AUDIO = ((int)DeviceCategoryGroup.AV << 8) + 0x01,
        [Description("AV (Video)")]
        PRODUCT_CATEGORY_AV_VIDEO = ((int)DeviceCategoryGroup.AV << 8) + 0x02,
        [Description("AV (Other)")]
        PRODUCT_CATEGORY_AV_OTHER = ((int)DeviceCategoryGroup.AV << 8) + 0xFF,

        [Description("Monitor (Generic)")]
        PRODUCT_CATEGORY_MONITOR = ((int)DeviceCategoryGroup.MONITOR << 8) + 0x00,
        [Description("Monitor (AC Line Power)")]
        PRODUCT_CATEGORY_MONITOR_ACLINEPOWER = ((int)DeviceCategoryGroup.MONITOR << 8) + 0x01,
        [Description("Monitor (DC Power)")]
        PRODUCT_CATEGORY_MONITOR_DCPOWER = ((int)DeviceCategoryGroup.MONITOR << 8) + 0x02,
        [Description("Monitor (Environmental)")]
        PRODUCT_CATEGORY_MONITOR_ENVIRONMENTAL = ((int)DeviceCategoryGroup.MONITOR << 8) + 0x03,
        [Description("Monitor (Other)")]
        PRODUCT_CATEGORY_MONITOR_OTHER = ((int)DeviceCategoryGroup.MONITOR << 8) + 0xFF,

        [Description("Control (Generic)")]
        PRODUCT_CATEGORY_CONTROL = ((int)DeviceCategoryGroup.CONTROL << 8) + 0x00,
        [Description("Control (Controller)")]
        PRODUCT_CATEGORY_CONTROL_CONTROLLER = ((int)DeviceCategoryGroup.CONTROL << 8) + 0x01,
        [Description("Control (Backup Device)")]
        PRODUCT_CATEGORY_CONTROL_BACKUPDEVICE = ((int)DeviceCategoryGroup.CONTROL << 8) + 0x02,
        [Description("Control (Other)")]
        PRODUCT_CATEGORY_CONTROL_OTHER = ((int)DeviceCategoryGroup.CONTROL << 8) + 0xFF,

        /// <summary>
        /// All three test entries share the text "Test Equipment", so the Description alone cannot
        /// tell them apart.
        /// </summary>
        [Description("Test Equipment")]
        PRODUCT_CATEGORY_TEST = ((int)DeviceCategoryGroup.TEST << 8) + 0x00,
        [Description("Test Equipment")]
        PRODUCT_CATEGORY_TEST_EQUIPMENT = ((int)DeviceCategoryGroup.TEST << 8) + 0x01,
        [Description("Test Equipment")]
        PRODUCT_CATEGORY_TEST_EQUIPMENT_OTHER = ((int)DeviceCategoryGroup.TEST << 8) + 0xFF,

        /// <summary>
        /// Group OTHER is 0x7F, so this value is 0x7FFF, the only entry of that group.
        /// </summary>
        [Description("Other")]
        PRODUCT_CATEGORY_OTHER = ((int)DeviceCategoryGroup.OTHER << 8) + 0xFF,

        /// <summary>
        /// MANUFACTURER_DEFINED is 0x80, so this value is 0x8000.
        /// </summary>
        [Description("WDMX Wireless Data Distribution")]
        PRODUCT_CATEGORY_MANF_SPECIFIC_WDMX_WIRELESS_DATA_DISTRIBUTION = ((int)DeviceCategoryGroup.MANUFACTURER_DEFINED << 8) + 0x00,
    }


    /// <summary>
    /// The high-byte groups used by DeviceCategory. OTHER and MANUFACTURER_DEFINED share the text
    /// "Other".
    /// </summary>
    public enum DeviceCategoryGroup
    {
        [Description("Fixture")]
        FIXTURE = 0x01,
        [Description("Fixture Accesory")]
        FIXTURE_ACCESSORY = 0x02,
        [Description("Projector")]
        PROJECTOR = 0x03,
        [Description("Atmospheric Effect")]
        ATMOSPHERIC_EFFECT = 0x04,
        [Description("Dimmer")]
        DIMMER = 0x05,
        [Description("Power")]
        POWER = 0x06,
        [Description("Scenic")]
        SCENIC = 0x07,
        [Description("Data")]
        DATA = 0x08,
        [Description("AV")]
        AV = 0x09,
        [Description("Monitor")]
        MONITOR = 0x0A,
        [Description("Control")]
        CONTROL = 0x70,
        [Description("Test")]
        TEST = 0x71,
        [Description("Other")]
        OTHER = 0x7F,
        [Description("Other")]
        MANUFACTURER_DEFINED = 0x80,
    }

    /// <summary>
    /// _NULL uses 0xFF here, which is outside the 0x00 to 0x02 range of the real settings.
    /// </summary>
    public enum DisplayInvertStatus
    {
        [Description("Off")]
        OFF = 0x00,
        [Description("On")]
        ON = 0x01,
        [Description("Auto")]
        AUTO = 0x02,
        [Description("Null")]
        _NULL = 0xFF
    }

    /// <summary>
    /// Here _NULL is 0x02, the value just after ON, so the null marker differs from one enum to the
    /// next.
    /// </summary>
    public enum IdentifyStatus
    {
        [Description("Off")]
        OFF = 0x00,
        [Description("On")]
        ON = 0x01,
        [Description("Null")]
        _NULL = 0x02
    }

    /// <summary>
    /// _NULL is 0x7F and is shown as "Error", not "Null".
    /// </summary>
    public enum LampStateStatus
    {
        [Description("Off")]
        LAMP_OFF = 0x00,
        [Description("On")]
        LAMP_ON = 0x01,
        [Description("Strike")]
        LAMP_STRIKE = 0x02,
        [Description("Standby")]
        LAMP_STANDBY = 0x03,
        [Description("Not Present")]
        LAMP_NOT_PRESENT = 0x04,
        [Description("Error")]
        _NULL = 0x7F
    }

    #endregion
}
