/*
 * Application startup that allows one running instance and shows a loading window on its own UI
 * thread. The constructor configures log4net and then tries to take a named mutex without waiting.
 * If another process holds the mutex, a registered window message is broadcast to top-level
 * windows and this instance shuts down. Otherwise the loading window starts on a background STA
 * thread with its own dispatcher. It is recorded in WindowInstances with its type and dispatcher,
 * the list that GetMainWindowInstance searches.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows;
using UserInterface;
using Program;
using log4net;
using UiHandlers;

namespace Program
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
        static readonly ILog m_logger = LogManager.GetLogger(typeof(App));
        /// <summary>
        /// Each entry keeps a window together with its dispatcher, because WPF calls from other
        /// threads must go through that dispatcher.
        /// </summary>
        public static List<WindowInstanceInformation> WindowInstances = new List<WindowInstanceInformation>();
        
        /// <summary>
        /// This is the Win32 handle value that sends a posted message to all top-level windows.
        /// </summary>
        public const int HWND_BROADCAST = 0xFFFF;
        // unique number per message
        public static readonly int ETH_BROWSER_ACTIVATE_MAIN_WINDOW = RegisterWindowMessage("ETH_BROWSER_ACTIVATE_MAIN_WINDOW");

        [DllImport("user32")]
        public static extern bool PostMessage(IntPtr hwnd, int msg, IntPtr wparam, IntPtr lparam);
        [DllImport("user32")]
        public static extern int RegisterWindowMessage(string message);

        /// <summary>
        /// The first process creates and owns the mutex. A later process opens the same mutex
        /// without owning it.
        /// </summary>
        static Mutex singleInstanceMutex = new Mutex(true, "Etherlight-Browser-Single-Instance-Mutex");
        public static Window GetMainWindowInstance()
        {
            // A MainWindow entry must already be listed. Otherwise Find returns null and reading
            // .window throws.
            return WindowInstances.Find(delegate(WindowInstanceInformation c)
            {
                return c.windowType == typeof(MainWindow);
            }).window;
        }
        public class WindowInstanceInformation{
            public Window window;
            public Type windowType;
            public System.Windows.Threading.Dispatcher dispatcher;

            public WindowInstanceInformation(Window window, Type windowType, System.Windows.Threading.Dispatcher dispatcher)
            {
                this.window = window;
                this.windowType = windowType;
                this.dispatcher = dispatcher;
            }
        }
        /// <summary>
        /// The loading window gets its own thread so it stays responsive while the main thread is
        /// busy.
        /// </summary>
        private static void InitializeLoadingWindow()
        {
            //Create a thread for run the loading window ui and processing

            System.Threading.Thread t = new System.Threading.Thread(() =>
            {
                LoadingWindow lw = new LoadingWindow();
                WindowInstances.Add(new WindowInstanceInformation(lw,typeof(LoadingWindow), lw.Dispatcher));
                lw.Show();
                // This runs the thread's message loop until LoadingWindow's fade-out shuts the
                // dispatcher down.
                System.Windows.Threading.Dispatcher.Run();
            });
            // WPF windows require an STA thread.
            t.SetApartmentState(ApartmentState.STA);
            // As a background thread, it does not keep the process alive after the main threads
            // end.
            t.IsBackground = true;
            t.Start();
        }
        public static class GlobalUiVariables
        {
            internal static Handler_Workspace handlerWorkspace;
            internal static float zoomAmount;
        }

        public App()
        {
            log4net.Config.XmlConfigurator.Configure();

            m_logger.Info("Launching Browser.");

            // if cant able to create a mutex, then one instance is already running
            bool cantCreateANewInstance = !singleInstanceMutex.WaitOne(TimeSpan.Zero,true);

            // WaitOne with a zero timeout returns at once. False means another process owns the
            // mutex.
            if (cantCreateANewInstance)
            {
                //But the application is already running so send a message to the main window
                PostMessage((IntPtr)HWND_BROADCAST, ETH_BROWSER_ACTIVATE_MAIN_WINDOW, IntPtr.Zero, IntPtr.Zero);

                Current.Shutdown();
            }
            else
            {
                InitializeLoadingWindow();    
            }
        }


        /// <summary>
        /// Calls to this method are left out of builds that do not define DEBUG.
        /// </summary>
        [System.Diagnostics.Conditional("DEBUG")]
        public void AllocConsole()
        {
            MyConsole.AllocConsole();
        }
    }
}
