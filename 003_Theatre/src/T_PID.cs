/*
 * Represents one RDM parameter of a device or sub-device. It builds GET and SET requests, queues
 * them on a shared message handler with its own receive and timeout callbacks, and keeps the
 * result in Data as raw big-endian bytes or, for some PIDs, as decoded ASCII text. Reads start in
 * GetData; writes start in GetOrSetData or SetData. The response handler stores data, joins
 * ACK_OVERFLOW chunks until the closing ACK, and reports NACKs and timeouts through four success
 * and failure events. A pending-SET flag ties SetData, the response handler and the timeout
 * handler together, and ValueToDisplay and PrintClass decode Data by DataType for display.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.ComponentModel;
using LANTEVIO;
using Theatre;
using CommonLibrary;

namespace Theatre
{
    /// <summary>
    /// Holds the definition of one parameter (number, sub-device, command class, data types,
    /// limits) together with its last received value. The internal constructors bind it to a
    /// message handler and a parent device; the other definition fields are assigned afterwards.
    /// </summary>
    public class T_PID : Program.INotifyPropertyChangedWrapper, IGetSetItem, IDisposable
    {
        #region Private Vars

            /// <summary>
            /// The owning device. It receives the DEVICE_INFO and PROXIED_DEVICES follow-up
            /// requests and the special-case read in GetData, and it is marked offline on a
            /// timeout. Dispose sets it to null.
            /// </summary>
            private T_RDMDevice m_parentDevice { get; set; }
            /// <summary>
            /// Zero means no request of any kind is sent from GetData or SetData.
            /// </summary>
            public ushort PidNumber { get; set; }
            /// <summary>
            /// Sub-device address written into every request this PID builds.
            /// </summary>
            public ushort SubDeviceAddress;
            /// <summary>
            /// Its DeviceUID addresses every request, and its queue carries the requests answered
            /// through this object's callbacks.
            /// </summary>
            private T_RDMMessageHandler m_RDMMessageHandler;
            /// <summary>
            /// Set just before a SET is queued. It is cleared by the first SET ACK, SET NACK, GET
            /// ACK on this PID or timeout, and each of those paths clears it before raising
            /// SetDataSucceeded or SetDataFailed, so one SET produces one outcome event.
            /// </summary>
            private bool m_isWaitingForSetResponse;
            /// <summary>
            /// True from the first ACK_OVERFLOW chunk of a read until the closing ACK, a NACK or a
            /// timeout. It decides whether an incoming chunk replaces Data or is appended to it.
            /// </summary>
            private bool m_isOverflowInProgress;
            /// <summary>
            /// Maximum payload length for ASCII writes. GetOrSetData truncates longer strings to
            /// this many bytes, and PrintClass shows it.
            /// </summary>
            public byte PdlSize;
            /// <summary>
            /// Within this class, these limits and the default are only read by PrintClass.
            /// </summary>
            public uint ValidMinimum { get; set; }
            public uint ValidMaximum { get; set; }
            public uint DefaultValue { get; set; }
            public uint NormalMinimum { get; set; }
            public uint NormalMaximum { get; set; }
            /// <summary>
            /// Encoding used to parse SET input in GetOrSetData and to decode Data in
            /// ValueToDisplay and PrintClass.
            /// </summary>
            public DataTypeDefines DataType;
            /// <summary>
            /// Encoding of the parameter data sent with a GET that needs parameter data.
            /// GetOrSetData uses it instead of DataType in that case.
            /// </summary>
            public DataTypeDefines DataTypeForGetCommandPd;
            /// <summary>
            /// Sets which requests GetData and SetData may send, and which overload of GetData a
            /// parameter-requiring read goes through.
            /// </summary>
            public PidCCDefines PidCommandClass;
            /// <summary>
            /// Used in log lines, alerts, ToString and PrintClass.
            /// </summary>
            public string ParameterDescription { get; internal set; }
            /// <summary>
            /// Maps labels to values for a settable parameter. For DMX_PERSONALITY it maps each
            /// personality label to its number, and it must already be non-null and hold the '0:'
            /// placeholder before the first DMX_PERSONALITY response can fill it.
            /// </summary>
            private Dictionary<string, ushort?> m_customSetOptions;
            public Dictionary<string, ushort?> CustomSetOptions
            {
                get { return m_customSetOptions; }
                // Only replacing the whole dictionary raises the notification. The Add and Remove
                // calls made by the personality handlers on the existing instance raise none.
                set { m_customSetOptions = value; NotifyPropertyChanged("CustomSetOptions"); }
            }
            /// <summary>
            /// Multi-byte numbers are kept big-endian, as they arrive and as GetOrSetData encodes
            /// them.
            /// </summary>
            private byte[] m_data;
            /// <summary>
            /// Written only for PERFORM_SELFTEST in SetData, and read back on a SET NACK or
            /// timeout.
            /// </summary>
            private byte[] m_oldData; // Used to undo a set operation that fails
        
        #endregion

        #region Flags

            /// <summary>
            /// When true, GetData calls do nothing once one ACK has been received for this PID.
            /// </summary>
            internal bool IsGetOnceOnly = false;
            /// <summary>
            /// Set by any GET ACK for this PID or for a personality description routed here. It is
            /// never cleared, so a once-only PID is read at most once per object.
            /// </summary>
            private bool m_isDataObtainedAtLeastOnce = false;
            /// <summary>
            /// Marks PIDs whose GET must carry parameter data. The parameterless GetData skips
            /// them, so only GetOrSetData can read them.
            /// </summary>
            public bool IsGetRequiresParamData { get; internal set; }

        #endregion

        #region Properties

            public byte[] Data
            {
                get { return m_data; }
                // Every assignment raises GetDataSucceeded. The response paths also call
                // InvokeGetDataSucceeded explicitly, so subscribers can be notified more than once
                // for a single response and should tolerate repeats.
                set { m_data = value; InvokeGetDataSucceeded(); }
            }
            /// <summary>
            /// True only for GET-only PIDs; GET_SET and SET both give false.
            /// </summary>
            public bool IsGetOnly
            {
                get
                {
                    if (PidCommandClass == PidCCDefines.CC_GET)
                    {
                        return true;
                    }
                    return false;
                }
            }
            /// <summary>
            /// ASCII and real-time-clock values are entered and shown as text rather than as
            /// numbers.
            /// </summary>
            public bool IsDataTypeString
            {
                get
                {
                    if (DataType == DataTypeDefines.DS_ASCII || DataType == DataTypeDefines.REAL_TIME_CLOCK)
                    {
                        return true;
                    }
                    return false;
                }
            }
        #endregion

        #region GetData Functions

            /// <summary>
            /// Queues a parameterless GET with this object's callbacks. It sends nothing for a
            /// once-only PID already read, for a PID that needs parameter data, for a SET-only PID,
            /// or for PID 0.
            /// </summary>
            public void GetData(Boolean isHighPriority)
            {
                if ((IsGetOnceOnly && m_isDataObtainedAtLeastOnce) || 
                    IsGetRequiresParamData || 
                    PidCommandClass == PidCCDefines.CC_SET)
                {
                   return;
                }

                // This PID number is sent through the parent device's handler and callbacks
                // instead, at normal priority and before the command-class check, so its response
                // reaches the device rather than this object.
                if (PidNumber == 0x0120)
                {
                    T_RDMCodecData getRequestContent = T_RDMMessageBuilder.CreateGetRequest(PidNumber, m_RDMMessageHandler.DeviceUID, SubDeviceAddress);
                    m_parentDevice.RDMMessageHandler.QueueRDMMessage(
                        m_codec.Encode(getRequestContent),
                        m_parentDevice.RDMRxHandlerFunction,
                        m_parentDevice.RDMRxTimeoutHandlerFunction,
                        false);
                    return;
                }

                if (PidNumber != 0)
                {
                    // isHighPriority is passed straight to the queue; the read-back after a SET
                    // ACK passes true.
                    if ((PidCommandClass == PidCCDefines.CC_GET) || (PidCommandClass == PidCCDefines.CC_GET_SET))
                    {
                        T_RDMCodecData getRequestContent = T_RDMMessageBuilder.CreateGetRequest(PidNumber, m_RDMMessageHandler.DeviceUID, SubDeviceAddress);
                        m_RDMMessageHandler.QueueRDMMessage(
                            m_codec.Encode(getRequestContent),
                            RDMRxHandlerFunction,
                            RDMRxTimeoutHandlerFunction,
                            isHighPriority);
                    }
                }
            }

            /// <summary>
            /// Queues a GET whose parameter data are the bytes already encoded by GetOrSetData.
            /// Only GET-only PIDs flagged IsGetRequiresParamData send anything, so a GET_SET PID
            /// with that flag is skipped here.
            /// </summary>
            private void GetData(byte[] paramData, Boolean isHighPriority)
            {
                if ((IsGetOnceOnly && m_isDataObtainedAtLeastOnce) ||
                    (PidCommandClass == PidCCDefines.CC_SET))
                {
                    return;
                }

                if (IsGetRequiresParamData && (PidCommandClass == PidCCDefines.CC_GET))
                {
                    if (PidNumber != 0)
                    {
                        T_RDMCodecData getRequestContent = T_RDMMessageBuilder.CreateGetRequest(PidNumber, m_RDMMessageHandler.DeviceUID, SubDeviceAddress);
                        // The caller's bytes replace whatever parameter data CreateGetRequest set
                        // up, and IsRawData is set as in SetData.
                        getRequestContent.ParameterData = paramData;
                        getRequestContent.IsRawData = true;
                        m_RDMMessageHandler.QueueRDMMessage(
                            m_codec.Encode(getRequestContent),
                            RDMRxHandlerFunction,
                            RDMRxTimeoutHandlerFunction,
                            isHighPriority);
                    }
                }
            }
        #endregion

        #region GetSetOrData Functions

            /// <summary>
            /// Parses user text with the data type chosen below, encodes it as big-endian bytes,
            /// and sends it either as the parameter data of a GET (for parameter-requiring GET-only
            /// PIDs) or as a SET. Text that does not parse raises SetDataFailed and an alert, and
            /// nothing is sent.
            /// </summary>
            public void GetOrSetData(string data_)
            {
                byte[] returnedBytes = null;
                DataTypeDefines dataType;
                // This condition matches the one before sending, so the parse type and the choice
                // between GET and SET always agree.
                if (IsGetRequiresParamData && (PidCommandClass == PidCCDefines.CC_GET))
                {
                    dataType = DataTypeForGetCommandPd;
                }
                else
                {
                    dataType = DataType;
                }

                // A data type without a case here, such as DS_BIT_FIELD, leaves returnedBytes
                // null, and null is then passed on to GetData or SetData.
                switch (dataType)
                {
                    case DataTypeDefines.DS_ASCII:
                    {
                        // Example: "ABCDEFG" with PdlSize 4 sends 'A','B','C','D', and a PdlSize
                        // of 0 sends an empty array. Encoding.ASCII converts characters outside
                        // ASCII before the truncation.
                        byte[] stringAsByteArray = Encoding.ASCII.GetBytes(data_);
                        returnedBytes = new byte[Math.Min(stringAsByteArray.Length, PdlSize)];
                        Array.Copy(stringAsByteArray, 0, returnedBytes, 0, Math.Min(stringAsByteArray.Length, PdlSize));
                        break;
                    }
                    case DataTypeDefines.DS_NOT_DEFINED:
                    {
                        // An undefined type accepts only empty input, which gives a zero-length
                        // payload.
                        if (data_ == string.Empty)
                        {
                            returnedBytes = new byte[0];
                        }
                        else
                        {
                            AlertTryingToSetInvalidDataType("DS_NOT_DEFINED", data_);
                            return;
                        }
                        break;
                    }
                    case DataTypeDefines.DS_SIGNED_BYTE:
                    {
                        sbyte sbyteValue;
                        if (sbyte.TryParse(data_, out sbyteValue))
                        {
                            returnedBytes = new byte[1];
                            // The cast keeps the two's-complement bit pattern, so -2 is sent as
                            // 0xFE.
                            returnedBytes[0] = (byte)sbyteValue;
                        }
                        else
                        {
                            AlertTryingToSetInvalidDataType("DS_SIGNED_BYTE", data_);
                            return;
                        }
                        break;
                    }
                    case DataTypeDefines.DS_SIGNED_DWORD:
                    {
                        int intValue;
                        if (Int32.TryParse(data_, out intValue))
                        {
                            // RDM numbers are big-endian, so on a little-endian host the
                            // BitConverter bytes are reversed. Example: 258 becomes 0x00 0x00 0x01
                            // 0x02.
                            if (BitConverter.IsLittleEndian)
                            {
                                returnedBytes = BitConverter.GetBytes(intValue).Reverse<byte>().ToArray();
                            }
                            else
                            {
                                returnedBytes = BitConverter.GetBytes(intValue);
                            }
                        }
                        else
                        {
                            AlertTryingToSetInvalidDataType("DS_SIGNED_DWORD", data_);
                            return;
                        }
                        break;
                    }
                    case DataTypeDefines.DS_SIGNED_WORD:
                    {
                        short shortValue;
                        if (Int16.TryParse(data_, out shortValue))
                        {
                            if (BitConverter.IsLittleEndian)
                            {
                                // Example: -2 becomes 0xFF 0xFE.
                                returnedBytes = BitConverter.GetBytes(shortValue).Reverse<byte>().ToArray();
                            }
                            else
                            {
                                returnedBytes = BitConverter.GetBytes(shortValue);
                            }
                        }
                        else
                        {
                            AlertTryingToSetInvalidDataType("DS_SIGNED_WORD", data_);
                            return;
                        }
                        break;
                    }
                    case DataTypeDefines.DS_UNSIGNED_BYTE:
                    {
                        byte byteValue;
                        // Byte.TryParse rejects values outside 0..255, so 256 raises the alert
                        // rather than wrapping round.
                        if (Byte.TryParse(data_, out byteValue))
                        {
                            returnedBytes = new byte[1];
                            returnedBytes[0] = byteValue;
                        }
                        else
                        {
                            AlertTryingToSetInvalidDataType("DS_UNSIGNED_BYTE", data_);
                            return;
                        }
                        break;
                    }
                    case DataTypeDefines.DS_UNSIGNED_DWORD:
                    {
                        uint uintValue;
                        if (UInt32.TryParse(data_, out uintValue))
                        {
                            if (BitConverter.IsLittleEndian)
                            {
                                // Example: 65536 becomes 0x00 0x01 0x00 0x00.
                                returnedBytes = BitConverter.GetBytes(uintValue).Reverse<byte>().ToArray();
                            }
                            else
                            {
                                returnedBytes = BitConverter.GetBytes(uintValue);
                            }
                        }
                        else
                        {
                            AlertTryingToSetInvalidDataType("DS_UNSIGNED_DWORD", data_);
                            return;
                        }
                        break;
                    }
                    case DataTypeDefines.DS_UNSIGNED_WORD:
                    {
                        ushort ushortValue;
                        // Example: 258 becomes 0x01 0x02; 65536 does not parse and raises the
                        // alert.
                        if (UInt16.TryParse(data_, out ushortValue))
                        {
                            if (BitConverter.IsLittleEndian)
                            {
                                returnedBytes = BitConverter.GetBytes(ushortValue).Reverse<byte>().ToArray();
                            }
                            else
                            {
                                returnedBytes = BitConverter.GetBytes(ushortValue);
                            }
                        }
                        else
                        {
                            AlertTryingToSetInvalidDataType("DS_UNSIGNED_WORD", data_);
                            return;
                        }
                        break;
                    }
                    case DataTypeDefines.REAL_TIME_CLOCK:
                    {
                        DateTime dateTimeValue;
                        // DateTime.TryParse without a format provider uses the current culture, so
                        // the accepted input formats follow the host's settings.
                        if (DateTime.TryParse(data_, out dateTimeValue))
                        {
                            // The seven bytes are year high byte, year low byte, month, day, hour,
                            // minute and second, the layout ValueToDisplay decodes.
                            returnedBytes = new byte[7];
                            byte[] yearBytes;
                            if (BitConverter.IsLittleEndian)
                            {
                                yearBytes = BitConverter.GetBytes(dateTimeValue.Year).Reverse<byte>().ToArray();
                            }
                            else
                            {
                                yearBytes = BitConverter.GetBytes(dateTimeValue.Year);
                            }
                            // After the optional reversal, the year's four bytes are big-endian on
                            // either host, so the last two hold its low 16 bits, high byte first.
                            returnedBytes[0] = yearBytes[yearBytes.Length - 2];
                            returnedBytes[1] = yearBytes[yearBytes.Length - 1];
                            returnedBytes[2] = (byte)dateTimeValue.Month;
                            returnedBytes[3] = (byte)dateTimeValue.Day;
                            returnedBytes[4] = (byte)dateTimeValue.Hour;
                            returnedBytes[5] = (byte)dateTimeValue.Minute;
                            returnedBytes[6] = (byte)dateTimeValue.Second;

                        }
                        else
                        {
                            AlertTryingToSetInvalidDataType("REAL_TIME_CLOCK", data_);
                            return;
                        }
                        break;
                    }
                }

                // Attempt to send the data to the device.
                if (IsGetRequiresParamData && (PidCommandClass == PidCCDefines.CC_GET))
                {
                    // Parameter-requiring GETs are sent at high priority.
                    GetData(returnedBytes, true);
                }
                else
                {
                    SetData(returnedBytes);
                }
            }

            /// <summary>
            /// Queues a SET carrying data_ as raw parameter data at high priority. GET-only PIDs
            /// and PID 0 send nothing and raise no event, and a command class other than SET or
            /// GET_SET raises SetDataFailed. The response or timeout handler reports success or
            /// failure later.
            /// </summary>
            public void SetData(byte[] data_)
            {
                        // Bail if the PID is read only
                if (PidCommandClass == PidCCDefines.CC_GET)
                {
                    return;
                }

                if (PidNumber != 0)
                {
                    if ((PidCommandClass == PidCCDefines.CC_SET) || (PidCommandClass == PidCCDefines.CC_GET_SET))
                    {
                        T_RDMCodecData setRequestContent = new T_RDMCodecData();
                        setRequestContent.ParameterID = PidNumber;
                        setRequestContent.DestinationUID = m_RDMMessageHandler.DeviceUID;
                        setRequestContent.SubDevice =  SubDeviceAddress;
                        setRequestContent.CommandClass = CC_Defines.SET_COMMAND;
                        setRequestContent.ParameterData = data_;
                        setRequestContent.IsRawData = true;
                      
                        // The flag is raised before queueing, so a response handled straight away
                        // still finds it.
                        m_isWaitingForSetResponse = true;
                        m_RDMMessageHandler.QueueRDMMessage(
                            m_codec.Encode(setRequestContent),
                            RDMRxHandlerFunction,
                            RDMRxTimeoutHandlerFunction,
                            true);

                        // PERFORM_SELFTEST shows the requested value at once. The previous bytes
                        // are kept so a NACK or timeout can put them back.
                        if (PidNumber == (ushort)ParameterIdDefines.PERFORM_SELFTEST)
                        {
                            m_oldData = Data;
                            Data = data_;
                            InvokeGetDataSucceeded();
                        }
                    }
                    else
                    {                        
                        // Reached only for a nonzero PID whose command class is neither GET, SET
                        // nor GET_SET.
                        InvokeSetDataFailed();
                    }
                }
            }

            /// <summary>
            /// Reports a rejected user input: SetDataFailed is raised first, then an alert naming
            /// the parameter, the type and the text.
            /// </summary>
            private void AlertTryingToSetInvalidDataType(string dataType_, string dataToSet_)
            {
                InvokeSetDataFailed();
                T_RDMAlert.RaiseAlert(AlertSource.Device,
                    "Failed to set PID " + ParameterDescription + " of data type " + dataType_ + " with data: " + dataToSet_,
                    this);
            }
        #endregion

        #region Invoke Functions

            public event EventHandler SetDataSucceeded;
            /// <summary>
            /// Raised when a pending SET is acknowledged, either by a SET ACK or by a GET ACK on
            /// this PID. The sender is this PID and the event args are null, as for the other three
            /// events.
            /// </summary>
            private void InvokeSetDataSucceeded()
            {
                EventHandler handler = SetDataSucceeded;
                if (handler != null)
                    handler(this, null);
            }

            public event EventHandler SetDataFailed;
            /// <summary>
            /// Raised for invalid input, an unsupported command class, and a SET NACK or timeout
            /// while a SET is pending.
            /// </summary>
            private void InvokeSetDataFailed()
            {
                EventHandler handler = SetDataFailed;
                if (handler != null)
                    handler(this, null);
            }

            public event EventHandler GetDataSucceeded;
            /// <summary>
            /// Raised on every Data assignment and after each GET ACK handled for this PID or for a
            /// personality description.
            /// </summary>
            internal void InvokeGetDataSucceeded()
            {
                EventHandler handler = GetDataSucceeded;

                if (PidNumber == (ushort)ParameterId.ACNW_40_SIGNAL_STRENGTH)
                {
                    if (handler != null)
                        handler(this, null);
                }

                if (handler != null)
                    handler(this, null);
            }

            public event EventHandler GetDataFailed;
            /// <summary>
            /// Raised only by a NACK to a GET.
            /// </summary>
            internal void InvokeGetDataFailed()
            {
                EventHandler handler = GetDataFailed;
                if (handler != null)
                    handler(this, null);
            }

         #endregion

        #region RDM Handler Functions

            /// <summary>
            /// Handles every response to requests queued with this object's callbacks, branching on
            /// command class and then on PortID. The branches treat PortID as the response type: 0
            /// ACK, 1 ACK_TIMER, 2 NACK_REASON, 3 ACK_OVERFLOW. Nothing in the ACK_TIMER branches
            /// requests the value again.
            /// </summary>
            public void RDMRxHandlerFunction(T_RDMCodecData receivedMessage)
            {
                if (receivedMessage.CommandClass == CC_Defines.GET_COMMAND_RESPONSE)
                {
                    
                    // RESPONSE_TYPE_ACK_TIMER
                    #region RESPONSE_TYPE_ACK_TIMER
                    if (receivedMessage.PortID == 1)
                    {
                        // Only a log line; the overflow and set-pending flags are left unchanged.
                        Console.WriteLine("Theatre::T_PID - RDMRxHandlerFunction report ACK_TIMER on GET: " + ParameterDescription + "(" + String.Format("{0:X4}", PidNumber) + ")");


                    }
                    #endregion

                    // RESPONSE_TYPE_ACK
                    #region RESPONSE_TYPE_ACK
                    else if (receivedMessage.PortID == 0)
                    {
                        // A response for this PID updates Data. A different PID is accepted only
                        // for DMX_PERSONALITY_DESCRIPTION, whose requests
                        // HandleDataForDmxPersonality queues with this object's handler.
                        if (receivedMessage.ParameterID == this.PidNumber)
                        {
                            switch (receivedMessage.ParameterID)
                            {
                                case (ushort)ParameterIdDefines.DMX_PERSONALITY:
                                    #region DMX_PERSONALITY
                                    HandleDataForDmxPersonality(receivedMessage);
                                    #endregion
                                    break;
                                case (ushort)ParameterIdDefines.BOOT_SOFTWARE_VERSION_LABEL:
                                    #region BOOT_SOFTWARE_VERSION_LABEL
                                    HandleDataForBootSoftwareVersionLabel(receivedMessage);                                    
                                    #endregion
                                    break;
                                case (ushort)ParameterIdDefines.PRODUCT_DETAIL_ID_LIST:
                                    #region PRODUCT_DETAIL_ID_LIST
                                    HandleDataForProductDetailIdList(receivedMessage);
                                    #endregion
                                    break;
                                case (ushort)ParameterIdDefines.PROXIED_DEVICE_COUNT:
                                    #region PROXIED_DEVICE_COUNT
                                    HandleDataForProxiedDeviceCount(receivedMessage);
                                    #endregion
                                    break;
                                case (ushort)ParameterIdDefines.PERFORM_SELFTEST:
                                    #region PERFORM_SELFTEST
                                    HandleDataForGetPerformSelfTest(receivedMessage);
                                    #endregion
                                    break;
                                case (ushort)ParameterIdDefines.SELF_TEST_DESCRIPTION:
                                    #region SELF_TEST_DESCRIPTION
                                    HandleDataForGetSelfTestDescription(receivedMessage);
                                    #endregion
                                    break;
                                default:
                                    // This closes a multi-part read by appending the last payload
                                    // to the chunks gathered under ACK_OVERFLOW. Example: chunks
                                    // of 3 and 3 bytes followed by an ACK of 2 give 8 bytes. With
                                    // no overflow in progress, the payload replaces Data, which
                                    // can set it to null.
                                    if (m_isOverflowInProgress && (Data != null))
                                    {
                                        Data = Data.Concat(receivedMessage.ParameterData ?? new byte[0]).ToArray();
                                    }
                                    else
                                    {
                                        Data = receivedMessage.ParameterData;
                                    }
                                    break;
                            }

                            // Clearing the flag ends the multi-part read, so the next ACK_OVERFLOW
                            // starts a fresh buffer.
                            m_isOverflowInProgress = false;
                            m_isDataObtainedAtLeastOnce = true;
                            InvokeGetDataSucceeded();

                            // A GET ACK on this PID also completes a pending SET.
                            if (m_isWaitingForSetResponse)
                            {
                                m_isWaitingForSetResponse = false;
                                InvokeSetDataSucceeded();
                            }
                        }
                        else if (receivedMessage.ParameterID == (ushort)ParameterIdDefines.DMX_PERSONALITY_DESCRIPTION)
                        {
                            // Personality descriptions leave Data alone and only rename entries in
                            // CustomSetOptions.
                            AddDmxPersonalityDescription(receivedMessage);
                            m_isDataObtainedAtLeastOnce = true;
                            InvokeGetDataSucceeded();
                        }
                        // Logged for every ACK, including those for other PIDs that changed
                        // nothing.
                        Console.WriteLine("Theatre::T_PID - RDMRxHandlerFunction report ACK on GET: " + ParameterDescription + "(" + String.Format("{0:X4}", PidNumber) + ")");
                    }
                    #endregion

                    // RESPONSE_TYPE_ACK_OVERFLOW
                    #region RESPONSE_TYPE_ACK_OVERFLOW
                    else if (receivedMessage.PortID == 3)
                    {
                        // Chunks for other PIDs are ignored apart from the log line.
                        if (receivedMessage.ParameterID == this.PidNumber)
                        {
                            // Overflow chunks are appended to the earlier chunks of the same read.
                            // The first chunk of a fresh multi-part read replaces whatever Data
                            // held before.
                            if (!m_isOverflowInProgress || (Data == null) || (Data.Count() == 0))
                            {
                                m_isOverflowInProgress = true;
                                Data = receivedMessage.ParameterData;
                            }
                            else
                            {
                                byte[] concatDataArray = Data;
                                byte[] rxDataArray = receivedMessage.ParameterData;
                                // Each chunk is joined by copying both arrays into a new one, and
                                // the Data setter raises GetDataSucceeded for each chunk.
                                Data = new byte[concatDataArray.Length + rxDataArray.Length];
                                System.Buffer.BlockCopy(concatDataArray, 0, Data, 0, concatDataArray.Length);
                                System.Buffer.BlockCopy(rxDataArray, 0, Data, concatDataArray.Length, rxDataArray.Length);
                            }
                        }

                        Console.WriteLine("Theatre::T_PID - RDMRxHandlerFunction report ACK_OVERFLOW on GET: " + ParameterDescription + "(" + String.Format("{0:X4}", PidNumber) + ")");
                    }
                    #endregion
                    // RESPONSE_TYPE_NACK_REASON
                    else if (receivedMessage.PortID == 2)
                    {
                        // A NACK abandons the multi-part read. Data keeps the bytes gathered so
                        // far until the next read replaces them.
                        m_isOverflowInProgress = false;
                        InvokeGetDataFailed();
                        Console.WriteLine("Theatre::T_PID - RDMRxHandlerFunction report NACK on GET: " + ParameterDescription + "(" + String.Format("{0:X4}", PidNumber) + ")");
                    }
                }
                else if (receivedMessage.CommandClass == CC_Defines.SET_COMMAND_RESPONSE)
                {
                    // RESPONSE_TYPE_ACK_TIMER
                    if (receivedMessage.PortID == 1)
                    {
                        // ACK_TIMER here, and ACK_OVERFLOW below, are only logged, and a pending
                        // SET stays pending until a later ACK, NACK or timeout.
                        Console.WriteLine("Theatre::T_PID - RDMRxHandlerFunction report ACK_TIMER on SET: " + ParameterDescription + "(" + String.Format("{0:X4}", PidNumber) + ")");
                    }
                    // RESPONSE_TYPE_ACK
                    else if (receivedMessage.PortID == 0)
                    {
                        // Success is reported before the read-back is queued, so subscribers see
                        // SetDataSucceeded before the fresh value arrives.
                        if (m_isWaitingForSetResponse)
                        {
                            m_isWaitingForSetResponse = false;
                            InvokeSetDataSucceeded();
                        }

                        
                        // Reads the value back at high priority. GetData's guards skip this for
                        // SET-only, parameter-requiring and already-read once-only PIDs.
                        GetData(true);
                        
                        Console.WriteLine("Theatre::T_PID - RDMRxHandlerFunction report ACK on SET: " + ParameterDescription + "(" + String.Format("{0:X4}", PidNumber) + ")");
                    }
                    // RESPONSE_TYPE_ACK_OVERFLOW
                    else if (receivedMessage.PortID == 3)
                    {
                        Console.WriteLine("Theatre::T_PID - RDMRxHandlerFunction report ACK_OVERFLOW on SET: " + ParameterDescription + "(" + String.Format("{0:X4}", PidNumber) + ")");
                    }
                    // RESPONSE_TYPE_NACK_REASON
                    else if (receivedMessage.PortID == 2)
                    {
                        Console.WriteLine("Theatre::T_PID - RDMRxHandlerFunction report NACK on SET: " + ParameterDescription + "(" + String.Format("{0:X4}", PidNumber) + ")");

                            // The alert names the NACK reason by casting the code to the reason
                            // enumeration.
                            T_RDMAlert.RaiseAlert(AlertSource.Device, "Responder returned NACK: " +
                                ((ResponseNackReasonCodeDefines)receivedMessage.NackReasonCode).ToString() + " on SET: " +
                                (this.ParameterDescription) +
                                " (0x" + String.Format("{0:X4}", this.PidNumber) +
                                ")");
                        

                        if (m_isWaitingForSetResponse)
                        {
                            m_isWaitingForSetResponse = false;
                            InvokeSetDataFailed();
                        }
                        // Unlike the timeout path, this restore does not check the command class.
                        if (PidNumber == (ushort)ParameterIdDefines.PERFORM_SELFTEST)
                        {
                            Data = m_oldData;
                            InvokeGetDataSucceeded();
                        }

                    }

                }
                
                // Runs after every response, whichever branch was taken.
                DebugNackReasonIfAvailable(receivedMessage);
            }
            
            /// <summary>
            /// Handles the GET response data for the Dmx Personality
            /// </summary>
            /// <param name="receivedMessage"></param>
            private void HandleDataForDmxPersonality(T_RDMCodecData receivedMessage)
            {
                // Check if this is the first time this message arrives, initializes CustomSetOptions
                if (CustomSetOptions.ContainsKey("0: <Attempting to retrieve description...>"))
                {
                    // The '0:' placeholder key marks that descriptions have not been requested
                    // yet. For N personalities, this loop adds placeholders '1:' to 'N:' and
                    // queues one low-priority DMX_PERSONALITY_DESCRIPTION GET per personality,
                    // each answered through this object's handler. Example: 3 personalities add
                    // three placeholders and queue three requests.
                    for (int personalityNumber = 1; personalityNumber <= receivedMessage.DMX_PERSONALITY_NUMBER_OF_PERSONALITIES; personalityNumber++)
                    {
                        // Creates custom descriptors that show that the program is attempting to retrieve information
                        string customDescriptor = String.Format("{0}: <Attempting to retrieve description...>",personalityNumber);
                        CustomSetOptions.Add(customDescriptor, (ushort)personalityNumber);
                        T_RDMCodecData tempCodec = T_RDMMessageBuilder.CreateGetRequest(ParameterIdDefines.DMX_PERSONALITY_DESCRIPTION, m_RDMMessageHandler.DeviceUID, this.SubDeviceAddress);
                        tempCodec.DMX_PERSONALITY_DESCRIPTION = (byte)personalityNumber;
                        m_RDMMessageHandler.QueueRDMMessage(m_codec.Encode(tempCodec),
                            RDMRxHandlerFunction,
                            RDMRxTimeoutHandlerFunction,
                            false);
                    }
                    // The marker is removed only when at least one placeholder was added. With
                    // zero personalities it stays, and the next DMX_PERSONALITY response repeats
                    // the check.
                    if (CustomSetOptions.Count > 1)
                    {
                        // Get's rid of the temp descriptor, if it is no longer necessary
                        CustomSetOptions.Remove("0: <Attempting to retrieve description...>");
                    }
                }
                
                // Data holds a single byte, the current personality number.
                Data = new byte[1];
                Data[0] = receivedMessage.DMX_PERSONALITY_CURRENT_PERSONALITY;
                // Each DMX_PERSONALITY response also queues a DEVICE_INFO request to the parent
                // device.
                RefreshDeviceInfo();
            }

            /// <summary>
            /// Queues a low-priority DEVICE_INFO GET whose response goes to the parent device's
            /// handler, not to this PID.
            /// </summary>
            private void RefreshDeviceInfo()
            {
                T_RDMCodecData tempCodec = T_RDMMessageBuilder.CreateGetRequest(ParameterIdDefines.DEVICE_INFO, m_RDMMessageHandler.DeviceUID, this.SubDeviceAddress);
                
                m_parentDevice.RDMMessageHandler.QueueRDMMessage(
                    m_codec.Encode(tempCodec),
                    m_parentDevice.RDMRxHandlerFunction,
                    m_parentDevice.RDMRxTimeoutHandlerFunction,
                    false);
            }

            /// <summary>
            /// Receives a GET response from a GET request for the datasets that represent DMX_PERSONALITY_DESCRIPTION
            /// Modifies the received data to be a description of the data to be read by the user.
            /// </summary>
            /// <param name="receivedMessage"></param>
            private void AddDmxPersonalityDescription(T_RDMCodecData receivedMessage)
            {
                // Only a reply whose personality still has a placeholder is used, so duplicate or
                // unrequested replies change nothing.
                byte personalityNumber = receivedMessage.DMX_PERSONALITY_DESCRIPTION_PERSONALITY_REQUESTED;
                string customDescriptor = String.Format("{0}: <Attempting to retrieve description...>", (int)personalityNumber);
                if (CustomSetOptions.ContainsKey(customDescriptor))
                {
                    int slotCount = receivedMessage.DMX_PERSONALITY_DESCRIPTION_SLOT;
                    string description = "<No description available>";
                    if (receivedMessage.DMX_PERSONALITY_DESCRIPTION_DESCRIPTION != string.Empty)
                    {
                        description = receivedMessage.DMX_PERSONALITY_DESCRIPTION_DESCRIPTION;
                    }
                    // Example: personality 2 with description 'Basic' and 5 slots gives '2: Basic
                    // (5 slots)', mapped to 2. An empty description becomes '<No description
                    // available>'.
                    string newDescriptor = String.Format("{0}: {1} ({2} slots)",personalityNumber,description,slotCount);

                    CustomSetOptions.Add(newDescriptor, (ushort)personalityNumber);

                    // After the Add there are at least two entries, so the placeholder is removed
                    // here.
                    if (CustomSetOptions.Count > 1)
                    {
                        CustomSetOptions.Remove(customDescriptor);
                    }
                }


                
            }

            private void HandleDataForBootSoftwareVersionLabel(T_RDMCodecData receivedMessage)
            {
                // ValueToDisplay equals 'N/A' when Data currently decodes to that exact text. In
                // that case the label replaces Data; otherwise ': label' is appended to the
                // existing bytes, so '1.2' becomes '1.2: B3'.
                if (ValueToDisplay == "N/A")
                {
                    // Copies Raw Data like before
                    String rawData = receivedMessage.BOOT_SOFTWARE_VERSION_LABEL;
                    Data = Encoding.ASCII.GetBytes(rawData);
                }
                else
                {
                    // Concatenates HALBoot Software Label to the End of the PID retrieved
                    string labelToAdd = ": " + receivedMessage.BOOT_SOFTWARE_VERSION_LABEL;
                    byte[] dataToAdd = Encoding.ASCII.GetBytes(labelToAdd);
                    byte[] concatDataArray = Data;
                    Data = new byte[concatDataArray.Length + dataToAdd.Length];
                    System.Buffer.BlockCopy(concatDataArray, 0, Data, 0, concatDataArray.Length);
                    System.Buffer.BlockCopy(dataToAdd, 0, Data, concatDataArray.Length, dataToAdd.Length);
                }
            }

            /// <summary>
            /// Builds one enumeration name per detail ID, separated by newlines. If a conversion
            /// throws, an alert is raised and the loop moves on.
            /// </summary>
            private void HandleDataForProductDetailIdList(T_RDMCodecData receivedMessage)
            {
                string productDetails = string.Empty;
                foreach (ushort productDetail in receivedMessage.PRODUCT_DETAIL_ID_LIST)
                {
                    try
                    {
                        string currentProductDetails = ((ProductDetailDefines)productDetail).ToString();
                        if (productDetails == string.Empty)
                        {
                            productDetails += currentProductDetails;
                        }
                        else
                        {
                            productDetails += string.Format("\n{0}", currentProductDetails);
                        }
                    }
                    catch
                    {
                        T_RDMAlert.RaiseAlert(AlertSource.Device, "RDM Implementation Error: Declared a non-supported product detail ID list - continuing", m_RDMMessageHandler.DeviceUID);
                    }
                }

                // Data is replaced only when it currently displays 'N/A' and at least one name was
                // built; otherwise it keeps its earlier value.
                if (ValueToDisplay == "N/A")
                {
                    if (productDetails != string.Empty)
                    {
                        Data = Encoding.ASCII.GetBytes(productDetails);
                    }
                }
            }

            /// <summary>
            /// Stores the device count big-endian, in the byte width of
            /// PROXIED_DEVICE_COUNT_DEVCOUNT. It then decides whether the proxied device list must
            /// be fetched through the parent device.
            /// </summary>
            internal void HandleDataForProxiedDeviceCount(T_RDMCodecData receivedMessage)
            {
                byte[] data;
                if (BitConverter.IsLittleEndian)
                {
                    data = BitConverter.GetBytes(receivedMessage.PROXIED_DEVICE_COUNT_DEVCOUNT).Reverse<byte>().ToArray();
                }
                else
                {
                    data = BitConverter.GetBytes(receivedMessage.PROXIED_DEVICE_COUNT_DEVCOUNT);
                }
                Data = data;
                // Example: with 3 known children, DEVCOUNT 4 and LISTCHANGE 0 raise a warning
                // alert and request PROXIED_DEVICES. LISTCHANGE 1 requests it without an alert. A
                // matching count with LISTCHANGE 0, or any other LISTCHANGE value, requests
                // nothing.
                if (receivedMessage.PROXIED_DEVICE_COUNT_LISTCHANGE == 0 && m_parentDevice.ChildrenNodes.Count != receivedMessage.PROXIED_DEVICE_COUNT_DEVCOUNT)
                {
                    T_RDMAlert.RaiseAlert(AlertSource.Device, "Warning: PROXIED_DEVICE_COUNT returns LISTCHANGE = 0, but the number of known proxied devices does not equal the DEVCOUNT returned. Requesting for PROXIED_DEVICES.", m_parentDevice);
                    // Request PROXIED_DEVICES to get the list of devices
                    T_RDMCodecData tempCodec = T_RDMMessageBuilder.CreateGetRequest(ParameterIdDefines.PROXIED_DEVICES, m_RDMMessageHandler.DeviceUID, this.SubDeviceAddress);
                    m_parentDevice.RDMMessageHandler.QueueRDMMessage(
                        m_codec.Encode(tempCodec),
                        m_parentDevice.RDMRxHandlerFunction,
                        m_parentDevice.RDMRxTimeoutHandlerFunction,
                        false);
                }
                else if (receivedMessage.PROXIED_DEVICE_COUNT_LISTCHANGE == 1)
                {
                    T_RDMCodecData tempCodec = T_RDMMessageBuilder.CreateGetRequest(ParameterIdDefines.PROXIED_DEVICES, m_RDMMessageHandler.DeviceUID, this.SubDeviceAddress);
                    m_parentDevice.RDMMessageHandler.QueueRDMMessage(
                        m_codec.Encode(tempCodec),
                        m_parentDevice.RDMRxHandlerFunction,
                        m_parentDevice.RDMRxTimeoutHandlerFunction,
                        false);
                }
            }

            /// <summary>
            /// Stores the one-byte result as the ASCII text False or True. Any other value stores
            /// an error text and raises an alert.
            /// </summary>
            private void HandleDataForGetPerformSelfTest(T_RDMCodecData receivedMessage)
            {
                if (receivedMessage.PERFORM_SELFTEST == 0x00) //False
                {
                    Data = Encoding.ASCII.GetBytes("False");
                }
                else if (receivedMessage.PERFORM_SELFTEST == 0x01) //True
                {
                    Data = Encoding.ASCII.GetBytes("True");
                }
                else
                {
                    Data = Encoding.ASCII.GetBytes("Error: Invalid response");
                    T_RDMAlert.RaiseAlert(AlertSource.Device, "RDM Responder Implementation Error, Returned a non-valid response for GET PERFORM_SELFTEST", this);
                }
            }


            /// <summary>
            /// Example: test 3 labelled 'Lamp' gives 'Self-test #3: Lamp', stored as ASCII in Data.
            /// </summary>
            private void HandleDataForGetSelfTestDescription(T_RDMCodecData receivedMessage)
            {
                string textResponse = String.Format("Self-test #{0}: {1}", 
                    receivedMessage.SELF_TEST_DESCRIPTION_COUNT_REQUESTED, 
                    receivedMessage.SELF_TEST_DESCRIPTION_TEXT_LABEL);
                Data = Encoding.ASCII.GetBytes(textResponse);
            }

            #region RDMRxTimeoutHandlerFunction

                /// <summary>
                /// Called by the queue when no response arrived. It ends any multi-part read, fails
                /// a pending SET, and restores a PERFORM_SELFTEST value that was shown early.
                /// </summary>
                public void RDMRxTimeoutHandlerFunction(LantevioTimeoutTypes timeoutType, object information)
                {
                    // A read that ends here leaves no earlier parts for the next one to join.
                    m_isOverflowInProgress = false;
                    if (m_isWaitingForSetResponse)
                    {
                        m_isWaitingForSetResponse = false;
                        InvokeSetDataFailed();
                    }

                    // PerformSelfTest is userEditable and goes back to its cached copy if it fails
                    if ((PidNumber == (ushort)ParameterIdDefines.PERFORM_SELFTEST) && 
                        (PidCommandClass == PidCCDefines.CC_SET))
                    {
                        Data = m_oldData;
                        InvokeGetDataSucceeded();
                    }

                    // Mark parent device as offline
                    if (m_parentDevice != null)
                    {
                        // A timeout on any one PID marks the whole device offline. The null check
                        // covers a PID whose Dispose has already run.
                        m_parentDevice.MarkDeviceOffline();
                    }

                    Console.WriteLine("Theatre::T_PID - Timeout on PID " + ParameterDescription);
                }
            #endregion

            /// <summary>
            /// Logs a NACK with readable PID and reason names; if a lookup throws, the name falls
            /// back to 'Unknown'.
            /// </summary>
            private void DebugNackReasonIfAvailable(T_RDMCodecData receivedMessage)
            {
                // RESPONSE_TYPE_NACK_REASON
                if (receivedMessage.PortID == 2)
                {
                    String pidName;
                    try
                    {
                        pidName = ((ParameterIdDefines)receivedMessage.ParameterID).ToString();
                    }
                    catch
                    {
                        pidName = "Unknown";                 
                    }

                    String nackReason;
                    try
                    {
                        nackReason = ((ResponseNackReasonCodeDefines)receivedMessage.NackReasonCode).ToString();
                    }
                    catch
                    {
                        nackReason = "Unknown";
                    }

                    string commandClass;
                    // Any command class other than GET_COMMAND_RESPONSE is logged as SET.
                    if (receivedMessage.CommandClass == CC_Defines.GET_COMMAND_RESPONSE)
                    {
                        commandClass = "GET";
                    }
                    else
                    {
                        commandClass = "SET";
                    }
                    Console.WriteLine("Theatre::T_RDMDevice - RDMRxHandlerFunction report NACK on " + commandClass + ": PID " + pidName + " with Reason " + nackReason);
                }
            }

            #region Constructors
                /// <summary>
                /// Creates a PID numbered 0, for which GetData and SetData send nothing until
                /// PidNumber is assigned.
                /// </summary>
                internal T_PID(ushort subDeviceAddress, T_RDMMessageHandler messageHandler, T_RDMDevice parentDevice)
                    : this(subDeviceAddress, 0, messageHandler, parentDevice)
                {
                    
                }
                /// <summary>
                /// Encoder for every request this object queues. It is initialised with the object,
                /// before either constructor body runs.
                /// </summary>
                private T_RDMCodec m_codec = new T_RDMCodec();

                /// <summary>
                /// Only stores the addressing and the references; the command class, data types and
                /// description are filled in afterwards through the public and internal members.
                /// </summary>
                internal T_PID(ushort subDeviceAddress, ushort pidNumber, T_RDMMessageHandler messageHandler, T_RDMDevice parentDevice)
                {
                    SubDeviceAddress = subDeviceAddress;
                    PidNumber = pidNumber;
                    m_RDMMessageHandler = messageHandler;
                    m_parentDevice = parentDevice;
                }
        #endregion
        
        #endregion
        #region HelperFunctions
         
            public override string ToString()
            {
                // The UID is printed as 12 hex digits, so 0x1234 shows as 000000001234.
                return "UID: " + String.Format("{0:X12}", m_RDMMessageHandler.DeviceUID) + " PID: " + ParameterDescription;
            }

            /// <summary>
            /// Decodes Data by DataType into text, and null Data gives an empty string. Multi-byte
            /// values are read big-endian and each is followed by a space. Bytes left over after
            /// the last full word or dword are ignored, so five DS_UNSIGNED_DWORD bytes show one
            /// value.
            /// </summary>
            public string ValueToDisplay
            {
                get
                {
                    String returnString = "";
                    if (this.Data != null)
                    {
                        switch (this.DataType)
                        {
                            case DataTypeDefines.DS_ASCII:
                                returnString += ConvertToString(this.Data);
                                break;
                            case DataTypeDefines.DS_BIT_FIELD:
                                // Each byte is shown as eight bits, most significant bit first.
                                returnString += String.Join("", this.Data.Select(b => Convert.ToString(b, 2).PadLeft(8, '0')).ToArray());
                                break;
                            case DataTypeDefines.DS_NOT_DEFINED:
                                returnString += "Data Type not Defined";
                                break;
                            // Example: byte 0xFE shows as -2 here and as 254 under
                            // DS_UNSIGNED_BYTE.
                            case DataTypeDefines.DS_SIGNED_BYTE:
                                for (int i = 0; i < this.Data.Length; i++)
                                {
                                    returnString += (short)((sbyte)this.Data[i]) + " ";
                                }
                                break;
                            case DataTypeDefines.DS_SIGNED_DWORD:
                                for (int i = 0; i < this.Data.Length / 4; i++)
                                {
                                    // The top byte shifted by 24 lands in the int sign bit, so
                                    // 0xFF 0xFF 0xFF 0xFE reads as -2.
                                    int dataTemp = (this.Data[i * 4] << 24) + (this.Data[i * 4 + 1] << 16) + (this.Data[i * 4 + 2] << 8) + this.Data[i * 4 + 3];
                                    returnString += dataTemp + " ";
                                }
                                break;
                            case DataTypeDefines.DS_SIGNED_WORD:
                                for (int i = 0; i < (this.Data.Length) / 2; i++)
                                {
                                    // The cast to short applies the sign: 0xFF 0xFE first sums to
                                    // 65534, then becomes -2.
                                    int dataTemp = (short)((this.Data[i * 2] << 8) + this.Data[i * 2 + 1]);
                                    returnString += dataTemp + " ";
                                }
                                break;
                            case DataTypeDefines.DS_UNSIGNED_BYTE:
                                for (int i = 0; i < this.Data.Length; i++)
                                {
                                    returnString += (short)(this.Data[i]) + " ";
                                }
                                break;
                            case DataTypeDefines.DS_UNSIGNED_DWORD:
                                for (int i = 0; i < this.Data.Length / 4; i++)
                                {
                                    UInt32 dataTemp = ((UInt32)this.Data[i * 4] << 24) + ((UInt32)this.Data[i * 4 + 1] << 16) + ((UInt32)this.Data[i * 4 + 2] << 8) + this.Data[i * 4 + 3];
                                    returnString += dataTemp + " ";
                                }
                                break;
                            case DataTypeDefines.DS_UNSIGNED_WORD:
                                for (int i = 0; i < (this.Data.Length) / 2; i++)
                                {
                                    UInt32 dataTemp = ((UInt32)(this.Data[i * 2]) << 8) + this.Data[i * 2 + 1];
                                    returnString += dataTemp + " ";
                                }
                                break;
                            case DataTypeDefines.REAL_TIME_CLOCK:
                                // Needs at least seven bytes in the layout GetOrSetData writes,
                                // and a field outside its calendar range makes the DateTime
                                // constructor throw.
                                int year = (Data[0] << 8) + Data[1];
                                int month = Data[2];
                                int day = Data[3];
                                int hour = Data[4];
                                int minute = Data[5];
                                int second = Data[6];
                                DateTime rtcTime = new DateTime(year, month, day, hour, minute, second);
                                returnString += rtcTime.ToString();
                                break;
                        }
                    }
                    return returnString;
                }
            }

            /// <summary>
            /// Decodes ASCII up to the first zero byte, so 'A','B',0,'C' gives 'AB'. When there is
            /// no zero, or the first byte is zero, the whole array is decoded.
            /// </summary>
            private string ConvertToString(byte[] input_)
            {
                byte[] trimmedData = new byte[0];
                for (int i = 0; i < input_.Length; i++)
                {
                    if (input_[i] == 0)
                    {
                        if (i == input_.Length)
                        {
                            break;
                        }
                        else
                        {
                            trimmedData = input_.Take(i).ToArray<byte>();
                        }
                        break;
                    }
                }
                if (trimmedData.Length != 0)
                    return Encoding.ASCII.GetString(trimmedData);
                else
                    return Encoding.ASCII.GetString(input_);
            }

            /// <summary>
            /// Builds a multi-line summary of the definition and current value. Its number decoding
            /// mirrors ValueToDisplay, but ASCII is decoded whole, without stopping at a zero byte.
            /// </summary>
            public string PrintClass()
            {
                string output = ParameterDescription;
                output += " (" + String.Format("{0:X4}", PidNumber) + ")\n";
                output += "Data Type: " + Enum.GetName(typeof(DataTypeDefines), DataType) + "\n";
                output += "Get/Set: " + Enum.GetName(typeof(PidCCDefines), PidCommandClass) + "\n";
                output += "Max Valid: " + ValidMaximum + ", Min Valid: " + ValidMinimum + ", ";
                output += "Default: " + DefaultValue + "\n";
                output += "Data[" + PdlSize + "]: ";
                if (this.Data != null)
                {
                    switch (this.DataType)
                    {
                        case DataTypeDefines.DS_ASCII:
                            output += Encoding.ASCII.GetString(this.Data);
                            break;
                        case DataTypeDefines.DS_BIT_FIELD:
                            output += String.Format("{0:1" + (this.Data.Length * 8) + "}", this.Data);
                            break;
                        case DataTypeDefines.DS_NOT_DEFINED:
                            output += "Data Type not Defined";
                            break;
                        case DataTypeDefines.DS_SIGNED_BYTE:
                            for (int i = 0; i < this.Data.Length; i++)
                            {
                                output += (short)((sbyte)this.Data[i]) + " ";
                            }
                            break;
                        case DataTypeDefines.DS_SIGNED_DWORD:
                            for (int i = 0; i < this.Data.Length / 4; i++)
                            {
                                int dataTemp = (this.Data[i * 4] << 24) + (this.Data[i * 4 + 1] << 16) + (this.Data[i * 4 + 2] << 8) + this.Data[i * 4 + 3];
                                output += dataTemp + " ";
                            }
                            break;
                        case DataTypeDefines.DS_SIGNED_WORD:
                            for (int i = 0; i < (this.Data.Length) / 2; i++)
                            {
                                int dataTemp = (short)((this.Data[i * 2] << 8) + this.Data[i * 2 + 1]);
                                output += dataTemp + " ";
                            }
                            break;
                        case DataTypeDefines.DS_UNSIGNED_BYTE:
                            for (int i = 0; i < this.Data.Length; i++)
                            {
                                output += (short)(this.Data[i]) + " ";
                            }
                            break;
                        case DataTypeDefines.DS_UNSIGNED_DWORD:
                            for (int i = 0; i < this.Data.Length / 4; i++)
                            {
                                UInt32 dataTemp = ((UInt32)this.Data[i * 4] << 24) + ((UInt32)this.Data[i * 4 + 1] << 16) + ((UInt32)this.Data[i * 4 + 2] << 8) + this.Data[i * 4 + 3];
                                output += dataTemp + " ";
                            }
                            break;
                        case DataTypeDefines.DS_UNSIGNED_WORD:
                            for (int i = 0; i < (this.Data.Length) / 2; i++)
                            {
                                UInt32 dataTemp = ((UInt32)(this.Data[i * 2]) << 8) + this.Data[i * 2 + 1];
                                output += dataTemp + " ";
                            }
                            break;
                        case DataTypeDefines.REAL_TIME_CLOCK:
                            int year = (Data[0] << 8) + Data[1];
                            int month = Data[2];
                            int day = Data[3];
                            int hour = Data[4];
                            int minute = Data[5];
                            int second = Data[6];
                            DateTime rtcTime = new DateTime(year, month, day, hour, minute, second);
                            output += rtcTime.ToString();
                            break;
                    }
                }
                return output;
            }
        #endregion

            /// <summary>
            /// Only drops the parent reference; the timeout handler checks for null before using
            /// it.
            /// </summary>
            public void Dispose()
            {
                m_parentDevice = null;
            }
    }
}
