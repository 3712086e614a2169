using System.Collections.Generic;


namespace CommonLibrary
{
    /// <summary>
    /// Defines an interface for an object which holds
    /// a collection of DMX-address-able devices.
    /// </summary>
    public interface IDMXPatchable
    {
        /// <summary>
        /// The collection of all the child-type objects which are also
        /// potentially DMX-address-able.
        /// </summary>
        List<IDMXAddressable> AllDevices { get; }
    }
}
