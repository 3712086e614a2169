/*
 * Runs the FM programmer against a flash file and a device address taken from environment
 * variables, and checks the exit codes that the Programmer's Main returns for bad input.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using Programmer;
using Xunit;

namespace Tests
{
    public class ProgrammerTests
    {
        [Fact]
        public void Start_falls_back_to_the_next_address_and_programs_and_verifies_the_firmware()
        {
            string flash = Path.GetTempFileName();
            Environment.SetEnvironmentVariable( "PROGRAMMER_FLASH_FILE", flash );
            Environment.SetEnvironmentVariable( "PROGRAMMER_DEVICE_IP", "127.0.0.11" );   // the card's address + 10
            try
            {
                var card = new NetworkCardInfo( 1, "127.0.0.1", "lo", new byte[ 6 ] );

                bool programmed = new FM_Programmer().start( card, IPAddress.Parse( "127.0.0.5" ) );

                Assert.True( programmed );
                Assert.Equal( ( 127u << 24 ) + 11, card.destIp );
                byte[] bytes = File.ReadAllBytes( flash );
                // The programmed image is the 64 bytes 0 to 63, and every byte after it in the
                // flash file must read 0xFF.
                Assert.Equal( Enumerable.Range( 0, 64 ).Select( i => (byte)i ), bytes.Take( 64 ) );
                Assert.All( bytes.Skip( 64 ), b => Assert.Equal( 0xFF, b ) );
            }
            finally
            {
                // The address variable is cleared, and the temp file deleted, even when an
                // assertion fails, so other tests do not see them.
                Environment.SetEnvironmentVariable( "PROGRAMMER_DEVICE_IP", null );
                File.Delete( flash );
            }
        }

        [Fact]
        public void Start_refuses_wrong_arguments_and_a_subnet_that_no_card_is_in()
        {
            // A single argument, or a first argument that is not an address, gives exit code 2. A
            // valid address with a mask that puts no network card in the same subnet gives 3.
            Assert.Equal( 2, Programmer.Program.Main( new[] { "127.0.0.5" } ) );
            Assert.Equal( 2, Programmer.Program.Main( new[] { "dongle", "255.0.0.0" } ) );
            Assert.Equal( 3, Programmer.Program.Main( new[] { "127.0.0.5", "255.255.255.255" } ) );
        }
    }
}
