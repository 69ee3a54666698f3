using System;
using System.Runtime.InteropServices;

namespace CaldaVan.CommonUtil.SystemInfoApi
{
    /// <summary>
    /// the set of Win32 APIs defined under kernel32.dll
    /// </summary>
    internal static class Native
    {
        /// <summary>
        /// For a 32-bit process on 64-bit Windows this reports the emulated architecture;
        /// GetNativeSystemInfo reports the real one.
        /// </summary>
        [DllImport("kernel32.dll", EntryPoint = "GetSystemInfo", SetLastError = true)]
        internal static extern void GetSystemInfo(out SYSTEM_INFO lpSystemInfo);

        [DllImport("kernel32.dll", EntryPoint = "GetNativeSystemInfo", SetLastError = true)]
        internal static extern void GetNativeSystemInfo(out SYSTEM_INFO lpSystemInfo);
    }

    /// <summary>
    /// the architecture of processor or OS.
    /// </summary>
    internal enum PROCESSOR_ARCHITECTURE : ushort
    {
        /// <summary>
        /// Values must match the ushort stored in SYSTEM_INFO.wProcessorArchitecture so that a cast
        /// between them is direct.
        /// </summary>
        INTEL           = 0,
        MIPS            = 1,
        ALPHA           = 2,
        PPC             = 3,
        SHX             = 4,
        ARM             = 5,
        IA64            = 6,
        ALPHA64         = 7,
        MSIL            = 8,
        AMD64           = 9,
        IA32_ON_WIN64   = 10,
        NEUTRAL         = 11,
        /// <summary>
        /// 0xffff is the largest ushort value and is kept apart from the small sequential codes.
        /// </summary>
        UNKNOWN         = 0xffff
    }

    // Stores the information about the processors and memory that is available on the local computer.
    internal struct SYSTEM_INFO
    {
        /// <summary>
        /// Field order and widths must match the native layout; the IntPtr and UIntPtr fields make
        /// the struct size differ between 32-bit and 64-bit processes.
        /// </summary>
        public ushort wProcessorArchitecture;
        public ushort wReserved;
        public uint dwPageSize;
        public IntPtr lpMinimumApplicationAddress;
        public IntPtr lpMaximumApplicationAddress;
        public UIntPtr dwActiveProcessorMask;
        public uint dwNumberOfProcessors;
        public uint dwProcessorType;
        public uint dwAllocationGranularity;
        public ushort wProcessorLevel;
        public ushort wProcessorRevision;
    }
}
