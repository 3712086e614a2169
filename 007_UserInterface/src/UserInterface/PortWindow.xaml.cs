using System.Windows;
using System.Windows.Controls;
using ViewModels.PortWindow;
using ViewModels;
using LANTEVIO;

namespace UserInterface
{
    /// <summary>
    /// Interaction logic for PortSettingsWindow.xaml
    /// </summary>
    public partial class PortSettingsWindow : Window
    {
        VM_PortWindow m_viewModel;
        /// <summary>
        /// The view model is built from portNode_.PhysicalPort. Settings reach the port through
        /// ApplyChanges when Apply is pressed.
        /// </summary>
        public PortSettingsWindow(VM_PortNode portNode_)
        {
            InitializeComponent();

            // Create port settings structure (with current port settings)
            var settings = portNode_.PhysicalPort;
            
            m_viewModel = new VM_PortWindow(settings); // Make copy of settings, because I shouldn't directly change settings until the user hits apply (however I will sync them up immediately so the protocols do not need to be restarted once the user applies these settings - perhaps needs a rethink in the future)
            DataContext = m_viewModel;
        }

        

        /// <summary>
        /// The window stays open after Apply, so Apply can be pressed more than once.
        /// </summary>
        private void Button_Apply_Click(object sender, RoutedEventArgs e)
        {
            m_viewModel.ApplyChanges();
        }
    }
}
