/*
 * Exposes a read-only text label for showing an object.
 */
namespace CommonLibrary
{
    public interface ILabelable
    {
        string DisplayLabel { get; }
    }
}
