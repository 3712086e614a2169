/*
 * Checks the LANTEVIO codecs byte by byte: the version 2 announce body, the dongle-info setting
 * response decoded by both codec versions for two model families, and model codes mapped to models
 * and port counts. Each test fills a buffer with fields at fixed offsets and reads them back
 * through the static decoders.
 */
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
            // The body starts as all zeros, so every byte not written here is zero, including the
            // padding after the name. Fields are placed where the asserted values come from: brand
            // at 1, model code at 3, firmware text at 8, name at 18, address at 50 and mask at 54.
            byte[] body = new byte[58];
            body[1] = 0x13; body[2] = 0x88;                                   // brand 5000
            Encoding.ASCII.GetBytes( "D2" ).CopyTo( body, 3 );
            Encoding.ASCII.GetBytes( "20190415.0" ).CopyTo( body, 8 );
            Encoding.ASCII.GetBytes( "Stage left" ).CopyTo( body, 18 );
            new byte[] { 127, 0, 0, 9 }.CopyTo( body, 50 );
            new byte[] { 255, 0, 0, 0 }.CopyTo( body, 54 );

            // The serial number is passed in beside the body, and the decoded announce carries it
            // unchanged.
            var announce = T_Lantevio2Codec.Decode_AnnounceInformation( body, "SN00000042" );

            Assert.True( announce.IsValid );
            Assert.Equal( LantevioDeviceBrands.ETHERLIGHT, announce.DeviceBrand );
            Assert.Equal( DongleModels.D2, announce.ModelName );
            // The firmware text "20190415.0" comes back as a double.
            Assert.Equal( 20190415.0, announce.FirmwareVersion );
            Assert.Equal( "Stage left", announce.FriendlyName );
            Assert.Equal( IPAddress.Parse( "127.0.0.9" ), announce.IpAddress );
            Assert.Equal( IPAddress.Parse( "255.0.0.0" ), announce.SubnetMask );
            Assert.Equal( "SN00000042", announce.SerialNumber );
        }

        [Fact]
        public void Dongle_info_keeps_the_mac_address_apart_from_the_uid_and_reads_each_field_from_its_own_bytes()
        {
            // In version 2 the MAC sits at 0x30 and the UID at 0x36. Both models decode the same
            // buffer, so each decoder must take MacAddress from 0x30 and not from the UID bytes.
            byte[] v2 = new byte[ 116 ];
            v2[ 1 ] = 0x94; v2[ 2 ] = 0x70;                                   // dongle info, 38000
            new byte[] { 2, 0, 0, 0, 0, 1 }.CopyTo( v2, 0x30 );
            new byte[] { 0x7F, 0xF0, 0, 0, 1, 1 }.CopyTo( v2, 0x36 );
            Encoding.ASCII.GetBytes( "A1" ).CopyTo( v2, 0x40 );
            var a1 = (DongleSettingValue_A1DongleInfo)T_Lantevio2Codec.Decode_DongleGetSetting_Response( v2, DongleModels.A1 );
            var d2 = (DongleSettingValue_D1D2DongleInfo)T_Lantevio2Codec.Decode_DongleGetSetting_Response( v2, DongleModels.D2 );

            // Version 1 uses other offsets: the command number as ASCII text at 0, the MAC at 54,
            // the second six-byte field at 61, the net switch at 99 and the IP mode in the last
            // byte, 117.
            byte[] v1 = new byte[ 118 ];
            Encoding.ASCII.GetBytes( "38000" ).CopyTo( v1, 0 );
            new byte[] { 2, 0, 0, 0, 0, 1 }.CopyTo( v1, 54 );
            new byte[] { 0x7F, 0xF0, 0, 0, 1, 1 }.CopyTo( v1, 61 );
            v1[ 99 ] = 3;                                                     // net switch
            v1[ 117 ] = (byte)LantevioDongleIpAddressModes.DHCP_ASSIGNED;
            var v1A1 = (DongleSettingValue_A1DongleInfo)T_Lantevio1Codec.Decode_DongleGetSetting_Response( v1, DongleModels.A1 );
            // The D2 result is only cast to the shared interface, so the test makes no assumption
            // about its concrete type.
            var v1D2 = (ICommonDongleInfo)T_Lantevio1Codec.Decode_DongleGetSetting_Response( v1, DongleModels.D2 );

            foreach( ICommonDongleInfo info in new ICommonDongleInfo[] { a1, d2, v1A1, v1D2 } )
                Assert.Equal( "020000000001", info.MacAddress.ToString() );
            Assert.Equal( "7FF000000101", d2.Uid.ToString() );
            // The model name field is five bytes: "A1" followed by three zero bytes.
            Assert.Equal( "A1\0\0\0", Encoding.ASCII.GetString( a1.modelName ) );
            Assert.Equal( 3, v1A1.NetSwitch );
            Assert.Equal( LantevioDongleIpAddressModes.DHCP_ASSIGNED, v1A1.IpMode );
        }

        /// <summary>
        /// D2 has 4 physical ports but shows 2, and D1 shows 1 of its 2. The last case shows that
        /// matching is case-sensitive, because lowercase "d1" gives UNKNOWN with no ports.
        /// </summary>
        [Theory]
        [InlineData( "D1", DongleModels.D1, 2, 1 )]
        [InlineData( "D2", DongleModels.D2, 4, 2 )]
        [InlineData( "A2", DongleModels.A2, 2, 2 )]
        [InlineData( "D1pe", DongleModels.D1e, 2, 2 )]
        [InlineData( "d1", DongleModels.UNKNOWN, 0, 0 )]
        public void Model_code_gives_the_model_and_its_port_counts( string code, DongleModels model, int physical, int shown )
        {
            Assert.Equal( model, T_ModelNameExpert.GetModelName( code ) );
            Assert.Equal( physical, T_ModelNameExpert.GetNumberofPorts( model ) );
            Assert.Equal( shown, T_ModelNameExpert.NumberOfPortsToDisplay( model ) );
        }
    }
}
