/*
 * Classifies a firmware version number against an inclusive range as compatible, too old or too
 * new; with both bounds set to 20190415, only that exact value counts as compatible.
 */
using CommonLibrary;

namespace LANTEVIO
{
    static class T_FirmwareExpert
    {
        internal static double MinimumFirmwareVersion = 20190415;
        internal static double MaximumFirmwareVersion = 20190415;

        internal static VersionCompatibility CheckCompatibility(double firmwareVersion)
        {
            if (firmwareVersion >= MinimumFirmwareVersion && firmwareVersion <= MaximumFirmwareVersion)
                return VersionCompatibility.COMPATIBLE;
            if (firmwareVersion < MinimumFirmwareVersion)
                return VersionCompatibility.TOO_OLD;
            // Any version above the maximum is reported as TOO_NEW.
            return VersionCompatibility.TOO_NEW;
        }
    }
}
