/*
 * A content control that marks itself selected or unselected when clicked and keeps its owning
 * SelectableItemsControl's SelectedItems list in step. When loaded, it walks up the visual tree to
 * find that owner. Mouse presses then either toggle the item, with Control or Shift held, or make
 * it the only selection. IsSelected raises PropertyChanged so bindings can show the state.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using CommonLibrary;

namespace CustomControls
{
    public class SelectableItem : ContentControl, ISelectable, INotifyPropertyChanged
    {
        IPositionable positionableItem;
        SelectableItemsControl selectableItemsControl;

        public SelectableItem()
        {
            this.PreviewMouseDown      += new MouseButtonEventHandler(SelectableItem_PreviewMouseDown);
            this.Loaded += new RoutedEventHandler(SelectableItem_Loaded);
        }
        /// <summary>
        /// The climb stops at the first SelectableItemsControl ancestor. If it passes the root
        /// without finding one, the field stays null.
        /// </summary>
        void SelectableItem_Loaded(object sender, RoutedEventArgs e)
        {
            DependencyObject parent = this;
            do
            {
                parent = VisualTreeHelper.GetParent(parent);
                if (parent is SelectableItemsControl)
                {
                    this.selectableItemsControl = parent as SelectableItemsControl;
                    return;
                }
            } while (parent != null);
        }
        void SelectableItem_PreviewMouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            e.Handled = false;
            base.OnPreviewMouseDown(e);

            // Without an owner found at load, a click changes nothing.
            if (this.selectableItemsControl != null)
            {
                // Either modifier toggles this item alone and leaves the other selected items as
                // they are.
                if ((System.Windows.Input.Keyboard.Modifiers &  ModifierKeys.Control) > 0 ||
                   (System.Windows.Input.Keyboard.Modifiers &  ModifierKeys.Shift) > 0)
                {
                    // control or shift down: add/remove self from list
                    if (IsSelected)
                    {
                        IsSelected = false;
                        this.selectableItemsControl.SelectedItems.Remove(this);
                    }
                    else
                    {
                        IsSelected = true;
                        this.selectableItemsControl.SelectedItems.Add(this);
                    }
                }
                else
                {
                    // A plain click on an unselected item clears all others first. A plain click
                    // on an item that is already selected leaves the whole selection unchanged.
                    if (!this.IsSelected)
                    {
                        if (this.selectableItemsControl != null)
                            this.selectableItemsControl.DeselectAll();

                        IsSelected = true;
                        this.selectableItemsControl.SelectedItems.Add(this);
                    }
                }
            }
        }

        private bool m_isSelected;
        public bool IsSelected 
        {
            get{ return this.m_isSelected; }
            set 
            {
                // The value is stored and announced even when it has not changed.
                this.m_isSelected = value;
                NotifyPropertyChanged("IsSelected");
            }
            
        }

        public event PropertyChangedEventHandler PropertyChanged;
        private void NotifyPropertyChanged(String propertyName_)
        {
            if (this.PropertyChanged != null)
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName_));
        }
    }
}
