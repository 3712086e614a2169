using CommonLibrary;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using ViewModels;


namespace UserInterface
{
    /// <summary>
    /// Interaction logic for PatchWindow.xaml
    /// </summary>
    public partial class PatchWindow : Window
    {
        public VM_PatchWindow vm_PatchWindow;


        /// <summary>
        /// The size calculation reads the main window's ActualWidth and ActualHeight, so the main
        /// window must already be laid out. Before that, both are 0 and the window gets a width of
        /// 28.
        /// </summary>
        public PatchWindow(IDMXPatchable port)
        {
            InitializeComponent();
            vm_PatchWindow = new VM_PatchWindow(port);
            DataContext = vm_PatchWindow;
            var mainw = Program.App.GetMainWindowInstance();

            var screenwidth = mainw.ActualWidth;
            // The width is a whole number of 60-pixel columns that fit in 80% of the main window,
            // plus 28. For example, a 1000-wide main window gives floor(800/60) = 13 columns, so
            // Width = 13*60+28 = 808.
            int columns = (int)Math.Floor((0.8 * screenwidth) / 60);
            Width = (columns * 60) + 28;
            Height = (0.8 * mainw.ActualHeight);
            
            // An owned window stays in front of its owner and is minimized along with it.
            this.Owner = mainw;
        }

        private void Button_Save_Click(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// The view model is disposed before DialogResult is set, because setting DialogResult
        /// closes the window. Setting it is only valid when the window was opened with ShowDialog.
        /// </summary>
        private void Button_Close_Click(object sender, RoutedEventArgs e)
        {
            ((VM_PatchWindow)DataContext).Dispose();
            DialogResult = false;
        }

        private void Button_Apply_Click(object sender, RoutedEventArgs e)
        {
            ((VM_PatchWindow)DataContext).CommitPatch();
        }

        private void Button_AutoPatch_Click(object sender, RoutedEventArgs e)
        {
            ((VM_PatchWindow)DataContext).AutoPatch();
        }

        /// <summary>
        /// The channel cells only handle DragEnter, so a Drop on a cell bubbles up to here. This is
        /// where any accepted drag is put down.
        /// </summary>
        private void Window_Drop(object sender, DragEventArgs e)
        {
            if (e.Data.GetDataPresent(typeof(VM_PatchWindow_DevicePart)) ||
                e.Data.GetDataPresent(typeof(IDMXAddressable)))
            {
                Console.WriteLine("UI - NOTIFYING PUTDOWN TO VM_PATCHWINDOW (DROPPED)");
                ((VM_PatchWindow)DataContext).NotifyPutDown();
            }
        }

        /// <summary>
        /// A drag carrying a foreign payload is refused, and any pending pick-up is treated as put
        /// down.
        /// </summary>
        private void Window_DragEnter(object sender, DragEventArgs e)
        {
            if (!e.Data.GetDataPresent(typeof(VM_PatchWindow_DevicePart)) &&
                !e.Data.GetDataPresent(typeof(IDMXAddressable)))
            {
                e.Effects = DragDropEffects.None;
                Console.WriteLine("UI - NOTIFYING PUTDOWN TO VM_PATCHWINDOW (item dropped outside and picked up something else!)");
                ((VM_PatchWindow)DataContext).NotifyPutDown();
            }
        }

        private void Window_MouseEnter(object sender, MouseEventArgs e)
        {
            // GO AHEAD AND NOTIFY THAT THE ITEM WAS PLACED IF THE USER "DRAGS" THE MOUSE OUT OF THE WINDOW WITH THE LEFT BUTTON NOT DOWN
            // MOST LIKELY SCENARIO: THE USER RELEASED THE MOUSE OUTSIDE OF THIS WINDOW IS 100% OF THE CASES UNLESS SOMETHING WRITES DOWN HOW YOU ARE DRAGGING THE MOUSE TO TEH OUTSIDE OF OUR APPLICATION
            if (e.LeftButton == MouseButtonState.Released)
            {
                Console.WriteLine("UI - NOTIFYING PUTDOWN TO VM_PATCHWINDOW (item *maybe* dropped outside)");
                ((VM_PatchWindow)DataContext).NotifyPutDown();
            }
        }
        

        // This is only good for if the item is dragged away and not home
        private void PatchWindow_DmxChannel_DragEnter(object sender, DragEventArgs e)
        {
            e.Handled = true; // Make sure "teh preview is dropped and not the DrmChannel dragging over event

            // Only a part or an unpatched device counts as a hover. Any other payload cancels the
            // pick-up at this channel.
            if (e.Data.GetDataPresent(typeof(VM_PatchWindow_DevicePart)) ||
                e.Data.GetDataPresent(typeof(IDMXAddressable)))
            {
                Console.WriteLine("UI - NOTIFYING HOVER OVER DMX CHANNEL");
                ((VM_PatchWindow_DmxChannel)((FrameworkElement)sender).DataContext).NotifyHoverOverThisChannel();
            }
            else
            {
                e.Effects = DragDropEffects.None;
                Console.WriteLine("UI - NOTIFYING PUTDOWN TO VM_PATCHWINDOW: " + sender + " (item dropped outside and picked up something else!)");
                ((VM_PatchWindow_DmxChannel)((FrameworkElement)sender).DataContext).NotifyPutDownAtThisChannel();
            }
        }

        private void PatchWindow_DevicePart_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Overlapping parts can't be picked up. The click is then not marked handled, so it
            // keeps bubbling.
            if (((VM_PatchWindow_DevicePart)((FrameworkElement)sender).DataContext).PartPosition != PartPositions.NONE)
            {
                Console.WriteLine("UI - NOTIFYING PICKED UP DEVICE PART: " + (((FrameworkElement)sender).DataContext));
                ((VM_PatchWindow_DevicePart)((FrameworkElement)sender).DataContext).NotifyPickUp();

                // This creates a DataObject containing a VM_PatchWindow_DevicePart
                // It is requested by the drop target get a payload of type VM_PatchWindow_DevicePart or IDMXAddressable (called "droping")
                var data = new DataObject(typeof(VM_PatchWindow_DevicePart), ((FrameworkElement)sender).DataContext);
                // DoDragDrop runs its own loop and returns only when the drag ends, so the drag
                // and drop handlers above all fire during this call.
                var result = DragDrop.DoDragDrop(this, data, DragDropEffects.Move);



                e.Handled = true; // I add this because I don't know how I should deal with this properly
            }
        }

