namespace Theatre
{
    using System;
    using Program;
    using CommonLibrary;

    /// <summary>
    /// This class encapsulates all the logic for sensors.
    /// This implements TE-1.0(01), Page 69, Section 7.3.4.  
    /// </summary>
    public class T_Sensor : INotifyPropertyChangedWrapper, ISensor
    {
        #region Variables
        /// <summary>
        /// The sensor number
        /// </summary>
        public byte SensorNumber;

        /// <summary>
        /// The type of sensor it is.
        /// </summary>
        public SensorTypeDefines Type;

        /// <summary>
        /// The units that the sensor is measuring
        /// </summary>
        public SensorUnitDefines Unit;

        /// <summary>
        /// The prefix relating to the units.  
        /// i.e: milli, centi, etc..
        /// </summary>
        public SensorUnitPrefixDefines Prefix;

        private double? m_rangeMin;
        /// <summary>
        /// The min range of the sensor
        /// </summary>
        public double? RangeMin
        {
            get { return m_rangeMin; }
            private set { m_rangeMin = value; NotifyPropertyChanged("RangeMin"); }
        }

        private double? m_rangeMax;
        /// <summary>
        /// The max range of the sensor
        /// </summary>
        public double? RangeMax
        {
            get { return m_rangeMax; }
            private set { m_rangeMax = value; NotifyPropertyChanged("RangeMax"); }
        }

        private double? m_normalMin;
        /// <summary>
        /// The normal min value of the sensor
        /// </summary>
        public double? NormalMin
        {
            get { return m_normalMin; }
            private set { m_normalMin = value; NotifyPropertyChanged("NormalMin"); }
        }

        private double? m_normalMax;
        /// <summary>
        /// The normal max range of the sensor
        /// </summary>
        public double? NormalMax
        {
            get { return m_normalMax; }
            private set { m_normalMax = value; NotifyPropertyChanged("NormalMax"); }
        }

        private double? m_presentValue;
        /// <summary>
        /// The present value of the sensor
        /// </summary>
        public double? PresentValue
        {
            get { return m_presentValue; }
            private set 
            { 
                m_presentValue = value;
                NotifyPropertyChanged("PresentValue");

                // The alarm only works when both normal limits are known.
                if (this.NormalMin != null && this.NormalMax != null)
                {
                    // A reading outside the range sets the alarm once and clears acknowledgement;
                    // the flag prevents it being cleared again on later out-of-range readings.
                    if (!this.m_isOutOfRange && ((m_presentValue < this.NormalMin) || (m_presentValue > this.NormalMax)))
                    {
                        this.m_isOutOfRange = true;
                        this.IsSensorAlarmUserAcknowledged = false;
                    }

                    if (m_isOutOfRange)
                    {
                        // Recovery needs a reading strictly inside the range; a value equal to a
                        // limit is neither out nor recovered, so the alarm keeps its state.
                        if ((m_presentValue > this.NormalMin) && (m_presentValue < this.NormalMax))
                        {
                            this.m_isOutOfRange = false;
                            // Returning inside the range acknowledges the alarm automatically.
                            this.IsSensorAlarmUserAcknowledged = true;
                        }
                    }
                }
            }
        }

        private double? m_lowestDetected;
        /// <summary>
        /// The lowest detected value
        /// </summary>
        public double? LowestDetected
        {
            get { return m_lowestDetected; }
            private set { m_lowestDetected = value; NotifyPropertyChanged("LowestDetected"); }
        }

        private double? m_highestDetected;
        /// <summary>
        /// The highest detected value
        /// </summary>
        public double? HighestDetected
        {
            get { return m_highestDetected; }
            private set { m_highestDetected = value; NotifyPropertyChanged("HighestDetected"); }
        }

        private double? m_recordedValue;
        /// <summary>
        /// The recorded value
        /// </summary>
        public double? RecordedValue
        {
            get { return m_recordedValue; }
            private set { m_recordedValue = value; NotifyPropertyChanged("RecordedValue"); }
        }

        private string m_description;
        /// <summary>
        /// The description of the sensor
        /// </summary>
        public string Description
        {
            get { return m_description; }
            private set { m_description = value; NotifyPropertyChanged("Description"); }
        }

        /// <summary>
        /// Does the sensor supported recorded value.
        /// </summary>
        public bool IsRecordedValueSupported { get; private set; }

        /// <summary>
        /// Does the sensor support lowest and highest detected value.  
        /// </summary>
        public bool IsLowestHighestDetectedSupported { get; private set; }

