/*
 * Exposes a port's universe as separate high and low bytes and as a whole number.
 */
namespace CommonLibrary
{
    public interface ISacnNodePort
    {
        byte UniverseHiByte { get; }
        byte UniverseLoByte { get; }
        ushort SacnUniverseNumber { get; }
    }
}
