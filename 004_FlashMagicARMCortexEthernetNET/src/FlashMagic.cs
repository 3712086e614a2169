/*
 * Wraps the exported C functions of a native programming DLL as instance methods for connecting to
 * a target over Ethernet and reading, erasing, programming and verifying its flash, EEPROM,
 * security bits, configuration and passwords. Nearly every wrapper calls one import, copies the
 * returned RESULTS block into managed memory, throws FMException unless the status is a success
 * code, and decodes any output from the fixed data bytes or the details string. Long-running
 * operations first store the caller's progress delegate and context object in two instance fields.
 * The native side then reports progress through InternalProgressCallbackHandler, which forwards to
 * the stored delegate. Because those fields belong to the instance, only the operation that set
 * them most recently receives its progress reports.
 */
using System;
using System.Runtime.InteropServices;
namespace FlashMagicARMCortexEthernetNET
{
    public class FlashMagic
    {
        /// <summary>
        /// Every DllImport below names this module. The entry points carry a leading underscore and
        /// use Cdecl, so the exported names and calling convention must match the DLL exactly or
        /// the call fails at bind time.
        /// </summary>
        private const string DLLName = "FlashMagicARMCortexEthernet.dll";

        /// <summary>
        /// Holds the caller's progress delegate for the operation in progress. Each progress-taking
        /// method overwrites it just before the native call, because the DLL may call back at any
        /// time during that call.
        /// </summary>
        private PROGRESSFUNC ProgressCallbackHandler;
        /// <summary>
        /// The native side is always handed IntPtr.Zero as its callback parameter, so this stored
        /// object takes the place of that pointer when the user's handler is called.
        /// </summary>
        private Object CallbackParam;       // CallbackParam allows the callback to know what
                                        // instance it is part of (so it can route commands to the correct class) when
                                        // registered from within the class

        ~FlashMagic() { Disconnect(); }