        /// <summary>
        /// Is the sensors user alarm acknowledged
        /// </summary>
        public bool IsSensorAlarmUserAcknowledged
        {
            get { return m_isSensorAlarmUserAcknowledged; }
            set { m_isSensorAlarmUserAcknowledged = value; NotifyPropertyChanged("IsSensorAlarmUserAcknowledged"); }
        }

        /// <summary>
        /// Starts acknowledged because no alarm has been raised yet.
        /// </summary>
        private bool m_isSensorAlarmUserAcknowledged = true;
        /// <summary>
        /// This is the codec used for encoding and decoding RDM messages.
        /// </summary>
        private T_RDMCodec m_codec = new T_RDMCodec();

        /// <summary>
        /// the device Uid
        /// </summary>
        private ulong m_deviceUid;

        /// <summary>
        /// this subdevice address.  will be '0' if this is not a actually a subdevice
        /// </summary>
        private ushort m_subDeviceAddress;

        private T_RDMDevice m_device;

        /// <summary>
        /// This holds the prev val for high and low alarms 
        /// </summary>
        private bool m_isOutOfRange;

        /// <summary>
        /// The object to queue and send RDM messages
        /// </summary>
        private T_RDMMessageHandler m_RDMMessageHandler;
        #endregion Variables

        #region Constructor
        /// <summary>
        /// Constructor for a sensor.
        /// </summary>
        /// <param name="sensorNumber_">The number of the sensor</param>
        /// <param name="type_">The type of the sensor</param>
        /// <param name="unit_">The unit the sensor is measuring</param>
        /// <param name="prefix_">The prefix used on the units (i.e: milli, centi, etc...)</param>
        /// <param name="rangeMin_">The minimum range of the sensor</param>
        /// <param name="rangeMax_">The maximum in the range of the sensor</param>
        /// <param name="normalMin_">The normal minimum of the sensor</param>
        /// <param name="normalMax_">The normal maximum of the sensor</param>
        /// <param name="featureSupported_">The features supported by the sensor</param>
        /// <param name="description_">The description of the sensors</param>
        /// <param name="rdmMessageHandler">The message handler for rdm messages</param>
        /// <param name="subDeviceAddress">The subdevice address for the device</param>
        public T_Sensor(byte sensorNumber_,
                        byte type_,
                        byte unit_,
                        byte prefix_,
                        short? rangeMin_,
                        short? rangeMax_,
                        short? normalMin_,
                        short? normalMax_,
                        byte featureSupported_,
                        string description_,
                        T_RDMMessageHandler rdmMessageHandler,
                        ushort subDeviceAddress,
                        T_RDMDevice device)
        {
            SensorNumber = sensorNumber_;
            Type = (SensorTypeDefines)type_;
            Unit = (SensorUnitDefines)unit_;
            Prefix = (SensorUnitPrefixDefines)prefix_;

            // short.MinValue for a minimum and short.MaxValue for a maximum mean the limit is not
            // given, so they become null and skip scaling.
            RangeMin = (rangeMin_ == short.MinValue) ? null : ScaleValuesBasedOnUnitPrefix(rangeMin_);
            RangeMax = (rangeMax_ == short.MaxValue)  ? null : ScaleValuesBasedOnUnitPrefix(rangeMax_);
            NormalMin = (normalMin_ == short.MinValue) ? null : ScaleValuesBasedOnUnitPrefix(normalMin_);
            NormalMax = (normalMax_ == short.MaxValue) ? null : ScaleValuesBasedOnUnitPrefix(normalMax_);
            // Bit 0 of the feature byte means recorded value is supported; bit 1 means lowest and
            // highest detected are supported.
            if ((featureSupported_ & 0x01) == 0x01)
            {
                IsRecordedValueSupported = true;
            }
            if ((featureSupported_ & 0x02) == 0x02)
            {
                IsLowestHighestDetectedSupported = true;
            }
            Description = description_;

            m_RDMMessageHandler = rdmMessageHandler;
            // The UID is taken from the message handler, so sensor requests go to the same device
            // it serves.
            m_deviceUid = m_RDMMessageHandler.DeviceUID;
            m_subDeviceAddress = subDeviceAddress;
            m_device = device;
        }

