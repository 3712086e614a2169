/*
 * Exposes a node's NetSwitch and SubSwitch bytes as read-only values.
 */
namespace CommonLibrary
{
    public interface IArtnetNode
    {
        byte NetSwitch { get; }
        byte SubSwitch { get; }
    }
}
