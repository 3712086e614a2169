/*
 * Lets callers read and set a device's Identify flag.
 */
namespace CommonLibrary
{
    public interface IIdentifiable
    {
        bool Identify { get; set; }
    }
}
