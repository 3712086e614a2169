/*
 * Code-behind for a dialog that lists dongles. It lets the user add a dongle by IP address, move
 * dongles between the inactive and active lists, and edit a selected dongle's name, network
 * settings and firmware. Each button hands its work to the VM_DongleWindow passed in, which is
 * also the DataContext. The window itself parses input, reports failures in message boxes and,
 * when a dongle is marked active, acts on the version check the view model returns.
 */
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using UserInterface;
using LANTEVIO;
using System.Net;
using System.ComponentModel;
using CommonLibrary;

namespace UserInterface
{
    /// <summary>
    /// Interaction logic for DonglesWindow.xaml
    /// </summary>
    public partial class DonglesWindow : Window
    {
        private ViewModels.VM_DongleWindow viewModel;

        public DonglesWindow(ViewModels.VM_DongleWindow dongleWindowViewModel_)
        {
            InitializeComponent();

            viewModel = dongleWindowViewModel_;
            this.DataContext = viewModel;
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void Button_Add_Click(object sender, RoutedEventArgs e)
        {
            IPAddress ipAddress_;
            // Only text that IPAddress.TryParse accepts reaches the view model. If the add fails
            // later, AddFailureHandler rereads Txt_IpAddress, so its message shows whatever the
            // box holds at that moment.
            if (IPAddress.TryParse(Txt_IpAddress.Text, out ipAddress_))
            {
                viewModel.AddManualDongle(ipAddress_, AddSuccessHandler, AddFailureHandler);                
            }
            else
            {
                System.Windows.MessageBox.Show("Invalid IP Address");
            }
        }

        private void AddSuccessHandler(T_LantevioDongle dongle)
        {
        }

        private void AddFailureHandler()
        {
            System.Windows.MessageBox.Show("The dongle at " + Txt_IpAddress.Text + " could not be connected to.");
        }

        private void window_Closing(object sender, CancelEventArgs e)
        {
        }

        private void btnMarkAsActive_Click(object sender, RoutedEventArgs e)
        {
            // The cast takes the inactive grid's selection and passes null when nothing is
            // selected. Only TOO_OLD and TOO_NEW lead to a message; any other result shows
            // nothing.
            VersionCompatibility versionCompatibility = viewModel.NotifyMarkDongleAsActive((ViewModels.VM_DongleWindowItem)(inActiveDonglesDataGrid.SelectedItem));

            string messageString = "";
            if (versionCompatibility == VersionCompatibility.TOO_OLD)
            {
                messageString += "The firmware version on the dongle is out of date, update now?";

                MessageBoxResult messageBoxResult = System.Windows.MessageBox.Show(messageString,
                    "Firmware Update Required",
                    MessageBoxButton.YesNo);

                // Yes starts a firmware update on the selected item; No does nothing further here.
                if (messageBoxResult == MessageBoxResult.Yes)
                {
                    ((ViewModels.VM_DongleWindowItem)inActiveDonglesDataGrid.SelectedItem).NotifyUpdateFirmwareApply();
                }
            }
            else if (versionCompatibility == VersionCompatibility.TOO_NEW)
            {
                messageString += "This version of the Browser software is out of date. Download a new version from www.browser-updates.example to connect to this dongle.";

                System.Windows.MessageBox.Show(messageString,
                "Browser Software Update Required");
            }
        }

        private void btnMarkAsInactive_Click(object sender, RoutedEventArgs e)
        {
            viewModel.NotifyMarkDongleAsInActive((ViewModels.VM_DongleWindowItem)(activeDonglesDataGrid.SelectedItem));
        }

        private void Button_ChangeDongleFriendlyName_Click(object sender, RoutedEventArgs e)
        {
            viewModel.ChangeFriendlyName();
        }

        private void Button_ChangeIpAddrSettings_Click(object sender, RoutedEventArgs e)
        {
            // create an ipv4 address from the editible four bytes, set 
            System.Net.IPAddress address = new System.Net.IPAddress(
                (viewModel.SelectedDongle as ViewModels.VM_DongleWindowItem).EditableIpAddressParts
                );
            (viewModel.SelectedDongle as ViewModels.VM_DongleWindowItem).EditableIpAddress = address;

            // IPAddress(byte[]) builds an IPv4 address from exactly 4 bytes and an IPv6 address
            // from 16, and throws for any other length. For example, parts 255, 255, 255, 0 give
            // 255.255.255.0.
            System.Net.IPAddress subnetAddress = new System.Net.IPAddress(
                (viewModel.SelectedDongle as ViewModels.VM_DongleWindowItem).EditableSubnetMaskParts
                );
            (viewModel.SelectedDongle as ViewModels.VM_DongleWindowItem).EditableSubnetMask = subnetAddress;

            System.Net.IPAddress defaultGatewaysAddress = new System.Net.IPAddress(
                (viewModel.SelectedDongle as ViewModels.VM_DongleWindowItem).EditableDefaultGatewayParts
                );
            (viewModel.SelectedDongle as ViewModels.VM_DongleWindowItem).EditableDefaultGateway = defaultGatewaysAddress;

            // This runs last, after all three editable addresses have been rebuilt from their
            // parts, so the view model reads the values just typed.
            viewModel.ChangeIpAddrSettings();
        }

        private void Txt_EditableIpSettings_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // Input is marked handled, and so dropped, when the typed text holds any non-digit.
            // Typing 7 passes; typing a dot or a letter is blocked.
            Regex regex = new Regex("[^0-9]+"); //regex that matches disallowed text
            e.Handled = regex.IsMatch(e.Text);
        }

        private void Button_ChangeUpdateFirmware_Click(object sender, RoutedEventArgs e)
        {
            viewModel.UpdateFirmware();
        }
    }
}
