using System.IO;
using System.Reflection;
using Xunit.Abstractions;
using Xunit.Sdk;

[assembly: Xunit.TestFramework( "Tests.MonoStandIns", "Tests" )]

namespace Tests
{
    /// <summary>
    /// The tests run in the test host's own application domain (xunit.runner.json): an xunit domain
    /// would be unloaded at the end, and Mono then aborts the threads that the code keeps for the
    /// rest of the process, which now and then crashes the host. That domain's base is the host's
    /// folder, so under Mono the WPF stand-ins that lie beside the tests are loaded here, before
    /// anything asks for Mono's own WindowsBase and PresentationFramework.
    /// </summary>
    public class MonoStandIns : XunitTestFramework
    {
        public MonoStandIns( IMessageSink messageSink_ ) : base( messageSink_ )
        {
            string folder = Path.GetDirectoryName( typeof( MonoStandIns ).Assembly.Location );
            foreach( string name in new[] { "WindowsBase.dll", "PresentationFramework.dll" } )
                if( File.Exists( Path.Combine( folder, name ) ) )
                    Assembly.LoadFrom( Path.Combine( folder, name ) );
        }
    }
}
