using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace UserControls
{
    /// <summary>
    /// Interaction logic for DmxDevice_CanvasItem.xaml
    /// </summary>
    public partial class DmxDevice_CanvasItem : UserControl
    {
        public DmxDevice_CanvasItem()
        {

            InitializeComponent();

            // Every instance registers with the shared workspace handler at construction, before
            // it is loaded or has a DataContext.
            Program.App.GlobalUiVariables.handlerWorkspace.Subscribe(this);
        }




        private void UserControl_MouseEnter(object sender, MouseEventArgs e)
        {
        }

        private void UserControl_MouseMove(object sender, MouseEventArgs e)
        {
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            //Calculate the center point of this user control, in the coordinate system of the user control it's contained in.
            System.Windows.Point centerPoint_P = CanvasItemIcon.TranslatePoint(new Point((double)(CanvasItemIcon.ActualWidth / 2.0), (double)(CanvasItemIcon.ActualHeight / 2.0)), this);

            //Set the center values in the node
            ViewModels.VM_Node node = (ViewModels.VM_Node)(this.DataContext);
            // Runs on Loaded because ActualWidth and ActualHeight are 0 before layout. The point
            // is relative to this control, e.g. a 40 x 30 icon at offset (5, 0) gives (25, 15).
            // DataContext must be a VM_Node or the cast throws.
            node.IPositionableCenterX = centerPoint_P.X;
            node.IPositionableCenterY = centerPoint_P.Y;
        }
    }
}
