using System;
using System.Collections.Generic;


namespace CommonLibrary
{
    /// <summary>
    /// Defines the functionality of a single RDM parameter
    /// PID that can be sent 'get' and 'set' packets, either
    /// with or without parameter data.
    /// </summary>
    public interface IGetSetItem
        : IDisposable
    {
        /// <summary>
        /// This event happens when the 'get' operation
        /// is successful.
        /// </summary>
        event EventHandler GetDataSucceeded;

        /// <summary>
        /// This event will happen if a communication error
        /// occurs when attempting to retrieve the data.
        /// </summary>
        event EventHandler GetDataFailed;

        /// <summary>
        /// This event happens when the set operation
        /// is successful.
        /// </summary>
        event EventHandler SetDataSucceeded;

        /// <summary>
        /// This event happens if the set attempt fails,
        /// either because of a communication error or because
        /// the device did not accept the data sent.
        /// </summary>
        event EventHandler SetDataFailed;
        
        /// <summary>
        /// Perform the 'get' operation on this object's PID.
        /// </summary>
        /// <param name="highPriorityFlag">Should this message skip to the front of the queue?
        ///     Use this sparingly as too many high-priority messages will defeat the purpose.</param>
        void GetData( bool highPriorityFlag );

        /// <summary>
        /// Perform the 'set' operation on this object's PID.
        /// </summary>
        /// <param name="data_">The parameter data which is being
        /// sent as part of this 'set' operation.</param>
        void SetData( byte[] data_ );

        /// <summary>
        /// If this item supports custom options (options accepted
        /// for a 'set' call other than the minimum, maximum
        /// and default values), this maps options names to
        /// the value they represent.
        /// </summary>
        Dictionary<string, Nullable<ushort>> CustomSetOptions { get; set; }

        /// <summary>
        /// Identifying RDM pid number of the given item.
        /// </summary>
        ushort PidNumber { get; }

        /// <summary>
        /// Takes the data as text rather than bytes; whether this makes a 'get' or a 'set' is left
        /// to the implementing class.
        /// </summary>
        void GetOrSetData( string data_ );

        /// <summary>
        /// Full range that a 'set' may use.
        /// </summary>
        uint ValidMinimum { get; set; }

        uint ValidMaximum { get; set; }

        /// <summary>
        /// Range regarded as normal operation; expected to lie inside the valid range.
        /// </summary>
        uint NormalMinimum { get; set; }

        uint NormalMaximum { get; set; }

        /// <summary>
        /// Value the parameter is expected to fall back to when reset.
        /// </summary>
        uint DefaultValue { get; set; }

        /// <summary>
        /// Describes the purpose of the parameter.
        /// </summary>
        string ParameterDescription { get; }

        /// <summary>
        /// This value is a string of what should be displayed if the
        /// original value cannot fit in a string.  For example, since
        /// most parameters are numeric in nature, setting this to
        /// a non-null non-Empty string will take precidence over
        /// showing the numeric value.
        /// </summary>
        string ValueToDisplay { get; }

        /// <summary>
        /// Is the object capable of only doing RDM 'get' packets?
        /// </summary>
        bool IsGetOnly { get; }

        /// <summary>
        /// Is the data presented by this parameter a string of
        /// chars (that might be able to shown as text) rather
        /// than a string of bytes (that might be displayed
        /// as a hex string)?
        /// </summary>
        bool IsDataTypeString { get; }

        /// <summary>
        /// Does the 'get' call require parameter data ('get cookie')
        /// to work correctly?
        /// </summary>
        bool IsGetRequiresParamData { get; }
    }
}
