using System.Windows;
using System.Windows.Controls;
using CommonLibrary;
using Theatre;
using UserInterface;
using ViewModels;

namespace UserControls
{
    /// <summary>
    /// The hover menu of a workspace node: one button for each window that the hovered node's
    /// object can open. Handler_Workspace places it over the node and hands it the node.
    /// </summary>
    public partial class PopupMenu : UserControl
    {
        private VM_PortNode m_portNode;
        private VM_DeviceNode m_deviceNode;

        public PopupMenu()
        {
            InitializeComponent();
        }

        public void NotifyNewHoverHost(object hoverHost_)
        {
            m_portNode = hoverHost_ as VM_PortNode;
            m_deviceNode = hoverHost_ as VM_DeviceNode;

            bool isPort = m_portNode != null && m_portNode.LogicalPort != null;
            bool isDevice = m_deviceNode != null && m_deviceNode.Device != null;

            Button_PortSettings.Visibility = ShowIf(m_portNode != null && m_portNode.PhysicalPort != null);
            Button_Discover.Visibility = ShowIf(m_portNode != null && m_portNode.CanDiscover);
            Button_Patch.Visibility = ShowIf(isPort);
            Button_RdmGetSet.Visibility = ShowIf(isDevice);
            Button_Sensors.Visibility = ShowIf(isDevice);
            Button_DmxController.Visibility = ShowIf(isPort || (isDevice && PortOf(m_deviceNode) != null));
            Button_StatusMessages.Visibility = ShowIf(isPort || isDevice);
            Button_WdmxChannelView.Visibility = ShowIf(isDevice && m_deviceNode.Device.IsWirelessSolutionsDevice);
        }

        private static Visibility ShowIf(bool show_)
        {
            return show_ ? Visibility.Visible : Visibility.Collapsed;
        }

        /// <summary>
        /// The RDM port that a device node hangs from, through its parent nodes.
        /// </summary>
        private static T_RDMPort PortOf(VM_DeviceNode deviceNode_)
        {
            ITraversableTreeNode node = deviceNode_.ParentNode;
            while (node != null && !(node is VM_PortNode))
            {
                node = node.ParentNode;
            }
            return node == null ? null : ((VM_PortNode)node).LogicalPort;
        }

        private void Button_PortSettings_Click(object sender, RoutedEventArgs e)
        {
            new PortSettingsWindow(m_portNode).Show();
        }

        private void Button_Discover_Click(object sender, RoutedEventArgs e)
        {
            m_portNode.NotifyDiscoveryStart();
            m_portNode.LogicalPort.DiscoverRdmDevices(m_portNode.NotifyDiscoveryComplete);
        }

        private void Button_Patch_Click(object sender, RoutedEventArgs e)
        {
            new PatchWindow(m_portNode.LogicalPort).ShowDialog();
        }

        private void Button_RdmGetSet_Click(object sender, RoutedEventArgs e)
        {
            new RDMGetSetWindow(m_deviceNode.Device).ShowDialog();
        }

        private void Button_Sensors_Click(object sender, RoutedEventArgs e)
        {
            new SensorWindow(m_deviceNode.Device).Show();
        }

        private void Button_DmxController_Click(object sender, RoutedEventArgs e)
        {
            if (m_deviceNode != null)
                new DmxControllerWindow(m_deviceNode.Device, PortOf(m_deviceNode)).Show();
            else
                new DmxControllerWindow(m_portNode.LogicalPort).Show();
        }

        private void Button_StatusMessages_Click(object sender, RoutedEventArgs e)
        {
            if (m_deviceNode != null)
                new StatusMessagesWindow(new VM_StatusMessagesWindow(m_deviceNode.Device)).Show();
            else
                new StatusMessagesWindow(new VM_StatusMessagesWindow(m_portNode.LogicalPort)).Show();
        }

        private void Button_WdmxChannelView_Click(object sender, RoutedEventArgs e)
        {
            new WdmxChannelViewWindow(new VM_WdmxChannelViewWindow(m_deviceNode.Device)).Show();
        }
    }
}
