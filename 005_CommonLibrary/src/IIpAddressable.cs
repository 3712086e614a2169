/*
 * Exposes a read-only IPAddress for objects reachable over a network.
 */
using System.Net;

namespace CommonLibrary
{
    public interface IIpAddressable
    {
        IPAddress IpAddress { get; }
    }
}
