/*
 * An items control that owns the shared selection list and starts rubber-band selection. A press
 * on its own surface records a start point and clears the selection. While the left button stays
 * down, mouse moves add a SelectionAdorner that draws the box and reselects items. Items and
 * adorners read and change SelectedItems directly.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using CommonLibrary;
using System.Windows.Documents;

namespace CustomControls
{
    class SelectableItemsControl : ItemsControl
    {
        private List<ISelectable> selectedItems = new List<ISelectable>();

        public List<ISelectable> SelectedItems
        {
            get 
            {
                return selectedItems;
            }
        }

        /// <summary>
        /// The field starts true without going through the setter, so the cross cursor appears only
        /// once the property is assigned.
        /// </summary>
        private bool m_multiSelectEnabled = true;
        public bool MultiSelectEnabled 
        {
            get { return this.m_multiSelectEnabled; }
            set
            {
                if (value == true)
                    this.Cursor = Cursors.Cross;
                else
                    this.Cursor = null;

                this.m_multiSelectEnabled = value;
            }
        }
        private Nullable<Point> selectionStartPoint;



        public SelectableItemsControl()
        {
        }

        protected override void OnMouseDown(System.Windows.Input.MouseButtonEventArgs e)
        {
            base.OnMouseDown(e);

            if (MultiSelectEnabled)
            {
                // Only presses whose source is the control itself start a drag. Presses on items
                // are left to the items' own handlers.
                if (e.Source == this)
                {
                    selectionStartPoint = e.GetPosition(this);
                    DeselectAll();
                    e.Handled = true;
                }
            }
        }

        protected override void OnMouseMove(System.Windows.Input.MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (MultiSelectEnabled)
            {
                // Releasing the left button drops the start point, so later moves add no adorner.
                if (e.LeftButton != MouseButtonState.Pressed)
                    selectionStartPoint = null;

                if (selectionStartPoint.HasValue)
                {
                    AdornerLayer layer = AdornerLayer.GetAdornerLayer(this);
                    if (layer != null)
                    {
                        // Each move that has a start point builds an adorner from that point and
                        // adds it to the layer.
                        SelectionAdorner adorner = new SelectionAdorner(this, selectionStartPoint);
                        if (adorner != null)
                        {
                            layer.Add(adorner);
                        }
                    }
                }

                e.Handled = true;
            }
        }
        protected override void OnMouseUp(System.Windows.Input.MouseButtonEventArgs e)
        {
            base.OnMouseUp(e);
        }

        /// <summary>
        /// Each item's flag is cleared before the list is emptied, so the item visuals and the list
        /// agree afterwards.
        /// </summary>
        public void DeselectAll()
        {
            foreach (ISelectable pathwayItem in this.SelectedItems)
            {
                pathwayItem.IsSelected = false;
            }
            this.SelectedItems.Clear();
        }
    }
}
