/*
 * Wraps one ISensor for display by copying its description, ranges and present, lowest, highest
 * and recorded values into notifying properties, then keeping them current from the sensor's
 * PropertyChanged events. Button presses go straight to the sensor's reset and record calls, and
 * the sensor's failure events become sensor alerts. A change to the alarm acknowledgement is
 * written back to the sensor with this object's handler unhooked around the write. Dispose removes
 * the subscriptions the constructor made.
 */
using System;
using System.ComponentModel;
using CommonLibrary;
using Theatre;

namespace ViewModels
{
	public class VM_SensorWindowItem : ViewModelBase, ILabelable, IDisposable
	{
		// We want to make it for each sensor, its minrange, present, and maxrange, and normal min / max

		#region Public properties
        public bool EnableResetButton
        {
            get
            {
                // Reset is offered when the sensor keeps either a recorded value or lowest and
                // highest detected values, and is false only when it supports neither.
                if(!m_sensor.IsRecordedValueSupported && !m_sensor.IsLowestHighestDetectedSupported)
                    return false;

                return true;
            }
        }

        public bool EnableRecordButton
        {
            get
            {
                return m_sensor.IsRecordedValueSupported;
            }
        }

        /// <summary>
        /// A failed reset comes back through ResetSensorValueFailed, which the constructor turns
        /// into an alert.
        /// </summary>
        public void ResetButtonPressed()
        {
            m_sensor.ResetSensorValue();
        }
        public void RecordButtonPressed()
        {
            m_sensor.RecordSensorValue();
        }
		#endregion

        #region Bindable overrides
        public bool IsSensorAlarmUserAcknowledged
        {
            get { return m_isSensorAlarmUserAcknowledged; }
            set
            {

                // The sensor is only written when its value differs from the requested one;
                // otherwise only the local copy and its notification change, which is the path
                // taken when the constructor or SensorPropertyChanged calls this setter.
                if(m_sensor.IsSensorAlarmUserAcknowledged != value)
                {
                    // Clearing the acknowledgement is only passed on to the sensor when its normal range is known and the present value lies outside it.
                    if(!value)
                    {
                        // Both bounds are exclusive, and comparisons with a null PresentValue are
                        // false. With a normal range of 10 to 50, a present value of 30 refuses
                        // the clear and returns without storing or notifying, while 55, 10 or null
                        // let it through.
                        if(NormalMinimumRange == null || NormalMaximumRange == null || (PresentValue > NormalMinimumRange && PresentValue < NormalMaximumRange))
                            return;
                    }

                    // Now everything is okay, tell the device to not/re-alarm
                    m_sensor.PropertyChanged -= new PropertyChangedEventHandler(SensorPropertyChanged);
                    // Without the unhook around this write, the sensor's own change notification
                    // would come back into this setter through SensorPropertyChanged.
                    m_sensor.IsSensorAlarmUserAcknowledged = value;
                    m_sensor.PropertyChanged += new PropertyChangedEventHandler(SensorPropertyChanged);
                }

                m_isSensorAlarmUserAcknowledged = value;
                NotifyPropertyChanged("IsSensorAlarmUserAcknowledged");
            }
        }
        #endregion

        #region Constructors
		/// <summary>
		/// Constructor initialises the values and subscribes to the sensor's changes
		/// </summary>
		/// <param name="sensor_">The ISensor to represent</param>
        public VM_SensorWindowItem(ISensor sensor_)
		{
            m_sensor = sensor_;

            // Values are copied before the handler is hooked, so the display starts from the
            // sensor's current state.
            InitialiseValues();

            // The sensor already holds this value, so the setter skips the write-back and only
            // stores and notifies it.
            IsSensorAlarmUserAcknowledged = m_sensor.IsSensorAlarmUserAcknowledged;

			m_sensor.PropertyChanged +=new PropertyChangedEventHandler(SensorPropertyChanged);
            // Failure events are hooked only for supported operations; Dispose repeats the same
            // checks to unhook them.
            if (EnableRecordButton)
                m_sensor.RecordSensorValueFailed += new Action(RaiseRecordSensorValueFailedAlert);
            if (EnableResetButton)
                m_sensor.ResetSensorValueFailed += new Action(RaiseResetSensorValueFailedAlert);
		}

        /// <summary>
        /// Public so the whole set can be re-read from the sensor at any time; each assignment
        /// raises its own notification.
        /// </summary>
        public void InitialiseValues()
        {
            DisplayLabel = m_sensor.Description;
            PresentValue = m_sensor.PresentValue;
            MinimumRange = m_sensor.RangeMin;
            MaximumRange = m_sensor.RangeMax;
            NormalMinimumRange = m_sensor.NormalMin;
            NormalMaximumRange = m_sensor.NormalMax;
            LowestValueDetected = m_sensor.LowestDetected;
            HighestValueDetected = m_sensor.HighestDetected;
            RecordedValue = m_sensor.RecordedValue;
        }

