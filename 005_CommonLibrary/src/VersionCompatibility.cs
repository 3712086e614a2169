/*
 * Classifies a version as compatible, too old, or too new.
 */
namespace CommonLibrary
{
    public enum VersionCompatibility
    {
        COMPATIBLE,
        TOO_OLD,
        TOO_NEW
    }
}
