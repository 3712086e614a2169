using System;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Threading;
using System.Windows.Threading;
using DongleStandIn;
using LANTEVIO;
using Theatre;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Starts the stand-in dongle on 127.0.0.2, announcing to port 1008 of the first address that
    /// the agent listens on (as it picks them: interfaces that are up), before the agent binds its
    /// UDP ports, then starts the agent as the Browser's MainWindow
    /// does: a running dispatcher, then InitializeNetworking.
    /// </summary>
    public class StandInNetwork : IDisposable
    {
        public static readonly IPAddress StandInAddress = IPAddress.Parse( "127.0.0.2" );
        public const string Serial = "SN00000042";
        public readonly StandInDongle StandIn;
        readonly Dispatcher dispatcher;

        public StandInNetwork()
        {
            IPAddress listened = NetworkInterface.GetAllNetworkInterfaces()
                .Where( nic => nic.OperationalStatus == OperationalStatus.Up )
                .SelectMany( nic => nic.GetIPProperties().UnicastAddresses )
                .First( a => a.Address.AddressFamily == AddressFamily.InterNetwork ).Address;
            StandIn = new StandInDongle( StandInAddress, new IPEndPoint( listened, 1008 ), Serial, "D2", "Stand-in dongle" );
            StandIn.Start();

            var ready = new ManualResetEvent( false );
            Dispatcher created = null;
            new Thread( () => { created = Dispatcher.CurrentDispatcher; ready.Set(); Dispatcher.Run(); } ) { IsBackground = true }.Start();
            ready.WaitOne();
            dispatcher = created;

            CommonLibrary.UIDispatcher.DispatcherThread = dispatcher;
            T_LantevioAgent.UiDispatcher = dispatcher;
            T_LantevioAgent.InitializeNetworking();
        }

        /// <summary>
        /// The stand-in as the agent knows it, once an announce has listed it.
        /// </summary>
        public T_LantevioDongle Dongle
        {
            get { return WaitFor( () => T_LantevioAgent.AllKnownDongles.FirstOrDefault( d => d.SerialNumber == Serial ) ); }
        }

        /// <summary>
        /// The stand-in, connected through the agent and with its settings read.
        /// </summary>
        public T_LantevioDongle ConnectedDongle
        {
            get
            {
                T_LantevioDongle dongle = Dongle;
                WaitFor( () => T_LantevioAgent.InActiveDongles.Contains( dongle ) || T_LantevioAgent.ActiveDongles.Contains( dongle ) );
                if( T_LantevioAgent.InActiveDongles.Contains( dongle ) )
                    T_LantevioAgent.MarkDongleAsActive( dongle );
                WaitFor( () => dongle.TcpConnection.ConnectionState == LantevioConnectionStates.TCP_CONNECTION_ESTABLISHED_HELLO_RESPONSE_RECEIVED );
                Read( dongle );
                return dongle;
            }
        }

        T_RDMPort rdmPort;

        /// <summary>
        /// Port 1 of the stand-in as VM_MainWindow builds it (a port of the multiverse joined to
        /// the dongle port, on the UI thread), discovered once, with its devices initialised.
        /// </summary>
        public T_RDMPort RdmPort
        {
            get
            {
                lock( this )
                {
                    if( rdmPort == null )
                    {
                        T_LantevioDonglePort donglePort = ConnectedDongle.GetPort( 1 );
                        T_RDMPort port = null;
                        var created = new ManualResetEvent( false );
                        Action create = () =>
                        {
                            port = T_Multiverse.GetInstance().CreateNewPort();
                            port.setLANTEVIODonglePort( donglePort );
                            created.Set();
                        };
                        dispatcher.BeginInvoke( create );
                        created.WaitOne();
                        var discovered = new ManualResetEvent( false );
                        port.DiscoverRdmDevices( () => discovered.Set() );
                        Assert.True( discovered.WaitOne( 20000 ) );
                        WaitFor( () => port.DeviceList.Count >= 4 && port.DeviceList.All( d => d.IsReady ), 30000 );
                        rdmPort = port;
                    }
                    return rdmPort;
                }
            }
        }

        /// <summary>
        /// Reads the dongle's settings again, as the dongle window does. The dongle keeps one
        /// answer callback for all its setting requests, so a request that overlaps another (as
        /// after a restart, whose line the restart releases and its request's timeout releases again
        /// when the session ends) can lose its answer: it is asked again.
        /// </summary>
        public static void Read( T_LantevioDongle dongle_ )
        {
            var done = new ManualResetEvent( false );
            for( int attempt = 0; attempt < 3 && !done.WaitOne( 0 ); attempt++ )
            {
                dongle_.GetDongleInfo( d => done.Set(), t => done.Set() );
                done.WaitOne( 3000 );
            }
            Assert.True( done.WaitOne( 0 ) );
        }

        public static T WaitFor<T>( Func<T> value_, int milliseconds_ = 10000 )
        {
            Stopwatch clock = Stopwatch.StartNew();
            T value;
            while( IsDefault( value = value_() ) )
            {
                Assert.True( clock.ElapsedMilliseconds < milliseconds_, "timed out" );
                Thread.Sleep( 20 );
            }
            return value;
        }

        static bool IsDefault<T>( T value_ )
        {
            return value_ == null || value_.Equals( default( T ) );
        }

        public void Dispose()
        {
            StandIn.Dispose();
            dispatcher.InvokeShutdown();
        }
    }

    [CollectionDefinition( "Stand-in network" )]
    public class StandInNetworkCollection : ICollectionFixture<StandInNetwork>
    {
    }
}
