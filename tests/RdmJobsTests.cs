using System.Linq;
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
            T_RDMPort port = network.RdmPort;

            T_RDMDevice spot = port.DeviceList.Single( d => d.UID == 0x7FF000000101 && d.SubDeviceAddress == 0 );
            T_RDMDevice rack = port.DeviceList.Single( d => d.UID == 0x7FF000000202 && d.SubDeviceAddress == 0 );
            Assert.Equal( 4, spot.DMX512Footprint );
            Assert.Equal( (ushort?)1, spot.DMX512StartAddress );
            Assert.Equal( 8, rack.DMX512Footprint );
            Assert.Equal( (ushort?)10, rack.DMX512StartAddress );
            Assert.Equal( "Device Model ID: 0101", System.Text.Encoding.ASCII.GetString( spot.FindInPidList( (ushort)ParameterIdDefines.DEVICE_MODEL_DESCRIPTION ).Data ) );
        }
    }
}