        /// <summary>
        /// Prefix must be set before this is called, as the constructor does above; an unlisted
        /// prefix returns 0 rather than the raw value.
        /// </summary>
        private double? ScaleValuesBasedOnUnitPrefix(Int16? valueToScale)
        {
            if (valueToScale == null) return null;
            // Scale the value based on the sensor prefix
            double scaledValue = 0;

            switch (Prefix)
            {
                // 0:  units * 10 ^ 0
                case SensorUnitPrefixDefines.PREFIX_NONE:
                    {
                        scaledValue = valueToScale.Value;
                        break;
                    }
                // -1: units * 10 ^ -1
                case SensorUnitPrefixDefines.PREFIX_DECI:
                    {
                        scaledValue = valueToScale.Value * Math.Pow(10, -1);
                        // Rounding removes binary error from the power of ten, e.g. 123 deci
                        // becomes 12.3 and not 12.299999.
                        scaledValue = Math.Round(scaledValue, 1);
                        break;
                    }
                // -2: units * 10 ^ -2
                case SensorUnitPrefixDefines.PREFIX_CENTI:
                    {
                        scaledValue = valueToScale.Value * Math.Pow(10, -2);
                        scaledValue = Math.Round(scaledValue, 2);
                        break;
                    }
                // -3: units * 10 ^ -3
                case SensorUnitPrefixDefines.PREFIX_MILLI:
                    {
                        scaledValue = valueToScale.Value * Math.Pow(10, -3);
                        scaledValue = Math.Round(scaledValue, 3);
                        break;
                    }
                // -6: units * 10 ^ -6
                case SensorUnitPrefixDefines.PREFIX_MICRO:
                    {
                        scaledValue = valueToScale.Value * Math.Pow(10, -6);
                        scaledValue = Math.Round(scaledValue, 6);
                        break;
                    }
                // -9: units * 10 ^ -9
                case SensorUnitPrefixDefines.PREFIX_NANO:
                    {
                        scaledValue = valueToScale.Value * Math.Pow(10, -9);
                        scaledValue = Math.Round(scaledValue, 9);
                        break;
                    }
                // -12: units * 10 ^ -12
                case SensorUnitPrefixDefines.PREFIX_PICO:
                    {
                        scaledValue = valueToScale.Value * Math.Pow(10, -12);
                        scaledValue = Math.Round(scaledValue, 12);
                        break;
                    }

                // -15: units * 10 ^ -15
                case SensorUnitPrefixDefines.PREFIX_FEMPTO:
                    {
                        scaledValue = valueToScale.Value * Math.Pow(10, -15);
                        scaledValue = Math.Round(scaledValue, 15);
                        break;
                    }
                // -18: units * 10 ^ -18
                case SensorUnitPrefixDefines.PREFIX_ATTO:
                    {
                        scaledValue = valueToScale.Value / Math.Pow(10, 18);
                        break;
                    }
                // -21: units * 10 ^ -21
                case SensorUnitPrefixDefines.PREFIX_ZEPTO:
                    {
                        scaledValue = valueToScale.Value / Math.Pow(10, 21);
                        break;
                    }
                // -24: units * 10 ^ -24
                case SensorUnitPrefixDefines.PREFIX_YOCTO:
                    {
                        scaledValue = valueToScale.Value / Math.Pow(10, 24);
                        break;
                    }
                // 1:  units * 10 ^ 1
                case SensorUnitPrefixDefines.PREFIX_DECA:
                    {
                        // Positive prefixes multiply by whole powers of ten, so no rounding is
                        // applied, e.g. 5 kilo gives 5000.
                        scaledValue = valueToScale.Value * Math.Pow(10, 1);
                        break;
                    }
                // 2:  units * 10 ^ 2
                case SensorUnitPrefixDefines.PREFIX_HECTO:
                    {
                        scaledValue = valueToScale.Value * Math.Pow(10, 2);
                        break;
                    }
                // 3:  units * 10 ^ 3
                case SensorUnitPrefixDefines.PREFIX_KILO:
                    {
                        scaledValue = valueToScale.Value * Math.Pow(10, 3);
                        break;
                    }
                // 6:  units * 10 ^ 6
                case SensorUnitPrefixDefines.PREFIX_MEGA:
                    {
                        scaledValue = valueToScale.Value * Math.Pow(10, 6);
                        break;
                    }
                // 9:  units * 10 ^ 9
                case SensorUnitPrefixDefines.PREFIX_GIGA:
                    {
                        scaledValue = valueToScale.Value * Math.Pow(10, 9);
                        break;
                    }
                // 12:  units * 10 ^ 12
                case SensorUnitPrefixDefines.PREFIX_TERRA:
                    {
                        scaledValue = valueToScale.Value * Math.Pow(10, 12);
                        break;
                    }

                // 15:  units * 10 ^ 15
                case SensorUnitPrefixDefines.PREFIX_PETA:
                    {
                        scaledValue = valueToScale.Value * Math.Pow(10, 15);
                        break;
                    }
                // 18:  units * 10 ^ 18
                case SensorUnitPrefixDefines.PREFIX_EXA:
                    {
                        scaledValue = valueToScale.Value * Math.Pow(10, 18);
                        break;
                    }
                // 21:  units * 10 ^ 21
                case SensorUnitPrefixDefines.PREFIX_ZETTA:
                    {
                        scaledValue = valueToScale.Value * Math.Pow(10, 21);
                        break;
                    }
                // 24:  units * 10 ^ 24
                case SensorUnitPrefixDefines.PREFIX_YOTTA:
                    {
                        scaledValue = valueToScale.Value * Math.Pow(10, 24);
                        break;
                    }
            }

            return scaledValue;
        }
        #endregion Constructor

