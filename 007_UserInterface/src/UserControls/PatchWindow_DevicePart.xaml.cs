/*
 * Shows one part of a patched device and lets it be dragged. The PartPosition dependency property
 * picks which of five shapes is visible. A value-changed handler, hooked in the constructor and
 * also called once directly, collapses every shape except the one that matches the position.
 * Pressing the left button on a part whose view model is not at NONE notifies that view model,
 * then starts a move drag that carries the view model as its data. Drop targets can detect that
 * data by its type.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace UserControls
{
    /// <summary>
    /// Interaction logic for PatchWindow_DevicePart.xaml
    /// </summary>
    public partial class PatchWindow_DevicePart : UserControl
    {

        #region Part position, there can be five variations. Left, mid, right, allInOne and None

        /// <summary>
        /// Registered without metadata, so the default is the enum type's default value.
        /// </summary>
        public static readonly DependencyProperty PartPositionProperty = DependencyProperty.Register("PartPosition", typeof(ViewModels.PartPositions), typeof(PatchWindow_DevicePart));
        public ViewModels.PartPositions PartPosition
        {
            get { return (ViewModels.PartPositions)GetValue(PartPositionProperty); }
            set { SetValue(PartPositionProperty, value); }
        }

        #endregion




        public PatchWindow_DevicePart()
        {
            InitializeComponent();

            // The descriptor's value-changed hook fires on each change of PartPosition on this
            // instance, including changes made through bindings.
            System.ComponentModel.DependencyPropertyDescriptor partPositionPropDesc = System.ComponentModel.DependencyPropertyDescriptor.FromProperty(PartPositionProperty, typeof(PatchWindow_DevicePart));
            partPositionPropDesc.AddValueChanged(this, OnPartPositionPropertyChanged);

            // Applies the starting position right away, since the hook fires only on later
            // changes; the handler ignores its arguments, so null is passed.
            OnPartPositionPropertyChanged(null, null);
        }


        /// <summary>
        /// Each known position leaves exactly one element visible. For example, RIGHT shows
        /// rightPath and collapses leftPath, midPath, allInOnePath and NoneTemp. Any value outside
        /// the five throws.
        /// </summary>
        public void OnPartPositionPropertyChanged(Object source, EventArgs e)
        {
            if (PartPosition == ViewModels.PartPositions.LEFT)
            {
                this.leftPath.Visibility = Visibility.Visible;

                this.midPath.Visibility = Visibility.Collapsed;
                this.rightPath.Visibility = Visibility.Collapsed;
                this.allInOnePath.Visibility = Visibility.Collapsed;
                this.NoneTemp.Visibility = Visibility.Collapsed;

            }
            else if (PartPosition == ViewModels.PartPositions.MIDDLE)
            {
                this.midPath.Visibility = Visibility.Visible;

                this.leftPath.Visibility = Visibility.Collapsed;
                this.rightPath.Visibility = Visibility.Collapsed;
                this.allInOnePath.Visibility = Visibility.Collapsed;
                this.NoneTemp.Visibility = Visibility.Collapsed;

            }
            else if (PartPosition == ViewModels.PartPositions.RIGHT)
            {
                this.rightPath.Visibility = Visibility.Visible;

                this.leftPath.Visibility = Visibility.Collapsed;
                this.midPath.Visibility = Visibility.Collapsed;
                this.allInOnePath.Visibility = Visibility.Collapsed;
                this.NoneTemp.Visibility = Visibility.Collapsed;

            }
            else if (PartPosition == ViewModels.PartPositions.ALLINONE)
            {
                Console.WriteLine("AllInOne");
                this.allInOnePath.Visibility = Visibility.Visible;

                this.leftPath.Visibility = Visibility.Collapsed;
                this.midPath.Visibility = Visibility.Collapsed;
                this.rightPath.Visibility = Visibility.Collapsed;
                this.NoneTemp.Visibility = Visibility.Collapsed;


            }
            else if (PartPosition == ViewModels.PartPositions.NONE)
            {
                this.NoneTemp.Visibility = Visibility.Visible;

                this.leftPath.Visibility = Visibility.Collapsed;
                this.midPath.Visibility = Visibility.Collapsed;
                this.rightPath.Visibility = Visibility.Collapsed;
                this.allInOnePath.Visibility = Visibility.Collapsed;

            }
            else
            {
                throw new Exception("A none existant part position?");
            }
        }

        private void UserControl_MouseLeftButtonDown(object sender, MouseButtonEventArgs e_P)
        {

            // Reads the position from the view model in DataContext, not from this control's
            // PartPosition property; the cast fails if DataContext holds another type.
            ViewModels.VM_PatchWindow_DevicePart vm_ref = (ViewModels.VM_PatchWindow_DevicePart)this.DataContext;

            ViewModels.PartPositions pos = vm_ref.PartPosition;
            // A NONE part neither notifies nor drags, and the event is left unhandled, so it keeps
            // bubbling.
            if (pos != ViewModels.PartPositions.NONE)

            {
                // The pick-up notice goes out before the drag, because DoDragDrop blocks until the
                // drop completes or is cancelled.
                vm_ref.NotifyPickUp();
                //Only drag if we're not a fake
                DragDrop.DoDragDrop(this, new DataObject(this.DataContext), DragDropEffects.Move);

                // Marking the event handled stops the press from reaching parent handlers.
                e_P.Handled = true;
            }
        }


    }
}
