/*
 * Wraps one port for a tree view, pairing an optional physical dongle port with an optional
 * logical RDM port and exposing state, label, discovery availability and child device nodes for
 * binding. Setting PhysicalPort subscribes to the dongle's property changes to keep DisplayLabel
 * and CanDiscover current and to push the dongle's attached UID into the logical port once it is
 * known. Setting LogicalPort subscribes to its changes so CanDiscover refreshes when discovery
 * starts or stops. ChildrenNodes is built lazily from the logical port's device list, skipping
 * proxies, and then kept in step through that list's collection-changed events. Dispose detaches
 * the dongle handlers.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using LANTEVIO;
using CommonLibrary;
using Theatre;

namespace ViewModels
{
    //Because of the generality of this node, it is safest to NEVER let it to be defauly initialized by the xml reader.
    //As such, always provide a port for assignment by the constructor.
    public sealed class VM_PortNode : VM_Node, CommonLibrary.ITraversableTreeNode, IDisposable
    {
        /// <summary>
        /// Backing value for NodeState; it is only reported for nodes that have a physical port.
        /// </summary>
        private r_NodeStates m_nodeState;
        /// <summary>
        /// Current state of the port node (Availableor Unavailable).
        /// </summary>
        public r_NodeStates NodeState
        {
            get
            {
            	// Logical-only nodes report AVAILABLE whatever was stored, so setting NodeState on
            	// them still raises a change notification but alters nothing visible.
            	if (this.PortNodeType == r_PortNodeTypes.LOGICAL_ONLY_NODE)
            	{
            		return r_NodeStates.AVAILABLE;
            	}
            	
            	return m_nodeState;	
            }
            
            internal set 
            {
                m_nodeState = value;
                NotifyPropertyChanged("NodeState");
            } 
        }
        
        /// <summary>
        /// Indicates which physical/logical classes this node contains.
        /// </summary>
        public r_PortNodeTypes PortNodeType
        {
            get
            {
                // Derived purely from which ports are set: only logical gives LOGICAL_ONLY_NODE,
                // only physical gives PHYSICAL_ONLY_NODE, any other combination gives
                // LOGICAL_PHYSICAL_NODE. With no backing field, the port setters must raise its
                // change notification.
                if (PhysicalPort == null && LogicalPort != null)
                {
                    return r_PortNodeTypes.LOGICAL_ONLY_NODE;
                }
				else if (PhysicalPort != null && LogicalPort == null) 
				{
						return r_PortNodeTypes.PHYSICAL_ONLY_NODE;
				} 
                else
                {
                    return r_PortNodeTypes.LOGICAL_PHYSICAL_NODE;
                }
            }
        }
        private LANTEVIO.T_LantevioDonglePort m_physicalPort;
        /// <summary>
        /// The physical port associated with this node if there is one, otherwise null.
        /// </summary>
        public LANTEVIO.T_LantevioDonglePort PhysicalPort
        {
            get
            {
                return m_physicalPort;
            }

            internal set
            {
            	// Detach from the previous dongle first so a replaced port's dongle no longer
            	// updates this node.
            	if (PhysicalPort != null) 
            	{
            		 ((Program.INotifyPropertyChangedWrapper)PhysicalPort.Dongle).PropertyChanged -= PhysicalPort_OnPropertyChanged;
            		 ((Program.INotifyPropertyChangedWrapper)PhysicalPort.Dongle).PropertyChanged -= UpdatePhysicalPortAttachedUid;
            	}
                m_physicalPort = value;
                if (PhysicalPort != null) 
                {
                	// For example a dongle named Rig on port 1 gives the label "Rig (Port 1)".
                	DisplayLabel = PhysicalPort.Dongle.FriendlyName + " (Port " + PhysicalPort.PortNumber + ")";
                	((Program.INotifyPropertyChangedWrapper)PhysicalPort.Dongle).PropertyChanged += PhysicalPort_OnPropertyChanged;
                }
                else
                {
                	DisplayLabel = "Logical-only Port";
                }
                
                if (PhysicalPort != null)
                {
                	// If the dongle already knows its attached UID it is pushed into the logical
                	// port straight away; otherwise the node subscribes and waits for a later
                	// dongle property change. This path uses LogicalPort, so assign LogicalPort
                	// before a PhysicalPort whose dongle already reports a UID.
                	if (PhysicalPort.Dongle.AttachedUid != null)
                	{
                	    if (PhysicalPort.Dongle.AttachedUid != null)
			            {
			                // Packs the first six UID bytes big-endian into a 48-bit value; for
			                // example bytes 00 01 00 00 00 2A give 0x00010000002A, which is
			                // 4294967296 + 42 = 4294967338.
			                ulong uid = 
			                    ((ulong)PhysicalPort.Dongle.AttachedUid[0] << 40) +
			                    ((ulong)PhysicalPort.Dongle.AttachedUid[1] << 32) +
			                    ((ulong)PhysicalPort.Dongle.AttachedUid[2] << 24) +
			                    ((ulong)PhysicalPort.Dongle.AttachedUid[3] << 16) +
			                    ((ulong)PhysicalPort.Dongle.AttachedUid[4] << 8) +
			                    ((ulong)PhysicalPort.Dongle.AttachedUid[5]);
			                LogicalPort.AddNewDeviceToList(uid);
			                LogicalPort.InstantiateDevices();
			            }
                	}
                	else
                	{
                		((Program.INotifyPropertyChangedWrapper)PhysicalPort.Dongle).PropertyChanged += UpdatePhysicalPortAttachedUid;
                	}
                		
                }
                
                // Both derived properties depend on PhysicalPort and have no setters of their own
                // to raise these.
                NotifyPropertyChanged("PortNodeType");
                NotifyPropertyChanged("CanDiscover");
            }
        }
        
        /// <summary>
        /// Runs on any dongle property change, not only the UID; each time AttachedUid is non-null
        /// it packs the six bytes as in the PhysicalPort setter, registers the value with the
        /// logical port and instantiates its devices.
        /// </summary>
        private void UpdatePhysicalPortAttachedUid(object sender, PropertyChangedEventArgs e)
        {
			if (PhysicalPort.Dongle.AttachedUid != null)
			{
                ulong uid = 
                    ((ulong)PhysicalPort.Dongle.AttachedUid[0] << 40) +
                    ((ulong)PhysicalPort.Dongle.AttachedUid[1] << 32) +
                    ((ulong)PhysicalPort.Dongle.AttachedUid[2] << 24) +
                    ((ulong)PhysicalPort.Dongle.AttachedUid[3] << 16) +
                    ((ulong)PhysicalPort.Dongle.AttachedUid[4] << 8) +
                    ((ulong)PhysicalPort.Dongle.AttachedUid[5]);
                LogicalPort.AddNewDeviceToList(uid);
                LogicalPort.InstantiateDevices();
            }
        }
        
        /// <summary>
        /// Keeps the label in step with the dongle's name, and refreshes CanDiscover because
        /// DmxSource is one of its inputs.
        /// </summary>
        private void PhysicalPort_OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
        	if (e.PropertyName == "FriendlyName")
        	{
                DisplayLabel = PhysicalPort.Dongle.FriendlyName + " (Port " + PhysicalPort.PortNumber + ")";
        	}
            else if (e.PropertyName == "DmxSource")
        	{
                NotifyPropertyChanged("CanDiscover");
        	}
        }
        
        private Theatre.T_RDMPort m_logicalPort;
        /// <summary>
        /// The logical port associated with this node if there is one, otherwise null
        /// </summary>
        public Theatre.T_RDMPort LogicalPort
        {
            get
            {
                return m_logicalPort;
            }

            internal set
            {
            	// Unsubscribe from the old logical port before replacing it so it stops driving
            	// this node's CanDiscover.
            	if (m_logicalPort != null)
            	{
            		((Program.INotifyPropertyChangedWrapper)m_logicalPort).PropertyChanged -= LogicalPort_PropertyChanged;
            	}
            
                m_logicalPort = value;
                NotifyPropertyChanged("PortNodeType");
                NotifyPropertyChanged("CanDiscover");
                
                if (m_logicalPort != null)
                {
                	((Program.INotifyPropertyChangedWrapper)m_logicalPort).PropertyChanged += LogicalPort_PropertyChanged;
                }
            }
        }
        
        /// <summary>
        /// IsDiscovering is one of the inputs to CanDiscover, so bound menu items re-query it here.
        /// </summary>
        private void LogicalPort_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
        	if (e.PropertyName == "IsDiscovering")
        	{
        		NotifyPropertyChanged("CanDiscover");
        	}
        }
        
        /// <summary>
        /// Indicates whether the start discovery menu item should be enabled for this port.
        /// </summary>
        public bool CanDiscover
        {
            get
            {
            	// Discovery needs both ports, no run already in progress, and a DMX source other
            	// than input or through; ports that pass are still refused when they are port 2 of
            	// a JANUS_OPTO_SPLITTER or belong to any JANUS_DINRAIL.
            	if (LogicalPort != null && !LogicalPort.IsDiscovering && PortNodeType == r_PortNodeTypes.LOGICAL_PHYSICAL_NODE &&
            	   PhysicalPort.DmxSource != DmxModes.DMX_INPUT && PhysicalPort.DmxSource != DmxModes.DMX_THROUGH)
            	{
            		if (PhysicalPort.Dongle.ModelName == DongleModels.JANUS_OPTO_SPLITTER && PhysicalPort.PortNumber == 2)
            		{
            			return false;
            		}
            		
            		if (PhysicalPort.Dongle.ModelName == DongleModels.JANUS_DINRAIL)
            		{
            			return false;
            		}
            		
            		return true;
            	}
            	
            	return false;
            }
        }

        /// <summary>
        /// The parent is stored without a change notification; DisplayLabel stays empty until the
        /// PhysicalPort setter first runs, which sets it even when given null.
        /// </summary>
        public VM_PortNode(CommonLibrary.ITraversableTreeNode parent_) : base(null)//pass null to the vm_node base to prevent default initialization of displayinput
        {
            DisplayLabel = string.Empty;
            m_parentNode = parent_;
        }

        public void NotifyDiscoveryStart() 
        {
              
        }

        public void NotifyDiscoveryComplete() 
        { 
        	
        }

        private ITraversableTreeNode m_parentNode;
        /// <summary>
        /// Setting the parent raises ParentNode so bound views can follow a move in the tree.
        /// </summary>
        public ITraversableTreeNode ParentNode
        {
            get
            {
                return m_parentNode;
            }

            set
            {
                m_parentNode = value;
                NotifyPropertyChanged("ParentNode");
            }
        }

        //Does not contain proxy devices
        private ObservableCollection<ITraversableTreeNode> m_childrenNodes;
        public ObservableCollection<ITraversableTreeNode> ChildrenNodes
        {
            get
            {
                // The first read builds the collection and subscribes to DeviceList exactly once;
                // later reads return the same instance. LogicalPort must be set before this first
                // read.
                if (m_childrenNodes == null)
                {
                    m_childrenNodes = new ObservableCollection<ITraversableTreeNode>();

                    foreach (T_RDMDevice device in LogicalPort.DeviceList)
                    {
                    	if (!device.IsProxy)
                    	{
                    		// Nodes made here get this node as ParentNode, like those added in
                    		// the Add case below.
                    		VM_DeviceNode node = new VM_DeviceNode(device);
                    		node.ParentNode = this;
                        	m_childrenNodes.Add(node);
                    	}
                    }
                    
                    // Subscribing after the initial fill means later changes arrive as Add, Remove
                    // or Reset events against an already populated collection.
                    LogicalPort.DeviceList.CollectionChanged += DeviceList_CollectionChanged;
                }
                
                return m_childrenNodes;
            }
        }
        
        private void DeviceList_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
        	NotifyCollectionChangedAction action = e.Action;
        	switch(action)
        	{
        		case NotifyCollectionChangedAction.Add:
        		{
        			// Items that are not T_RDMDevice are ignored, and proxies get no node,
        			// matching the initial build.
        			foreach (object newItem in e.NewItems)
					{
        				T_RDMDevice device = newItem as T_RDMDevice;
        				if (device != null)
        				{
        					if (!device.IsProxy)
        					{
		        				VM_DeviceNode node = new VM_DeviceNode(device);
		        				node.ParentNode = this;
		        				m_childrenNodes.Add(node);
        					}
        				}
					}
        			break;
        		}
        		case NotifyCollectionChangedAction.Remove:
        		{
        			// Nodes are matched to removed devices by reference; a removed proxy never had
        			// a node, so it matches nothing.
        			foreach (object oldItem in e.OldItems)
					{
        				foreach (VM_DeviceNode node in m_childrenNodes)
        				{
        					if (node.Device == (T_RDMDevice)oldItem)
        					{
        						m_childrenNodes.Remove(node);
        						// The break is needed because removing from m_childrenNodes while
        						// enumerating it would make the next step of the loop throw
        						// InvalidOperationException.
        						break;
        					}
        				}
					}
        			break;
        		}
        		case NotifyCollectionChangedAction.Reset:
    			{
    				// A reset discards every existing node and rebuilds from the current
    				// DeviceList with the same proxy filter, so node objects are new afterwards.
    				m_childrenNodes.Clear();
    				
    		        foreach (T_RDMDevice device in LogicalPort.DeviceList)
                    {
                    	if (!device.IsProxy)
                    	{
                    		VM_DeviceNode node = new VM_DeviceNode(device);
                    		node.ParentNode = this;
                        	m_childrenNodes.Add(node);
                    	}
                    }
    				break;
    			}
        	}
        }
        
        /// <summary>
        /// Only the dongle handlers are detached here; the logical port and DeviceList
        /// subscriptions are left in place.
        /// </summary>
        public void Dispose()
        {
        	if (PhysicalPort != null)
        	{
        	 ((Program.INotifyPropertyChangedWrapper)PhysicalPort.Dongle).PropertyChanged -= PhysicalPort_OnPropertyChanged;
        	 ((Program.INotifyPropertyChangedWrapper)PhysicalPort.Dongle).PropertyChanged -= UpdatePhysicalPortAttachedUid;
        	}
        }
        
    }
}