        #region Methods
        /// <summary>
        /// Poll for the sensor value if no message is on the queue
        /// </summary>
        public void PollSensorValue()
        {
            // Polling skips a turn when anything is queued so repeated polls do not pile up
            // requests.
            if (!m_RDMMessageHandler.ItemsOnQueue)
            {
                RetrieveSensorValue();
            }
        }

        /// <summary>
        /// Function to retrieve the current sensor value
        /// </summary>
        public void RetrieveSensorValue()
        {
            //Build tree message and encode
            T_RDMCodecData message = T_RDMMessageBuilder.CreateGetRequest(ParameterIdDefines.SENSOR_VALUE, m_deviceUid, m_subDeviceAddress);
            message.SENSOR_VALUE = this.SensorNumber;
            var packedMessage = m_codec.Encode(message);
            m_RDMMessageHandler.QueueRDMMessage(packedMessage, RDMRxHandlerFunction, RDMRxTimeoutHandlerFunction, false);
        }

        /// <summary>
        /// Function to reset the sensor value to the present value
        /// </summary>
        public void ResetSensorValue()
        {
            //Build tree message and encode
            T_RDMCodecData message = T_RDMMessageBuilder.CreateSetRequest(ParameterIdDefines.SENSOR_VALUE, m_deviceUid, m_subDeviceAddress);
            // A SET on SENSOR_VALUE asks the device to reset this sensor's stored values.
            message.SENSOR_VALUE = SensorNumber;
            byte[] packedMessage = m_codec.Encode(message);

            m_RDMMessageHandler.QueueRDMMessage( packedMessage,
                                                RDMRxHandlerFunction,
                                                RDMRxTimeoutHandlerFunction, false );
        }

        /// <summary>
        /// Function to record the present value of the sensor
        /// </summary>
        public void RecordSensorValue()
        {
            // Nothing is sent when recording is unsupported, so no failure event is raised either.
            if (IsRecordedValueSupported)
            {
                //Build tree message and encode
                T_RDMCodecData message = T_RDMMessageBuilder.CreateSetRequest(ParameterIdDefines.RECORD_SENSORS, m_deviceUid, m_subDeviceAddress);
                message.RECORD_SENSORS = this.SensorNumber;
                var packedMessage = m_codec.Encode(message);
                m_RDMMessageHandler.QueueRDMMessage( packedMessage, RDMRxHandlerFunction, RDMRxTimeoutHandlerFunction, false );
            }
        }