        // Wrap the C functions
        //
        [DllImport(DLLName, EntryPoint = "_fm_version", SetLastError = true, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        static extern IntPtr fm_version();
        /// <summary>
        /// Like every import in this list except fm_set_timeouts, fm_set_default_timeouts and
        /// fm_set_autobaud_configuration, this returns a pointer to a RESULTS block rather than a
        /// plain value; the wrappers decode it with PtrToStructure.
        /// </summary>
        [DllImport(DLLName, EntryPoint = "_fm_longversion", SetLastError = true, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        static extern IntPtr fm_longversion();
        /// <summary>
        /// Takes the Ethernet options as a raw pointer plus their byte size, so the caller must
        /// marshal the structure into unmanaged memory first, as Connect does.
        /// </summary>
        [DllImport(DLLName, EntryPoint = "_fm_connect", SetLastError = true, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        static extern IntPtr fm_connect(IntPtr options, Int32 optionssize);
        [DllImport(DLLName, EntryPoint = "_fm_disconnect", SetLastError = true, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        static extern IntPtr fm_disconnect();
        /// <summary>
        /// The Devices enum is passed by value as its underlying integer, together with the flash
        /// bank number.
        /// </summary>
        [DllImport(DLLName, EntryPoint = "_fm_select_device", SetLastError = true, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        static extern IntPtr fm_select_device(Devices Device, UInt32 flashbank);
        [DllImport(DLLName, EntryPoint = "_fm_read_signature", SetLastError = true, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        static extern IntPtr fm_read_signature();
        /// <summary>
        /// The progress delegate is declared with the internal IntPtr-based signature so the
        /// marshaller can turn it into a Cdecl function pointer for the DLL.
        /// </summary>
        [DllImport(DLLName, EntryPoint = "_fm_erase", SetLastError = true, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        static extern IntPtr fm_erase(EraseTypes mode, UInt32 blocks, Int32 protectisp, INTERNALPROGRESSFUNC progress, IntPtr callbackparam, [MarshalAs(UnmanagedType.LPStr)] string path);
        [DllImport(DLLName, EntryPoint = "_fm_program", SetLastError = true, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        static extern IntPtr fm_program([MarshalAs(UnmanagedType.LPStr)] string path, Int32 checksums, Int32 fill, byte fillbyte, Int32 protectisp, [MarshalAs(UnmanagedType.LPStr)] string jitcmd, [MarshalAs(UnmanagedType.LPStr)] string jitoptions, Int32 jittimeout, ProgrammingFinishingOptions finishopt, ProgrammingOptions options, INTERNALPROGRESSFUNC progress, IntPtr callbackparam);
        /// <summary>
        /// The production task array is marshalled as a pointer to its first element, and its
        /// length travels separately in productiontasknum, so the two must agree.
        /// </summary>
        [DllImport(DLLName, EntryPoint = "_fm_program2", SetLastError = true, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        static extern IntPtr fm_program2([MarshalAs(UnmanagedType.LPStr)] string path, Int32 checksums, Int32 fill, byte fillbyte, Int32 protectisp, Int32 productiontasknum, [MarshalAsAttribute(UnmanagedType.LPArray)] ProductionTask[] productiontasks, ProgrammingFinishingOptions finishopt, ProgrammingOptions options, INTERNALPROGRESSFUNC progress, IntPtr callbackparam);
        [DllImport(DLLName, EntryPoint = "_fm_verify", SetLastError = true, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        static extern IntPtr fm_verify([MarshalAs(UnmanagedType.LPStr)] string path, Int32 ignorechecksumlocs, INTERNALPROGRESSFUNC progress, IntPtr callbackparam);
        [DllImport(DLLName, EntryPoint = "_fm_read_security_bits", SetLastError = true, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        static extern IntPtr fm_read_security_bits();
        /// <summary>
        /// A managed int array is passed as a pointer to its elements, so the DLL sees only the
        /// data and not its length.
        /// </summary>
        [DllImport(DLLName, EntryPoint = "_fm_program_security_bits", SetLastError = true, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        static extern IntPtr fm_program_security_bits(int[] bits);
        [DllImport(DLLName, EntryPoint = "_fm_blank_check", SetLastError = true, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        static extern IntPtr fm_blank_check(UInt32 start, UInt32 end);
        [DllImport(DLLName, EntryPoint = "_fm_read_data", SetLastError = true, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        static extern IntPtr fm_read_data(UInt32 start, UInt32 end, [MarshalAs(UnmanagedType.LPStr)] string path, INTERNALPROGRESSFUNC progress, IntPtr callbackparam);
        [DllImport(DLLName, EntryPoint = "_fm_read_boot_vector_status_byte", SetLastError = true, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        static extern IntPtr fm_read_boot_vector_status_byte();
        [DllImport(DLLName, EntryPoint = "_fm_erase_boot_vector_status_byte", SetLastError = true, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        static extern IntPtr fm_erase_boot_vector_status_byte();
        [DllImport(DLLName, EntryPoint = "_fm_program_boot_vector", SetLastError = true, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        static extern IntPtr fm_program_boot_vector(Int32 value);
        [DllImport(DLLName, EntryPoint = "_fm_program_status_byte", SetLastError = true, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        static extern IntPtr fm_program_status_byte(byte value);
        /// <summary>
        /// [In, Out] makes the marshaller copy bytes the DLL writes into the buffer back to the
        /// managed array after the call.
        /// </summary>
        [DllImport(DLLName, EntryPoint = "_fm_read_data_to_buffer", SetLastError = true, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        static extern IntPtr fm_read_data_to_buffer(UInt32 start, UInt32 end, [In, Out] byte[] buffer, INTERNALPROGRESSFUNC progress, IntPtr callbackparam);
        /// <summary>
        /// The options argument carries two packed fields; Reset builds it from a ResetOptions
        /// value and a close delay.
        /// </summary>
        [DllImport(DLLName, EntryPoint = "_fm_reset", SetLastError = true, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        static extern IntPtr fm_reset(ResetTypes type, UInt32 address, UInt32 options);
        [DllImport(DLLName, EntryPoint = "_fm_select_debug_mode", SetLastError = true, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        static extern IntPtr fm_select_debug_mode(DebugModes mode, [MarshalAs(UnmanagedType.LPStr)] string path);
        [DllImport(DLLName, EntryPoint = "_fm_start_bootloader", SetLastError = true, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        static extern IntPtr fm_start_bootloader([MarshalAs(UnmanagedType.LPStr)] string comportname, Int32 baudrate, [MarshalAs(UnmanagedType.LPStr)] string command, Int32 halfduplex, Int32 brk);
        [DllImport(DLLName, EntryPoint = "_fm_read_clocks_bit", SetLastError = true, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        static extern IntPtr fm_read_clocks_bit();
        [DllImport(DLLName, EntryPoint = "_fm_program_clocks_bit", SetLastError = true, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        static extern IntPtr fm_program_clocks_bit();
        [DllImport(DLLName, EntryPoint = "_fm_read_configuration", SetLastError = true, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        static extern IntPtr fm_read_configuration();
        [DllImport(DLLName, EntryPoint = "_fm_program_configuration", SetLastError = true, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        static extern IntPtr fm_program_configuration(UInt32 value);
        [DllImport(DLLName, EntryPoint = "_fm_clear_configuration_protection", SetLastError = true, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        static extern IntPtr fm_clear_configuration_protection();
        [DllImport(DLLName, EntryPoint = "_fm_erase_pages", SetLastError = true, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        static extern IntPtr fm_erase_pages(Int32[] pages, Int32 protectisp, INTERNALPROGRESSFUNC progress, IntPtr callbackparam);
        [DllImport(DLLName, EntryPoint = "_fm_read_crc", SetLastError = true, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        static extern IntPtr fm_read_crc(UInt32 block);
        [DllImport(DLLName, EntryPoint = "_fm_read_misr", SetLastError = true, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        static extern IntPtr fm_read_misr(UInt32 block);
        [DllImport(DLLName, EntryPoint = "_fm_cancelautobaud", SetLastError = true, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        static extern IntPtr fm_cancelautobaud();
        /// <summary>
        /// The password bytes and their length are passed separately, so the length argument, not
        /// the array size, tells the DLL how many bytes to use.
        /// </summary>
        [DllImport(DLLName, EntryPoint = "_fm_set_password", SetLastError = true, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        static extern IntPtr fm_set_password(Byte[] password, Int32 passwordlength);
        [DllImport(DLLName, EntryPoint = "_fm_reset_password", SetLastError = true, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        static extern IntPtr fm_reset_password();
        [DllImport(DLLName, EntryPoint = "_fm_verify_password", SetLastError = true, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        static extern IntPtr fm_verify_password(Byte[] password, Int32 passwordlength);
        /// <summary>
        /// Returns nothing, so no status can be checked by the wrapper that calls it.
        /// </summary>
        [DllImport(DLLName, EntryPoint = "_fm_set_timeouts", SetLastError = true, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        static extern void fm_set_timeouts(UInt32 shorttimeout, UInt32 longtimeout);
        [DllImport(DLLName, EntryPoint = "_fm_set_default_timeouts", SetLastError = true, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        static extern void fm_set_default_timeouts();
        [DllImport(DLLName, EntryPoint = "_fm_enable_softice", SetLastError = true, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        static extern IntPtr fm_enable_softice();
        [DllImport(DLLName, EntryPoint = "_fm_program_addl_security_bits", SetLastError = true, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        static extern IntPtr fm_program_addl_security_bits(Int32[] bits);
        [DllImport(DLLName, EntryPoint = "_fm_erase_addl_security_bits", SetLastError = true, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        static extern IntPtr fm_erase_addl_security_bits();
        [DllImport(DLLName, EntryPoint = "_fm_read_addl_security_bits", SetLastError = true, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        static extern IntPtr fm_read_addl_security_bits();
        [DllImport(DLLName, EntryPoint = "_fm_update_bootloader", SetLastError = true, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        static extern IntPtr fm_update_bootloader([MarshalAs(UnmanagedType.LPStr)] string path, INTERNALPROGRESSFUNC progress, IntPtr callbackparam);
        [DllImport(DLLName, EntryPoint = "_fm_raw_connect", SetLastError = true, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        static extern IntPtr fm_raw_connect([MarshalAs(UnmanagedType.LPStr)] string comportname, Int32 baudrate, RawHardwareConfigurations hwconfig);
        [DllImport(DLLName, EntryPoint = "_fm_raw_disconnect", SetLastError = true, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        static extern IntPtr fm_raw_disconnect();
        [DllImport(DLLName, EntryPoint = "_fm_raw_transmit", SetLastError = true, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        static extern IntPtr fm_raw_transmit(byte[] buffer, UInt32 bytestowrite);
        /// <summary>
        /// bytesread is an out parameter filled by the DLL, and the buffer is [In, Out] so received
        /// bytes reach the managed array.
        /// </summary>
        [DllImport(DLLName, EntryPoint = "_fm_raw_receive", SetLastError = true, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        static extern IntPtr fm_raw_receive([In, Out] byte[] buffer, UInt32 bytestoread, out UInt32 bytesread);
        [DllImport(DLLName, EntryPoint = "_fm_raw_cancelreceive", SetLastError = true, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        static extern IntPtr fm_raw_cancelreceive();
        [DllImport(DLLName, EntryPoint = "_fm_bootloader_version", SetLastError = true, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        static extern IntPtr fm_bootloader_version();
        [DllImport(DLLName, EntryPoint = "_fm_serial_number", SetLastError = true, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        static extern IntPtr fm_serial_number();
        [DllImport(DLLName, EntryPoint = "_fm_read_eeprom_security_bits", SetLastError = true, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        static extern IntPtr fm_read_eeprom_security_bits();
        [DllImport(DLLName, EntryPoint = "_fm_program_eeprom_security_bits", SetLastError = true, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        static extern IntPtr fm_program_eeprom_security_bits(int[] bits);
        [DllImport(DLLName, EntryPoint = "_fm_erase_eeprom_pages", SetLastError = true, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        static extern IntPtr fm_erase_eeprom_pages(Int32[] pages, INTERNALPROGRESSFUNC progress, IntPtr callbackparam);
        [DllImport(DLLName, EntryPoint = "_fm_read_eeprom_crc", SetLastError = true, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        static extern IntPtr fm_read_eeprom_crc(UInt32 page);
        [DllImport(DLLName, EntryPoint = "_fm_program_eeprom", SetLastError = true, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        static extern IntPtr fm_program_eeprom([MarshalAs(UnmanagedType.LPStr)] string path, Int32 checksums, Int32 fill, byte fillbyte, [MarshalAs(UnmanagedType.LPStr)] string jitcmd, [MarshalAs(UnmanagedType.LPStr)] string jitoptions, Int32 jittimeout, INTERNALPROGRESSFUNC progress, IntPtr callbackparam);
        /// <summary>
        /// Like the timeout setters, this returns void and so gives no status back.
        /// </summary>
        [DllImport(DLLName, EntryPoint = "_fm_set_autobaud_configuration", SetLastError = true, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        static extern void fm_set_autobaud_configuration(UInt32 readtimeout, UInt32 writetimeout, Int32 retries);

        // Marshal the struct result
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        private struct RESULTS
        {
            /// <summary>
            /// Status code for the call. Most wrappers accept only FM_OK; BlankCheck instead
            /// accepts FM_OK_BLANK and FM_OK_NOTBLANK.
            /// </summary>
            public Errors result;
            /// <summary>
            /// Fixed 128-byte payload. Each wrapper reads only the prefix it expects: 4 bytes for
            /// 32-bit values, 3 for the blank address, 16 for MISR, 96 for security bits.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 128)]
            public byte[] data;
            /// <summary>
            /// Fixed 400-character ANSI text field. It carries the version, signature and serial
            /// strings on success and the error text passed to FMException on failure.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 400)]
            public string details;
        }

        /// <summary>
        /// The signature the DLL actually calls. Its last argument is a raw pointer, so managed
        /// objects cannot travel through it, and the real context comes from the CallbackParam
        /// field instead.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate int INTERNALPROGRESSFUNC(OperationStatus Status, UInt32 Value, UInt32 Value2, IntPtr CallbackParam);

        // Callback delegate
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate int PROGRESSFUNC(OperationStatus Status, UInt32 Value, UInt32 Value2, object CallbackParam);

        public String Version()
        {
            // The native call's return value replaces this pointer, so the RESULTS block read
            // below is the one the DLL returns.
            IntPtr result = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(RESULTS)));      // Make enough room for the return type
            result = fm_version();
            // PtrToStructure copies the native block into a managed RESULTS value, so the fields
            // checked and returned below no longer depend on the native memory.
            RESULTS outputstruct = (RESULTS)Marshal.PtrToStructure(result, typeof(RESULTS));
            if (outputstruct.result != Errors.FM_OK)
                throw new FMException(outputstruct.result, outputstruct.details);
            // The version text comes back in the details string, not in the data bytes.
            return outputstruct.details;
        }

        /// <summary>
        /// Same sequence as Version, using the long-version export; the text is again taken from
        /// details.
        /// </summary>
        public String LongVersion()
        {
            IntPtr result = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(RESULTS)));      // Make enough room for the return type
            result = fm_longversion();
            RESULTS outputstruct = (RESULTS)Marshal.PtrToStructure(result, typeof(RESULTS));
            if (outputstruct.result != Errors.FM_OK)
                throw new FMException(outputstruct.result, outputstruct.details);
            return outputstruct.details;
        }

        /// <summary>
        /// Connects using the given Ethernet options and returns a 32-bit value built from the
        /// first four data bytes. If the DLL reports anything other than FM_OK, it disconnects and
        /// then throws.
        /// </summary>
        public Int32 Connect(EthernetOptions Options)
        {
            // The options struct is copied into unmanaged memory because fm_connect takes a
            // pointer and a size rather than a marshalled structure.
            IntPtr options = Marshal.AllocHGlobal(Marshal.SizeOf(Options));
            IntPtr result = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(RESULTS)));      // Make enough room for the return type

            Marshal.StructureToPtr(Options, options, true);
            // The size passed matches the size used for the allocation, so the DLL reads exactly
            // the marshalled options.
            result = fm_connect(options, Marshal.SizeOf(Options));
            RESULTS outputstruct = (RESULTS)Marshal.PtrToStructure(result, typeof(RESULTS));
            // The options block is released once the result has been copied out and before the
            // status check, so it is freed on the failure path as well.
            Marshal.FreeHGlobal(options);

            if (outputstruct.result != Errors.FM_OK)
            {
                // Disconnecting before throwing means a partly opened connection is torn down when
                // connect fails.
                Disconnect();
                throw new FMException(outputstruct.result, outputstruct.details);
            }
            // Big-endian assembly: data 00 00 01 02 gives (1 << 8) | 2 = 258. Each byte is widened
            // to int before shifting, so a first byte of 0x80 or above makes the result negative.
            return (outputstruct.data[0] << 24) | (outputstruct.data[1] << 16) | (outputstruct.data[2] << 8) |
                outputstruct.data[3];
        }

        /// <summary>
        /// The status block returned by fm_disconnect is ignored, so Disconnect never throws on a
        /// failed status. This is why Connect's failure path and the finalizer can call it
        /// unconditionally.
        /// </summary>
        public void Disconnect()
        {
            fm_disconnect();
        }

        /// <summary>
        /// Selects the target device and flash bank. It returns nothing and throws FMException when
        /// the status is not FM_OK.
        /// </summary>
        public void SelectDevice(Devices Device, UInt32 FlashBank)
        {
            IntPtr result = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(RESULTS)));      // Make enough room for the return type

            result = fm_select_device(Device, FlashBank);
            RESULTS outputstruct = (RESULTS)Marshal.PtrToStructure(result, typeof(RESULTS));
            if (outputstruct.result != Errors.FM_OK)
                throw new FMException(outputstruct.result, outputstruct.details);
        }

        public String ReadSignature()
        {
            IntPtr result = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(RESULTS)));      // Make enough room for the return type

            result = fm_read_signature();
            RESULTS outputstruct = (RESULTS)Marshal.PtrToStructure(result, typeof(RESULTS));
            if (outputstruct.result != Errors.FM_OK)
                throw new FMException(outputstruct.result, outputstruct.details);
            // The signature is returned as the details text, not decoded from the data bytes.
            return outputstruct.details;
        }

        /// <summary>
        /// Erases according to Mode and Blocks. Progress is routed through the stored handler, and
        /// an exception is thrown on a non-OK status.
        /// </summary>
        public void Erase(EraseTypes Mode, UInt32 Blocks, Int32 ProtectISP, PROGRESSFUNC Progress, Object CallbackParam, String Path)
        {
            IntPtr result = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(RESULTS)));      // Make enough room for the return type

            // The handler and context are stored before the native call because
            // InternalProgressCallbackHandler reads them while fm_erase is still running.
            ProgressCallbackHandler = Progress;
            this.CallbackParam = CallbackParam;

            // A new internal delegate bound to this instance is created for each call. The
            // IntPtr.Zero argument is ignored on the way back, since the handler uses the stored
            // field.
            result = fm_erase(Mode, Blocks, ProtectISP, new INTERNALPROGRESSFUNC(InternalProgressCallbackHandler), IntPtr.Zero, Path);
            RESULTS outputstruct = (RESULTS)Marshal.PtrToStructure(result, typeof(RESULTS));
            if (outputstruct.result != Errors.FM_OK)
                throw new FMException(outputstruct.result, outputstruct.details);
        }

        /// <summary>
        /// Programs the file at Path with the given checksum, fill, ISP-protection, JIT-command and
        /// finishing options, reporting progress through the stored handler.
        /// </summary>
        public void Program(String Path, Int32 Checksums, Int32 Fill, byte FillByte, Int32 ProtectISP, String JITCmd, String JITOptions, Int32 JITTimeout, ProgrammingFinishingOptions FinishOpt, ProgrammingOptions Options, PROGRESSFUNC Progress, Object CallbackParam)
        {
            IntPtr result = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(RESULTS)));      // Make enough room for the return type

            ProgressCallbackHandler = Progress;
            this.CallbackParam = CallbackParam;

            result = fm_program(Path, Checksums, Fill, FillByte, ProtectISP, JITCmd, JITOptions, JITTimeout, FinishOpt, Options, new INTERNALPROGRESSFUNC(InternalProgressCallbackHandler), IntPtr.Zero);
            RESULTS outputstruct = (RESULTS)Marshal.PtrToStructure(result, typeof(RESULTS));
            if (outputstruct.result != Errors.FM_OK)
                throw new FMException(outputstruct.result, outputstruct.details);
        }

        /// <summary>
        /// Like Program, but takes production tasks instead of the JIT command strings.
        /// </summary>
        public void Program2(String Path, Int32 Checksums, Int32 Fill, byte FillByte, Int32 ProtectISP, ProductionTask[] Tasks, ProgrammingFinishingOptions FinishOpt, ProgrammingOptions Options, PROGRESSFUNC Progress, Object CallbackParam)
        {
            IntPtr result = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(RESULTS)));      // Make enough room for the return type
            // Starts at zero so that a null Tasks array is passed with a count of 0 rather than
            // causing a null dereference.
            Int32 ProductionTaskNum = 0;

            if (Tasks != null)
                ProductionTaskNum = Tasks.Length;

            ProgressCallbackHandler = Progress;
            this.CallbackParam = CallbackParam;

            // When Tasks is null, the null array and count 0 are passed together, so the DLL
            // receives a consistent pair.
            result = fm_program2(Path, Checksums, Fill, FillByte, ProtectISP, ProductionTaskNum, Tasks, FinishOpt, Options, new INTERNALPROGRESSFUNC(InternalProgressCallbackHandler), IntPtr.Zero);
            RESULTS outputstruct = (RESULTS)Marshal.PtrToStructure(result, typeof(RESULTS));
            if (outputstruct.result != Errors.FM_OK)
                throw new FMException(outputstruct.result, outputstruct.details);
        }

        /// <summary>
        /// Verifies the device against the file at Path. IgnoreChecksumLocs is passed straight
        /// through, and progress goes through the stored handler.
        /// </summary>
        public void Verify(String Path, Int32 IgnoreChecksumLocs, PROGRESSFUNC Progress, Object CallbackParam)
        {
            IntPtr result = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(RESULTS)));      // Make enough room for the return type

            ProgressCallbackHandler = Progress;
            this.CallbackParam = CallbackParam;

            result = fm_verify(Path, IgnoreChecksumLocs, new INTERNALPROGRESSFUNC(InternalProgressCallbackHandler), IntPtr.Zero);
            RESULTS outputstruct = (RESULTS)Marshal.PtrToStructure(result, typeof(RESULTS));
            if (outputstruct.result != Errors.FM_OK)
                throw new FMException(outputstruct.result, outputstruct.details);
        }

        /// <summary>
        /// Returns the security bits as 96 Int32 values, one per byte of the result data.
        /// </summary>
        public Int32[] ReadSecurityBits()
        {
            Int32[] bits = new Int32[96];
            IntPtr result = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(RESULTS)));      // Make enough room for the return type

            result = fm_read_security_bits();
            RESULTS outputstruct = (RESULTS)Marshal.PtrToStructure(result, typeof(RESULTS));
            if (outputstruct.result != Errors.FM_OK)
                throw new FMException(outputstruct.result, outputstruct.details);

            // Each byte of data is widened to Int32, so every entry lies in 0 to 255; only the
            // first 96 of the 128 data bytes are used.
            for (int i = 0; i < 96; i++)
                bits[i] = outputstruct.data[i];

            return bits;
        }

        /// <summary>
        /// Passes the caller's array as-is; its length is not checked here, so it must hold as many
        /// entries as the DLL reads.
        /// </summary>
        public void ProgramSecurityBits(Int32[] Bits)
        {
            IntPtr result = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(RESULTS)));      // Make enough room for the return type

            result = fm_program_security_bits(Bits);
            RESULTS outputstruct = (RESULTS)Marshal.PtrToStructure(result, typeof(RESULTS));
            if (outputstruct.result != Errors.FM_OK)
                throw new FMException(outputstruct.result, outputstruct.details);
        }

        /// <summary>
        /// Checks the range from Start to End for blank contents and returns either BLANK or
        /// NOTBLANK with the first non-blank address.
        /// </summary>
        public BlankCheckResult BlankCheck(UInt32 Start, UInt32 End)
        {
            IntPtr result = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(RESULTS)));      // Make enough room for the return type

            result = fm_blank_check(Start, End);
            RESULTS outputstruct = (RESULTS)Marshal.PtrToStructure(result, typeof(RESULTS));
            // Both blank outcomes count as success here; any other status, including plain FM_OK,
            // throws.
            if ((outputstruct.result != Errors.FM_OK_BLANK) && (outputstruct.result != Errors.FM_OK_NOTBLANK))
                throw new FMException(outputstruct.result, outputstruct.details);

            // FirstNonBlankAddress is assigned only in the NOTBLANK branch; for BLANK it keeps
            // whatever value the new BlankCheckResult starts with.
            BlankCheckResult data = new BlankCheckResult();     // Make up a simple structure to return the result in
            if (outputstruct.result == Errors.FM_OK_BLANK)
                data.Status = BlankCheckStatus.BLANK;
            else if (outputstruct.result == Errors.FM_OK_NOTBLANK)
            {
                data.Status = BlankCheckStatus.NOTBLANK;
                // Three big-endian bytes form a 24-bit address: 01 23 45 gives 0x012345. Any
                // address bits above 24 cannot be represented by this decoding.
                data.FirstNonBlankAddress = (UInt32)((outputstruct.data[0] << 16) | (outputstruct.data[1] << 8) | (outputstruct.data[2]));
            }
            return data;
        }

        /// <summary>
        /// Reads the range from Start to End into the file at Path, with progress through the
        /// stored handler.
        /// </summary>
        public void ReadData(UInt32 Start, UInt32 End, String Path, PROGRESSFUNC Progress, Object CallbackParam)
        {
            IntPtr result = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(RESULTS)));      // Make enough room for the return type

            ProgressCallbackHandler = Progress;
            this.CallbackParam = CallbackParam;

            result = fm_read_data(Start, End, Path, new INTERNALPROGRESSFUNC(InternalProgressCallbackHandler), IntPtr.Zero);
            RESULTS outputstruct = (RESULTS)Marshal.PtrToStructure(result, typeof(RESULTS));
            if (outputstruct.result != Errors.FM_OK)
                throw new FMException(outputstruct.result, outputstruct.details);
        }

        public BootVectorStatusByte ReadBootVectorStatusByte()  // returns bootvector in first 2 bytes and status byte in 3rd byte
        {
            IntPtr result = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(RESULTS)));      // Make enough room for the return type

            result = fm_read_boot_vector_status_byte();
            RESULTS outputstruct = (RESULTS)Marshal.PtrToStructure(result, typeof(RESULTS));
            if (outputstruct.result != Errors.FM_OK)
                throw new FMException(outputstruct.result, outputstruct.details);

            BootVectorStatusByte data = new BootVectorStatusByte();     // Make up a simple structure to return the result in
            // Two big-endian bytes form the boot vector: 1F C0 gives 0x1FC0. The status byte is
            // taken unchanged from the third byte.
            data.BootVector = (UInt32)((outputstruct.data[0] << 8) | (outputstruct.data[1]));
            data.StatusByte = outputstruct.data[2];
            
            return data;
        }

        public void EraseBootVectorStatusByte()
        {
            IntPtr result = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(RESULTS)));      // Make enough room for the return type

            result = fm_erase_boot_vector_status_byte();
            RESULTS outputstruct = (RESULTS)Marshal.PtrToStructure(result, typeof(RESULTS));
            if (outputstruct.result != Errors.FM_OK)
                throw new FMException(outputstruct.result, outputstruct.details);
        }

        /// <summary>
        /// Takes an unsigned value but the import expects Int32.
        /// </summary>
        public void ProgramBootVector(UInt32 Value)
        {
            IntPtr result = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(RESULTS)));      // Make enough room for the return type

            // The cast is unchecked by default, so values above Int32.MaxValue keep their bit
            // pattern and arrive as negative numbers.
            result = fm_program_boot_vector((Int32)Value);
            RESULTS outputstruct = (RESULTS)Marshal.PtrToStructure(result, typeof(RESULTS));
            if (outputstruct.result != Errors.FM_OK)
                throw new FMException(outputstruct.result, outputstruct.details);
        }

        public void ProgramStatusByte(byte Value)
        {
            IntPtr result = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(RESULTS)));      // Make enough room for the return type

            result = fm_program_status_byte(Value);
            RESULTS outputstruct = (RESULTS)Marshal.PtrToStructure(result, typeof(RESULTS));
            if (outputstruct.result != Errors.FM_OK)
                throw new FMException(outputstruct.result, outputstruct.details);
        }

        /// <summary>
        /// Reads the range from Start to End into the caller's Buffer. Because of the [In, Out]
        /// marshalling, the DLL's writes are visible in Buffer after return. The buffer must
        /// already be large enough, because it is not resized here.
        /// </summary>
        public void ReadDataToBuffer(UInt32 Start, UInt32 End, byte[] Buffer, PROGRESSFUNC Progress, Object CallbackParam)
        {
            IntPtr result = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(RESULTS)));      // Make enough room for the return type

            ProgressCallbackHandler = Progress;
            this.CallbackParam = CallbackParam;

            result = fm_read_data_to_buffer(Start, End, Buffer, new INTERNALPROGRESSFUNC(InternalProgressCallbackHandler), IntPtr.Zero);
            RESULTS outputstruct = (RESULTS)Marshal.PtrToStructure(result, typeof(RESULTS));
            if (outputstruct.result != Errors.FM_OK)
                throw new FMException(outputstruct.result, outputstruct.details);
        }

        /// <summary>
        /// Resets the target. ResetOptions and CloseDelay are packed into one 32-bit options word
        /// before the call.
        /// </summary>
        public void Reset(ResetTypes Type, UInt32 Address, ResetOptions Options, UInt16 CloseDelay)
        {
            IntPtr result = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(RESULTS)));      // Make enough room for the return type

            // The delay fills the upper 16 bits and the options the lower 16: options 1 with delay
            // 500 gives (500 << 16) + 1 = 32768001. The two fields stay separate only while the
            // Options value is below 65536.
            UInt32 combinedoptions = (UInt32)Options + ((UInt32)CloseDelay << 16);
            result = fm_reset(Type, Address, combinedoptions);
            RESULTS outputstruct = (RESULTS)Marshal.PtrToStructure(result, typeof(RESULTS));
            if (outputstruct.result != Errors.FM_OK)
                throw new FMException(outputstruct.result, outputstruct.details);
        }

        /// <summary>
        /// Passes the mode and a path string to the DLL and throws on a non-OK status.
        /// </summary>
        public void SelectDebugMode(DebugModes Mode, string Path)
        {
            IntPtr result = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(RESULTS)));      // Make enough room for the return type

            result = fm_select_debug_mode(Mode, Path);
            RESULTS outputstruct = (RESULTS)Marshal.PtrToStructure(result, typeof(RESULTS));
            if (outputstruct.result != Errors.FM_OK)
                throw new FMException(outputstruct.result, outputstruct.details);
        }

        /// <summary>
        /// Asks the DLL to start the bootloader over the named COM port with the given baud rate,
        /// command string, and half-duplex and break flags, each passed as an Int32.
        /// </summary>
        public void StartBootloader(String ComPortName, Int32 Baudrate, String Command, Int32 HalfDuplex, Int32 Brk)
        {
            IntPtr result = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(RESULTS)));      // Make enough room for the return type

            result = fm_start_bootloader(ComPortName, Baudrate, Command, HalfDuplex, Brk);
            RESULTS outputstruct = (RESULTS)Marshal.PtrToStructure(result, typeof(RESULTS));
            if (outputstruct.result != Errors.FM_OK)
                throw new FMException(outputstruct.result, outputstruct.details);
        }

        public byte ReadClocksBit()
        {
            IntPtr result = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(RESULTS)));      // Make enough room for the return type

            result = fm_read_clocks_bit();
            RESULTS outputstruct = (RESULTS)Marshal.PtrToStructure(result, typeof(RESULTS));
            if (outputstruct.result != Errors.FM_OK)
                throw new FMException(outputstruct.result, outputstruct.details);

            // Only the first data byte is returned; its meaning is left to the caller.
            return outputstruct.data[0];
        }

        public void ProgramClocksBit()
        {
            IntPtr result = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(RESULTS)));      // Make enough room for the return type

            result = fm_program_clocks_bit();
            RESULTS outputstruct = (RESULTS)Marshal.PtrToStructure(result, typeof(RESULTS));
            if (outputstruct.result != Errors.FM_OK)
                throw new FMException(outputstruct.result, outputstruct.details);
        }

        /// <summary>
        /// Returns the configuration as a 32-bit big-endian value from data bytes 0 to 3.
        /// </summary>
        public UInt32 ReadConfiguration()
        {
            IntPtr result = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(RESULTS)));      // Make enough room for the return type

            result = fm_read_configuration();
            RESULTS outputstruct = (RESULTS)Marshal.PtrToStructure(result, typeof(RESULTS));
            if (outputstruct.result != Errors.FM_OK)
                throw new FMException(outputstruct.result, outputstruct.details);

            // The int result of the shifts is cast to UInt32, so a first byte of 0x80 or above
            // yields a value at or above 0x80000000 instead of a negative number.
            return (UInt32)((outputstruct.data[0] << 24) | (outputstruct.data[1] << 16) | (outputstruct.data[2] << 8) |
                outputstruct.data[3]);
        }

        public void ProgramConfiguration(UInt32 Configuration)
        {
            IntPtr result = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(RESULTS)));      // Make enough room for the return type

            result = fm_program_configuration(Configuration);
            RESULTS outputstruct = (RESULTS)Marshal.PtrToStructure(result, typeof(RESULTS));
            if (outputstruct.result != Errors.FM_OK)
                throw new FMException(outputstruct.result, outputstruct.details);
        }

        public void ClearConfigurationProtection()
        {
            IntPtr result = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(RESULTS)));      // Make enough room for the return type

            result = fm_clear_configuration_protection();
            RESULTS outputstruct = (RESULTS)Marshal.PtrToStructure(result, typeof(RESULTS));
            if (outputstruct.result != Errors.FM_OK)
                throw new FMException(outputstruct.result, outputstruct.details);
        }

        /// <summary>
        /// Erases the listed pages. The array is passed by pointer without a separate count, so its
        /// length is not sent to the DLL.
        /// </summary>
        public void ErasePages(Int32[] Pages, Int32 ProtectISP, PROGRESSFUNC Progress, Object CallbackParam)
        {
            IntPtr result = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(RESULTS)));      // Make enough room for the return type

            ProgressCallbackHandler = Progress;
            this.CallbackParam = CallbackParam;

            result = fm_erase_pages(Pages, ProtectISP, new INTERNALPROGRESSFUNC(InternalProgressCallbackHandler), IntPtr.Zero);
            RESULTS outputstruct = (RESULTS)Marshal.PtrToStructure(result, typeof(RESULTS));
            if (outputstruct.result != Errors.FM_OK)
                throw new FMException(outputstruct.result, outputstruct.details);
        }

        /// <summary>
        /// Returns a 32-bit CRC for the given block, decoded big-endian from data bytes 0 to 3.
        /// </summary>
        public UInt32 ReadCRC(UInt32 Block)
        {
            IntPtr result = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(RESULTS)));      // Make enough room for the return type

            result = fm_read_crc(Block);
            RESULTS outputstruct = (RESULTS)Marshal.PtrToStructure(result, typeof(RESULTS));
            if (outputstruct.result != Errors.FM_OK)
                throw new FMException(outputstruct.result, outputstruct.details);

            return (UInt32)((outputstruct.data[0] << 24) | (outputstruct.data[1] << 16) | (outputstruct.data[2] << 8) |
                outputstruct.data[3]);
        }

        /// <summary>
        /// Same decoding as ReadCRC(Block), but the block argument is the numeric value of
        /// EraseTypes.DEVICE.
        /// </summary>
        public UInt32 ReadCRC()
        {
            IntPtr result = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(RESULTS)));      // Make enough room for the return type

            // Convert.ToUInt32 on the enum gives its underlying numeric value, which the DLL
            // receives as the block number.
            result = fm_read_crc(Convert.ToUInt32(EraseTypes.DEVICE));
            RESULTS outputstruct = (RESULTS)Marshal.PtrToStructure(result, typeof(RESULTS));
            if (outputstruct.result != Errors.FM_OK)
                throw new FMException(outputstruct.result, outputstruct.details);

            return (UInt32)((outputstruct.data[0] << 24) | (outputstruct.data[1] << 16) | (outputstruct.data[2] << 8) |
                outputstruct.data[3]);
        }

        /// <summary>
        /// Returns the 16-byte MISR result for the given block as a new array.
        /// </summary>
        public Byte[] ReadMISR(UInt32 Block)
        {
            IntPtr result = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(RESULTS)));      // Make enough room for the return type
            Byte[] hash = new Byte[16];

            result = fm_read_misr(Block);
            RESULTS outputstruct = (RESULTS)Marshal.PtrToStructure(result, typeof(RESULTS));
            if (outputstruct.result != Errors.FM_OK)
                throw new FMException(outputstruct.result, outputstruct.details);

            // Only the first 16 of the 128 data bytes are copied, so the returned array is
            // independent of the RESULTS copy.
            for (int i = 0; i < 16; i++)
                hash[i] = outputstruct.data[i];

            return hash;
        }

        /// <summary>
        /// Parameterless form of ReadMISR that passes the numeric value of EraseTypes.DEVICE as the
        /// block.
        /// </summary>
        public Byte[] ReadMISR()
        {
            IntPtr result = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(RESULTS)));      // Make enough room for the return type
            Byte[] hash = new Byte[16];

            result = fm_read_misr(Convert.ToUInt32(EraseTypes.DEVICE));
            RESULTS outputstruct = (RESULTS)Marshal.PtrToStructure(result, typeof(RESULTS));
            if (outputstruct.result != Errors.FM_OK)
                throw new FMException(outputstruct.result, outputstruct.details);

            for (int i = 0; i < 16; i++)
                hash[i] = outputstruct.data[i];

            return hash;
        }

        /// <summary>
        /// Sends the autobaud cancel request and throws if the DLL reports a non-OK status.
        /// </summary>
        public void CancelAutobaud()
        {
            IntPtr result = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(RESULTS)));      // Make enough room for the return type

            result = fm_cancelautobaud();
            RESULTS outputstruct = (RESULTS)Marshal.PtrToStructure(result, typeof(RESULTS));
            if (outputstruct.result != Errors.FM_OK)
                throw new FMException(outputstruct.result, outputstruct.details);
        }

        /// <summary>
        /// PasswordLength is sent separately from the array, so a length larger than the array
        /// would ask the DLL to read beyond the managed data.
        /// </summary>
        public void SetPassword(Byte[] Password, Int32 PasswordLength)
        {
            IntPtr result = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(RESULTS)));      // Make enough room for the return type

            result = fm_set_password(Password, PasswordLength);
            RESULTS outputstruct = (RESULTS)Marshal.PtrToStructure(result, typeof(RESULTS));
            if (outputstruct.result != Errors.FM_OK)
                throw new FMException(outputstruct.result, outputstruct.details);
        }

        /// <summary>
        /// Forwards the autobaud read and write timeouts and retry count. No status is returned, so
        /// this cannot throw an FMException.
        /// </summary>
        public void SetAutobaudConfiguration(UInt32 ReadTimeout, UInt32 WriteTimeout, Int32 Retries)
        {
            fm_set_autobaud_configuration(ReadTimeout, WriteTimeout, Retries);
        }

        public void ResetPassword()
        {
            IntPtr result = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(RESULTS)));      // Make enough room for the return type

            result = fm_reset_password();
            RESULTS outputstruct = (RESULTS)Marshal.PtrToStructure(result, typeof(RESULTS));
            if (outputstruct.result != Errors.FM_OK)
                throw new FMException(outputstruct.result, outputstruct.details);
        }

        /// <summary>
        /// Succeeds silently when the DLL reports FM_OK; any other status is surfaced as
        /// FMException, which is how the caller learns of a mismatch.
        /// </summary>
        public void VerifyPassword(Byte[] Password, Int32 PasswordLength)
        {
            IntPtr result = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(RESULTS)));      // Make enough room for the return type

            result = fm_verify_password(Password, PasswordLength);
            RESULTS outputstruct = (RESULTS)Marshal.PtrToStructure(result, typeof(RESULTS));
            if (outputstruct.result != Errors.FM_OK)
                throw new FMException(outputstruct.result, outputstruct.details);
        }

        /// <summary>
        /// Sets the short and long timeouts in the DLL. Nothing is returned, so no error is
        /// reported.
        /// </summary>
        public void SetTimeouts(UInt32 ShortTimeout, UInt32 LongTimeout)
        {
            fm_set_timeouts(ShortTimeout, LongTimeout);
        }

        /// <summary>
        /// Restores the DLL's default timeouts, again with no status to check.
        /// </summary>
        public void SetDefaultTimeouts()
        {
            fm_set_default_timeouts();
        }

        public void EnableSoftICE()
        {
            IntPtr result = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(RESULTS)));      // Make enough room for the return type

            result = fm_enable_softice();
            RESULTS outputstruct = (RESULTS)Marshal.PtrToStructure(result, typeof(RESULTS));
            if (outputstruct.result != Errors.FM_OK)
                throw new FMException(outputstruct.result, outputstruct.details);
        }

        /// <summary>
        /// Passes the caller's array unchanged and without a count, like ProgramSecurityBits.
        /// </summary>
        public void ProgramAdditionalSecurityBits(Int32[] Bits)
        {
            IntPtr result = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(RESULTS)));      // Make enough room for the return type

            result = fm_program_addl_security_bits(Bits);
            RESULTS outputstruct = (RESULTS)Marshal.PtrToStructure(result, typeof(RESULTS));
            if (outputstruct.result != Errors.FM_OK)
                throw new FMException(outputstruct.result, outputstruct.details);
        }

        public void EraseAdditionalSecurityBits()
        {
            IntPtr result = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(RESULTS)));      // Make enough room for the return type

            result = fm_erase_addl_security_bits();
            RESULTS outputstruct = (RESULTS)Marshal.PtrToStructure(result, typeof(RESULTS));
            if (outputstruct.result != Errors.FM_OK)
                throw new FMException(outputstruct.result, outputstruct.details);
        }

        /// <summary>
        /// Returns three Int32 values, each widened from one of the first three data bytes, so each
        /// lies between 0 and 255.
        /// </summary>
        public Int32[] ReadAdditionalSecurityBits()
        {
            IntPtr result = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(RESULTS)));      // Make enough room for the return type
            Int32[] bits = new Int32[3];

            result = fm_read_addl_security_bits();
            RESULTS outputstruct = (RESULTS)Marshal.PtrToStructure(result, typeof(RESULTS));
            if (outputstruct.result != Errors.FM_OK)
                throw new FMException(outputstruct.result, outputstruct.details);

            for (int i = 0; i < 3; i++)
                bits[i] = outputstruct.data[i];

            return bits;
        }

        /// <summary>
        /// Updates the bootloader from the file at Path, with progress through the stored handler.
        /// </summary>
        public void UpdateBootloader(String Path, PROGRESSFUNC Progress, Object CallbackParam)
        {
            IntPtr result = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(RESULTS)));      // Make enough room for the return type

            ProgressCallbackHandler = Progress;
            this.CallbackParam = CallbackParam;

            result = fm_update_bootloader(Path, new INTERNALPROGRESSFUNC(InternalProgressCallbackHandler), IntPtr.Zero);
            RESULTS outputstruct = (RESULTS)Marshal.PtrToStructure(result, typeof(RESULTS));
            if (outputstruct.result != Errors.FM_OK)
                throw new FMException(outputstruct.result, outputstruct.details);
        }

        /// <summary>
        /// Opens a raw serial link on the named port at the given baud rate and hardware
        /// configuration. The link is separate from the Ethernet Connect path.
        /// </summary>
        public void RawConnect(String ComPortName, Int32 Baudrate, RawHardwareConfigurations Configuration)
        {
            IntPtr result = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(RESULTS)));      // Make enough room for the return type

            result = fm_raw_connect(ComPortName, Baudrate, Configuration);
            RESULTS outputstruct = (RESULTS)Marshal.PtrToStructure(result, typeof(RESULTS));
            if (outputstruct.result != Errors.FM_OK)
                throw new FMException(outputstruct.result, outputstruct.details);
        }

        public void RawDisconnect()
        {
            IntPtr result = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(RESULTS)));      // Make enough room for the return type

            result = fm_raw_disconnect();
            RESULTS outputstruct = (RESULTS)Marshal.PtrToStructure(result, typeof(RESULTS));
            if (outputstruct.result != Errors.FM_OK)
                throw new FMException(outputstruct.result, outputstruct.details);
        }

        /// <summary>
        /// BytesToWrite is passed independently of the array length, so it must not exceed
        /// Buffer.Length.
        /// </summary>
        public void RawTransmit(byte[] Buffer, UInt32 BytesToWrite)
        {
            IntPtr result = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(RESULTS)));      // Make enough room for the return type

            result = fm_raw_transmit(Buffer, BytesToWrite);
            RESULTS outputstruct = (RESULTS)Marshal.PtrToStructure(result, typeof(RESULTS));
            if (outputstruct.result != Errors.FM_OK)
                throw new FMException(outputstruct.result, outputstruct.details);
        }

        /// <summary>
        /// Received bytes are placed in Buffer and the count actually read is returned in
        /// BytesRead. The count can be less than BytesToRead.
        /// </summary>
        public void RawReceive(byte[] Buffer, UInt32 BytesToRead, out UInt32 BytesRead)
        {
            IntPtr result = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(RESULTS)));      // Make enough room for the return type

            // BytesRead is assigned by the marshaller from the native out parameter before the
            // status check, so the caller's variable is set even when an exception follows.
            result = fm_raw_receive(Buffer, BytesToRead, out BytesRead);
            RESULTS outputstruct = (RESULTS)Marshal.PtrToStructure(result, typeof(RESULTS));
            if (outputstruct.result != Errors.FM_OK)
                throw new FMException(outputstruct.result, outputstruct.details);
        }

        public void RawCancelReceive()
        {
            IntPtr result = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(RESULTS)));      // Make enough room for the return type

            result = fm_raw_cancelreceive();
            RESULTS outputstruct = (RESULTS)Marshal.PtrToStructure(result, typeof(RESULTS));
            if (outputstruct.result != Errors.FM_OK)
                throw new FMException(outputstruct.result, outputstruct.details);
        }

        /// <summary>
        /// The bootloader version is returned as the details text.
        /// </summary>
        public String BootloaderVersion()
        {
            IntPtr result = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(RESULTS)));      // Make enough room for the return type

            result = fm_bootloader_version();
            RESULTS outputstruct = (RESULTS)Marshal.PtrToStructure(result, typeof(RESULTS));
            if (outputstruct.result != Errors.FM_OK)
                throw new FMException(outputstruct.result, outputstruct.details);
            return outputstruct.details;
        }

        /// <summary>
        /// The serial number is read from details, as with the version strings.
        /// </summary>
        public String SerialNumber()
        {
            IntPtr result = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(RESULTS)));      // Make enough room for the return type

            result = fm_serial_number();
            RESULTS outputstruct = (RESULTS)Marshal.PtrToStructure(result, typeof(RESULTS));
            if (outputstruct.result != Errors.FM_OK)
                throw new FMException(outputstruct.result, outputstruct.details);
            return outputstruct.details;
        }

        /// <summary>
        /// Same layout as ReadSecurityBits: 96 Int32 entries, each a byte from data, using the
        /// EEPROM security export.
        /// </summary>
        public Int32[] ReadEEPROMSecurityBits()
        {
            Int32[] bits = new Int32[96];
            IntPtr result = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(RESULTS)));      // Make enough room for the return type

            result = fm_read_eeprom_security_bits();
            RESULTS outputstruct = (RESULTS)Marshal.PtrToStructure(result, typeof(RESULTS));
            if (outputstruct.result != Errors.FM_OK)
                throw new FMException(outputstruct.result, outputstruct.details);

            // Copies data bytes 0 to 95; the remaining 32 bytes of the payload are ignored.
            for (int i = 0; i < 96; i++)
                bits[i] = outputstruct.data[i];

            return bits;
        }

        public void ProgramEEPROMSecurityBits(Int32[] Bits)
        {
            IntPtr result = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(RESULTS)));      // Make enough room for the return type

            result = fm_program_eeprom_security_bits(Bits);
            RESULTS outputstruct = (RESULTS)Marshal.PtrToStructure(result, typeof(RESULTS));
            if (outputstruct.result != Errors.FM_OK)
                throw new FMException(outputstruct.result, outputstruct.details);
        }

        /// <summary>
        /// Erases the listed EEPROM pages with progress through the stored handler. Unlike
        /// ErasePages, it takes no ISP-protection flag.
        /// </summary>
        public void EraseEEPROMPages(Int32[] Pages, PROGRESSFUNC Progress, Object CallbackParam)
        {
            IntPtr result = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(RESULTS)));      // Make enough room for the return type

            ProgressCallbackHandler = Progress;
            this.CallbackParam = CallbackParam;

            result = fm_erase_eeprom_pages(Pages, new INTERNALPROGRESSFUNC(InternalProgressCallbackHandler), IntPtr.Zero);
            RESULTS outputstruct = (RESULTS)Marshal.PtrToStructure(result, typeof(RESULTS));
            if (outputstruct.result != Errors.FM_OK)
                throw new FMException(outputstruct.result, outputstruct.details);
        }

        /// <summary>
        /// Returns the EEPROM CRC for Page, decoded big-endian from data bytes 0 to 3, with the
        /// same unsigned cast as ReadCRC.
        /// </summary>
        public UInt32 ReadEEPROMCRC(UInt32 Page)
        {
            IntPtr result = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(RESULTS)));      // Make enough room for the return type

            result = fm_read_eeprom_crc(Page);
            RESULTS outputstruct = (RESULTS)Marshal.PtrToStructure(result, typeof(RESULTS));
            if (outputstruct.result != Errors.FM_OK)
                throw new FMException(outputstruct.result, outputstruct.details);

            return (UInt32)((outputstruct.data[0] << 24) | (outputstruct.data[1] << 16) |
                (outputstruct.data[2] << 8) | outputstruct.data[3]);
        }

        /// <summary>
        /// Programs EEPROM from Path with checksum, fill and JIT options. Unlike Program, it takes
        /// no ISP-protection flag or finishing options.
        /// </summary>
        public void ProgramEEPROM(String Path, Int32 Checksums, Int32 Fill, byte FillByte, String JITCmd, String JITOptions, Int32 JITTimeout, PROGRESSFUNC Progress, Object CallbackParam)
        {
            IntPtr result = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(RESULTS)));      // Make enough room for the return type

            ProgressCallbackHandler = Progress;
            this.CallbackParam = CallbackParam;

            result = fm_program_eeprom(Path, Checksums, Fill, FillByte, JITCmd, JITOptions, JITTimeout, new INTERNALPROGRESSFUNC(InternalProgressCallbackHandler), IntPtr.Zero);
            RESULTS outputstruct = (RESULTS)Marshal.PtrToStructure(result, typeof(RESULTS));
            if (outputstruct.result != Errors.FM_OK)
                throw new FMException(outputstruct.result, outputstruct.details);
        }

        /// <summary>
        /// Bridges the native callback to the user's delegate. The IntPtr argument is ignored, and
        /// the stored CallbackParam object is passed instead. When no handler is stored, it returns
        /// 1; otherwise the user's return value goes back to the DLL unchanged.
        /// </summary>
        private int InternalProgressCallbackHandler(OperationStatus Status, UInt32 Value, UInt32 Value2, IntPtr CallbackParam)
        {
            // A null Progress argument is allowed. In that case the DLL still receives a callback,
            // and every report is answered with 1.
            if (ProgressCallbackHandler != null)
                return ProgressCallbackHandler(Status, Value, Value2, this.CallbackParam);
            else
                return 1;
        } 
    }
}
