using ViewModels;
using CommonLibrary;
using CustomControls;
using StateManagers;
using Program;

using System;
using System.Collections.Generic;
using System.Linq;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Media.Effects;
using System.Diagnostics;

namespace UiHandlers
{
    /// <summary>
    /// The handler for the main workspace, this takes care of panning, zooming, hovering and pretty
    /// much everything there is to implement functionality for a standard workspace layout.
    /// </summary>
    class Handler_Workspace : INotifyPropertyChangedWrapper
    {
        #region PrivateMembers
        private const double mouseWheelZoomSpeed = 0.2; //When zooming in/out with the mousewheel, the zoom change gets multiplied by this value

        //The window
        private Window window;

        //Core elements that need to be defined for the functionality to work
        private ScrollViewer scrollViewer;
        private Grid outerZoomGrid;
        private Grid innerZoomGrid;
        private SelectableItemsControl itemsControl;

        //This handler also takes care of popup menus, which are rendered in a popupmenu and positioned above
        //hovered elements.
        private UserControls.PopupMenu popupMenu;

        //Incremental panning
        private Point? lastMousePositionOnTarget; //Last mouse position on innerZoomGrid, NOT THE SCROLLVIEWER
        private Point? lastDragPoint; //Last mouse position on innerZoomGrid, NOT THE SCROLLVIEWER

        //Zoom, Pan
        private double m_zoomScale = 1; //Basically a settable, observable Zoom Property
        private double m_maxZoom = 1.4;
        private double m_minZoom = 0.6;
        private bool isPanEnabled;

        //Popup menus
        private UIElement popupMenuOver; //The last, or current element that we're hovering above. The position of the PopupMenu depends on this.
        private bool m_popupMenuVisible;

        //Dragging
        private object m_primaryDraggedObj; //The dragged object, the rest of the selection is dragged as well
        private static Point? m_primaryDraggedObj_OriginalPosition; //MouseDown position of primary, needed to remove all dragged items from the grid state manager
        private static Point? m_primaryDraggedObj_MouseDownCenterOffset = null;  //Save the center offset of primary so that the dragging works as expected
        private T_GridStateManager m_gridStateManager;
        private IEnumerable<IPositionable> m_moveableItems; //The selected items, this list contains their new positions.

        private bool dragLeft = false; //Used to process a drop if the mouse dragging "left" the window, this does not count control-dragging-out.
        #endregion

