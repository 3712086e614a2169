using System;
using System.ComponentModel;


namespace CommonLibrary
{
    /// <summary>
    /// Defines the interface for any object which reads a single sensor value.
    /// Derived from RDM definition of a sensor.
    /// </summary>
    public interface ISensor
        : INotifyPropertyChanged
    {
        /// <summary>
        /// Send an RDM 'get SENSOR_VALUE' packet and update
        /// the PresentValue, Lowest, and Highest values.
        /// </summary>
        void RetrieveSensorValue();

        /// <summary>
        /// Send an RDM 'set SENSOR_VALUE' packet to record the
        /// current value into its RECORDED_VALUE PID, and confirm
        /// that the sensor value was recorded.
        /// </summary>
        void RecordSensorValue();

        /// <summary>
        /// Send an 'RDM set SENSOR_VALUE' packet that will
        /// reset the sensor value of the device.  Also send
        /// an RDM 'get SENSOR_VALUE' packet that will update
        /// the PresentValue, Lowest, and Highest values.
        /// </summary>
        void ResetSensorValue();

        /// <summary>
        /// Gets invoked if the 'RetrieveSensorValue' call succeeds.
        /// </summary>
        event Action GetDataSucceeded;

        /// <summary>
        /// Gets invoked if the 'RecordSensorValue' call fails.
        /// </summary>
        event Action RecordSensorValueFailed;

        /// <summary>
        /// Gets called if the 'ResetSensorValue' command fails.
        /// </summary>
        event Action ResetSensorValueFailed;

        /// <summary>
        /// This attribute is true if the given sensor supports the recording of the current sensor value into the read-only RECORDED_VALUE.
        /// </summary>
        bool IsRecordedValueSupported { get; }

        /// <summary>
        /// Does the sensor have the optional LOWEST_HIGHEST_SUPPORTED PID?
        /// </summary>
        bool IsLowestHighestDetectedSupported { get; }

        /// <summary>
        /// A flag that indicates if the user has acknowledged the sensor alarm,
        /// which will make the system stop alarming.
        /// </summary>
        bool IsSensorAlarmUserAcknowledged { get; set; }

        /// <summary>
        /// Describes the physical properties which this sensor is measuring.
        /// </summary>
        string Description { get; }

        /// <summary>
        /// The minimum possible value of the sensor, i.e. the value returned if the sensor detects no units.
        /// If this is not null, then the sensor can be considered a 'continuous' sensor, i.e. has both a
        /// max and min value.
        /// </summary>
        Nullable<double> RangeMin { get; }

        /// <summary>
        /// The maximum possible value of the sensor, i.e. the value returned if the sensor is saturated.
        /// If this value is null, then the sensor is considered a 'discrete' sensor, i.e. units are only
        /// returned for a limited number of states.
        /// </summary>
        Nullable<double> RangeMax { get; }

        /// <summary>
        /// When the sensor operates in a continuous range, this is the lower end value of the
        /// acceptable range.
        /// </summary>
        Nullable<double> NormalMin { get; }

        /// <summary>
        /// When the sensor operates in a continuous range, this is the upper end value of the
        /// acceptable range.
        /// </summary>
        Nullable<double> NormalMax { get; }

        /// <summary>
        /// The value the sensor returned when the RDM 'get' operation was successfully performed.
        /// </summary>
        Nullable<double> PresentValue { get; }

        /// <summary>
        /// The lowest value the sensor has detected.
        /// </summary>
        Nullable<double> LowestDetected { get; }

        /// <summary>
        /// The highest value the sensor has detected.
        /// </summary>
        Nullable<double> HighestDetected { get; }

        /// <summary>
        /// The value which the sensor reported this value to be when the
        /// 'RecordSensorValue' call was made.
        /// </summary>
        Nullable<double> RecordedValue { get; }
    }
}
