#region Using Statements

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using CommonLibrary;
using Program;
using StatePersistence;
using StatePersistence.Types.Theatre;

#endregion

namespace Theatre
{
    public class T_Multiverse : INotifyPropertyChangedWrapper, IDMXPatchable, IDisposable, IStatePersistent
    {
        #region Constructor and Singleton Factory Method
        private static T_Multiverse mult;
        public static T_Multiverse GetInstance()
        {
            if (mult == null)
            {
                // Creation is lazy and has no lock, so two threads making the first call together
                // could each build an instance.
                mult = new T_Multiverse();
            }
            return mult;
        }
        
        public ObservableCollection<T_RDMPort> PortList = new ObservableCollection<T_RDMPort>();
        public ObservableCollection<T_RDMDevice> UnconnectedDeviceList = new ObservableCollection<T_RDMDevice>();
        private T_RDMMasterMessageHandler m_nullMessageHandler = new T_RDMMasterMessageHandler(null);

        /// <summary>
        /// The constructor is private, so GetInstance is the only way in. Both collection handlers
        /// are wired here, for the lifetime of the single instance.
        /// </summary>
        private T_Multiverse()
        {
            StatusMessages = new ObservableCollection<IStatusMessage>();
            PortList.CollectionChanged += PortListCollectionChanged;
            StatusMessages.CollectionChanged += UniverseStatusMessagesCollectionChanged;
        }

        private void PortListCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Only Add is handled, so ports removed from PortList stay subscribed to through their
            // status message collections.
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                foreach (object item in e.NewItems)
                {
                    if (item is T_RDMPort)
                    {
                        T_RDMPort newPort = item as T_RDMPort;
                        GetStatusMessagesFromNewPort(newPort);
                    }
                }
            }
        }
        #endregion

        #region Methods and Handlers

        /// <summary>
        /// Creates a new port on the universe.
        /// </summary>
        public T_RDMPort CreateNewPort()
        {
            T_RDMPort port = new T_RDMPort();
            PortList.Add(port);
            return port;
        }

        /// <summary>
        /// Deletes the specified port from the universe
        /// </summary>
        public void RemovePort(T_RDMPort rdmPortToRemove)
        {
            foreach (T_RDMPort port in PortList)
            {
                if (rdmPortToRemove == port)
                {
                    // The port is given the shared handler built with a null argument, so that
                    // port is no longer wired to a live message handler before it is disposed.
                    port.RDMMasterMessageHandler = m_nullMessageHandler;
                    foreach (T_RDMDevice device in port.DeviceList)
                    {
                        // The devices are kept in UnconnectedDeviceList, so they still appear in
                        // AllDevices after their port is gone. The port itself is taken out of
                        // PortList here.
                        UnconnectedDeviceList.Add(device);
                    }
                    PortList.Remove(port);
                    port.Dispose();
                    // The method returns straight after the match, so the foreach over PortList is
                    // never continued after any change to the port.
                    return;
                }
            }
            // should never get here if the delete button in gui is set up correctly to delete the selected port...
            throw new ProgrammersFaultException(string.Format("Port {0} should exist on this universe", rdmPortToRemove.PortNumber));
        }

        public delegate void DelegateType_DiscoveryCompleteCallback();

        /// <summary>
        /// Generates a list of every device addressable across the whole universe
        /// </summary>
        /// <value>A list containing all of the IDMXAddressable interfaces that exist on the whole universe</value>
        public List<IDMXAddressable> AllDevices
        {
            get
            {
                List<IDMXAddressable> list = new List<IDMXAddressable>();
                // Unconnected devices are listed first, then each port's devices in PortList
                // order. The result is a new list, so adding to or removing from it does not
                // change the universe.
                list.AddRange(UnconnectedDeviceList);
                foreach (T_RDMPort port in PortList)
                {
                    list.AddRange(port.DeviceList);
                }
                return list;
            }
        }

        private T_Multiverse.DelegateType_DiscoveryCompleteCallback discoveryCallback;
        private int discoveryCounter;

        /// <summary>
        ///     Starts device discovery on every port.
        ///     The callback is invoked when discovery has completed on all ports.
        /// </summary>
        public void DiscoverRdmDevices(T_Multiverse.DelegateType_DiscoveryCompleteCallback callback)
        {
            // A non-zero counter means a discovery round is still running across the ports, so a
            // second request is ignored rather than mixing two callbacks into one count.
            if (discoveryCounter != 0)
            {
                return;
            }
            foreach (T_RDMPort port in PortList)
            {
                // start a counter at 0, similarly to a semaphore... increment the counter every time discovery is started            
                port.DiscoverRdmDevices(portDiscoveryComplete);
                // The counter is raised after the port's discovery starts. If a port completed
                // synchronously inside that call, the counter would drop below its true count
                // first and could hit zero early.
                discoveryCounter++;
            }
            // The callback is stored only after all ports have started. If there are no ports, the
            // counter stays 0, portDiscoveryComplete never runs and the callback is invoked here.
            discoveryCallback = callback;
            if (discoveryCounter == 0)
            {
                callback();
            }
        }


        public void IncrementalDiscoverRdmDevices(T_Multiverse.DelegateType_DiscoveryCompleteCallback callback)
        {
            if (discoveryCounter != 0)
            {
                return;
            }
            foreach (T_RDMPort port in PortList)
            {
                // start a counter at 0, similarly to a semaphore... increment the counter every time discovery is started            
                port.DiscoverRdmDevices(portDiscoveryComplete);
                discoveryCounter++;
            }
            discoveryCallback = callback;
            if (discoveryCounter == 0)
            {
                callback();
            }
        }

