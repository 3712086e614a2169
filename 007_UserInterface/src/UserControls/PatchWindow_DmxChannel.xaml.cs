/*
 * Reacts when a drag enters a channel: device-part data reports a hover to this channel's view
 * model, and any other data is refused.
 */
using System.Windows;
using System.Windows.Controls;

namespace UserControls
{
    /// <summary>
    /// Interaction logic for PatchWindow_DmxChannel.xaml
    /// </summary>
    public partial class PatchWindow_DmxChannel : UserControl
    {
        public PatchWindow_DmxChannel()
        {
            InitializeComponent();
        }

        private void UserControl_DragEnter(object sender, DragEventArgs e)
        {
            e.Handled = true;

            // Matches the view model type that device parts put in their drag data.
            if (e.Data.GetDataPresent(typeof(ViewModels.VM_PatchWindow_DevicePart)))
            {
                ((ViewModels.VM_PatchWindow_DmxChannel)this.DataContext).NotifyHoverOverThisChannel();
                
            }
            else
            {
                // Shows the no-drop cursor and reports a put-down.
                e.Effects = DragDropEffects.None;
                ((ViewModels.VM_PatchWindow_DmxChannel)this.DataContext).NotifyPutDownAtThisChannel();
            }
        }
    }
}
