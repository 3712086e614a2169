using System.Linq;
using System.Net;
using System.Threading;
using CommonLibrary;
using LANTEVIO;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Joining the collection gives this class the same StandInNetwork instance as the RDM tests,
    /// and xUnit runs the tests of one collection one after another.
    /// </summary>
    [Collection( "Stand-in network" )]
    public class LantevioJobsTests
    {
        readonly StandInNetwork network;

        public LantevioJobsTests( StandInNetwork network_ )
        {
            network = network_;
        }

        [Fact]
        public void Discovery_lists_the_announced_dongle()
        {
            // Dongle polls the agent's known list until an announce has added the serial, so this
            // also waits for discovery.
            T_LantevioDongle dongle = network.Dongle;

            Assert.Equal( DongleModels.D2, dongle.ModelName );
            Assert.Equal( LantevioDeviceBrands.ETHERLIGHT, dongle.DeviceBrand );
            // These values come from the announce alone, since nothing here opens a TCP
            // connection.
            Assert.Equal( network.StandIn.FriendlyName, dongle.FriendlyName );
            Assert.Equal( StandInNetwork.StandInAddress, dongle.IpAddress );
            Assert.Equal( 20190415.0, dongle.FirmwareVersion );
        }
    
        [Fact]
        public void Manual_add_finds_the_dongle_and_reports_an_address_where_none_answers()
        {
            T_LantevioDongle found = null;
            var foundDone = new ManualResetEvent( false );
            // Both callbacks set the same event, so the wait ends on success or failure alike, and
            // found stays null if failure ran.
            T_LantevioAgent.NewManualDongle( StandInNetwork.StandInAddress, d => { found = d; foundDone.Set(); }, () => foundDone.Set() );
            Assert.True( foundDone.WaitOne( 10000 ) );
            Assert.NotNull( found );
            Assert.Equal( StandInNetwork.Serial, found.SerialNumber );
            Assert.Equal( DongleModels.D2, found.ModelName );

            bool failed = false;
            var failedDone = new ManualResetEvent( false );
            T_LantevioAgent.NewManualDongle( IPAddress.Parse( "127.0.0.3" ), d => failedDone.Set(), () => { failed = true; failedDone.Set(); } );
            Assert.True( failedDone.WaitOne( 10000 ) );
            Assert.True( failed );
        }

        [Fact]
        public void Connect_shakes_hands_pings_and_disconnects_through_the_states_the_client_reports()
        {
            T_LantevioDongle dongle = network.ConnectedDongle;
            // Starting from inactive makes the whole connect sequence visible. The handler is
            // attached only after this, so the states of this disconnect are not recorded.
            T_LantevioAgent.MarkDongleAsInactive( dongle );
            StandInNetwork.WaitFor( () => T_LantevioAgent.InActiveDongles.Contains( dongle ) );
            var states = new System.Collections.Generic.List<LantevioConnectionStates>();
            // The handler can run on a thread other than the test's, so each add is done under a
            // lock on the list.
            dongle.TcpConnection.PropertyChanged += ( s, e ) => { if( e.PropertyName == "ConnectionState" ) lock( states ) states.Add( dongle.TcpConnection.ConnectionState ); };
            // The counter is read before connecting because earlier tests have also said hello,
            // and the check below needs exactly one more.
            int hellos = network.StandIn.HellosAccepted;

            T_LantevioAgent.MarkDongleAsActive( dongle );
            StandInNetwork.WaitFor( () => dongle.TcpConnection.ConnectionState == LantevioConnectionStates.TCP_CONNECTION_ESTABLISHED_HELLO_RESPONSE_RECEIVED );
            Assert.Equal( hellos + 1, network.StandIn.HellosAccepted );
            int pings = network.StandIn.Pings;
            // The test waits until at least two more pings than this count have arrived, which
            // shows that pings repeat after the handshake.
            StandInNetwork.WaitFor( () => network.StandIn.Pings > pings + 1 );
            Assert.Equal( LantevioConnectionHealthLevels.Good, dongle.TcpConnection.ConnectionHealth );

            T_LantevioAgent.MarkDongleAsInactive( dongle );
            StandInNetwork.WaitFor( () => T_LantevioAgent.InActiveDongles.Contains( dongle ) );
            // The states are compared by name as a whole ordered list, so a missing, extra or
            // repeated change fails the test.
            Assert.Equal( new[] {
                LantevioConnectionStates.ESTABLISHING_TCP_CONNECTION, LantevioConnectionStates.TCP_CONNECTION_ESTABLISHED,
                LantevioConnectionStates.TCP_CONNECTION_ESTABLISHED_HELLO_SENT, LantevioConnectionStates.TCP_CONNECTION_ESTABLISHED_HELLO_RESPONSE_RECEIVED,
                LantevioConnectionStates.PENDING_DISCONNECTION, LantevioConnectionStates.IDLE }.Select( x => x.ToString() ), states.Select( x => x.ToString() ) );
        }

        [Fact]
        public void Dongle_settings_are_changed_and_read_back_and_restart_and_update_mode_reach_it()
        {
            T_LantevioDongle dongle = network.ConnectedDongle;
            bool named = false, addressed = false;
            var done = new ManualResetEvent( false );

            // The answer and timeout callbacks both release the same event, so only named and
            // addressed tell whether the dongle took the change.
            dongle.SetFriendlyName( "Stage right", ( d, ok, info ) => { named = ok; done.Set(); }, t => done.Set() );
            Assert.True( done.WaitOne( 5000 ) );
            done.Reset();
            dongle.SetIpSettings( StandInNetwork.StandInAddress, IPAddress.Parse( "255.255.0.0" ), IPAddress.Parse( "127.0.0.1" ),
                LantevioDongleIpAddressModes.MANUAL_IP, ( d, ok, info ) => { addressed = ok; done.Set(); }, t => done.Set() );
            Assert.True( done.WaitOne( 5000 ) );
            // The local name is cleared before the read-back, so the asserted name must come from
            // the dongle and not from the value just set.
            dongle.FriendlyName = "";
            StandInNetwork.Read( dongle );

            Assert.True( named && addressed );
            Assert.Equal( "Stage right", dongle.FriendlyName );
            Assert.Equal( IPAddress.Parse( "255.255.0.0" ), dongle.SubnetMask );
            Assert.Equal( IPAddress.Parse( "127.0.0.1" ), dongle.DefaultGateway );

            done.Reset();
            dongle.SetFirmwareUpdateMode( ( d, ok, info ) => done.Set(), t => done.Set() );
            Assert.True( done.WaitOne( 5000 ) );
            Assert.True( network.StandIn.FirmwareUpdateMode );

            // No answer to a restart is expected. WaitFor returns as soon as restartAnswered is
            // true or false, because only null counts as not yet, and the test needs false, which
            // the timeout callback sets.
            int restarts = network.StandIn.Restarts;
            bool? restartAnswered = null;
            dongle.Restart( ( d, ok, info ) => restartAnswered = ok, t => restartAnswered = false );
            StandInNetwork.WaitFor( () => network.StandIn.Restarts == restarts + 1 );
            Assert.False( StandInNetwork.WaitFor( () => restartAnswered ) );
        }

        [Fact]
        public void Port_settings_are_set_and_read_back_and_a_mode_the_dongle_cannot_take_is_refused()
        {
            T_LantevioDongle dongle = network.ConnectedDongle;
            T_LantevioDonglePort port = dongle.GetPort( 1 );
            var results = new System.Collections.Generic.List<bool>();
            var done = new AutoResetEvent( false );
            // The AutoResetEvent clears itself after each wait, so one event serves each request
            // in turn. A timeout releases it without adding a result, which then makes the
            // six-result check fail.
            DelegateType_LantevioSetDonglePortSettingsCallback answered = ( p, ok, comment ) => { results.Add( ok ); done.Set(); };
            DelegateType_LantevioDonglePortTimeoutCallback timedOut = ( p, type, raw ) => done.Set();

            port.SetDmxSource( DmxModes.DMX_INPUT, answered, timedOut );
            Assert.True( done.WaitOne( 5000 ) );
            port.SetArtnetUniverseNumber( 0x123, answered, timedOut );
            Assert.True( done.WaitOne( 5000 ) );
            port.SetSACNUniverse( 7, answered, timedOut );
            Assert.True( done.WaitOne( 5000 ) );
            port.SetDmxRate( 30, answered, timedOut );
            Assert.True( done.WaitOne( 5000 ) );
            port.SetDmxPriority( 3, answered, timedOut );
            Assert.True( done.WaitOne( 5000 ) );
            // This is the mode the dongle refuses, so the sixth result is false and the DMX_INPUT
            // source set earlier stays, as checked below.
            port.SetDmxSource( DmxModes.ARTNET_TO_DMX, answered, timedOut );
            Assert.True( done.WaitOne( 5000 ) );
            StandInNetwork.Read( dongle );

            Assert.Equal( new[] { true, true, true, true, true, false }, results );
            Assert.Equal( DmxModes.DMX_INPUT, port.DmxSource );
            Assert.Equal( 0x123, port.ArtnetToDmxUniverseNumber );
            Assert.Equal( 7, port.SacnUniverseNumber );
            Assert.Equal( 30, network.StandIn.DmxRate[ 1 ] );
            Assert.Equal( 3, network.StandIn.DmxPriority[ 1 ] );
        }

        [Fact]
        public void Dmx_levels_put_into_a_port_reach_the_dongle()
        {
            T_LantevioDongle dongle = network.ConnectedDongle;
            // The first, a middle and the last of the 512 slots are set, so a shifted or shortened
            // frame shows up in the comparison.
            byte[] levels = new byte[ 512 ];
            levels[ 0 ] = 255;
            levels[ 9 ] = 128;
            levels[ 511 ] = 1;

            Assert.True( dongle.GetPort( 2 ).QueueDmxNewValuesCommand( levels ) );

            Assert.Equal( levels, StandInNetwork.WaitFor( () => network.StandIn.LastDmxFrame[ 2 ] ) );
        }
    }
}
