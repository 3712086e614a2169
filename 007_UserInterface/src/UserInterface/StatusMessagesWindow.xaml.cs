using System;
using System.Windows;
using ViewModels;

namespace UserInterface
{
    /// <summary>
    /// Lists the status messages of a port or a device.
    /// </summary>
    public partial class StatusMessagesWindow : Window
    {
        private VM_StatusMessagesWindow viewModel;

        public StatusMessagesWindow(VM_StatusMessagesWindow viewModel_)
        {
            InitializeComponent();
            viewModel = viewModel_;
            DataContext = viewModel;
        }

        private void Button_Clear_Click(object sender, RoutedEventArgs e)
        {
            viewModel.ClearStatusMessages();
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            viewModel.Dispose();
        }
    }
}
