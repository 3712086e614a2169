using System;
using System.ComponentModel;

namespace CommonLibrary
{
    public interface IStatusMessage
        : ICloneable, INotifyPropertyChanged
    {
        /// <summary>
        /// Time the message was created; read-only so that messages can be ordered.
        /// </summary>
        DateTime Timestamp { get; }

        /// <summary>
        /// The text to be displayed for the message.
        /// </summary>
        string Message { get; set; }

        /// <summary>
        /// Has the user acknowledged this message?
        /// </summary>
        bool IsAcknowledgedByUser { get; set; }

        /// <summary>
        /// The unique identifying number of the node associated
        /// with this status message.
        /// </summary>
        ulong DeviceUid { get; set; }

        /// <summary>
        /// This is the zero-based index of the port
        /// this status message refers to.
        /// </summary>
        int PortNumber { get; set; }
    }
}
