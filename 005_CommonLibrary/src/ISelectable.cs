/*
 * Lets callers read and set whether an object is selected.
 */
namespace CommonLibrary
{
    public interface ISelectable
    {
        bool IsSelected { get; set; }
    }
}
