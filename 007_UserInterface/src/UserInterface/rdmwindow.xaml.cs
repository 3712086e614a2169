using CommonLibrary;
using System;
using System.Windows;
using System.Windows.Controls;
using ViewModels;
using System.Windows.Data;

namespace UserInterface
{
    /// <summary>
    /// Interaction logic for RDMGetSetWindow.xaml
    /// </summary>
    public partial class RDMGetSetWindow : Window
    {
        IDeviceWithGetSetItem m_device; // only to get the label
        VM_GetSetWindow viewModel;

        public RDMGetSetWindow(IDeviceWithGetSetItem device_)
        {
            InitializeComponent();
            m_device = device_;
            
            viewModel = new VM_GetSetWindow(m_device);
            DataContext = viewModel;
            // OK commits, and the view model raises DialogResult once the commit is done.
            viewModel.PropertyChanged += (sender_, e_) => { if (e_.PropertyName == "DialogResult") DialogResult = true; };

            // Bind the title to the device/device label
            Binding bind = new Binding("Device.DisplayLabel");
            // The source is this window, so the path resolves through the Device property. The
            // title follows label changes only if DisplayLabel raises change notifications.
            bind.Source = this;
            BindingOperations.SetBinding(this, TitleProperty, bind);
        }

        public IDeviceWithGetSetItem Device {
            get { return m_device; }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
        }

        private void button_Close_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void Button_Refresh_Click(object sender, RoutedEventArgs e)
        {
            viewModel.RefreshButtonPressed();
        }

        /// <summary>
        /// Every entry in Items must be a VM_GetSetWindow_Item, or the foreach cast throws. Items
        /// are disposed on every close, including Cancel.
        /// </summary>
        private void Window_Closed(object sender, EventArgs e)
        {
            // Dispose of view models
            foreach(VM_GetSetWindow_Item item in viewModel.Items)
           {
               item.Dispose();
           }
        }

        private void Button_Ok_Click(object sender, RoutedEventArgs e)
        {
            viewModel.OkButtonPressed();
        }

        private void Button_Cancel_Click(object sender, RoutedEventArgs e)
        {
            // DialogResult is only valid when the window was shown with ShowDialog. Setting it
            // closes the window.
            DialogResult = false;
        }

        private void Button_Apply_Click(object sender, RoutedEventArgs e)
        {
            viewModel.ApplyButtonPressed();
        }

        /// <summary>
        /// Shared by the button template, the Set button of the text box template and the Get
        /// button of the number input template. In each, the button inherits the item view model
        /// as its DataContext.
        /// </summary>
        private void GetSetItem_Button_Click(object sender, RoutedEventArgs e)
        {
            var vmItem = (VM_GetSetWindow_Item)((Button)sender).DataContext;
            vmItem.ButtonPressed();
        }
    }

}
