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
            var dongle = new T_LantevioDongle( LantevioDeviceBrands.ETHERLIGHT, DongleModels.D2, 20190415, "SN00000099", "Stage left", IPAddress.Parse( "127.0.0.9" ) );
            string path = Path.GetTempFileName();
            object container = new StatePersistenceContainer();
            // The stand-in network's tests change the agent's lists at the same time; their lock
            // keeps them still while the agent saves.
            T_LantevioAgent.rwLockDongleLists.EnterUpgradeableReadLock();
            try
            {
                T_LantevioAgent.inActiveDongles.Add( dongle );
                T_LantevioAgent.Save( ref container );
                T_LantevioAgent.inActiveDongles.Remove( dongle );
            }
            finally
            {
                T_LantevioAgent.rwLockDongleLists.ExitUpgradeableReadLock();
            }
            try
            {
                StatePersistence.StatePersistence.Save( container, path );

                var loaded = (StatePersistenceContainer)StatePersistence.StatePersistence.Load( path );

                StatePersistenceTypeLantevioDongle saved = Assert.Single( loaded.StatePersistentLantevioAgent.InactiveDongles, d => d.SerialNumber == "SN00000099" );
                Assert.DoesNotContain( loaded.StatePersistentLantevioAgent.ActiveDongles, d => d.SerialNumber == "SN00000099" );
                Assert.Equal( "ETHERLIGHT", saved.DeviceBrand );
                Assert.Equal( "D2", saved.ModelName );
                Assert.Equal( "Stage left", saved.FriendlyName );
                Assert.Equal( 20190415, saved.FirmwareVersion );
                Assert.Equal( IPAddress.Parse( "127.0.0.9" ), saved.IpAddress );
                Assert.Equal( new byte[] { 1, 2, 3, 4 }, saved.Ports.ConvertAll( p => p.PortNumber ) );
                Assert.All( saved.Ports, p => Assert.Equal( dongle.GetPort( p.PortNumber ).DmxSource.ToString(), p.DmxSource ) );
            }
            finally
            {
                File.Delete( path );
            }
        }
    }
}