/// <summary>
        ///     counts the completed discovery ports so that when they are all complete then the discovery callback is invoked
        /// </summary>
        private void portDiscoveryComplete()
        {
            // decrement the counter when a port has completed discovery
            discoveryCounter--;
            // Only the completion that brings the count to zero invokes the callback. For example,
            // with three ports the count goes 3, 2, 1, 0, and the callback fires on the last step.
            if (discoveryCounter == 0)
            {
                discoveryCallback();
            }
        }

        #region IStatusMessages in the Universe

        /// <summary>
        /// Status messages that have been gathered from the ports.
        /// </summary>
        public ObservableCollection<IStatusMessage> StatusMessages { get; private set; }

        private void GetStatusMessagesFromNewPort(T_RDMPort newPort)
        {
            // get any status messages from the new port
            foreach (IStatusMessage statusMsg in newPort.StatusMessages)
            {
                IStatusMessage universeStatusMsg = EditPortStatusMsgForUniverse(statusMsg);
                if (universeStatusMsg != null)
                {
                    StatusMessages.Add(universeStatusMsg);
                }
            }
            // observe the port's StatusMessages collection, to detect if it changes...
            newPort.StatusMessages.CollectionChanged += PortStatusMsgCollectionChanged;
        }

        private IStatusMessage EditPortStatusMsgForUniverse(IStatusMessage portStatusMsg)
        {
            // This clone is a separate universe-list object, while the port keeps its own
            // instance. Messages that are not ICloneable, or whose clone is not an IStatusMessage,
            // give null and are left out of the universe list. If portStatusMsg is not ICloneable,
            // the cast gives null and calling Clone throws.
            IStatusMessage universeStatusMsg = (portStatusMsg as ICloneable).Clone() as IStatusMessage;
            if (universeStatusMsg != null)
            {
                // compose the status message to have extra information in it, about it being on a port
                universeStatusMsg.Message = EquivalentUniverseStatusMsg(portStatusMsg);
                // observe universeStatusMsg to detect property changes...
                universeStatusMsg.PropertyChanged += UniverseStatusMsgPropertyChanged;
                // observe the portStatusMsg so that the acknowledged bool in both "equivalent status msgs" is always the same
                portStatusMsg.PropertyChanged += PortStatusMsgPropertyChanged;
                return universeStatusMsg;
            }
            return null;
        }


        // Converts a message from the port "version"
        //      | "Some Port Status Message" | 
        // to the universe "version" which is basically the same thing with port number and an arrow appended:
        //      | "Port 4 --> Some Port Status Message" |
        private string EquivalentUniverseStatusMsg(IStatusMessage portStatusMsg)
        {
            return "Port " + portStatusMsg.PortNumber + " --> " + portStatusMsg.Message;
        }

        // Converts a message from the universe "version"
        //      | "Port 4 --> Some Port Status Message" |
        // to the port "version" which is basically the same thing without port number or an arrow appended:
        //      | "Some Port Status Message" |
        private string EquivalentPortStatusMsg(IStatusMessage universeStatusMsg)
        {
            // Stripping the prefix only works if Message still starts with the exact text
            // EquivalentUniverseStatusMsg produced. For example, PortNumber 4 gives the prefix
            // "Port 4 --> ", which is 11 characters. If the message is shorter than that,
            // String.Remove throws ArgumentOutOfRangeException.
            int amtOfCharsToRemove = ("Port " + universeStatusMsg.PortNumber + " --> ").Count();
            return universeStatusMsg.Message.Remove(0, amtOfCharsToRemove);
        }

        /// <summary>
        /// A handler, when the status message collection changes on the universe.
        /// </summary>
        /// <param name="sender">The sender of the collection change</param>
        /// <param name="e">Information about the collection change</param>
        void UniverseStatusMessagesCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Remove)
            {
                // if there is an old item that has been removed from universe status msgs, need to find the equivalent port status msg and remove it too
                foreach (object item in e.OldItems)
                {
                    IStatusMessage msg = item as IStatusMessage;
                    if (msg != null)
                    {
                        // go through each port, until we find a matching port
                        foreach (T_RDMPort port in PortList)
                        {
                            if (port.PortNumber == msg.PortNumber)
                            {
                                // see if we can find the message on the port, and can remove it.
                                string equivalentPortStatusMsg = EquivalentPortStatusMsg(msg);
                                IStatusMessage portStatusMsgToRemove = null;
                                foreach (IStatusMessage portStatusMsg in port.StatusMessages)
                                {
                                    // A port message and its universe copy are matched on device
                                    // uid, timestamp and prefix-stripped text together. If two
                                    // port messages agree on all three, only the first one found
                                    // is treated as the copy's partner.
                                    if (portStatusMsg.DeviceUid == msg.DeviceUid && portStatusMsg.Timestamp == msg.Timestamp && portStatusMsg.Message == equivalentPortStatusMsg)
                                    {
                                        portStatusMsgToRemove = portStatusMsg;
                                        portStatusMsg.PropertyChanged -= PortStatusMsgPropertyChanged;
                                        break;
                                    }
                                }
                                // The port handler is detached while the port message is removed,
                                // so the removal is not mirrored back into the universe list that
                                // raised this event. If no match was found, portStatusMsgToRemove
                                // is null and the Remove call does nothing.
                                port.StatusMessages.CollectionChanged -= PortStatusMsgCollectionChanged;
                                port.StatusMessages.Remove(portStatusMsgToRemove);
                                port.StatusMessages.CollectionChanged += PortStatusMsgCollectionChanged;
                                break;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// A handler, for when a collection change occurs on one of the ports, and it affects thier status message collections.
        /// </summary>
        /// <param name="sender">The sender of the status message collection change</param>
        /// <param name="e">Information about the collection change</param>
        void PortStatusMsgCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                // if there is a new item that has been added to the port's status msgs, need to edit the message and add it to universe status msgs
                foreach (object item in e.NewItems)
                {
                    if (item is IStatusMessage)
                    {
                        IStatusMessage portStatusMsg = item as IStatusMessage;

                        IStatusMessage universeStatusMsg = EditPortStatusMsgForUniverse(portStatusMsg);
                        if (universeStatusMsg != null)
                        {
                            // The universe Remove handler is detached here so that this add does
                            // not run the universe-side handler. The add itself never needs
                            // mirroring back to the port.
                            StatusMessages.CollectionChanged -= UniverseStatusMessagesCollectionChanged;
                            StatusMessages.Add(universeStatusMsg);
                            StatusMessages.CollectionChanged += UniverseStatusMessagesCollectionChanged;
                        }
                    }
                }
            }
            else if (e.Action == NotifyCollectionChangedAction.Remove)
            {
                // if there is an old item that has been removed from port status msgs, need to find the equivalent universe status msg and remove it too
                foreach (object item in e.OldItems)
                {
                    if (item is IStatusMessage)
                    {
                        IStatusMessage portStatusMsg = item as IStatusMessage;
                        // The port message is leaving its collection, so it is unsubscribed here.
                        // This stops it from pushing acknowledgement changes to a universe copy
                        // that is about to go.
                        portStatusMsg.PropertyChanged -= PortStatusMsgPropertyChanged;

                        string equivalentUniverseStatusMsg = EquivalentUniverseStatusMsg(portStatusMsg);
                        IStatusMessage universeStatusMsgToRemove = null;
                        foreach (IStatusMessage universeStatusMsg in StatusMessages)
                        {
                            if (universeStatusMsg.DeviceUid == portStatusMsg.DeviceUid && universeStatusMsg.Timestamp == portStatusMsg.Timestamp && universeStatusMsg.Message == equivalentUniverseStatusMsg)
                            {
                                universeStatusMsgToRemove = universeStatusMsg;
                                break;
                            }
                        }

                        if (universeStatusMsgToRemove != null)
                        {
                            // The copy is unsubscribed before removal. The universe Remove handler
                            // then searches the port, finds nothing because the port message is
                            // already gone, and its Remove call becomes a no-op.
                            universeStatusMsgToRemove.PropertyChanged -= UniverseStatusMsgPropertyChanged;
                            StatusMessages.Remove(universeStatusMsgToRemove);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Use for when a universe status message is acknowledged by the user
        /// </summary>
        /// <param name="sender">The object sending the property changed notification</param>
        /// <param name="e">The event args for the property changed event</param>
        void UniverseStatusMsgPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "IsAcknowledgedByUser" && sender is IStatusMessage)
            {
                var universeStatusMsg = sender as IStatusMessage;
                foreach (T_RDMPort port in PortList)
                {
                    if (universeStatusMsg.PortNumber == port.PortNumber)
                    {
                        string equivalentPortStatusMsg = EquivalentPortStatusMsg(universeStatusMsg);
                        foreach (IStatusMessage portStatusMsg in port.StatusMessages)
                        {
                            if (universeStatusMsg.DeviceUid == portStatusMsg.DeviceUid && universeStatusMsg.Timestamp == portStatusMsg.Timestamp && equivalentPortStatusMsg == portStatusMsg.Message)
                            {
                                // This handler is detached while the flag is copied. Otherwise
                                // setting IsAcknowledgedByUser on the port message would fire
                                // PortStatusMsgPropertyChanged and write the value straight back
                                // to the universe copy.
                                portStatusMsg.PropertyChanged -= PortStatusMsgPropertyChanged;
                                portStatusMsg.IsAcknowledgedByUser = universeStatusMsg.IsAcknowledgedByUser;
                                portStatusMsg.PropertyChanged += PortStatusMsgPropertyChanged;
                                return;
                            }
                        }
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Use for when a port status message is acknowledged by the user
        /// </summary>
        /// <param name="sender">The object sending the property changed notification</param>
        /// <param name="e">The event args for the property changed event</param>
        void PortStatusMsgPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "IsAcknowledgedByUser" && sender is IStatusMessage)
            {
                var portStatusMsg = sender as IStatusMessage;
                string equivalentUniverseStatusMsg = EquivalentUniverseStatusMsg(portStatusMsg);
                foreach (IStatusMessage universeStatusMsg in StatusMessages)
                {
                    if (portStatusMsg.DeviceUid == universeStatusMsg.DeviceUid && portStatusMsg.Timestamp == universeStatusMsg.Timestamp && equivalentUniverseStatusMsg == universeStatusMsg.Message)
                    {
                        // This is the mirror image of the universe handler. The universe copy's
                        // handler is detached during the write, so the two messages do not keep
                        // updating each other.
                        universeStatusMsg.PropertyChanged -= UniverseStatusMsgPropertyChanged;
                        universeStatusMsg.IsAcknowledgedByUser = portStatusMsg.IsAcknowledgedByUser;
                        universeStatusMsg.PropertyChanged += UniverseStatusMsgPropertyChanged;
                        return;
                    }
                }
            }
        }

        #endregion

        /// <summary>
        /// Clears the status messages on every port.
        /// </summary>
        public void ClearStatusMessages()
        {
            foreach (T_RDMPort port in PortList)
            {
                port.ClearStatusMessages();
            }
        }

        /// <summary>
        /// Identifies the universe
        /// </summary>
        /// <returns>string stating the universe</returns>
        public override string ToString()
        {
            return "Multiverse";
        }
        #endregion

        #region IStatePersistent

        /// <summary>
        /// Save the state of the connected ports
        /// </summary>
        /// <param name="persistentObject_">The object to set as StatePersistenceTypeTUniverse</param>
        public void Save(ref object persistentObject_)
        {
            var savedState = persistentObject_ as StatePersistenceTypeTUniverse;
            // With no ports, or when the target is not a StatePersistenceTypeTUniverse, nothing is
            // written and no error is raised.
            if (savedState != null && PortList.Count > 0)
            {
                foreach (T_RDMPort port in PortList)
                {
                    object item = new StatePersistenceTypeTRdmPort();
                    port.Save(ref item);
                    savedState.PortList.Add(item as StatePersistenceTypeTRdmPort);
                }
            }
        }

        #endregion

        #region IDisposable

        public void Dispose()
        {
            // The port messages are cleared before the handlers are detached, so any removals they
            // raise are still mirrored out of the universe list.
            ClearStatusMessages();
            foreach (T_RDMPort port in PortList)
            {
                port.StatusMessages.CollectionChanged -= PortStatusMsgCollectionChanged;
            }
            StatusMessages.CollectionChanged -= UniverseStatusMessagesCollectionChanged;
        }

        #endregion
    }
}
