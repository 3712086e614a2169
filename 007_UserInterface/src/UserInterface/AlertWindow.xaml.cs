/*
 * Shows the alerts held in T_RDMAlert.Alerts in a data grid and closes when its button is clicked.
 */
using System.Windows;
using System.Windows.Controls;
using Theatre;

namespace UserInterface
{
    /// <summary>
    /// Interaction logic for AlertWindow.xaml
    /// </summary>
    public partial class AlertWindow : Window
    {
        public AlertWindow()
        {
            InitializeComponent();

            this.alertsDataGrid.ItemsSource = T_RDMAlert.Alerts;
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
