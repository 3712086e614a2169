/*
 * Hosts the main workspace, a scrollable and zoomable grid that shows the view model's items, with
 * toolbar buttons for dongles, shows, zoom, alerts and window mode. The constructor gives this
 * window's dispatcher to shared helpers and starts networking. Window_Loaded then builds the grid,
 * creates Handler_Workspace over the named controls, sets VM_MainWindow as the items source and
 * fades out the loading window. Pan and Select are exclusive modes that switch Handler_Workspace
 * panning and item multi-select. A window-message hook restores and activates the window when
 * ETH_BROWSER_ACTIVATE_MAIN_WINDOW arrives.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Data;
using System.Linq;
using CustomControls;
using log4net;
using Theatre;
using System.Diagnostics;
using System.Windows.Threading;
using CommonLibrary;
using UiHandlers;
using ViewModels;

namespace UserInterface
{
    public partial class MainWindow : Window
    {
        private System.Windows.Data.CompositeCollection workspaceItemsControlItemsSourceCompositeCollection;

        Handler_Workspace handlerWorkspace;
        ViewModels.VM_MainWindow ViewModel;
        ViewModels.VM_DongleWindow m_dongleWindowViewModel;

        SolidColorBrush borderSolidColorBrush = new SolidColorBrush(Color.FromRgb(100, 100, 100));
        Thickness thickness = new Thickness(0.5);
        internal const int GridSquareSize = 50;
        const int GridSquaresPerSide = 60;

        public MainWindow()
        {
            InitializeComponent();

            UIDispatcher.DispatcherThread = Dispatcher;

            LANTEVIO.T_LantevioAgent.UiDispatcher = Dispatcher;
            LANTEVIO.T_LantevioAgent.InitializeNetworking();
            WindowStyle = WindowStyle.None;
            WindowState = WindowState.Maximized;

            // This keeps the toggle's checked state in step with the borderless, maximized state
            // set just above.
            tgBtnFullScreen.IsChecked = true;

            // Registers the window together with its dispatcher, so other code can find it and
            // marshal calls onto it, as FadeOutLoadingWindow does for the loading window.
            Program.App.WindowInstances.Add(new Program.App.WindowInstanceInformation(this, typeof(MainWindow), Dispatcher));
        }

        void FadeOutLoadingWindow()
        {
            // First throws InvalidOperationException if no LoadingWindow is registered. The fade
            // runs through that window's own stored dispatcher, which may belong to a different
            // thread than this one.
            Program.App.WindowInstanceInformation instanceInformation = Program.App.WindowInstances.First((c) => c.windowType == typeof(Program.LoadingWindow));
            instanceInformation.dispatcher.BeginInvoke(new Action(() =>
            {
                Program.LoadingWindow loading = instanceInformation.window as Program.LoadingWindow;
                loading.FadeOutAndClose();
            }));
        }

        /// <summary>
        /// Fills the workspace with grid squares. They give it its size: the extent that the
        /// scroll bars and the Pan tool move over, and the area that nodes are placed and dragged
        /// in. The panel's background takes the presses that start a pan.
        /// </summary>
        private void SyncGridLinesInGrid()
        {
            // 60 squares of 50 units give a 3000 by 3000 area, filled by 3600 bordered cells.
            gridLinesUniformGrid.Width = GridSquaresPerSide * GridSquareSize;
            gridLinesUniformGrid.Height = GridSquaresPerSide * GridSquareSize;
            gridLinesUniformGrid.Children.Clear();
            for (int i = 0; i < GridSquaresPerSide * GridSquaresPerSide; i++)
            {
                gridLinesUniformGrid.Children.Add(new Border() { Width = GridSquareSize, Height = GridSquareSize, BorderBrush = borderSolidColorBrush, BorderThickness = thickness });
            }

            // Handler_Workspace reads the workspace's size as soon as it is made.
            UpdateLayout();
        }

        #region Events

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            T_RDMAlert.RaiseAlert(AlertSource.Browser, "Advisory - Starting RDM Controller", null);

            // The handle exists once the window has loaded, and the hook routes this window's
            // messages to WndProc.
            var source = HwndSource.FromHwnd(new WindowInteropHelper(this).Handle);
            source.AddHook(new HwndSourceHook(WndProc));

            SyncGridLinesInGrid();

            handlerWorkspace = new Handler_Workspace(workspaceScrollViewer,
                                                                outerZoomGrid,
                                                                innerZoomGrid,
                                                                workspaceItemsControl,
                                                                zoomSlider,
                                                                this,
                                                                popupMenu,
                                                                ScrollPositions.Center);

            Program.App.GlobalUiVariables.handlerWorkspace = handlerWorkspace;

            handlerWorkspace.Subscribe(workspaceItemsControl);

            // The window starts in Pan mode, the same state tgbtnPan_Click sets.
            workspaceItemsControl.MultiSelectEnabled = false;
            handlerWorkspace.IsPanEnabled = true;
            tgbtnPan.IsChecked = true;
            tgbtnSelect.IsChecked = false;

            ViewModel = new ViewModels.VM_MainWindow();

            workspaceItemsControl.ItemsSource = ViewModel.CompositeCollection;

            FadeOutLoadingWindow();

            // Activate brings this window forward after the loading window has been asked to fade.
            Activate();
        }

        IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            // Only this one message is handled, and a minimized window is restored before it is
            // activated. Every message, handled or not, returns IntPtr.Zero.
            if (msg == Program.App.ETH_BROWSER_ACTIVATE_MAIN_WINDOW)
            {
                if (this.WindowState == WindowState.Minimized)
                {
                    this.WindowState = WindowState.Normal;
                }

                Activate();
                handled = true;
            }

            return IntPtr.Zero;
        }

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {

        }

        private void button_Exit_Click(object sender, RoutedEventArgs e)
        {
            
            // Shutdown asks the application to end; Kill then ends the process at once, so nothing
            // queued after it runs.
            Application.Current.Shutdown(0);
            System.Diagnostics.Process.GetCurrentProcess().Kill();
        }

        private void Button_Dongles_Click(object sender, RoutedEventArgs e)
        {
            // The view model is made once and reused, so each DonglesWindow opened later shares
            // the same dongle state.
            if (m_dongleWindowViewModel == null)
            {
                m_dongleWindowViewModel = new ViewModels.VM_DongleWindow(ViewModel);
            }

            DonglesWindow wind = new DonglesWindow(m_dongleWindowViewModel);
            wind.Owner = this;
            wind.ShowDialog();
        }

        private void Button_SaveShow_Click(object sender, RoutedEventArgs e)
        {
            System.Windows.Forms.SaveFileDialog channelSaveDialog = new System.Windows.Forms.SaveFileDialog();
            channelSaveDialog.Filter = "Browser Show (*.brs)|*.brs";
            // The show is saved to the chosen path only when the user confirms with OK; cancelling
            // changes nothing.
            if (channelSaveDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                ViewModel.SaveShow(channelSaveDialog.FileName);
            }
        }

        private void Button_LoadShow_Click(object sender, RoutedEventArgs e)
        {
            System.Windows.Forms.OpenFileDialog channelOpenDialog = new System.Windows.Forms.OpenFileDialog();
            channelOpenDialog.Filter = "Browser Show (*.brs)|*.brs";
            if (channelOpenDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                // The show is loaded only on OK, from the chosen .brs file.
                ViewModel.LoadShow(channelOpenDialog.FileName);
            }
        }

        private void btnZoomPlus_Click(object sender, RoutedEventArgs e)
        {
            // Each click moves the zoom by 0.2, and the slider keeps Value within its Minimum and
            // Maximum.
            zoomSlider.Value = zoomSlider.Value + 0.2;
        }

        private void btnZoomMinus_Click(object sender, RoutedEventArgs e)
        {
            zoomSlider.Value = zoomSlider.Value - 0.2;
        }

        private void Button_About_Click(object sender, RoutedEventArgs e)
        {
            AboutWindow wind = new AboutWindow();
            wind.Owner = this;
            wind.ShowDialog();
        }

        private void Button_Alerts_Click(object sender, RoutedEventArgs e)
        {
            AlertWindow newWindow = new AlertWindow();
            newWindow.ShowDialog();
        }
        
        private void Button_Program_Settings_Click(object sender, RoutedEventArgs e)
        {
           
        }

        private void tgBtnFullScreen_Checked(object sender, RoutedEventArgs e)
        {
            WindowStyle = WindowStyle.None;
            WindowState = WindowState.Maximized;
        }

        private void tgBtnFullScreen_Unchecked(object sender, RoutedEventArgs e)
        {
            // Leaving full screen restores a bordered window at normal size.
            WindowStyle = WindowStyle.ThreeDBorderWindow;
            WindowState = WindowState.Normal;
        }

        private void Window_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                // Releasing Escape clears the workspace selection in either mode.
                workspaceItemsControl.DeselectAll();
            }
        }

        private void tgbtnPan_Click(object sender, RoutedEventArgs e)
        {
            // Pan mode turns panning on and multi-select off. Both toggles are set explicitly so
            // exactly one stays checked, even when the user clicks the one already checked.
            workspaceItemsControl.MultiSelectEnabled = false;
            handlerWorkspace.IsPanEnabled = true;
            tgbtnPan.IsChecked = true;
            tgbtnSelect.IsChecked = false;
        }

        private void tgbtnSelect_Click(object sender, RoutedEventArgs e)
        {
            // Select mode is the reverse of Pan mode: multi-select on, panning off.
            workspaceItemsControl.MultiSelectEnabled = true;
            handlerWorkspace.IsPanEnabled = false;
            tgbtnPan.IsChecked = false;
            tgbtnSelect.IsChecked = true;
        }

        #endregion Events
    }
}
