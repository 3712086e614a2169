using System.Net;
using System.Text;
using CommonLibrary;
using LANTEVIO;
using Xunit;

namespace Tests
{
    public class LantevioCodecTests
    {
        [Fact]
        public void V2_announce_body_decodes_into_the_dongles_identity()
        {
            // Layout as laid out here: brand in bytes 1-2, most significant byte first; model code
            // from 3; firmware text from 8; name from 18; address from 50; mask from 54. All other
            // bytes stay zero.
            byte[] body = new byte[58];
            body[1] = 0x13; body[2] = 0x88;                                   // brand 5000
            Encoding.ASCII.GetBytes( "D2" ).CopyTo( body, 3 );
            Encoding.ASCII.GetBytes( "20190415.0" ).CopyTo( body, 8 );
            Encoding.ASCII.GetBytes( "Stage left" ).CopyTo( body, 18 );
            new byte[] { 127, 0, 0, 9 }.CopyTo( body, 50 );
            new byte[] { 255, 0, 0, 0 }.CopyTo( body, 54 );

            var announce = T_Lantevio2Codec.Decode_AnnounceInformation( body, "SN00000042" );

            Assert.True( announce.IsValid );
            Assert.Equal( LantevioDeviceBrands.ETHERLIGHT, announce.DeviceBrand );
            Assert.Equal( DongleModels.D2, announce.ModelName );
            // The firmware text "20190415.0" comes back as a number.
            Assert.Equal( 20190415.0, announce.FirmwareVersion );
            Assert.Equal( "Stage left", announce.FriendlyName );
            Assert.Equal( IPAddress.Parse( "127.0.0.9" ), announce.IpAddress );
            Assert.Equal( IPAddress.Parse( "255.0.0.0" ), announce.SubnetMask );
            Assert.Equal( "SN00000042", announce.SerialNumber );
        }

        [Theory]
        [InlineData( "D1", DongleModels.D1, 2, 1 )]
        [InlineData( "D2", DongleModels.D2, 4, 2 )]
        [InlineData( "A2", DongleModels.A2, 2, 2 )]
        [InlineData( "D1pe", DongleModels.D1e, 2, 2 )]
        [InlineData( "d1", DongleModels.UNKNOWN, 0, 0 )]
        public void Model_code_gives_the_model_and_its_port_counts( string code, DongleModels model, int physical, int shown )
        {
            // Codes match case-sensitively, so "d1" is UNKNOWN with no ports. A model can show
            // fewer ports than it has: D2 has 4 and shows 2.
            Assert.Equal( model, T_ModelNameExpert.GetModelName( code ) );
            Assert.Equal( physical, T_ModelNameExpert.GetNumberofPorts( model ) );
            Assert.Equal( shown, T_ModelNameExpert.NumberOfPortsToDisplay( model ) );
        }
    }
}
