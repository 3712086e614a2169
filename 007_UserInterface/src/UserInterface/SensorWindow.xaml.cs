/*
 * Shows a device's sensors in tabs whose content is VM_SensorWindowItem objects, with a
 * VM_SensorWindow built from the device as DataContext. The title is bound to the device's
 * DisplayLabel. Record and Reset forward to the selected tab's item and do nothing when no item is
 * selected. Selecting a tab or clicking the grid marks that sensor's alarm as acknowledged, and
 * the menu item clears the mark again.
 */
using CommonLibrary;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using ViewModels;
using Theatre;

namespace UserInterface
{
    /// <summary>
    /// Interaction logic for SensorWindow.xaml
    /// </summary>
    public partial class SensorWindow : Window
    {
        public SensorWindow(Theatre.T_RDMDevice device_)
        {
            InitializeComponent();
            var vm = new VM_SensorWindow(device_);
            DataContext = vm;

            // The binding source is the device itself rather than the view model, so the title
            // follows the device's DisplayLabel.
            System.Windows.Data.Binding bind = new System.Windows.Data.Binding("DisplayLabel");
            bind.Source = device_;
            System.Windows.Data.BindingOperations.SetBinding(this, TitleProperty, bind);

        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Selecting the first tab here fires SelectionChanged, so the first sensor's alarm
            // counts as acknowledged as soon as the window opens.
            if(SensorsTabControl.HasItems)
            {
                // Select the first element and initialize it's values...
                ((TabItem)SensorsTabControl.ItemContainerGenerator.ContainerFromIndex(0)).IsSelected = true;
            }
        }

        private void Button_Close_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void Button_Record_Value_Click(object sender, RoutedEventArgs e)
        {
            var item = SensorsTabControl.SelectedItem as VM_SensorWindowItem;

            if (item != null)
            {
                item.RecordButtonPressed();
            }
        }

        private void Button_Reset_Value_Click(object sender, RoutedEventArgs e)
        {
            var item = SensorsTabControl.SelectedItem as VM_SensorWindowItem;

            if (item != null)
            {
                item.ResetButtonPressed();
            }
        }

        private void SensorsTabControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (sender is TabControl) // Do not care of pages?
            {
                var item = ((TabControl)sender).SelectedContent as VM_SensorWindowItem;
                if (item != null)
                {
                    item.IsSensorAlarmUserAcknowledged = true;
                }
            }
        }

        /// <summary>
        /// Clearing the flag leaves the shown sensor's alarm unacknowledged until a tab selection
        /// or a grid click sets it again.
        /// </summary>
        private void MenuItem_Click(object sender, RoutedEventArgs e)
        {
            var item = SensorsTabControl.SelectedContent as VM_SensorWindowItem;
            if (item != null)
            {
                item.IsSensorAlarmUserAcknowledged = false;
            }
        }

        /// <summary>
        /// A left-button release on the grid acknowledges the shown sensor's alarm, the same effect
        /// as selecting its tab.
        /// </summary>
        private void Grid_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            var item = SensorsTabControl.SelectedContent as VM_SensorWindowItem;
            if (item != null)
            {
                item.IsSensorAlarmUserAcknowledged = true;
            }
        }
   }
}