        #region CONSTRUCTOR_DESTRUCTOR
        //Constructor
        internal Handler_Workspace(ScrollViewer scrollViewer, Grid outerZoomGrid, Grid innerZoomGrid,
            SelectableItemsControl itemsControl, Slider zoomSlider, Window window,
            UserControls.PopupMenu popupMenu, ScrollPositions scrollPosition = ScrollPositions.Center)
        {
            this.window = window;
            this.popupMenu = popupMenu;

            this.scrollViewer = scrollViewer;
            this.outerZoomGrid = outerZoomGrid;
            this.innerZoomGrid = innerZoomGrid;
            this.itemsControl = itemsControl;

            //Basic requirements
            if (scrollViewer == null || outerZoomGrid == null || innerZoomGrid == null || itemsControl == null)
            {
                throw new Exception("Not all parts were specified. This control will not work without a scroll viewer, outer zoom grid, inner zomo grid and items control.");
            }

            // Zoom point math uses outerZoomGrid coordinates for positions inside innerZoomGrid,
            // which needs this nesting.
            if (!innerZoomGrid.IsDescendantOf(outerZoomGrid))
            {
                throw new Exception("InnerZoomGrid needs to be a child of OuterZoomGrid");
            }

            //Zoomslider's min, max and value magic
            if (zoomSlider != null)
            {
                zoomSlider.SetBinding(Slider.MinimumProperty, new Binding()
                {
                    Source = this,
                    Path = new PropertyPath("MinZoom")
                });
                zoomSlider.SetBinding(Slider.MaximumProperty, new Binding()
                {
                    Source = this,
                    Path = new PropertyPath("MaxZoom")
                });
                // Slider.Value binds two-way by default, so moving the slider sets ZoomScale.
                zoomSlider.SetBinding(Slider.ValueProperty, new Binding()
                {
                    Source = this,
                    Path = new PropertyPath("ZoomScale")
                });
            }

            //Scroll to the middle
            double newHorizontalOffset;
            double newVerticalOffset;
            if (scrollPosition == ScrollPositions.Center)
            {
                // Before the first layout pass the extent and viewport are usually 0. In that case
                // centering falls back to the top-left corner.
                if (scrollViewer.ExtentWidth != 0 && scrollViewer.ViewportWidth != 0)
                {
                    newHorizontalOffset = (scrollViewer.ExtentWidth / 2) - (scrollViewer.ViewportWidth / 2);
                    newVerticalOffset = (scrollViewer.ExtentHeight / 2) - (scrollViewer.ViewportHeight / 2);
                }
                else
                {
                    newHorizontalOffset = 0;
                    newVerticalOffset = 0;
                }
            }
            else if (scrollPosition == ScrollPositions.TopLeft)
            {
                newHorizontalOffset = 0;
                newVerticalOffset = 0;
            }
            else if (scrollPosition == ScrollPositions.TopRight)
            {
                // ScrollViewer clamps offsets to its scrollable range, so MaxValue means the far
                // edge.
                newHorizontalOffset = double.MaxValue;
                newVerticalOffset = 0;
            }
            else if (scrollPosition == ScrollPositions.BottomLeft)
            {
                newHorizontalOffset = 0;
                newVerticalOffset = double.MaxValue;
            }
            else //ScrollPositions.BottomRight
            {
                newHorizontalOffset = double.MaxValue;
                newVerticalOffset = double.MaxValue;
            }
            scrollViewer.ScrollToHorizontalOffset(newHorizontalOffset);
            scrollViewer.ScrollToVerticalOffset(newVerticalOffset);

            //Pan mouse event handlers
            scrollViewer.MouseLeftButtonUp += new MouseButtonEventHandler(ZoomPan_OnMouseLeftButtonUp);
            scrollViewer.PreviewMouseWheel += new MouseWheelEventHandler(ZoomPan_OnPreviewMouseWheel);
            outerZoomGrid.MouseLeftButtonDown += new MouseButtonEventHandler(ZoomPan_OnMouseLeftButtonDown);
            scrollViewer.MouseMove += new MouseEventHandler(ZoomPan_OnMouseMove);

            //Zoom: Do an initial zoomscaletransform which will be permanent on innerZoomGrid, we can adjust this later by setting the ZoomScale
            //property of the viewmodel class. (setter processes scaletransform)
            ScaleTransform st = new ScaleTransform(ZoomScale, ZoomScale);
            // A LayoutTransform, unlike a RenderTransform, enlarges the ScrollViewer extent, so
            // the scrollbars follow the zoom.
            innerZoomGrid.LayoutTransform = st;

            //Pin on top
            popupMenu.DataContext = this;
            popupMenu.MouseMove += new MouseEventHandler(this.PopupMenu_MouseMove);
            popupMenu.MouseLeave += new MouseEventHandler(this.PopupMenu_MouseLeave);

            //Main Load completed monitor
            itemsControl.ItemContainerGenerator.ItemsChanged += new ItemsChangedEventHandler(ItemContainerGenerator_ItemsChanged);

            //Workspace dragging support
            itemsControl.AllowDrop = true;


            //Drag support + magnet support
            m_gridStateManager = new T_GridStateManager(
                new Point(itemsControl.ActualWidth, itemsControl.ActualHeight), //Maximum actual size so we can calculate the whole list
                new Point(50, 50)); //Minimum allowed space between each element (EachItemMargin)
        }

