/*
 * Save takes its argument by ref, so an implementer may replace the caller's object.
 */
namespace CommonLibrary
{
    public interface IStatePersistent
    {
        void Save( ref object persistentObject_ );
    }
}
