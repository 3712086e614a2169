using System;
using System.Runtime.InteropServices;

namespace FlashMagicARMCortexEthernetNET
{
    /// <summary>
    /// Result codes of the native library, read from RESULTS.result. FM_OK is success; a blank
    /// check answers FM_OK_BLANK or FM_OK_NOTBLANK instead.
    /// </summary>
    public enum Errors
    {
        FM_OK = 0,
        ERROR_GENERIC = 1,
        FM_OK_BLANK = 2,
        FM_OK_NOTBLANK = 3
    }

    /// <summary>
    /// The stage that a progress callback reports.
    /// </summary>
    public enum OperationStatus
    {
        Erasing = 0,
        Programming = 1,
        ReadingHex = 2,
        Verifying = 3
    }

    public enum Devices
    {
        Cortex_Device_Dongle_V1 = 0
    }

    public enum EraseTypes
    {
        DEVICE = 0,
        EraseSectorsAuto = 1
    }

    public enum ProgrammingOptions
    {
        None = 0
    }

    public enum ProgrammingFinishingOptions
    {
        Reset = 0
    }

    public enum ResetTypes
    {
    }

    public enum ResetOptions
    {
    }

    public enum DebugModes
    {
    }

    public enum RawHardwareConfigurations
    {
    }

    public enum BlankCheckStatus
    {
        BLANK,
        NOTBLANK
    }

    /// <summary>
    /// The connection options that Connect hands to the native library, with the size of the
    /// block beside it.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct EthernetOptions
    {
        public Devices selecteddevice;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 6)]
        public byte[] macaddr;
        public Int32 adapterindex;
        /// <summary>
        /// The device's address, most significant byte first.
        /// </summary>
        public UInt32 ipaddr;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct ProductionTask
    {
    }

    public struct BlankCheckResult
    {
        public BlankCheckStatus Status;
        public UInt32 FirstNonBlankAddress;
    }

    public struct BootVectorStatusByte
    {
        public UInt32 BootVector;
        public byte StatusByte;
    }
}