        /// <summary>
        /// RDM received data handler function
        /// </summary>
        /// <param name="receivedMessage">the message that the function receives</param>
        public void RDMRxHandlerFunction(T_RDMCodecData receivedMessage)
        {
            //A response to the command class
            if (receivedMessage.CommandClass == CC_Defines.GET_COMMAND_RESPONSE)
            {

                //Handle getting response message
                //if our port status is checking for ACK
                //do nothing as we don't really care about checking for ACK
                if (receivedMessage.PortID == (byte)ResponseTypeDefines.RESPONSE_TYPE_ACK_TIMER)
                {
                }

                //This is an ACK response
                else if (receivedMessage.PortID == (byte)ResponseTypeDefines.RESPONSE_TYPE_ACK)
                {
                    switch (receivedMessage.ParameterID)
                    {
                        case (ushort)ParameterIdDefines.SENSOR_VALUE:
                            {
                                // A reply for another sensor number is reported and ignored so it
                                // cannot overwrite this sensor's values.
                                if (SensorNumber != receivedMessage.SENSOR_VALUE_NUMBER_REQUESTED)
                                {
                                    T_RDMAlert.RaiseAlert(AlertSource.Device, "RDM Responder Implementation Error, mismatch on received and expected Sensor value packet - continuing", this);
                                    break;
                                }
                                // PresentValue is set first, so the range check in its setter runs
                                // before the other fields change.
                                PresentValue = ScaleValuesBasedOnUnitPrefix(receivedMessage.SENSOR_VALUE_PRESENT_VALUE);
                                LowestDetected = ScaleValuesBasedOnUnitPrefix(receivedMessage.SENSOR_VALUE_LOWEST_DV);
                                HighestDetected = ScaleValuesBasedOnUnitPrefix(receivedMessage.SENSOR_VALUE_HIGHEST_DV);
                                RecordedValue = ScaleValuesBasedOnUnitPrefix(receivedMessage.SENSOR_VALUE_RECORDED_V);

                                break;
                            }
                    }
                }
                else if (receivedMessage.PortID == (byte)ResponseTypeDefines.RESPONSE_TYPE_NACK_REASON)
                {
                    switch (receivedMessage.ParameterID)
                    {
                        case (ushort)ParameterIdDefines.SENSOR_VALUE:
                            {
                                InvokeRetrieveSensorValueFailed();
                                break;
                            }
                    }
                }
            }//A response to the set command class
            else if (receivedMessage.CommandClass == CC_Defines.SET_COMMAND_RESPONSE)
            {
                //Handle setting response message
                if (receivedMessage.PortID == (byte)ResponseTypeDefines.RESPONSE_TYPE_ACK_TIMER)
                {
                }
                //Respond from ACK
                else if (receivedMessage.PortID == (byte)ResponseTypeDefines.RESPONSE_TYPE_ACK)
                {
                    switch (receivedMessage.ParameterID)
                    {
                        case (ushort)ParameterIdDefines.SENSOR_VALUE://Reset Value Response
                            {
                                // Unlike the GET reply, a reset reply takes the sensor number from
                                // the message without checking it.
                                SensorNumber = receivedMessage.SENSOR_VALUE_NUMBER_REQUESTED;
                                PresentValue = ScaleValuesBasedOnUnitPrefix(receivedMessage.SENSOR_VALUE_PRESENT_VALUE);
                                LowestDetected = ScaleValuesBasedOnUnitPrefix(receivedMessage.SENSOR_VALUE_LOWEST_DV);
                                HighestDetected = ScaleValuesBasedOnUnitPrefix(receivedMessage.SENSOR_VALUE_HIGHEST_DV);
                                RecordedValue = ScaleValuesBasedOnUnitPrefix(receivedMessage.SENSOR_VALUE_RECORDED_V);

                                // After a reset, present, lowest, highest and recorded values must
                                // all match for the features supported.
                                if (!this.AreResetValuesValid())
                                {
                                    InvokeResetSensorValueFailed();
                                }
                                break;
                            }
                        case (ushort)ParameterIdDefines.RECORD_SENSORS://Record Value Response
                            {
                                // A successful record is followed by a fresh read so RecordedValue
                                // shows the new value.
                                this.RetrieveSensorValue();
                                break;
                            }
                    }
                }
                //Respond from NACK
                else if (receivedMessage.PortID == (byte)ResponseTypeDefines.RESPONSE_TYPE_NACK_REASON)
                {
                    switch (receivedMessage.ParameterID)
                    {
                        case (ushort)ParameterIdDefines.SENSOR_VALUE:
                            {
                                InvokeResetSensorValueFailed();
                                break;
                            }
                        case (ushort)ParameterIdDefines.RECORD_SENSORS:
                            {
                                InvokeRecordSensorValueFailed();
                                break;
                            }
                    }
                }
            }
            // Any NACK, GET or SET, is also reported here after the handling above.
            if (receivedMessage.PortID == (byte)ResponseTypeDefines.RESPONSE_TYPE_NACK_REASON)
            {
                string pid;
                try
                {
                    // Enum ToString does not throw on an unknown number; it returns the number as
                    // text.
                    pid = ((ParameterIdDefines)receivedMessage.ParameterID).ToString();
                }
                catch
                {
                    pid = "Unknown";
                }
                string nackReason;
                try
                {
                    nackReason = ((ResponseNackReasonCodeDefines)receivedMessage.NackReasonCode).ToString();
                }
                catch
                {
                    nackReason = "Unknown";
                }
                string cc;
                // Any non-GET command class is labelled Set in the alert.
                if (receivedMessage.CommandClass == CC_Defines.GET_COMMAND_RESPONSE)
                {
                    cc = "Get";
                }
                else
                {
                    cc = "Set";
                }
                T_RDMAlert.RaiseAlert(AlertSource.Device, "NACK on " + cc + " PID " + pid + " with reason " + nackReason, this);
            }
        }

