namespace CommonLibrary
{
    /// <summary>
    /// A port belonging to an ArtNet node, giving its universe for each direction of traffic.
    /// </summary>
    public interface IArtnetNodePort
    {
        /// <summary>
        /// The parent Artnet node of this port.
        /// </summary>
        IArtnetNode ArtnetNode { get; }

        /// <summary>
        /// Switch for incoming packets.
        /// </summary>
        byte SwIn { get; }

        /// <summary>
        /// Switch for outgoing packets.
        /// </summary>
        byte SwOut { get; }

        /// <summary>
        /// The ArtNet universe for ArtNet -> DMX port.
        /// </summary>
        ushort ArtnetToDmxUniverseNumber { get; }

        /// <summary>
        /// The ArtNet universe for DMX port -> ArtNet.
        /// </summary>
        ushort DmxToArtnetUniverseNumber { get; }
    }
}
