/*
 * Shows one of five path elements according to the PartPosition dependency property, and lets a
 * non-NONE part be dragged away by its view model. The constructor subscribes to value changes
 * through a property descriptor, then calls the handler once so the initial value is shown. The
 * mouse handler reads the position from the DataContext rather than from the dependency property,
 * notifies pickup, then starts a move drag.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using ViewModels;

namespace UserControls
{
    /// <summary>
    /// Interaction logic for SignalBarsIndicator.xaml
    /// </summary>
    public partial class SignalBarsIndicator : UserControl
    {
        /// <summary>
        /// The owner type given here is this control, SignalBarsIndicator. The descriptor
        /// lookup in the constructor passes the same type, so the two must be changed together.
        /// </summary>
        public static readonly DependencyProperty PartPositionProperty =
        DependencyProperty.Register("PartPosition",
        typeof(PartPositions),
        typeof(SignalBarsIndicator));

        public PartPositions PartPosition
        {
            get { return (PartPositions)GetValue(PartPositionProperty); }
            set { SetValue(PartPositionProperty, value); }
        }

        public SignalBarsIndicator()
        {
            InitializeComponent();

            // The registration supplies no PropertyChangedCallback, so changes are observed by
            // subscribing to this descriptor for this instance.
            System.ComponentModel.DependencyPropertyDescriptor DPD = System.ComponentModel.DependencyPropertyDescriptor.FromProperty(PartPositionProperty, typeof(SignalBarsIndicator));
            DPD.AddValueChanged(this, OnPartPositionPropertyChanged);
            // Applies the current value before any change occurs; the handler ignores both
            // arguments, so passing null is fine.
            OnPartPositionPropertyChanged(null, null);
        }

        /// <summary>
        /// Each branch makes one element Visible and collapses the other four, so exactly one is
        /// shown; any PartPositions value not handled by these five branches throws.
        /// </summary>
        public void OnPartPositionPropertyChanged(object source, EventArgs e)
        {
            if (this.PartPosition == PartPositions.LEFT)
            {
                leftPath.Visibility = Visibility.Visible;
                midPath.Visibility = Visibility.Collapsed;
                rightPath.Visibility = Visibility.Collapsed;
                allInOnePath.Visibility = Visibility.Collapsed;
                NoneTemp.Visibility = Visibility.Collapsed;
            }
            else if (this.PartPosition == PartPositions.MIDDLE)
            {
                midPath.Visibility = Visibility.Visible;
                leftPath.Visibility = Visibility.Collapsed;
                rightPath.Visibility = Visibility.Collapsed;
                allInOnePath.Visibility = Visibility.Collapsed;
                NoneTemp.Visibility = Visibility.Collapsed;
            }
            else if (this.PartPosition == PartPositions.RIGHT)
            {
                rightPath.Visibility = Visibility.Visible;
                leftPath.Visibility = Visibility.Collapsed;
                midPath.Visibility = Visibility.Collapsed;
                allInOnePath.Visibility = Visibility.Collapsed;
                NoneTemp.Visibility = Visibility.Collapsed;
            }
            else if (this.PartPosition == PartPositions.ALLINONE)
            {
                System.Console.WriteLine("AllInOne");
                allInOnePath.Visibility = Visibility.Visible;
                leftPath.Visibility = Visibility.Collapsed;
                midPath.Visibility = Visibility.Collapsed;
                rightPath.Visibility = Visibility.Collapsed;
                NoneTemp.Visibility = Visibility.Collapsed;
            }
            else if (this.PartPosition == PartPositions.NONE)
            {
                NoneTemp.Visibility = Visibility.Visible;
                leftPath.Visibility = Visibility.Collapsed;
                midPath.Visibility = Visibility.Collapsed;
                rightPath.Visibility = Visibility.Collapsed;
                allInOnePath.Visibility = Visibility.Collapsed;
            }
            else
            {
                throw (new Exception("A none existant part position?"));
            }
        }

        private void UserControl_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // The condition uses PartPosition from the DataContext cast to
            // VM_PatchWindow_DevicePart, not this control's property, and fails if the DataContext
            // is null or of another type.
            if (((VM_PatchWindow_DevicePart)this.DataContext).PartPosition != PartPositions.NONE)
            {
                ((VM_PatchWindow_DevicePart)this.DataContext).NotifyPickUp();
                //create the data object that you want to transfter to the hit part...
                DataObject dataObject = new DataObject(this.DataContext);
                // DoDragDrop blocks until the drop completes or is cancelled; the drop target
                // receives the view model wrapped in the DataObject.
                DragDrop.DoDragDrop(this, dataObject, DragDropEffects.Move);
                // Marking the event handled stops it bubbling to parent elements once a drag has
                // run; NONE parts leave it unhandled.
                e.Handled = true;
            }
        }
    }
}
