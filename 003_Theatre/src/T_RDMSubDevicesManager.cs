namespace Theatre
{
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using CommonLibrary;

    /// <summary>
    /// Class to manage the devices subdevices.  
    /// This class will discover the subdevices.
    /// </summary>
    public class T_RDMSubDevicesManager
    {
        #region Variables
        /// <summary>
        /// Holds all the subdevices on the device
        /// </summary>
        public ObservableCollection<T_RDMDevice> SubDevices;

        /// <summary>
        /// The number of subdevices the device has
        /// </summary>
        public int SubDevicesCount;

        /// <summary>
        /// This is the codec used for encoding and decoding RDM messages.
        /// </summary>
        private T_RDMCodec m_codec = new T_RDMCodec();

        /// <summary>
        /// Current subdevice address
        /// </summary>
        private ushort m_currentSubDeviceAddress;

        /// <summary>
        /// The number of subdevices that need to be discovered
        /// </summary>
        private int m_subDevToDiscoverCount;

        /// <summary>
        /// List of params id supported
        /// </summary>
        private List<ushort> m_supportedParamsId;

        /// <summary>
        /// The port of the device
        /// </summary>
        private T_RDMPort m_port;

        /// <summary>
        /// The device of the root device
        /// </summary>
        private T_RDMDevice m_rootDevice;

        /// <summary>
        /// The root device's uid
        /// </summary>
        private ulong m_deviceUid;

        /// <summary>
        /// m_RDMMessageHandler to queue and send messages on the physical layer
        /// </summary>
        private T_RDMMessageHandler m_RDMMessageHandler;
        #endregion Variables

        #region constructor
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="port_">The device's port</param>
        /// <param name="rootDevice_">The root device</param>
        public T_RDMSubDevicesManager(T_RDMPort port_, T_RDMDevice rootDevice_) 
        {
            m_port = port_;
            m_rootDevice = rootDevice_;
            m_deviceUid = rootDevice_.UID;
            SubDevicesCount = rootDevice_.SubDeviceCount;
            SubDevices = new ObservableCollection<T_RDMDevice>();
            
            m_currentSubDeviceAddress = 0;

            // Get the RDMMessageHandler for the device that has the subdevice
            m_RDMMessageHandler = new T_RDMMessageHandler(port_.RDMMasterMessageHandler, m_deviceUid, m_currentSubDeviceAddress, RDMRxHandlerFunction, null);

            // The constructor starts discovery itself, so the first GET is queued before the
            // caller can subscribe to SubDevicesDiscoveryCompleted or SubDevicesDiscoveryFailed;
            // with a count of zero nothing is queued at all.
            StartDiscovery();
        }
        #endregion
        #region Methods

        /// <summary>
        /// Starts the discovery the subdevices
        /// </summary>
        private void StartDiscovery()
        {
            // Sub-device addresses start at 1 because 0 is the root device, which is the address
            // the message handler was created with.
            m_currentSubDeviceAddress = 1;

            //only discover the number of devices the device says it has
            m_subDevToDiscoverCount = SubDevicesCount;

            //Discover the subdevice
            DiscoverSubDevice();
        }

        /// <summary>
        /// Discover a subdevice.  This will send a GET command with 
        /// the parameter id being supported parameters.
        /// </summary>
        private void DiscoverSubDevice()
        {
            //create the message to send
            T_RDMCodecData message = T_RDMMessageBuilder.CreateGetRequest(ParameterIdDefines.SUPPORTED_PARAMETERS, this.m_deviceUid, this.m_currentSubDeviceAddress);

            // Encode the message and queue it on the RDM messaging
            byte[] packedMessage = this.m_codec.Encode(message);
            // Each request names RDMRxHandlerFunction and RDMRxTimeoutHandlerFunction, so an
            // answer or a timeout is what moves discovery to the next address; nothing else
            // advances it.
            this.m_RDMMessageHandler.QueueRDMMessage(packedMessage, RDMRxHandlerFunction, RDMRxTimeoutHandlerFunction, true);
            
        }

        /// <summary>
        /// Action to call when the sub-devices have been completely discovered
        /// </summary>
        public event System.Action SubDevicesDiscoveryCompleted;
       
        /// <summary>
        /// Invoke the subdevice discovery completed action
        /// </summary>
        private void InvokeSubDevicesDiscoveryCompleted() 
        {
            System.Action handler = this.SubDevicesDiscoveryCompleted;
            if (handler != null) {

                handler();
            }
        }

        /// <summary>
        /// Action to call when the sub-devices have failed to be discovered
        /// </summary>
        public event System.Action SubDevicesDiscoveryFailed;

        /// <summary>
        /// Invoke the subdevice discover failed event
        /// </summary>
        private void InvokeSubDevicesDiscoveryFailed()
        {
            System.Action handler = this.SubDevicesDiscoveryFailed;
            if (handler != null) {

                handler();
            }
        }

        /// <summary>
        /// This is the function that is called when the RDM messaging receives for a get supported 
        /// parameters message.
        /// </summary>
        /// <param name="receivedMessage">The received message</param>
        private void RDMRxHandlerFunction(T_RDMCodecData receivedMessage)
        {
            // 0xFFFF is the all-sub-devices address used by BroadcastSetMessage, so this response
            // is not part of discovery and is only reported.
            if (receivedMessage.SubDevice == 0xFFFF) {
                
                var alertMessage = "Received a response from the RDM responder for a broadcast message to all sub-devices. ";
                T_RDMAlert.RaiseAlert(AlertSource.SubDevice, alertMessage, this);
                return;
            }
            //get the command class
            if (receivedMessage.CommandClass == CC_Defines.GET_COMMAND_RESPONSE) 
            {

                // Check that we have an ack response
                if (receivedMessage.PortID == (byte)ResponseTypeDefines.RESPONSE_TYPE_ACK_TIMER) 
                {
                    // An ACK_TIMER reply to discovery is not handled, so it is reported and
                    // discovery moves on to the next address.
                    RaiseAlertForInvalidResponse();
                    FindNextSubDevice();
                }
                else if (receivedMessage.PortID == (byte)ResponseTypeDefines.RESPONSE_TYPE_ACK ||
                           receivedMessage.PortID == (byte)ResponseTypeDefines.RESPONSE_TYPE_ACK_OVERFLOW) 
                {

                    ushort pid = receivedMessage.ParameterID;
                    if (pid == (ushort)ParameterIdDefines.SUPPORTED_PARAMETERS) 
                    {
                        //if we haven't discovered params yet
                        if (this.m_supportedParamsId == null) 
                        {
                            // The list persists across replies so IDs from several replies for one
                            // address add up until the final ACK.
                            this.m_supportedParamsId = new List<ushort>();
                        }

                        //add the params id to the list
                        for (int i = 0; i < receivedMessage.SUPPORTED_PARAMETERS_COUNT; i++) 
                        {
                            m_supportedParamsId.Add(receivedMessage.SUPPORTED_PARAMETERS_ID[i]);
                        }

                        //once the whole parameter list has been received, add the subdevice
                        if (receivedMessage.PortID == (byte)ResponseTypeDefines.RESPONSE_TYPE_ACK) 
                        {
                            // A repeated ACK for an address already in the list only reinitializes
                            // that sub-device and returns without advancing, so the count and
                            // address stay as they are.
                            foreach (T_RDMDevice subdevice in this.SubDevices)
                            {
                                if (subdevice.SubDeviceAddress == this.m_currentSubDeviceAddress)
                                {
                                    T_RDMAlert.RaiseAlert(AlertSource.SubDevice, "This subdevice has already been discovered in the existing list. Refreshing information for the subdevice.");
                                    subdevice.InitializeDevice();
                                    return;
                                }
                            }

                            //add the subdevice
                            T_RDMDevice subDevice = new T_RDMDevice(m_deviceUid, m_port, m_currentSubDeviceAddress, m_supportedParamsId);
                            // The sub-device is marked and parented before it is added, so
                            // observers of either collection see it fully linked.
                            subDevice.IsSubDevice = true;
                            subDevice.ParentNode = m_rootDevice;

                            this.SubDevices.Add(subDevice);
                            // The sub-device goes into both this manager's list and the port's
                            // device list; removal has to touch both.
                            this.m_port.DeviceList.Add(subDevice);

                            //start initializing the device
                            subDevice.InitializeDevice();

                            //reset the supported params list
                            this.m_supportedParamsId = null;

                            //decrement the number of subs to discover
                            this.m_subDevToDiscoverCount--;

                            //discover the next subdevice
                            FindNextSubDevice();
                            return;
                        }

                    }
                    else
                    {
                        RaiseAlertForInvalidResponse();
                    }
                } 
                else if (receivedMessage.PortID == (byte)ResponseTypeDefines.RESPONSE_TYPE_NACK_REASON) 
                {
                    // A NACK means no sub-device at this address; the address advances without
                    // decrementing the remaining count.
                    FindNextSubDevice();
                }        
            }
            //check for a Set command response.  This is an error
            else if (receivedMessage.CommandClass == CC_Defines.SET_COMMAND_RESPONSE) 
            {
                RaiseAlertForInvalidResponse();
            }
        }

        /// <summary>
        /// This function finds the next subdevice that needs to be discovered.
        /// </summary>
        private void FindNextSubDevice()
        {
            // The address only grows to 512; with 511 it steps to 512 and queries that, then
            // stops.
            if (this.m_subDevToDiscoverCount > 0 && this.m_currentSubDeviceAddress < 512)
            {
                this.m_currentSubDeviceAddress++;

                DiscoverSubDevice();
            }
            else if (this.m_subDevToDiscoverCount == 0)
            {
                InvokeSubDevicesDiscoveryCompleted();
            }
            //we have reached the max number of subdevices 
            else if (this.m_subDevToDiscoverCount > 0 && this.m_currentSubDeviceAddress >= 512)
            {
                // The discovered count is reported minus remaining, e.g. 4 reported with 1 left
                // gives 3 discovered.
                var alertMessage = string.Format("RDM Responder Implementation Error, Reported {0} subdevices but only {1} subdevices were discovered", this.SubDevicesCount, this.SubDevicesCount-this.m_subDevToDiscoverCount);
                T_RDMAlert.RaiseAlert(AlertSource.SubDevice, alertMessage, this);
                InvokeSubDevicesDiscoveryFailed();
            }
        }

        /// <summary>
        /// This the RDM messages receives a timeout.  
        /// This method will find the next board number and sub number.  We want
        /// to do this because the expectation is there are no subdevices on this board 
        /// number.
        /// </summary>
        /// <param name="timeoutType"></param>
        /// <param name="information"></param>
        private void RDMRxTimeoutHandlerFunction(LANTEVIO.LantevioTimeoutTypes timeoutType, object information)
        {
            try
            {
                // The timeout payload is the encoded request, decoded to see which request went
                // unanswered.
                T_RDMCodecData message = m_codec.Decode((byte[])information);

                // No response to a discovery request, so move on to the next subdevice
                if (message.ParameterID == (ushort)ParameterIdDefines.SUPPORTED_PARAMETERS) 
                {
                    FindNextSubDevice();
                    return;
                }

                if (message.SubDevice == 0xFFFF) {

                    var alertMessage = string.Format("Received an RDM timeout on a broadcast to subdevices for {0}: {1}", message.CommandClass, (ParameterIdDefines)message.ParameterID);
                    T_RDMAlert.RaiseAlert(AlertSource.SubDevice, alertMessage, this);
                }
            }
            catch
            {
                T_RDMAlert.RaiseAlert(AlertSource.SubDevice, "Received an RDM timeout in sub-devices manager", this);
            }

        }
        /// <summary>
        /// Raise an alert for an invalid response from a message
        /// </summary>
        private void RaiseAlertForInvalidResponse()
        {
            // The address is printed as 12 hex digits, the same width used for a device UID.
            T_RDMAlert.RaiseAlert(AlertSource.SubDevice, "RDM Responder Implementation Error, Invalid response for GET_COMMAND: SUPPORTED_PARAMETERS for subdevice " + string.Format("{0:X12}", m_currentSubDeviceAddress) + " - continuing", this);
        }

        /// <summary>
        /// Broadcast a message to all the sub-devices
        /// </summary>
        /// <param name="rdmCodecData">Message to broadcast</param>
        public void BroadcastSetMessage( T_RDMCodecData rdmCodecData )
        {
            // This overwrites the caller's sub-device field, so the passed object is changed.
            rdmCodecData.SubDevice = 0xFFFF;

            var encodedMessage = m_codec.Encode( rdmCodecData );

            // Replies and timeouts come back through the discovery handlers, which only alert on
            // 0xFFFF.
            m_RDMMessageHandler.QueueRDMMessage( encodedMessage, RDMRxHandlerFunction, RDMRxTimeoutHandlerFunction, true );
        }
        /// <summary>
        /// Event to tell external objects that the device has received data
        /// </summary>
        public event System.EventHandler<System.EventArgs> OnRdmActivity;

        /// <summary>
        /// Function to tell all external objects that the device has received data
        /// </summary>
        internal void InvokeOnRdmActivity()
        {
            System.EventHandler<System.EventArgs> handler = this.OnRdmActivity;
            if (handler != null)
            {
                handler(this, new System.EventArgs());
            }
        }
        /// <summary>
        /// ToString function for a subdevices manager
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            var manager = string.Format("{0:X12}", m_deviceUid);
            return ("Subdevices manager for device UID: " + manager);
        }

        #endregion Methods
    }
}
