/*
 * Wraps an RDM device as a tree node that can sit on a canvas, and mirrors the device's child
 * devices as child view models. Once the device is ready, a device that supports wireless DMX
 * signal strength has its strength PID watched, and each reading is turned into a bar level from 0
 * to 5. Child view models are built on the first read of ChildrenNodes. After that, they are kept
 * in step with the device's own child collection through its change events. Dispose detaches the
 * signal-strength handler.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using Program;
using Theatre;
using CommonLibrary;

namespace ViewModels
{
    public class VM_DeviceNode : VM_Node, ITraversableTreeNode, IDisposable
    {
        /// <summary>
        /// Set only through the Device property, so that the readiness check runs whenever a device
        /// is attached.
        /// </summary>
        private T_RDMDevice m_device;

        public T_RDMDevice Device
        {
            get { return m_device; }
            // A device that is already online gets the readiness step at once, by calling the
            // handler with a fake "IsReady" change. Any other device is subscribed and waits for
            // the model to raise "IsReady".
            set
            {
                m_device = value;
                if (m_device.IsOnline) { DevicePropertyChanged(null, new PropertyChangedEventArgs("IsReady")); }
                else { m_device.PropertyChanged += DevicePropertyChanged; }
            }
        }

        public VM_DeviceNode(T_RDMDevice device_) : base(device_)
        {
            // Assigned through the property rather than the field, so that the online check and
            // subscription happen during construction.
            Device = device_;
        }

        public DeviceCategory ProductCategory
        {
            get
            {
                return Device.ProductCategory;
            }
        }

        public bool IsOnline
        {
            get
            {
                return Device.IsOnline;
            }
        }

        private int m_wirelessSolutionsSignalStrength;
        /// <summary>
        /// A bar level from 0 to 5, worked out in HandleNewSignalStrengthData. It stays 0 until a
        /// reading arrives or when the device has no signal-strength PID.
        /// </summary>
        public int WirelessSolutionsSignalStrength
        {
            get
            {
                return m_wirelessSolutionsSignalStrength;
            }
            set
            {
                m_wirelessSolutionsSignalStrength = value;
                NotifyPropertyChanged("WirelessSolutionsSignalStrength");
            }
        }

        /// <summary>
        /// Acts only on the first "IsReady" change, because the handler unsubscribes itself before
        /// setting up the signal-strength notification. This means the setup runs once for each
        /// subscription made in the Device setter.
        /// </summary>
        private void DevicePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "IsReady")
            {
                m_device.PropertyChanged -= DevicePropertyChanged;
                if (Device.IsWDmxSignalStrengthSupported) { SetupWSSignalStrengthDataNotification(); }
            }
        }

        /// <summary>
        /// The matching entry from the device's supported PID list, or null when there is none.
        /// Dispose and the data handler both depend on it.
        /// </summary>
        private IGetSetItem m_wsSignalStrengthPid; 

        /// <summary>
        /// Scans the supported list for the ACNW_40_SIGNAL_STRENGTH PID and keeps the first match;
        /// with no match nothing is subscribed and the strength stays 0.
        /// </summary>
        private void SetupWSSignalStrengthDataNotification()
        {
            foreach (IGetSetItem pid in Device.SupportedPidsList)
            {
                if (pid.PidNumber == (ushort)ParameterId.ACNW_40_SIGNAL_STRENGTH)
                {
                    m_wsSignalStrengthPid = pid;
                    break;
                }
            }
            if (m_wsSignalStrengthPid != null)
            {
                m_wsSignalStrengthPid.GetDataSucceeded += HandleNewSignalStrengthData;
                // Called once directly, with null arguments, so that the level reflects the PID's
                // current value before any new data event fires.
                HandleNewSignalStrengthData(null, null);
            }
        }

        /// <summary>
        /// Maps the PID's displayed text to a bar level, using exclusive thresholds of 85, 75, 65
        /// and 55. For example, "86" gives 5, "85" gives 4, "70" gives 3, "40" gives 1 and "0"
        /// gives 0. Text that int.TryParse cannot read leaves dbm at 0, so it also gives level 0.
        /// </summary>
        private void HandleNewSignalStrengthData(object sender_, EventArgs e_)
        {
            int dbm;
            if (m_wsSignalStrengthPid.ValueToDisplay != "")
            {
                int.TryParse(m_wsSignalStrengthPid.ValueToDisplay, out dbm);
            }
            else
            {
                // With no displayed text, the PID's default value is used in place of a reading.
                dbm = (int)m_wsSignalStrengthPid.DefaultValue;
            }
            
            if (dbm > 85)
            {
                WirelessSolutionsSignalStrength = 5;
            }
            else if (dbm > 75)
            {
                WirelessSolutionsSignalStrength = 4;
            }
            else if (dbm > 65)
            {
                WirelessSolutionsSignalStrength = 3;
            }
            else if (dbm > 55)
            {
                WirelessSolutionsSignalStrength = 2;
            }
            else if (dbm == 0)
            {
                WirelessSolutionsSignalStrength = 0;
            }
            else
            {
                WirelessSolutionsSignalStrength = 1;
            }
        }

        private ITraversableTreeNode m_parentObject;

        public ITraversableTreeNode ParentNode
        {
            get
            {
                return m_parentObject;
            }
            set
            {
                m_parentObject = value;
                NotifyPropertyChanged("ParentNode");
            }
        }

        private ObservableCollection<ITraversableTreeNode> m_childrenNodes;

        /// <summary>
        /// Built lazily on first read. Each device child is wrapped in a new VM_DeviceNode whose
        /// ParentNode is this node. The subscription to the device's collection is made only here,
        /// so m_childrenNodes is never null when the change handler runs. Any child that is not a
        /// T_RDMDevice makes the cast throw.
        /// </summary>
        public ObservableCollection<ITraversableTreeNode> ChildrenNodes
        {
            get
            {
                if (m_childrenNodes == null)
                {
                    m_childrenNodes = new ObservableCollection<ITraversableTreeNode>();
                    foreach (ITraversableTreeNode node in Device.ChildrenNodes)
                    {
                        VM_DeviceNode nextNode = new VM_DeviceNode((T_RDMDevice)node);
                        nextNode.ParentNode = this;
                        m_childrenNodes.Add(nextNode);
                    }

                    Device.ChildrenNodes.CollectionChanged += ChildrenNodesList_CollectionChanged;
                }

                return m_childrenNodes;
            }
        }

        /// <summary>
        /// Keeps the wrapped list aligned with the device's own children. Add wraps each new
        /// device. Remove drops the first view model whose Device is the same reference as the
        /// removed device. Reset clears the list and rebuilds it from the current device children.
        /// Replace and Move throw.
        /// </summary>
        private void ChildrenNodesList_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch(e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    foreach (object node in e.NewItems)
                    {
                        VM_DeviceNode nextNode = new VM_DeviceNode((T_RDMDevice)node);
                        nextNode.ParentNode = this;
                        m_childrenNodes.Add(nextNode);
                    }
                    break;

                case NotifyCollectionChangedAction.Remove:
                    foreach (T_RDMDevice node in e.OldItems)
                    {
                        foreach (VM_DeviceNode viewModel in ChildrenNodes)
                        {
                            if (viewModel.Device == node)
                            {
                                ChildrenNodes.Remove(viewModel);
                                // The break leaves the inner foreach right after the removal, so
                                // the collection is not enumerated again once it has changed.
                                break;
                            }
                        }
                    }
                    break;

                case NotifyCollectionChangedAction.Reset:
                    m_childrenNodes.Clear();
                    foreach (ITraversableTreeNode node in Device.ChildrenNodes)
                    {
                        VM_DeviceNode nextNode = new VM_DeviceNode((T_RDMDevice)node);
                        nextNode.ParentNode = this;
                        m_childrenNodes.Add(nextNode);
                    }
                    break;

                case NotifyCollectionChangedAction.Replace:
                case NotifyCollectionChangedAction.Move:
                default:
                    throw new ProgrammersFaultException("A replace or move action was made. This is an unhandled case");
            }
        }

        /// <summary>
        /// Detaches only the signal-strength data handler. Nothing is detached when no PID was
        /// found.
        /// </summary>
        public void Dispose()
        {
            if (m_wsSignalStrengthPid != null)
            {
                m_wsSignalStrengthPid.GetDataSucceeded -= HandleNewSignalStrengthData;
            }
        }
    }
}
