/*
 * Reads two command-line arguments at startup: the dongle's IP address and a flag that sets
 * success only when it is exactly "1". Both values are kept in static fields for MainWindow to
 * read. When the argument count is not two or the address does not parse, the application shuts
 * down with exit code 1.
 */
using System;
using System.Windows;
using System.Net;
using log4net;
using log4net.Repository.Hierarchy;
using log4net.Appender;

namespace Programmer_UI_Step2
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
        public App()
        {
            log4net.Config.XmlConfigurator.Configure();
        }

		public static IPAddress DongleIpAddress = null;
		
        public static bool success = false;

        private static readonly ILog m_logger = LogManager.GetLogger(typeof(App));

        void Application_Startup(object sender, StartupEventArgs e)
        {
            m_logger.Info("Step 2 started");

            if(e.Args.Length == 2)
            {
                // Only the exact string "1" counts as success, so "true" or "01" leave it false.
                if(e.Args[1].Equals("1"))
                {
                    success = true;
                }
                else
                {
                    success = false;
                }

                // The parsed address goes straight into the shared static field, so MainWindow's
                // restart target is whatever was parsed here.
                if(IPAddress.TryParse(e.Args[0], out DongleIpAddress))
                {
                    m_logger.Info("Step 2 started with 2 Arguments correctly. DongleIpAddress = " + DongleIpAddress.ToString() + ", Success = " + success.ToString());
                }
                else
                {
                    m_logger.Info("Step 2 was not started with 2 Arguments. Terminating.");
                    App.Current.Shutdown(1);
                }
            }
            else
            {
                m_logger.Info("Step 2 was not started with 2 Arguments. Terminating.");
                App.Current.Shutdown(1);
            }
        }
    }
}
