/*
 * Holds constants shared across the namespace: the software name and versions, timer intervals,
 * reply and ping limits, the dongle TCP port and the protocol version.
 */
namespace LANTEVIO
{
    public class Defines
    {
        public const string SoftwareName = "EtherLight_Browser";
        public const string ShortSoftwareVersion = "1.0";
        /// <summary>
        /// Encode_HelloBody writes this 10-character text and the software name as literals, so
        /// editing these constants alone leaves the hello body unchanged.
        /// </summary>
        public const string LongSoftwareVersion = "20111111.1";
        internal const long dmxSendTimerInterval = 0x58c7L;
        internal const double lantevioPingTimerInterval = 2000.0;
        internal const double backgroundDiscoverInterval = 10000.0;
        internal const double foregroundDiscoverInterval = 1000.0;
        internal const ushort maxiumumWaitingForRepliesFrom = 10;
        internal const ushort outstandingPingLimit_ShouldDisconnect = 4;
        internal const ushort outstandingPingLimit_Problematic = 2;
        internal const ushort outstandingPingLimit_Slow = 1;
        internal const ushort dongleTcpPort = 0x3ef;
        public const ushort LantevioProtocolVersion = 2;
        internal const double receiveTimerInterval = 50.0;
    }
}
