/*
 * Exposes the status messages of either an RDM device or a port to the status window, and forwards
 * a clear request to whichever one it was built for. StatusMessages is set from the owner's
 * StatusMessages property, and ClearStatusMessages checks the device first, then the port. Dispose
 * unhooks UpdateMessagesToPrint from the owner's collection.
 */
using System;
using System.Data;
using System.Linq;
using CommonLibrary;
using System.Collections.ObjectModel;
using Theatre;
using System.Collections.Specialized;

namespace ViewModels
{
    /// <summary>
    /// This viewmodel exposes the status messages of a device or a port for the status window
    /// </summary>
    public class VM_StatusMessagesWindow : ViewModelBase, IDisposable
    {
        private T_RDMPort m_port;
        private T_RDMDevice m_device;

        #region Bindable properties
        public ObservableCollection<IStatusMessage> StatusMessages
        {
            get
            { return m_statusMessages; }
            private set
            {
                m_statusMessages = value;
                NotifyPropertyChanged("StatusMessages");
            }
        }
        #endregion

        private object m_lock = new object();
        #region Private variables
        private ObservableCollection<IStatusMessage> m_statusMessages = new ObservableCollection<IStatusMessage>();
        #endregion

        #region Constructors
        public VM_StatusMessagesWindow(T_RDMDevice device_)
        {
            m_device = device_;

            // Assigning through the property raises the StatusMessages change notification for the
            // view.
            StatusMessages = m_device.StatusMessages;
        }

        public VM_StatusMessagesWindow(T_RDMPort port_)
        {
            // A null port leaves both owner fields null, so a later ClearStatusMessages throws
            // NoNullAllowedException and Dispose does nothing.
            if (port_ == null)
                return;

            m_port = port_;

            StatusMessages = m_port.StatusMessages;
        }
        #endregion

        #region Private functions
        /// <summary>
        /// When a new status message is created, put it on our list.
        /// </summary>
        private void UpdateMessagesToPrint(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    // Only Add actions are copied, one message at a time under m_lock; other
                    // collection actions are ignored.
                    foreach (object obj in e.NewItems)
                    {
                        IStatusMessage message = obj as IStatusMessage;
                        if (message != null)
                        {
                            lock (m_lock)
                            {
                                StatusMessages.Add(message);
                            }
                        }
                    }
                    break;
            }
        }
        #endregion

        #region Public functionality
        public void ClearStatusMessages()
        {
            // The device is checked first, though each constructor sets at most one of the two
            // owners.
            if (m_device != null)
                m_device.ClearStatusMessages();
            else if (m_port != null)
                m_port.ClearStatusMessages();
            else
                throw new NoNullAllowedException("Cannot clear status messages from a non-universe/port/device object");
        }
        #endregion

        #region IDisposable implementation
        public void Dispose()
        {
            // Each owner's collection is unhooked only when that owner was set.
            if (m_port != null)
                m_port.StatusMessages.CollectionChanged -= new NotifyCollectionChangedEventHandler(UpdateMessagesToPrint);
            if (m_device != null)
                m_device.StatusMessages.CollectionChanged -= new NotifyCollectionChangedEventHandler(UpdateMessagesToPrint);
        }
        #endregion
    }
}
