/*
 * Builds the main window's canvas contents as a single CompositeCollection. The contents are the
 * unconnected port nodes, a container for each tracked node's children, and the line links between
 * parents and children. Nodes added to the port list or to any tracked child list are walked
 * recursively. Each one gets a child container, a reverse lookup from its child list and a change
 * subscription, and each node that has a parent gets a line link. Removal undoes these steps down
 * the subtree. Dongle events create port nodes for new dongles and set port availability from the
 * dongle's TCP state.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Windows.Data;
using LANTEVIO;
using CommonLibrary;
using Theatre;
using StatePersistence;

namespace ViewModels
{
    public class VM_MainWindow : NewViewModelBase, IStatePersistent
    {
        public CompositeCollection CompositeCollection
        {
            get
            {
                return m_compositeCollection;
            }
            private set
            {
                m_compositeCollection = value;
                NotifyPropertyChanged("CompositeCollection");
            }
        }

        /// <summary>
        /// Starts with two containers from the constructor, the port list first and the line list
        /// second. A container for each tracked node's children is added and removed after that.
        /// </summary>
        private CompositeCollection m_compositeCollection = new CompositeCollection();

        // This list is for lines that display
        private ObservableCollection<VM_LineLink> m_lineLinkNodes = new ObservableCollection<VM_LineLink>();
        // This is a list of unconnected children
        private ObservableCollection<ITraversableTreeNode> m_canvasPortNodes = new ObservableCollection<ITraversableTreeNode>();  

        /// <summary>
        /// One CollectionContainer for each tracked node. RecursiveProcessAddToTree adds to it with
        /// Dictionary.Add, so adding a node that is already tracked throws.
        /// </summary>
        private Dictionary<ITraversableTreeNode, CollectionContainer> m_nodeToCollectionContainerMapping = new Dictionary<ITraversableTreeNode, CollectionContainer>();

        /// <summary>
        /// At most one line link for each child node, keyed by the child. RemoveLineLink and
        /// re-adding a node both replace or clear the link through this map.
        /// </summary>
        private Dictionary<ITraversableTreeNode, VM_LineLink> m_nodeToLineLinkMapping = new Dictionary<ITraversableTreeNode, VM_LineLink>();
        
        /// <summary>
        /// Goes from a node's child collection back to its owning node. This lets a Reset event,
        /// which only carries its sender, find the node whose children changed.
        /// </summary>
        private Dictionary<ObservableCollection<ITraversableTreeNode>, ITraversableTreeNode> m_ChildrenNodeToNodeMapping = new Dictionary<ObservableCollection<ITraversableTreeNode>, ITraversableTreeNode>();

        public VM_MainWindow()
        {
            T_LantevioAgent.onDongleConnectionStatusChange += T_LantevioAgent_onDongleConnectionStatusChange;

            CollectionContainer container = new CollectionContainer();
            container.Collection = m_canvasPortNodes;
            m_compositeCollection.Add(container);

            // The port list was created empty just above, so this loop has nothing to walk at
            // construction.
            foreach (ITraversableTreeNode node in m_canvasPortNodes)
            {
                RecursiveProcessAddToTree(node);
            }

            m_canvasPortNodes.CollectionChanged += ChildrenNodes_CollectionChanged;

            CollectionContainer lineContainer = new CollectionContainer();
            lineContainer.Collection = m_lineLinkNodes;
            CompositeCollection.Add(lineContainer);
        }

        

        /// <summary>
        /// Shared by the port list and by every tracked node's child list. On Add, each new node is
        /// tracked recursively. On Remove, the node's own link is dropped first, and then its
        /// subtree is untracked.
        /// </summary>
        private void ChildrenNodes_CollectionChanged(object sender_, NotifyCollectionChangedEventArgs e_)
        {
            switch (e_.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    foreach (object newItem in e_.NewItems)
                    {
                        RecursiveProcessAddToTree((ITraversableTreeNode)newItem);
                    }
                    break;
                case NotifyCollectionChangedAction.Remove:
                    foreach (object oldItem in e_.OldItems)
                    {
                        RemoveLineLink((ITraversableTreeNode)oldItem);
                        RecursiveProcessRemoveFromTree((ITraversableTreeNode)oldItem);
                    }

                    break;
                case NotifyCollectionChangedAction.Reset:
                    {
                        ITraversableTreeNode traversableNode;
                        // A Reset from the port list has no entry in the reverse map, so it
                        // returns here without any change.
                        if (m_ChildrenNodeToNodeMapping.TryGetValue((ObservableCollection<ITraversableTreeNode>)sender_, out traversableNode))
                        { 
                            List<ITraversableTreeNode> oldChildren = new List<ITraversableTreeNode>();
                            // The children that were there before the reset are found through the
                            // links whose parent is this node, because the collection has already
                            // been cleared. They are gathered into a list first so that the
                            // dictionary is not changed while it is being enumerated.
                            foreach (KeyValuePair<ITraversableTreeNode, VM_LineLink> entry in m_nodeToLineLinkMapping)
                            {
                                if (ReferenceEquals(entry.Value.ParentNode, traversableNode))
                                {
                                    oldChildren.Add(entry.Key);
                                }
                            }

                            foreach (ITraversableTreeNode oldChild in oldChildren)
                            {
                                RemoveLineLink(oldChild);
                                RecursiveProcessRemoveFromTree(oldChild);
                            }
                        }
                        else
                        {
                            return;
                        }

                        // After the old subtree is untracked, every child now in the collection is
                        // tracked again from scratch.
                        foreach (ITraversableTreeNode newNode in (ObservableCollection<ITraversableTreeNode>)sender_)
                        {
                            RecursiveProcessAddToTree(newNode);
                        }
                    }
                    break;
                case NotifyCollectionChangedAction.Replace:
                case NotifyCollectionChangedAction.Move:
                default:
                    return;
            }
        }

        /// <summary>
        /// Does nothing when the node has no link, for example a top-level port node without a
        /// parent.
        /// </summary>
        private void RemoveLineLink(ITraversableTreeNode node_)
        {
            VM_LineLink lineLinkToDelete;
            if (m_nodeToLineLinkMapping.TryGetValue(node_, out lineLinkToDelete))
            {
                m_lineLinkNodes.Remove(lineLinkToDelete);
                m_nodeToLineLinkMapping.Remove(node_);
            }
        }

        /// <summary>
        /// Depth-first. The node's child container, its reverse-map entry and its subscription are
        /// added before its children are visited. The link to its parent is made last. Any existing
        /// link for the node is removed first, so each child keeps a single line.
        /// </summary>
        private void RecursiveProcessAddToTree(ITraversableTreeNode startingNode_)
        {
            CollectionContainer container = new CollectionContainer();
            container.Collection = startingNode_.ChildrenNodes;
            CompositeCollection.Add(container);
            m_nodeToCollectionContainerMapping.Add(startingNode_, container);

            m_ChildrenNodeToNodeMapping.Add(startingNode_.ChildrenNodes, startingNode_);

            startingNode_.ChildrenNodes.CollectionChanged += ChildrenNodes_CollectionChanged;

            foreach (ITraversableTreeNode childObject in startingNode_.ChildrenNodes)
            {
                RecursiveProcessAddToTree(childObject);
            }

            if (startingNode_.ParentNode != null)
            {
                if (m_nodeToLineLinkMapping.ContainsKey(startingNode_))
                {
                    m_lineLinkNodes.Remove(m_nodeToLineLinkMapping[startingNode_]);
                    m_nodeToLineLinkMapping.Remove(startingNode_);
                }

                VM_LineLink lineLink = new VM_LineLink();
                lineLink.ChildNode = startingNode_;
                lineLink.ParentNode = startingNode_.ParentNode;
                m_lineLinkNodes.Add(lineLink);
                m_nodeToLineLinkMapping.Add(lineLink.ChildNode, lineLink);   
            }
        }

        /// <summary>
        /// Reverses RecursiveProcessAddToTree for the node and all its descendants. It drops each
        /// descendant's link on the way down, but it does not remove the starting node's own link.
        /// The callers remove that link first.
        /// </summary>
        private void RecursiveProcessRemoveFromTree(ITraversableTreeNode startingNode_)
        {
            CollectionContainer collection;
            if (m_nodeToCollectionContainerMapping.TryGetValue(startingNode_, out collection))
            {
                m_nodeToCollectionContainerMapping.Remove(startingNode_);
                CompositeCollection.Remove(collection);
            }

            m_ChildrenNodeToNodeMapping.Remove(startingNode_.ChildrenNodes);

            startingNode_.ChildrenNodes.CollectionChanged -= ChildrenNodes_CollectionChanged;

            foreach (ITraversableTreeNode device in startingNode_.ChildrenNodes)
            {
                RemoveLineLink(device);
                RecursiveProcessRemoveFromTree(device);
            }
        }

        /// <summary>
        /// Marks every port node on this dongle as AVAILABLE only when the TCP connection has
        /// reached the state where the hello response was received. Otherwise the ports are marked
        /// UNAVAILABLE. Dongle ports are numbered from 1 to NumberOfPorts, and a dongle with no
        /// ports is ignored.
        /// </summary>
        private void T_LantevioAgent_onDongleConnectionStatusChange(object sender, T_LantevioAgent.LantevioAgentEventArgs e)
        {
            T_LantevioDongle dongle = e.Dongle;

            if (dongle.NumberOfPorts == 0) return;

            r_NodeStates state;

            if (dongle.TcpConnection.ConnectionState == LantevioConnectionStates.TCP_CONNECTION_ESTABLISHED_HELLO_RESPONSE_RECEIVED)
            {
                state = r_NodeStates.AVAILABLE;
            }
            else
            {
                state = r_NodeStates.UNAVAILABLE;
            }

            for (byte i = 1; i <= dongle.NumberOfPorts; i++)
            {
                foreach (ITraversableTreeNode viewModelObject in m_canvasPortNodes)
                {
                    // Only port nodes have a physical port to match. Other node types in the list
                    // are skipped.
                    if (viewModelObject is VM_PortNode)
                    {
                        VM_PortNode portNode = (VM_PortNode)viewModelObject;
                        if (portNode.PhysicalPort == dongle.GetPort(i))
                        {
                            portNode.NodeState = state;
                        }
                    }

                }

                foreach (ITraversableTreeNode traversableNode in m_canvasPortNodes)
                {
                    if (traversableNode is VM_PortNode)
                    {
                        VM_PortNode portNode = (VM_PortNode)traversableNode;
                        if (portNode.PhysicalPort == dongle.GetPort(i))
                        {
                            portNode.NodeState = state;
                        }
                    }

                }
            }
        }

        /// <summary>
        /// Adds one port node for each port to display on a dongle that has no port node yet. Every
        /// entry in the port list is cast to VM_PortNode here, so a node of another type makes the
        /// cast throw.
        /// </summary>
        internal void NotifyNewDongle(T_LantevioDongle dongle_)
        {
            bool found = false;
            foreach (ITraversableTreeNode traversableNode in m_canvasPortNodes)
            {
                if (((VM_PortNode)traversableNode).PhysicalPort.Dongle == dongle_)
                {
                    found = true;
                    break;
                }
            }

            if (!found)
            {

                if (dongle_.NumberOfPorts <= 0) return;

                for (byte i = 1; i <= dongle_.NumberOfPortsToDisplay; i++)
                {
                    // Each new node gets a fresh logical port from the T_Multiverse instance. It
                    // starts UNAVAILABLE until a dongle status event changes it.
                    VM_PortNode viewModelNode = new VM_PortNode(null);
                    T_Multiverse multiverse = T_Multiverse.GetInstance();

                    // The logical port is joined to its dongle port first: a dongle that already
                    // reports an attached UID adds that device when PhysicalPort is set.
                    viewModelNode.LogicalPort = multiverse.CreateNewPort();
                    viewModelNode.LogicalPort.setLANTEVIODonglePort(dongle_.GetPort(i));
                    viewModelNode.PhysicalPort = dongle_.GetPort(i);
                    viewModelNode.NodeState = r_NodeStates.UNAVAILABLE;

                    foreach (ITraversableTreeNode traversableNode in m_canvasPortNodes)
                    {
                        if (((VM_PortNode)traversableNode).PhysicalPort == dongle_.GetPort(i))
                        {
                            // This return ends the whole method, not just this port, as soon as a
                            // port node already exists for the current dongle port.
                            return;
                        }
                    }

                    m_canvasPortNodes.Add(viewModelNode);

                    if (dongle_.ModelName == DongleModels.WIRELESS_SOLUTIONS)
                    {
                        // Runs once for each port node added, so it can run more than once for a
                        // single dongle.
                        CheckDmxSource(dongle_);
                    }
                }
            }
        }

        /// <summary>
        /// Works only on ports 1 and 2. If both are DMX_OFF, both become modulation receivers. If
        /// only one is off, it copies the other port's source. For example, port 1 off and port 2
        /// set to a receiver mode gives port 1 that same mode. If neither is off, nothing changes.
        /// </summary>
        private void CheckDmxSource(T_LantevioDongle dongle_)
        {
            if (dongle_.GetPort(1).DmxSource == DmxModes.DMX_OFF && dongle_.GetPort(2).DmxSource == DmxModes.DMX_OFF)
            {
                dongle_.GetPort(1).SetDmxSource(DmxModes.DMX_MODULATION_RECEIVER, ChangeDmxSource_onResponse, null);
                dongle_.GetPort(2).SetDmxSource(DmxModes.DMX_MODULATION_RECEIVER, ChangeDmxSource_onResponse, null);
            }
            else if (dongle_.GetPort(1).DmxSource == DmxModes.DMX_OFF)
            {
                DmxModes dmxSource = dongle_.GetPort(2).DmxSource;
                dongle_.GetPort(1).SetDmxSource(dmxSource, ChangeDmxSource_onResponse, null);
            }
            else if (dongle_.GetPort(2).DmxSource == DmxModes.DMX_OFF)
            {
                DmxModes dmxSource = dongle_.GetPort(1).DmxSource;
                dongle_.GetPort(2).SetDmxSource(dmxSource, ChangeDmxSource_onResponse, null);
            }
        }

        private void ChangeDmxSource_onResponse(T_LantevioDonglePort donglePort, bool result, object information)
        {

        }

        /// <summary>
        /// Merges a canvas port node that has a physical port into a logical port node that has
        /// none. The logical node takes the physical port and binds its logical port to it, and the
        /// physical node leaves the canvas list. Null inputs, the same node passed twice, a logical
        /// node that already has a port, or a physical node missing from the list all throw
        /// InvalidOperationException.
        /// </summary>
        private VM_PortNode ProcessCombine(VM_PortNode logicalPortNode_, VM_PortNode physicalPortNode_)
        {
            if (logicalPortNode_ == null || physicalPortNode_ == null) throw new InvalidOperationException("One or two of the inputs are null");

            T_LantevioDonglePort physPort = null;

            if (logicalPortNode_ == physicalPortNode_) throw new InvalidOperationException("Cannot combine two of the same port");

            // Every entry is cast to VM_PortNode by this foreach, so the list must hold only port
            // nodes at this point.
            foreach (VM_PortNode finalPortNode in m_canvasPortNodes)
            {
                if (physicalPortNode_ == finalPortNode)
                {
                    physPort = physicalPortNode_.PhysicalPort;
                    if (logicalPortNode_.PhysicalPort == null && physPort != null)
                    {
                        logicalPortNode_.PhysicalPort = physPort;
                        m_canvasPortNodes.Remove(physicalPortNode_);
                        logicalPortNode_.LogicalPort.setLANTEVIODonglePort(logicalPortNode_.PhysicalPort);

                        return logicalPortNode_;
                    }
                    else
                    {
                        throw new InvalidOperationException("Cannot combine a physical port with a logical port");
                    }

                }
            }

            throw new InvalidOperationException("Your physical port is not in the unconnected nodes list");
        }

        // For user save file
        public void SaveShow(string filePath_)
        {
            // The agent's Save gets the container through a ref object, and whatever object it
            // leaves there is what gets written to the file.
            StatePersistenceContainer persistentObject = new StatePersistenceContainer();
            object temp = persistentObject;
            T_LantevioAgent.Save(ref temp);
            StatePersistence.StatePersistence.Save(temp, filePath_);
        }

        public void LoadShow(string filePath_)
        {
            object persistentObject = StatePersistence.StatePersistence.Load(filePath_);
        }

        public void Save(ref object persistentObject_)
        {
            
        }
    }
}