        //When the first items are loaded ...
        void ItemContainerGenerator_ItemsChanged(object sender, ItemsChangedEventArgs e)
        {
            if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Add)
            {
                // Container index is the offset plus index of the change, plus i.
                for (int i = 0; i < e.ItemCount; i++) //ItemCount is number of new elements added
                {
                    //Current processed ContentPresenter
                    ContentPresenter cp = (ContentPresenter)itemsControl.ItemContainerGenerator.ContainerFromIndex(e.Position.Offset + e.Position.Index + i);

                    //Enable popup visibility mousehovering
                    cp.MouseEnter += new MouseEventHandler(ContentPresenter_MouseEnter);
                    cp.MouseLeave += new MouseEventHandler(ContentPresenter_MouseLeave);

                    //Put floating objects on top
                    if (itemsControl.Items[e.Position.Offset + e.Position.Index + i] is VM_LineLink)
                    {
                        // Line links are drawn behind all nodes.
                        Canvas.SetZIndex(cp, -500);
                    }
                    else //if not a hotspot
                    {
                        // Every item other than a VM_LineLink must implement IPositionable and
                        // ITraversableTreeNode.
                        IPositionable node = (IPositionable)itemsControl.Items[e.Position.Offset + e.Position.Index + i];

                        // Items without a position get one here.
                        // If they have a parent node, place them in its center. Otherwise place them in the center of the currently visible screen of the main workspace
                        if (node.XPosition == null)
                        {
                            ITraversableTreeNode tNode = (ITraversableTreeNode)itemsControl.Items[e.Position.Offset + e.Position.Index + i];
                            if (!(tNode.ParentNode == null) && ((IPositionable)tNode.ParentNode).XPosition != null)
                            {
                                if (((IPositionable)tNode.ParentNode).YPosition != null && ((IPositionable)tNode.ParentNode).IPositionableCenterX != null && ((IPositionable)tNode.ParentNode).IPositionableCenterY != null)
                                {
                                    double requestX = ((IPositionable)tNode.ParentNode).XPosition.Value + (double)((IPositionable)tNode.ParentNode).IPositionableCenterX.Value;
                                    double requestY = ((IPositionable)tNode.ParentNode).YPosition.Value + (double)((IPositionable)tNode.ParentNode).IPositionableCenterY.Value;

                                    // A child with a fully positioned parent is placed at the
                                    // parent's position plus its center offset, moved to a free
                                    // grid point.
                                    Point requested = m_gridStateManager.RequestNew(new Point(requestX, requestY));

                                    node.XPosition = requested.X;
                                    node.YPosition = requested.Y;
                                    // Skips the screen-center fallback below.
                                    continue;
                                }
                            }
                            double screenCenterHorizontal = scrollViewer.HorizontalOffset + scrollViewer.ViewportWidth / 2;
                            double screenCenterVertical = scrollViewer.VerticalOffset + scrollViewer.ViewportHeight / 2;
                            // The visible center is translated from outerZoomGrid into items
                            // control coordinates, which removes the zoom scaling. RequestNew then
                            // picks a free grid point there.
                            Point atOrNewPoint = m_gridStateManager.RequestNew(outerZoomGrid.TranslatePoint(new Point(screenCenterHorizontal, screenCenterVertical), itemsControl));
                            node.XPosition = atOrNewPoint.X;
                            node.YPosition = atOrNewPoint.Y;
                        }
                    }
                }
            }
            else if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Remove)
            {
            }
            else if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Reset)
            {
                // A reset hooks hover handlers on every current container. Non-link items are also
                // made drop targets.
                foreach (object item in itemsControl.Items)
                {
                    ContentPresenter cp = (ContentPresenter)itemsControl.ItemContainerGenerator.ContainerFromItem(item);
                    //Enable popup visibility mousehovering
                    cp.MouseEnter += new MouseEventHandler(ContentPresenter_MouseEnter);
                    cp.MouseLeave += new MouseEventHandler(ContentPresenter_MouseLeave);

                    if (!(item is VM_LineLink))
                    {
                        //Dragability
                        cp.AllowDrop = true;
                    }
                }
            }
            else
            {
                // Move and Replace changes are not handled and throw.
                throw new ProgrammersFaultException("Some other action happened, let's see.. :) TODO section");
            }
        }
        #endregion

        #region ZoomScalePanControl
        //Properties
        public bool IsPanEnabled
        {
            get { return isPanEnabled; }
            set
            {
                if (value == true)
                {
                    // OpenHandCursor and ClosedHandCursor must exist as FrameworkElement
                    // resources. FindResource throws if a key is missing.
                    Cursor c = ((FrameworkElement)window.FindResource("OpenHandCursor")).Cursor;
                    scrollViewer.Cursor = c;
                }
                else
                {
                    scrollViewer.Cursor = null;
                }
                isPanEnabled = value;
                //For automatic update NOTE: No automatic update happens on variables that are not properties
                NotifyPropertyChanged("IsPanEnabled");
            }
        }

        //Zoompercentage
        public double ZoomScale
        {
            get
            {
                return m_zoomScale;
            }
            set
            {
                if (value > 0)  //We don't want div by 0
                {
                    // Only positivity is enforced here. MinZoom and MaxZoom are applied by the
                    // wheel handler and the slider, not by this setter.
                    ProcessNewZoomScale_ScaleTransform(m_zoomScale, value);
                    // Must be set before ArrangePopupMenu, which reads ZoomScale for the scaled
                    // element size.
                    m_zoomScale = value;
                    //For automatic update
                    NotifyPropertyChanged("ZoomScale");
                    // Update the UI, as the positions of the hotspots had been changed; the poll for a request for redraw of UI
                    ((VisualTreeHelper.GetParent(scrollViewer)) as UIElement).UpdateLayout();
                    //And the popupmenu's position, if it gets over elements and the zoomscale changes underneath it, need to update position
                    //This could be possibly moved to a "OnLayoutUpdated" event but that'd lead to a lot of sequential code execution which we don't need this often.
                    this.ArrangePopupMenu(this.PopupMenuOver);
                }
                else
                {
                    throw new Exception("Zoom cannot be <= 0");
                }
            }
        }
        public double MaxZoom
        {
            get { return m_maxZoom; }
            set
            {
                if (value > 0) //We don't want div by 0
                {
                    m_maxZoom = value;
                    //For automatic update
                    NotifyPropertyChanged("MaxZoom");
                }
                else
                {
                    throw new Exception("Zoom cannot be <= 0");
                }
            }
        }
        public double MinZoom
        {
            get { return m_minZoom; }
            set
            {
                if (value > 0) //We don't want div by 0
                {
                    m_minZoom = value;
                    //For automatic update
                    NotifyPropertyChanged("MinZoom");
                }
                else
                {
                    throw new Exception("Zoom cannot be <= 0");
                }
            }
        }

        /// <summary>
        /// Applies the new scale and then re-scrolls so the point under the mouse, or else the
        /// viewport center, stays in place. The LayoutTransform must stay a ScaleTransform, because
        /// it is cast here.
        /// </summary>
        private void ProcessNewZoomScale_ScaleTransform(double oldZoomScale, double newZoomScale)
        {
            //On which point to zoom on
            Point relative = new Point(); //Mouse position relative to scrollviewer
            if (scrollViewer.IsMouseOver)
            {
                relative = Mouse.GetPosition(outerZoomGrid); //Use the mouse position as zoom point
            }
            else //Use center of scrollviewer as zoom point
            {
                relative.X = (scrollViewer.ViewportWidth / 2) + scrollViewer.HorizontalOffset;
                relative.Y = (scrollViewer.ViewportHeight / 2) + scrollViewer.VerticalOffset;
            }

            //The percentage of the horizontal & vertical scrollbar position
            Point scrollOffset = new Point();
            // The zoom point as a fraction of the extent, so it can be found again after the
            // extent changes. Example: X 1000 in an extent of 2000 gives 0.5.
            scrollOffset.X = relative.X / scrollViewer.ExtentWidth;
            scrollOffset.Y = relative.Y / scrollViewer.ExtentHeight;

            //Change scale transformation value
            ScaleTransform st = (ScaleTransform)innerZoomGrid.LayoutTransform;
            st.ScaleX = newZoomScale;
            st.ScaleY = newZoomScale;

            //Poll for redraw of interface
            ((VisualTreeHelper.GetParent(scrollViewer)) as UIElement).UpdateLayout();

            //Absolute of the relative percentage value
            Point newScrollOffset = new Point();
            // Reads the extent after the forced layout pass. Without that pass, ExtentWidth would
            // still hold the pre-zoom size. Example: 0.5 of a new extent of 4000 gives 2000.
            newScrollOffset.X = scrollOffset.X * scrollViewer.ExtentWidth;
            newScrollOffset.Y = scrollOffset.Y * scrollViewer.ExtentHeight;

            //We wanna scroll to a position that the mouse was hovered over, so the zoom is done on that position
            if (scrollViewer.IsMouseOver)
            {
                Point m = Mouse.GetPosition(scrollViewer);

                Point diff = new Point();
                diff.X = m.X - (scrollViewer.ViewportWidth / 2);
                diff.Y = m.Y - (scrollViewer.ViewportHeight / 2);

                // Puts the zoom point back under the mouse. Example: point 2000, viewport 800,
                // mouse at 600 gives diff 200 and offset 2000-400-200 = 1400, so the point shows
                // at 600.
                scrollViewer.ScrollToHorizontalOffset(newScrollOffset.X - (scrollViewer.ViewportWidth / 2) - diff.X);
                scrollViewer.ScrollToVerticalOffset(newScrollOffset.Y - (scrollViewer.ViewportHeight / 2) - diff.Y);
            }
            else //Otherwise we wanna stay in the center of the screen
            {
                scrollViewer.ScrollToHorizontalOffset(newScrollOffset.X - (scrollViewer.ViewportWidth / 2));
                scrollViewer.ScrollToVerticalOffset(newScrollOffset.Y - (scrollViewer.ViewportHeight / 2));
            }
        }

        #region MAIN_PAN_MOUSEEVENTHANDLERS
        /// <summary>
        /// Pans only between a button-down that set lastDragPoint and the matching button-up that
        /// clears it.
        /// </summary>
        private void ZoomPan_OnMouseMove(object sender, MouseEventArgs e)
        {
            if (IsPanEnabled) //Pan
            {
                if (lastDragPoint.HasValue)
                {
                    Point currentDragPoint = e.GetPosition(this.scrollViewer);

                    double xDiff = currentDragPoint.X - lastDragPoint.Value.X;
                    double yDiff = currentDragPoint.Y - lastDragPoint.Value.Y;

                    lastDragPoint = currentDragPoint;

                    // Offsets move against the pointer, so dragging 30 px right scrolls 30 px left
                    // and the content follows the cursor.
                    scrollViewer.ScrollToHorizontalOffset((scrollViewer.HorizontalOffset - xDiff));
                    scrollViewer.ScrollToVerticalOffset((scrollViewer.VerticalOffset - yDiff));
                }
            }
        }
        private void ZoomPan_OnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (IsPanEnabled)
            {
                Point mousePosRelativeToScrollViewer = e.GetPosition(scrollViewer);
                // A press beyond the viewport lands on the scrollbars and does not start a pan.
                if (mousePosRelativeToScrollViewer.X <= scrollViewer.ViewportWidth && mousePosRelativeToScrollViewer.Y < scrollViewer.ViewportHeight) //Are we in pressing on the scrollbars
                {
                    Cursor c = ((FrameworkElement)scrollViewer.FindResource("ClosedHandCursor")).Cursor;
                    scrollViewer.Cursor = c;

                    lastDragPoint = mousePosRelativeToScrollViewer;
                    // Capturing the mouse keeps MouseMove events arriving when the pointer leaves
                    // the viewer mid-pan. The capture is released on button up.
                    Mouse.Capture(scrollViewer);
                }
            }
        }
        private void ZoomPan_OnPreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            lastMousePositionOnTarget = Mouse.GetPosition(innerZoomGrid);

            // A step that would cross a bound is skipped rather than clamped. With the defaults
            // 0.6–1.4 and a start of 1, the reachable values are 0.6, 0.8, 1.0, 1.2 and 1.4.
            if (e.Delta > 0 && ZoomScale + mouseWheelZoomSpeed <= MaxZoom)
            {
                ZoomScale += mouseWheelZoomSpeed;
            }
            if (e.Delta < 0 && ZoomScale - mouseWheelZoomSpeed >= MinZoom)
            {
                ZoomScale -= mouseWheelZoomSpeed;
            }
            // Marking the event handled keeps the ScrollViewer from also scrolling on the wheel.
            // The wheel always zooms, whether or not panning is enabled.
            e.Handled = true;
        }
        private void ZoomPan_OnMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (IsPanEnabled)
            {
                scrollViewer.Cursor = ((FrameworkElement)scrollViewer.FindResource("OpenHandCursor")).Cursor;
                scrollViewer.ReleaseMouseCapture();
                lastDragPoint = null;
            }
        }

        #endregion
        #endregion

        #region PopupMenu
        public UIElement PopupMenuOver
        {
            private get { return popupMenuOver; }
            set
            {
                popupMenuOver = value;
                if (value != null)
                {
                    ArrangePopupMenu(value);
                }
                else
                {
                    // Clearing the hover target resets the menu position but leaves its visibility
                    // as it was.
                    popupMenu.Margin = new Thickness(0);
                }
            }
        }

        private void ArrangePopupMenu(UIElement UIElement_)
        {
            if (UIElement_ != null)
            {
                // The popup is given the data item behind the container, not the container itself.
                object hoverObj = itemsControl.ItemContainerGenerator.ItemFromContainer(UIElement_);
                popupMenu.NotifyNewHoverHost(hoverObj);
                //ContentPresenter Position

                FrameworkElement element = (FrameworkElement)PopupMenuOver;
                // The menu shares the workspace's row, so its margin counts from the scroll viewer.
                Point p = element.TranslatePoint(new Point(0, 0), scrollViewer);

                bool pmCurrentlyVisible = PopupMenuVisible;
                if (!pmCurrentlyVisible)
                {
                    PopupMenuVisible = true;
                }
                // A collapsed element measures to zero size, so the menu is made visible for
                // measuring and then returned to its earlier state.
                popupMenu.Measure(new Size(Double.PositiveInfinity, Double.PositiveInfinity));
                popupMenu.Arrange(new Rect(0, 0, popupMenu.DesiredSize.Width, popupMenu.DesiredSize.Height));
                // Centers the menu under the element. ActualWidth is unscaled, so it is multiplied
                // by ZoomScale. Example: element at 300, 80 wide at zoom 1.5, menu 100 wide gives
                // 300-50+60 = 310.
                double x = p.X - popupMenu.ActualWidth / 2 + element.ActualWidth / 2 * ZoomScale;
                // Top edge of the menu sits at the scaled bottom edge of the element.
                double y = p.Y + (element.ActualHeight * ZoomScale);
                popupMenu.Margin = new Thickness(x, y, 0, 0);
                if (!pmCurrentlyVisible)
                {
                    PopupMenuVisible = false;
                }
            }
        }
        public bool PopupMenuVisible
        {
            private get { return m_popupMenuVisible; }
            set
            {
                m_popupMenuVisible = value;
                if (value)
                {
                    popupMenu.Visibility = Visibility.Visible;
                }
                else
                {
                    popupMenu.Visibility = Visibility.Collapsed;
                }
            }
        }

        #region PopupMenu Eventhandlers
        private void ContentPresenter_MouseEnter(object sender, MouseEventArgs e)
        {
            this.PopupMenuVisible = true;
            this.PopupMenuOver = (UIElement)sender;
        }
        private void PopupMenu_MouseLeave(object sender, MouseEventArgs e)
        {
            this.PopupMenuVisible = false;
        }
        /// <summary>
        /// Leaving a node hides the menu, and moving onto the menu shows it again. This lets the
        /// pointer travel from a node to its menu.
        /// </summary>
        private void PopupMenu_MouseMove(object sender, MouseEventArgs e)
        {
            this.PopupMenuVisible = true;
        }
        private void ContentPresenter_MouseLeave(object sender, MouseEventArgs e)
        {
            this.PopupMenuVisible = false;
        }
        #endregion
        #endregion

        #region MainWorkspaceDragDrop
        /// <summary>
        /// Manages dragging over each MainWorkspaceLayout nodes. Takes care of dragdropping items.
        /// </summary>
        #region EVENTS
        public event EventHandler<TwoNodesEventArgs> onNodeDropOnNode; //First node coming from elementdatacontext, second is the node that is/was being dragged
        #region EVENTSRAISE
        private void RaiseOnNodeDropOnNode(ViewModels.VM_Node node1_, ViewModels.VM_Node node2_)
        {
            if (onNodeDropOnNode != null)
            {
                onNodeDropOnNode.Invoke(this, new TwoNodesEventArgs(node1_, node2_));
            }
        }
        #endregion
        #endregion
        #region SUBSCRIBE_UNSUBSCRIBE
        /// <summary>
        /// Each call adds the handlers again, so subscribing the same element twice makes them run
        /// twice.
        /// </summary>
        internal void Subscribe(FrameworkElement draggableItem)
        {
            draggableItem.MouseLeftButtonDown += new MouseButtonEventHandler(FrameworkElement_MouseLeftButtonDown);
            draggableItem.MouseLeftButtonUp += new MouseButtonEventHandler(FrameworkElement_MouseLeftButtonUp_MouseLeave);
            draggableItem.MouseLeave += new MouseEventHandler(FrameworkElement_MouseLeftButtonUp_MouseLeave);

            draggableItem.Drop += new DragEventHandler(FrameworkElement_Drop);
        }
        /// <summary>
        /// Delegates are matched by target and method, so the new instances built here still detach
        /// the ones added by Subscribe.
        /// </summary>
        internal void UnSubscribe(FrameworkElement draggableItem)
        {
            draggableItem.MouseLeftButtonDown -= new MouseButtonEventHandler(FrameworkElement_MouseLeftButtonDown);
            draggableItem.MouseLeftButtonUp -= new MouseButtonEventHandler(FrameworkElement_MouseLeftButtonUp_MouseLeave);
            draggableItem.MouseLeave -= new MouseEventHandler(FrameworkElement_MouseLeftButtonUp_MouseLeave);

            draggableItem.Drop -= new DragEventHandler(FrameworkElement_Drop);
        }

        /// <summary>
        /// These handlers carry the workspace drag: live moves, area drops and re-entry after
        /// leaving.
        /// </summary>
        internal void Subscribe(SelectableItemsControl itemsControl)
        {
            itemsControl.DragOver += new DragEventHandler(ItemsControl_DragOver);
            itemsControl.Drop += new DragEventHandler(this.ItemsControl_Drop);
            itemsControl.DragLeave += new DragEventHandler(itemsControl_DragLeave);
            itemsControl.DragEnter += new DragEventHandler(itemsControl_DragEnter);
            itemsControl.MouseEnter += new MouseEventHandler(itemsControl_MouseEnter);
        }
        internal void UnSubscribe(SelectableItemsControl itemsControl)
        {
            itemsControl.DragOver -= ItemsControl_DragOver;
            itemsControl.Drop -= ItemsControl_Drop;
        }
        #endregion

        #region EVENTHANDLERS TYPE: Signal sending to variousplacesdragdrop.cs

        //What to do when a FrameworkElement is dropped
        private void FrameworkElement_Drop(object sender, DragEventArgs e) //sender = framework element that we dropped onto
        {
            object dataContext = ((FrameworkElement)sender).DataContext;
            // Dropping onto the primary itself is left unhandled, so it bubbles to
            // ItemsControl_Drop and counts as an area drop.
            if (!dataContext.Equals(m_primaryDraggedObj))
            {
                // Raised before ProcessDrop, so handlers see the positions from the last DragOver,
                // not the snapped ones. Both data contexts must be VM_Node.
                this.RaiseOnNodeDropOnNode((VM_Node)dataContext, (VM_Node)m_primaryDraggedObj); //Signal that we dropped a selected thing onto a FrameworkElement
                this.ProcessDrop();
                e.Handled = true;
            }
            else
            {
                e.Handled = false; //This prevents dropping on yourself to process as a drop on main area, down there..
            }
        }

        private void ItemsControl_Drop(object sender, DragEventArgs e)
        {
            ProcessDrop();
        }

        #endregion

        #region EVENTHANDLERS TYPE: Process these dragForManagers informations, send imposed DTO into UIOperationsByDragDrop.cs class and so on..
        private void FrameworkElement_MouseLeftButtonDown(object sender, MouseButtonEventArgs e) //sender = framework element that we dragged with
        {
            //Get the dragged datacontext (the item being dragged, hopefully a datacontext that was created top-level through main workspace!) , e.g. so you can look up the index in the list
            m_primaryDraggedObj = ((FrameworkElement)sender).DataContext;

            //Small check to see if we're dragging an item that's implemented from IPositionable
            IPositionable ip = (IPositionable)m_primaryDraggedObj;

            //For SelectableItemsControl ContainerFromItem
            IInputElement ip2 = sender as IInputElement;

            // Raises the primary above resting nodes, which are at 50, and line links, which are
            // at -500.
            Canvas.SetZIndex(itemsControl.ItemContainerGenerator.ContainerFromItem(m_primaryDraggedObj) as ContentPresenter, 100);

            //Calculate the mouse offset of the click from the upper left corner of primary
            Point mouseDownOffset = new Point();
            // Offset of the click from the primary's center point. Example: a click at (70,40)
            // with center (50,30) gives (20,10). With no center, the raw click position is used.
            if (ip.IPositionableCenterX != null)
            {
                mouseDownOffset.X = e.GetPosition(ip2).X - (double)ip.IPositionableCenterX;
            }
            else
            {
                mouseDownOffset.X = e.GetPosition(ip2).X;
            }
            if (ip.IPositionableCenterY != null)
            {
                mouseDownOffset.Y = e.GetPosition(ip2).Y - (double)ip.IPositionableCenterY;
            }
            else
            {
                mouseDownOffset.Y = e.GetPosition(ip2).Y;
            }

            m_primaryDraggedObj_MouseDownCenterOffset = mouseDownOffset;
            // XPosition and YPosition must be set here, because the casts throw on null.
            m_primaryDraggedObj_OriginalPosition = new Point((double)ip.XPosition, (double)ip.YPosition); //For dropping


            //Dragged element
            FrameworkElement fe = (FrameworkElement)sender;

            //Make the selecteditemscontrol elements invisible from the system so we can find out where the currently dragged element is going to drop
            ContentPresenter cp = itemsControl.ItemContainerGenerator.ContainerFromItem(fe.DataContext) as ContentPresenter;
            // Turns off hit testing on the dragged container so drag hit tests see the element
            // underneath it, which then receives Drop.
            cp.IsHitTestVisible = false;


            // The selection is copied into a list once, so it stays fixed for the whole drag.
            // Items whose DataContext is not IPositionable are left out.
            PopupMenuVisible = false;
            //DoDragDrop and get moveable (selected) items
            m_moveableItems = itemsControl.SelectedItems.Where(item => ((FrameworkElement)item).DataContext is IPositionable).Select(item => (IPositionable)((FrameworkElement)item).DataContext).ToList();
            // DoDragDrop blocks until the drag ends. The data format string is what DragEnter
            // checks to recognize a workspace drag.
            System.Windows.DragDrop.DoDragDrop(fe, new DataObject("eth-browser-main-workspace-dragobj", fe.DataContext), DragDropEffects.Move);

            e.Handled = true;
        }
        private void ItemsControl_DragOver(object sender, DragEventArgs e) //This actually moves the items, remember, DragEnter doesn't hit us here
        {
            if (m_primaryDraggedObj != null && m_primaryDraggedObj_MouseDownCenterOffset != null)
            {
                //The items to move around:
                Point? mousePos = e.GetPosition((ItemsControl)(sender)); //current position of mouse
                Point? mouseDownPos = m_primaryDraggedObj_MouseDownCenterOffset; //original MouseDown position
                IPositionable prim = (IPositionable)m_primaryDraggedObj; //the dragged object

                double extremeLeft = Double.MaxValue;
                double extremeTop = Double.MaxValue;
                double extremeRight = Double.MinValue;
                double extremeBottom = Double.MinValue;


                foreach (IPositionable obj in m_moveableItems)
                {
                    //Position
                    double objX = (double)obj.XPosition;
                    double objY = (double)obj.YPosition;

                    // A NaN position counts as 0. The right and bottom edges are XPosition plus
                    // IPositionableCenterX and YPosition plus IPositionableCenterY, so both must
                    // be set.
                    extremeLeft = double.IsNaN(objX) ? 0d : Math.Min(objX, extremeLeft);
                    extremeTop = double.IsNaN(objY) ? 0d : Math.Min(objY, extremeTop);
                    extremeRight = Math.Max((double)obj.XPosition + (double)obj.IPositionableCenterX, extremeRight);
                    extremeBottom = Math.Max((double)obj.YPosition + (double)obj.IPositionableCenterY, extremeBottom);
                }

                double intendedX; //The position they should move to on X
                double intendedY; //The Y position they should move to on Y

                // Delta for the whole selection: the primary's new XPosition becomes mouse X minus
                // the stored offset. Example: mouse at 400, offset 20, primary at 300 gives a
                // delta of 80. The lower bound keeps the group's left edge at 0 or more.
                intendedX = Math.Max(-extremeLeft, mousePos.Value.X - (double)mouseDownPos.Value.X - (double)prim.XPosition);
                intendedY = Math.Max(-extremeTop, mousePos.Value.Y - (double)mouseDownPos.Value.Y - (double)prim.YPosition);

                // Clamps the delta so the group's right and bottom edges stay inside the items
                // control. Example: the group spans 20–300 in a control 1000 wide, so the delta is
                // kept between -20 and 700.
                intendedX = Math.Min(intendedX, itemsControl.ActualWidth - extremeRight);
                intendedY = Math.Min(intendedY, itemsControl.ActualHeight - extremeBottom);

                foreach (IPositionable obj in m_moveableItems)
                {
                    //Position
                    double objX = (double)obj.XPosition;
                    double objY = (double)obj.YPosition;

                    // Every selected item moves by the same delta, so the group keeps its layout
                    // while the pointer moves.
                    obj.XPosition = (double.IsNaN(objX) ? 0d : objX) + intendedX;
                    obj.YPosition = (double.IsNaN(objY) ? 0d : objY) + intendedY;
                }
                e.Handled = true;
            }
        }

        private void itemsControl_DragLeave(object sender, DragEventArgs e)
        {
            this.dragLeft = true;
        }
        /// <summary>
        /// DragLeave and DragEnter are routed events, so they also fire when the pointer moves
        /// between items inside the control. A re-entry that still carries the workspace data only
        /// clears the flag. A foreign drag finalizes the pending one.
        /// </summary>
        private void itemsControl_DragEnter(object sender, DragEventArgs e)
        {
            if (this.dragLeft)
            {
                this.dragLeft = false;
                if (e.Data.GetData("eth-browser-main-workspace-dragobj") == null)
                {
                    this.ProcessDrop();
                }
            }
        }
        /// <summary>
        /// Plain mouse entry while the flag is set means the workspace drag ended outside the
        /// control. The pending move is finalized here.
        /// </summary>
        private void itemsControl_MouseEnter(object sender, MouseEventArgs e)
        {
            if (this.dragLeft)
            {
                this.dragLeft = false;
                this.ProcessDrop();
            }
        }
        #endregion


        public void ProcessDrop()
        {
            // Can be reached from a node drop, an area drop, or a re-entry after the drag left the
            // control. The guard makes only the first of these count.
            if (m_primaryDraggedObj != null && m_primaryDraggedObj_MouseDownCenterOffset != null)
            {
                IPositionable prim = (IPositionable)m_primaryDraggedObj;

                //Find out mouse movement with original mouseDown
                foreach (IPositionable obj in m_moveableItems)
                {
                    double xdiffWithPrimary = (double)prim.XPosition - (double)obj.XPosition; //+ Left - Right
                    double ydiffWithPrimary = (double)prim.YPosition - (double)obj.YPosition; //+ Top - Bottom

                    // Rebuilds each item's position at mouse-down from the primary's original
                    // position and the item's current offset to the primary. DragOver moves every
                    // item by the same delta, so that offset is unchanged. Example: primary was at
                    // (100,100) and is now at (300,250); an item now at (350,250) was at
                    // (150,100).
                    Point diffPoint = new Point((double)m_primaryDraggedObj_OriginalPosition.Value.X - xdiffWithPrimary,
                        (double)m_primaryDraggedObj_OriginalPosition.Value.Y - ydiffWithPrimary);

                    // All old slots are freed before any new slot is requested, so a selected item
                    // can land in a slot another selected item just left.
                    m_gridStateManager.RequestDelete(diffPoint);
                }

                foreach (IPositionable obj in m_moveableItems)
                {
                    double xdiffWithPrimary = (double)prim.XPosition - (double)obj.XPosition; //+ Left - Right
                    double ydiffWithPrimary = (double)prim.YPosition - (double)obj.YPosition; //+ Top - Bottom

                    // This works out to the item's current position. RequestNew may return a
                    // different free grid point, which then becomes the item's final position.
                    Point diffPoint = new Point((double)prim.XPosition - xdiffWithPrimary,
                        (double)prim.YPosition - ydiffWithPrimary);

                    Point newPos = m_gridStateManager.RequestNew(diffPoint);
                    obj.XPosition = (double)newPos.X;
                    obj.YPosition = (double)newPos.Y;
                }

                //Make the selecteditemscontrol elements visible again
                ContentPresenter cp = itemsControl.ItemContainerGenerator.ContainerFromItem(m_primaryDraggedObj) as ContentPresenter;
                cp.IsHitTestVisible = true;

                Canvas.SetZIndex(itemsControl.ItemContainerGenerator.ContainerFromItem(m_primaryDraggedObj) as ContentPresenter, 50);
                // Clearing the primary turns any later ProcessDrop call into a no-op until the
                // next mouse-down.
                m_primaryDraggedObj = null;
            }
        }

        private void FrameworkElement_MouseLeftButtonUp_MouseLeave(object sender, MouseEventArgs e)
        {
            // Restores the resting Z-index used by ProcessDrop.
            Canvas.SetZIndex((FrameworkElement)sender, 50);
        }
        #endregion
    }
}
