using System;


namespace CommonLibrary
{
    /// <summary>
    /// Defines the interface for a class
    /// which is going to be expected to be DMX-address-able,
    /// i.e. one that can have a DMX512 footprint and start address.
    /// </summary>   
    public interface IDMXAddressable
    {
        /// <summary>
        /// Expected to be fired if calls to set
        /// either the DMX512Footprint or the DMX512StartAddress
        /// property succeed.
        /// </summary>
        event EventHandler SetDMXAddressSucceeded;

        /// <summary>
        /// Expected to be fired if calls to set
        /// either the DMX512Footprint or the DMX512StartAddress
        /// property fails.
        /// </summary>
        event EventHandler SetDMXAddressFailed;

        /// <summary>
        /// How many channels of DMX512 the given device
        /// will use.
        /// </summary>
        ushort DMX512Footprint { get; set; }

        /// <summary>
        /// Starting channel of DMX512 the device will
        /// begin at.
        /// </summary>
        Nullable<ushort> DMX512StartAddress { get; set; }
    }
}
