using System.Collections.ObjectModel;


namespace CommonLibrary
{
    /// <summary>
    /// Implemented by devices that expose their RDM parameters as a bindable list.
    /// </summary>
    public interface IDeviceWithGetSetItem
    {
        /// <summary>
        /// A list of all the supported PIDs for a given device.
        /// </summary>
        ObservableCollection<IGetSetItem> SupportedPidsList { get; }
    }
}
