using System.Net;
using System.Threading;
using CommonLibrary;
using LANTEVIO;
using Xunit;

namespace Tests
{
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
            T_LantevioDongle dongle = network.Dongle;

            Assert.Equal( DongleModels.D2, dongle.ModelName );
            Assert.Equal( LantevioDeviceBrands.ETHERLIGHT, dongle.DeviceBrand );
            Assert.Equal( network.StandIn.FriendlyName, dongle.FriendlyName );
            Assert.Equal( StandInNetwork.StandInAddress, dongle.IpAddress );
            Assert.Equal( 20190415.0, dongle.FirmwareVersion );
        }
    }
}
