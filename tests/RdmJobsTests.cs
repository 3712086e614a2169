using System;
using System.Linq;
using System.Threading;
using CommonLibrary;
using DongleStandIn;
using Theatre;
using Xunit;

namespace Tests
{
    [Collection( "Stand-in network" )]
    public class RdmJobsTests
    {
        readonly StandInNetwork network;

        public RdmJobsTests( StandInNetwork network_ )
        {
            network = network_;
        }

        [Fact]
        public void Discovery_finds_both_devices_with_their_device_info()
        {
            T_RDMDevice spot = Device( Spot );
            T_RDMDevice rack = Device( Rack );
            Assert.Equal( 4, spot.DMX512Footprint );
            Assert.Equal( (ushort?)1, spot.DMX512StartAddress );
            Assert.Equal( 8, rack.DMX512Footprint );
            Assert.Equal( (ushort?)10, rack.DMX512StartAddress );
            // The model description PID keeps the raw ASCII bytes the device sent, so they are
            // decoded here for the comparison.
            Assert.Equal( "Device Model ID: 0101", System.Text.Encoding.ASCII.GetString( spot.FindInPidList( (ushort)ParameterIdDefines.DEVICE_MODEL_DESCRIPTION ).Data ) );

            var rediscovered = new ManualResetEvent( false );
            // Running discovery again must not add duplicates: the count stays at 4, which is the
            // two root devices plus Rack's two sub-devices.
            network.RdmPort.IncrementalDiscoverRdmDevices( () => rediscovered.Set() );
            Assert.True( rediscovered.WaitOne( 5000 ) );
            Assert.Equal( 4, network.RdmPort.AllDevices.Count );
        }
    
        const ulong Spot = 0x7FF000000101, Rack = 0x7FF000000202;

        T_RDMDevice Device( ulong uid_, ushort subDevice_ = 0 )
        {
            // Single throws if the device is missing or listed twice, so each lookup also checks
            // that discovery found it exactly once.
            return network.RdmPort.DeviceList.Single( d => d.UID == uid_ && d.SubDeviceAddress == subDevice_ );
        }

        StandInRdmDevice StandInDevice( ulong uid_ )
        {
            return network.StandIn.RdmDevices[ 1 ].Single( d => d.Uid == uid_ );
        }

        static T_PID Pid( T_RDMDevice device_, ParameterIdDefines pid_ )
        {
            return (T_PID)( (IDeviceWithGetSetItem)device_ ).SupportedPidsList.Single( i => i.PidNumber == (ushort)pid_ );
        }

        /// <summary>
        /// Waits until the device has no request in flight.
        /// </summary>
        static void Idle( T_RDMDevice device_ )
        {
            StandInNetwork.WaitFor( () => !device_.RDMMessageHandler.ItemsOnQueue );
        }

        /// <summary>
        /// Sends a value as the get/set window does and tells whether the device took it (a value
        /// it took is then read back by the PID itself).
        /// </summary>
        static bool Set( T_RDMDevice device_, T_PID pid_, string value_ )
        {
            Idle( device_ );
            bool? result = null;
            // result stays null until one of the PID's events fires. WaitFor treats null as not
            // yet, so it returns on either true or false.
            EventHandler succeeded = ( s, e ) => result = true, failed = ( s, e ) => result = false;
            pid_.SetDataSucceeded += succeeded;
            pid_.SetDataFailed += failed;
            pid_.GetOrSetData( value_ );
            bool took = StandInNetwork.WaitFor( () => result ).Value;
            // The handlers are removed afterwards, so later calls on the same shared PID cannot
            // change this call's result.
            pid_.SetDataSucceeded -= succeeded;
            pid_.SetDataFailed -= failed;
            Idle( device_ );
            return took;
        }

        static string Get( T_RDMDevice device_, T_PID pid_ )
        {
            Idle( device_ );
            // GetData(false) only starts the request. The second Idle waits for its answer before
            // ValueToDisplay is read.
            pid_.GetData( false );
            Idle( device_ );
            return pid_.ValueToDisplay;
        }

        [Fact]
        public void Get_set_items_read_and_change_the_label_and_start_address_and_refuse_out_of_range_values()
        {
            T_RDMDevice rack = Device( Rack );
            T_PID label = Pid( rack, ParameterIdDefines.DEVICE_LABEL ), address = Pid( rack, ParameterIdDefines.DMX_START_ADDRESS );

            Assert.Equal( StandInDevice( Rack ).Label, Get( rack, label ) );
            Assert.True( Set( rack, label, "Rack left" ) );
            Assert.True( Set( rack, address, "100" ) );

            Assert.Equal( "Rack left", Get( rack, label ) );
            // The displayed start address ends in a space, so the expected string includes it.
            Assert.Equal( "100 ", Get( rack, address ) );
            Assert.Equal( 100, StandInDevice( Rack ).StartAddress );
            Assert.False( Set( rack, address, "70000" ) );
            Assert.False( Set( rack, address, "600" ) );
            Assert.Equal( 100, StandInDevice( Rack ).StartAddress );
            // The label and address are put back, because other tests expect Rack at address 10.
            // The && stops at the first refusal.
            Assert.True( Set( rack, address, "10" ) && Set( rack, label, "Dimmer rack" ) );
        }

