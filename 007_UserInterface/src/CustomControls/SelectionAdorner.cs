/*
 * Draws a rubber-band rectangle over a SelectableItemsControl and selects the items it fully
 * covers. It is created with the drag start point. On moves with the left button down, it captures
 * the mouse, records the end point, rebuilds the selection and redraws. On release, it frees the
 * capture and removes itself from the adorner layer. The selection in the control's SelectedItems
 * list is rebuilt from scratch on every move.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using CommonLibrary;
using System.Windows.Controls;

namespace CustomControls
{
    public class SelectionAdorner : Adorner
    {
        private Nullable<Point> startPoint;
        private Nullable<Point> endPoint;

        private readonly Pen            selectionBoxPen;
        private readonly SolidColorBrush selectionBoxFill;

        private SelectableItemsControl selectableItemsControl;
        ItemContainerGenerator itemContainerGenerator;

        internal SelectionAdorner(SelectableItemsControl selectableItemsControl_, Nullable<Point> dragStartPoint_)
            : base(selectableItemsControl_)
        {
            this.selectableItemsControl = selectableItemsControl_;
            this.itemContainerGenerator = selectableItemsControl_.ItemContainerGenerator;

            // The start point is in the control's coordinates, which are also this adorner's
            // coordinates, so it pairs directly with the end point.
            this.startPoint = dragStartPoint_;

            this.selectionBoxPen = new Pen(Brushes.DarkOliveGreen, 1);
            this.selectionBoxFill = new SolidColorBrush();
            this.selectionBoxFill.Color = Colors.Transparent;

            this.Cursor = Cursors.Cross;
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                // Capture keeps move events arriving while the pointer is outside the adorner.
                if (!this.IsMouseCaptured)
                    this.CaptureMouse();
                
                endPoint = e.GetPosition(this);
                this.UpdateSelection();
                
                this.InvalidateVisual();
            }
            else
            {
                if (this.IsMouseCaptured)
                    this.ReleaseMouseCapture();
            }

            e.Handled = true;
        }

        protected override void OnMouseUp(MouseButtonEventArgs e)
        {
            if (this.IsMouseCaptured)
                this.ReleaseMouseCapture();            
            
            // Taking the adorner off the layer removes the box from view.
            AdornerLayer layer = AdornerLayer.GetAdornerLayer(selectableItemsControl);
            if (layer != null)
                layer.Remove(this);
            
            e.Handled = true;
        }


        protected override void OnRender(DrawingContext dc)
        {
            base.OnRender(dc);

            // A transparent fill over the whole area makes every point hit-testable, so the
            // adorner receives the mouse events.
            dc.DrawRectangle(Brushes.Transparent, null, new Rect(this.RenderSize));

            // Rect built from two points normalises the corners, so dragging up and to the left
            // works. Start (100,80) and end (40,20) give x 40, y 20, width 60, height 60.
            if (startPoint.HasValue && endPoint.HasValue)
                dc.DrawRectangle(this.selectionBoxFill, this.selectionBoxPen, new Rect(startPoint.Value, endPoint.Value));

        }

        /// <summary>
        /// Clearing first ensures that items which leave the box become unselected.
        /// </summary>
        private void UpdateSelection()
        {
            foreach (ISelectable pathwayItem in selectableItemsControl.SelectedItems)
                pathwayItem.IsSelected = false;
            
            selectableItemsControl.SelectedItems.Clear();
            
            Rect rubberBand = new Rect(startPoint.Value, endPoint.Value);
            
            foreach (object item in selectableItemsControl.Items)
            {
                // get proper coords for the item
                ContentPresenter itemContainer = this.itemContainerGenerator.ContainerFromItem(item) as ContentPresenter;

                // Bounds are measured in the container's own space and then transformed into the
                // control's space, so they compare directly with the band.
                Rect itemBounds = VisualTreeHelper.GetDescendantBounds(itemContainer);
                
                Rect itemRectangle = itemContainer.TransformToAncestor(this.selectableItemsControl).TransformBounds(itemBounds);
               
                // Contains(Rect) needs the whole item inside the band, so partly covered items
                // stay unselected.
                if (rubberBand.Contains(itemRectangle))
                {
                    // The container's first visual child is taken as the selectable item.
                    // Containers whose first child is not ISelectable are skipped.
                    ISelectable pathwayItem = VisualTreeHelper.GetChild(itemContainer, 0) as ISelectable;
                    if (pathwayItem != null)
                    {
                        pathwayItem.IsSelected = true;
                        selectableItemsControl.SelectedItems.Add(pathwayItem);
                    }
                }
            }
        }
    }
}
