using System.IO;
using System.Net;
using CommonLibrary;
using LANTEVIO;
using StatePersistence;
using StatePersistence.Types.LANTEVIO;
using Xunit;

namespace Tests
{
    public class StatePersistenceTests
    {
        [Fact]
        public void Saved_show_file_reads_back_the_dongles_that_the_agent_saved()
        {
            var dongle = new T_LantevioDongle( LantevioDeviceBrands.ETHERLIGHT, DongleModels.D2, 20190415, "SN00000042", "Stage left", IPAddress.Parse( "127.0.0.9" ) );
            string path = Path.GetTempFileName();
            T_LantevioAgent.inActiveDongles.Add( dongle );
            try
            {
                object container = new StatePersistenceContainer();
                T_LantevioAgent.Save( ref container );
                StatePersistence.StatePersistence.Save( container, path );

                var loaded = (StatePersistenceContainer)StatePersistence.StatePersistence.Load( path );

                StatePersistenceTypeLantevioDongle saved = Assert.Single( loaded.StatePersistentLantevioAgent.InactiveDongles );
                Assert.Empty( loaded.StatePersistentLantevioAgent.ActiveDongles );
                Assert.Equal( "ETHERLIGHT", saved.DeviceBrand );
                Assert.Equal( "D2", saved.ModelName );
                Assert.Equal( "SN00000042", saved.SerialNumber );
                Assert.Equal( "Stage left", saved.FriendlyName );
                Assert.Equal( 20190415, saved.FirmwareVersion );
                Assert.Equal( IPAddress.Parse( "127.0.0.9" ), saved.IpAddress );
                Assert.Equal( new byte[] { 1, 2, 3, 4 }, saved.Ports.ConvertAll( p => p.PortNumber ) );
                Assert.All( saved.Ports, p => Assert.Equal( dongle.GetPort( p.PortNumber ).DmxSource.ToString(), p.DmxSource ) );
            }
            finally
            {
                T_LantevioAgent.inActiveDongles.Remove( dongle );
                File.Delete( path );
            }
        }
    }
}