        /// <summary>
        /// An unpatched device is reported to the window's view model along with the device. A
        /// part, by contrast, notifies its own view model.
        /// </summary>
        private void PatchWindow_UnpatchedDevice_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Console.WriteLine("UI - NOTIFYING PICKED UP UNPATCHED DEVICE: " + (((FrameworkElement)sender).DataContext));
            ((VM_PatchWindow)this.DataContext).NotifyPickUp((IDMXAddressable)((FrameworkElement)sender).DataContext);


            // The payload type tells the drop targets apart: IDMXAddressable means a new device,
            // while VM_PatchWindow_DevicePart means a moved part. Every target here accepts
            // either.
            var data = new DataObject(typeof(IDMXAddressable), ((FrameworkElement)sender).DataContext);
            var result = DragDrop.DoDragDrop(this, data, DragDropEffects.Move);

            e.Handled = true; // I add this because I don't know how I should deal with this properly
        }


        /// <summary>
        /// This grid inherits the window's DataContext, which is why the sender's DataContext is
        /// cast to VM_PatchWindow.
        /// </summary>
        private void UnpatchedDevicesGrid_DragEnter(object sender, DragEventArgs e)
        {
            if (e.Data.GetDataPresent(typeof(VM_PatchWindow_DevicePart)) ||
               e.Data.GetDataPresent(typeof(IDMXAddressable)))
            {
                Console.WriteLine("UI - NOTIFYING HOVER OVER UNPATCHED AREA");
                ((VM_PatchWindow)((FrameworkElement)sender).DataContext).NotifyPickedUpItemHoverOver();
            }
            else
            {
                e.Effects = DragDropEffects.None;
                Console.WriteLine("UI - NOTIFYING PUTDOWN TO VM_PATCHWINDOW: " + sender + " (item dropped outside and picked up something else!)");
                ((VM_PatchWindow)DataContext).NotifyPutDown();
            }
            


            e.Handled = true; // Make sure "teh preview is dropped and not the DrmChannel dragging over event
        }

        private void Window_Closed(object sender, EventArgs e)
        {
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Mouse.OverrideCursor applies to the whole application, so an override left set would
            // replace every cursor in this window.
            Mouse.OverrideCursor = null;
        }
    }
}