        [Fact]
        public void Sensor_definition_and_present_value_come_from_the_device()
        {
            T_RDMPort port = network.RdmPort;
            T_RDMDevice spot = Device( Spot );
            // Sensors are filled in after initialisation, so the test polls for the first one.
            ISensor sensor = StandInNetwork.WaitFor( () => spot.Sensors.FirstOrDefault() );

            Assert.Equal( "Temperature", sensor.Description );
            Assert.Equal( -40, sensor.RangeMin );
            Assert.Equal( 150, sensor.RangeMax );
            Assert.Equal( 60, sensor.NormalMax );

            byte[] levels = new byte[ 512 ];
            // Start addresses count from 1 while the buffer counts from 0, so Spot's first channel
            // is at StartAddress - 1.
            levels[ StandInDevice( Spot ).StartAddress - 1 ] = 128;
            port.DmxBuffer = levels;
            StandInNetwork.WaitFor( () => network.StandIn.LastDmxFrame[ 1 ] != null && network.StandIn.LastDmxFrame[ 1 ].SequenceEqual( levels ) );
            sensor.RetrieveSensorValue();

            // In integer arithmetic 20 + 128 * 60 / 255 = 20 + 30 = 50. Returning null while the
            // value is still 20, the reading at level 0, makes WaitFor ignore a stale reading.
            Assert.Equal( 20 + 128 * 60 / 255, StandInNetwork.WaitFor( () => sensor.PresentValue == 20 ? null : sensor.PresentValue ) );
        }

        [Fact]
        public void Over_temperature_status_message_reaches_the_device_and_its_port()
        {
            T_RDMPort port = network.RdmPort;
            T_RDMDevice spot = Device( Spot );
            // The port polls its devices again once its dongle has reconnected.
            LANTEVIO.T_LantevioAgent.MarkDongleAsInactive( network.Dongle );
            // The test first waits for DISCONNECTED and then for ConnectedDongle, so the reconnect
            // has really happened before the levels are sent.
            StandInNetwork.WaitFor( () => port.PortConnectionStatus == ConnectionState.DISCONNECTED );
            StandInNetwork.WaitFor( () => network.ConnectedDongle );

            byte[] levels = new byte[ 512 ];
            // Level 255 gives 20 + 255 * 60 / 255 = 80, the temperature that the expected message
            // reports.
            levels[ StandInDevice( Spot ).StartAddress - 1 ] = 255;
            port.DmxBuffer = levels;

            // Status messages only turn up through polling after the reconnect, so this wait
            // allows 15 seconds.
            IStatusMessage message = StandInNetwork.WaitFor( () => spot.StatusMessages.FirstOrDefault(), 15000 );
            Assert.StartsWith( "Warning from Root: Sensor Number 0 Over Temp at 80 degrees C. ", message.Message );
            Assert.Equal( Spot, message.DeviceUid );
            // The same message must also reach the port's own list, matched by UID and by text.
            StandInNetwork.WaitFor( () => port.StatusMessages.FirstOrDefault( m => m.DeviceUid == spot.UID && m.Message.Contains( "Over Temp at 80" ) ) );
            Assert.True( spot.RdmAlarmsCount > 0 );
            // The levels go back to zero, so the over-temperature reading does not carry into
            // later tests.
            port.DmxBuffer = new byte[ 512 ];
        }

        [Fact]
        public void Patch_lists_the_devices_and_moves_one_and_a_refused_address_fails()
        {
            IDMXPatchable port = network.RdmPort;
            // The device is handled only through the patch interfaces, the same way a patch view
            // would use it.
            IDMXAddressable spot = port.AllDevices.Cast<T_RDMDevice>().Single( d => d.UID == Spot && d.SubDeviceAddress == 0 );
            Assert.Equal( 4, port.AllDevices.Count );
            Assert.Equal( 4, spot.DMX512Footprint );

            bool? moved = null;
            spot.SetDMXAddressSucceeded += ( s, e ) => moved = true;
            spot.SetDMXAddressFailed += ( s, e ) => moved = false;
            // Assigning the start address sends the change, and the outcome arrives through the
            // two events.
            spot.DMX512StartAddress = 200;
            Assert.True( StandInNetwork.WaitFor( () => moved ) );
            Assert.Equal( 200, StandInDevice( Spot ).StartAddress );
            Assert.Equal( (ushort?)200, spot.DMX512StartAddress );

            moved = null;
            // Address 0 is below the DMX range, so the device refuses it with a NACK. The property
            // keeps 200, and an alert naming NR_DATA_OUT_OF_RANGE is raised.
            spot.DMX512StartAddress = 0;
            Assert.False( StandInNetwork.WaitFor( () => moved ) );
            Assert.Equal( 200, StandInDevice( Spot ).StartAddress );
            Assert.Equal( (ushort?)200, spot.DMX512StartAddress );
            StandInNetwork.WaitFor( () => T_RDMAlert.Alerts.FirstOrDefault( a => a.Description == "NACK on PID 0xF0 - NR_DATA_OUT_OF_RANGE" ) );
            moved = null;
            // Moving back to 1 restores the start address that the discovery test expects.
            spot.DMX512StartAddress = 1;
            Assert.True( StandInNetwork.WaitFor( () => moved ) );
        }

        [Fact]
        public void Sub_devices_of_a_device_are_found_and_initialised()
        {
            T_RDMDevice rack = Device( Rack );

            Assert.Equal( 2, rack.SubDeviceCount );
            // The sub-device addresses are sorted before comparing, so the manager's own order
            // does not matter.
            Assert.Equal( new ushort[] { 1, 2 }, rack.SubDeviceManager.SubDevices.Select( d => d.SubDeviceAddress ).OrderBy( a => a ) );
            T_RDMDevice second = Device( Rack, 2 );
            Assert.True( second.IsSubDevice );
            Assert.Equal( 1, second.DMX512Footprint );
            Assert.Equal( (ushort?)StandInDevice( Rack ).SubDevices[ 1 ].StartAddress, second.DMX512StartAddress );
        }
    }
}