		/// <summary>
		/// Copies a changed sensor property into the matching view model property
		/// </summary>
		/// <param name="sender">The sensor that changed</param>
		/// <param name="e_">Names the changed property</param>
		private void SensorPropertyChanged(object sender, PropertyChangedEventArgs e_)
		{
			// The sender is read rather than m_sensor, and any other sender type or unlisted
			// property name is ignored.
			ISensor Sensor = sender as ISensor;
			if (Sensor != null)
			{
                switch (e_.PropertyName)
                {
                    case "RangeMin":
                        MinimumRange = Sensor.RangeMin;
                        break;
                    case "RangeMax":
                        MaximumRange = Sensor.RangeMax;
                        break;
                    case "NormalMin":
                        NormalMinimumRange = Sensor.NormalMin;
                        break;
                    case "NormalMax":
                        NormalMaximumRange = Sensor.NormalMax;
                        break;
                    case "PresentValue":
                        PresentValue = Sensor.PresentValue;
                        break;
                    case "LowestDetected":
                        LowestValueDetected = Sensor.LowestDetected;
                        break;
                    case "HighestDetected":
                        HighestValueDetected = Sensor.HighestDetected;
                        break;
                    case "RecordedValue":
                        RecordedValue = Sensor.RecordedValue;
                        break;
                    case "Description":
                        DisplayLabel = Sensor.Description;
                        break;
                    case "IsSensorAlarmUserAcknowledged":
                        // Goes through the setter above; sensor and value now match there, so
                        // nothing is written back.
                        IsSensorAlarmUserAcknowledged = Sensor.IsSensorAlarmUserAcknowledged;
                        break;
                }
			}
		}

        private void RaiseRecordSensorValueFailedAlert()
        {
            // The sensor itself is passed as the subject of the alert.
            T_RDMAlert.RaiseAlert(AlertSource.Sensor, "Failed to record sensor value", m_sensor);
        }
        private void RaiseResetSensorValueFailedAlert()
        {
            T_RDMAlert.RaiseAlert(AlertSource.Sensor, "Failed to reset sensor values", m_sensor);
        }
		#endregion

		#region Bindable properties
		public string DisplayLabel 
		{
			get { return m_displayLabel; }
			set 
			{
				m_displayLabel = value;
				NotifyPropertyChanged("DisplayLabel");
			}
		}

		public Double? MinimumRange
		{
			get { return m_minimumRange; }
			set 
			{
				m_minimumRange = value;
				NotifyPropertyChanged("MinimumRange");
			}
		}

		public Double? MaximumRange
		{
			get { return m_maximumRange; }
			set 
			{
				m_maximumRange = value;
				NotifyPropertyChanged("MaximumRange");
			}
		}

		public Double? NormalMinimumRange 
		{
			get { return m_normalMinimumRange; }
			set 
			{
				m_normalMinimumRange = value;
				NotifyPropertyChanged("NormalMinimumRange");
			}
		}

		public Double? NormalMaximumRange 
		{
			get { return m_normalMaximumRange; }
			set 
			{
				m_normalMaximumRange = value;
				NotifyPropertyChanged("NormalMaximumRange");
			}
		}

		public Double? PresentValue
		{
			get { return m_presentValue; }
			set 
			{
				m_presentValue = value;
				NotifyPropertyChanged("PresentValue");
			}
		}

        public Double? LowestValueDetected 
        {
            get { return m_lowestValueDetected; }
            set { m_lowestValueDetected = value; NotifyPropertyChanged("LowestValueDetected"); }
        }

        public Double? HighestValueDetected 
        {
            get { return m_highestValueDetected; }
            set { m_highestValueDetected = value; NotifyPropertyChanged("HighestValueDetected"); }
        }

        public Double? RecordedValue
        {
            get { return m_recordedValue; }
            set { m_recordedValue = value; NotifyPropertyChanged("RecordedValue"); }
        }
		#endregion

        #region IDispose implementation
        public void Dispose()
        {
            try
            {
                // Any exception thrown while unhooking is swallowed, so Dispose does not throw.
                m_sensor.PropertyChanged -= SensorPropertyChanged;
                if (EnableRecordButton)
                    m_sensor.RecordSensorValueFailed -= new Action(RaiseRecordSensorValueFailedAlert);
                if (EnableResetButton)
                    m_sensor.ResetSensorValueFailed -= new Action(RaiseResetSensorValueFailedAlert);
            }
            catch { }

        }
        #endregion

        #region Private variables
        private ISensor m_sensor;

        /// <summary>
        /// Bound acknowledgement state; a refused clear leaves both this field and the sensor
        /// unchanged.
        /// </summary>
        private bool m_isSensorAlarmUserAcknowledged;

        private string m_displayLabel;
        private Double? m_minimumRange;
        private Double? m_maximumRange;
        private Double? m_normalMinimumRange;
        private Double? m_normalMaximumRange;
        private Double? m_presentValue;
        private Double? m_lowestValueDetected;
        private Double? m_highestValueDetected;
        private Double? m_recordedValue;
        #endregion

	}
}
