/*
 * Collects internal switches: authentication disabling, padding characters for fixed-length
 * strings and friendly names, and a firmware version threshold for DMX streaming.
 */
namespace LANTEVIO
{
    internal class LANTEVIO_Configuration
    {
        internal const bool DISABLE_AUTHENTICATION = false;
        internal const char FIXED_LENGTH_STRING_PADDING_CHAR = '\0';
        internal const char FRIENDLY_NAME_PADDING_CHAR = ' ';
        internal const double LANTEVIO_DMX_STREAM_SUPPORTED_SINCE = 20120515.0;
    }
}
