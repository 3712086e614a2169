using System;
using System.Windows;
using ViewModels;

namespace UserInterface
{
    /// <summary>
    /// Shows the channels of a W-DMX device: signal strength and whether each is in use.
    /// </summary>
    public partial class WdmxChannelViewWindow : Window
    {
        private VM_WdmxChannelViewWindow viewModel;

        public WdmxChannelViewWindow(VM_WdmxChannelViewWindow viewModel_)
        {
            InitializeComponent();
            viewModel = viewModel_;
            DataContext = viewModel;
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            viewModel.Dispose();
        }
    }
}