        /// <summary>
        /// Function to check if the sensor was reset properly
        /// </summary>
        /// <returns></returns>
        private bool AreResetValuesValid()
        {
            bool areResetValsValid = true;
            if (this.IsLowestHighestDetectedSupported)
            {
                // Equality on nullable values treats two nulls as equal and null against a number
                // as unequal.
                if ((this.PresentValue != this.LowestDetected) || (this.LowestDetected != this.HighestDetected))
                {
                    areResetValsValid = false;
                }
            }

            if (this.IsRecordedValueSupported)
            {
                if (this.PresentValue != this.RecordedValue)
                {
                    areResetValsValid = false;
                }
            }

            return areResetValsValid;
        }

        /// <summary>
        /// Function to handler a timeout from the sensor
        /// </summary>
        /// <param name="timeoutType"></param>
        /// <param name="information"></param>
        public void RDMRxTimeoutHandlerFunction(LANTEVIO.LantevioTimeoutTypes timeoutType, object information)
        {
            Console.WriteLine("Theatre::T_Sensor - Timeout");
            // Any timeout on a sensor request marks the whole device offline.
            m_device.MarkDeviceOffline();
        }
        /// <summary>
        /// Action to call when a record sensor value call fails
        /// </summary>
        public event System.Action RecordSensorValueFailed;

        /// <summary>
        /// Invoke the record sensor value failed function
        /// </summary>
        private void InvokeRecordSensorValueFailed()
        {
            System.Action handler = this.RecordSensorValueFailed;
            if (handler != null)
            {

                handler();
            }
        }
        /// <summary>
        /// Action to call when a reset sensor value call fails
        /// </summary>
        public event System.Action ResetSensorValueFailed;
       
        /// <summary>
        /// Invoke the reset sensor value failed function
        /// </summary>
        private void InvokeResetSensorValueFailed()
        {
            System.Action handler = this.ResetSensorValueFailed;
            if (handler != null)
            {

                handler();
            }
        }

        /// <summary>
        /// Action to call when the retrieve sensor value fails
        /// </summary>
        public event System.Action RetrieveSensorValueFailed;

        /// <summary>
        /// Function to invoke the retrieve sensor failed 
        /// </summary>
        private void InvokeRetrieveSensorValueFailed()
        {
            System.Action handler = this.RetrieveSensorValueFailed;
            if (handler != null)
            {

                handler();
            }
        }
        /// <summary>
        /// Action to call when the get data is success
        /// </summary>
        public event System.Action GetDataSucceeded;

        /// <summary>
        /// Function to invoke the get data worked function
        /// </summary>
        private void InvokeGetDataSucceeded()
        {
            System.Action handler = this.GetDataSucceeded;
            if (handler != null)
            {

                handler();
            }
        }
        /// <summary>
        /// Function to print the details of the sensor class
        /// </summary>
        /// <returns>The print out string</returns>
        public string PrintClass()
        {
            return ( "Number: " + SensorNumber + 
                "\nDescription: " + Description + 
                "\nType: " + Type + 
                "\nUnit: " + Unit + 
                "\nPrefix: " + Prefix + 
                "\nMin range: " + RangeMin + 
                "\nMax range: " + RangeMax + 
                "\nNormal min: " + NormalMin + 
                "\nNormal max: " + NormalMax + 
                "\nPresent value: " + PresentValue +
                "\nLowest detected: " + LowestDetected +
                "\nHighest detected: " + HighestDetected +
                "\nRecorded value: " + RecordedValue +
                "\n");
        }
        /// <summary>
        /// Function to print the device information
        /// </summary>
        /// <returns>The device information</returns>
        public override String ToString()
        {
            var manager = string.Format("{0:X12}", m_deviceUid);
            return ("UID: " + manager + " #" + SensorNumber + ": " + Description);
        }
        #endregion Methods
    }
}
