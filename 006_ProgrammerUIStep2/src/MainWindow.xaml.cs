/*
 * When the window loads, a background task waits, binds a UDP socket to local port 41825 on all
 * interfaces and sends one 'r' byte to the dongle's address on that same port. If binding fails
 * twice, three seconds apart, the user is asked to power cycle the device instead. Either path
 * shows a message on the UI thread that depends on App.success, then queues application shutdown.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Net.Sockets;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using log4net;

namespace Programmer_UI_Step2
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            this.InitializeComponent();

            log4net.Config.XmlConfigurator.Configure();
        }

        private static readonly ILog m_logger = LogManager.GetLogger(typeof(MainWindow));

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            Task t = new Task(() =>
            {
                // Need to sleep because dongle is configuring itself out of DFU mode.
                Thread.Sleep(1500);

                // Create byte array for restart command.
                byte[] sendBytes = new byte[1];
                sendBytes[0] = (byte)'r';

                IPEndPoint DongleEndpoint = new IPEndPoint(App.DongleIpAddress, 41825);
                IPEndPoint HostEndpoint = null;
                UdpClient UdpClient = null;

                try
                {
                    HostEndpoint = new IPEndPoint(IPAddress.Parse("0.0.0.0"), 41825);
                    // Binding a fixed local port throws SocketException when that port is already
                    // in use, which leads to the delayed retry below.
                    UdpClient = new UdpClient(HostEndpoint);
                }
                catch (SocketException)
                {
                    // Unable to create UDP Client.
                    // Wait 3 Seconds and try again.
                    Thread.Sleep(3000);

                    try
                    {
                        // HostEndpoint was assigned before the first constructor threw, so the
                        // retry binds the same address and port.
                        UdpClient = new UdpClient(HostEndpoint);
                    }
                    catch (SocketException)
                    {
                        m_logger.Info("Unable to restart the dongle out of firmware update mode. Asking user to manually power cycle the device.");

                        if (App.success)
                        {
                            Action action = () => { MessageBox.Show(this, "The firmware was successfully updated. Please power cycle the device."); };
                            // Invoke blocks this task until the message box is closed, so shutdown
                            // is queued only after the user dismisses it.
                            this.Dispatcher.Invoke(action);
                        }
                        else
                        {
                            Action action = () => { MessageBox.Show(this, "Please power cycle the device."); };
                            this.Dispatcher.Invoke(action);
                        }

                        Action exitAction = () => { App.Current.Shutdown(); };
                        this.Dispatcher.BeginInvoke(exitAction);
                    }
                }

                // UdpClient is still null here only when both binds failed, and in that case
                // shutdown has already been queued.
                if (UdpClient != null)
                {
                    m_logger.Info("Sent restart UDP packet.");
                    UdpClient.DontFragment = true;
                    // Connect sets the default remote endpoint, so the Send below needs no
                    // address.
                    UdpClient.Connect(DongleEndpoint);
                    UdpClient.EnableBroadcast = true;
                    // One single-byte datagram is sent and no reply is read.
                    UdpClient.Send(sendBytes, sendBytes.Length);

                    // When the update was not successful, no message is shown and the application
                    // just exits after sending.
                    if(App.success == true)
                    {
                        Action action = () => { MessageBox.Show(this, "The firmware was successfully updated."); };
                        this.Dispatcher.Invoke(action);
                    }

                    Action exitAction = () => { App.Current.Shutdown(); };
                    this.Dispatcher.BeginInvoke(exitAction);
                }
            });

            t.Start();
        }
    }
}
