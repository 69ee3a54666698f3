/*
 * Finds out the operating system's processor architecture once and keeps it in a single instance
 * created on first use. On Windows NT it asks the native system call and maps its code onto
 * ProcessorArchitecture. Elsewhere it only tells 64-bit from 32-bit.
 */
using System;
using System.Reflection;
using CaldaVan.CommonUtil.SystemInfoApi;

namespace CaldaVan.CommonUtil
{
    /// <summary>
    /// Facts about the machine the process runs on.
    /// </summary>
    public class SystemInfo
    {
        private static SystemInfo _current = null;

        public static SystemInfo Current
        {
            get
            {
                // The instance is created on the first read, and later reads return that same
                // instance.
                if (_current == null) _current = new SystemInfo();
                return _current;
            }
        }

        /// <summary>
        /// The architecture of the operating system (not of this process).
        /// </summary>
        public ProcessorArchitecture ProcessorArchitecture { get; private set; }

        protected SystemInfo()
        {
            if (Environment.OSVersion.Platform == PlatformID.Win32NT)
            {
                SYSTEM_INFO info;
                // GetNativeSystemInfo reports the OS architecture even to a 32-bit process on
                // 64-bit Windows.
                Native.GetNativeSystemInfo(out info);
                switch ((PROCESSOR_ARCHITECTURE)info.wProcessorArchitecture)
                {
                    case PROCESSOR_ARCHITECTURE.INTEL: ProcessorArchitecture = ProcessorArchitecture.X86; break;
                    case PROCESSOR_ARCHITECTURE.AMD64: ProcessorArchitecture = ProcessorArchitecture.Amd64; break;
                    case PROCESSOR_ARCHITECTURE.IA64: ProcessorArchitecture = ProcessorArchitecture.IA64; break;
                    case PROCESSOR_ARCHITECTURE.ARM: ProcessorArchitecture = ProcessorArchitecture.Arm; break;
                    // A code not listed above leaves the value at None.
                    default: ProcessorArchitecture = ProcessorArchitecture.None; break;
                }
            }
            else
                ProcessorArchitecture = Environment.Is64BitOperatingSystem ? ProcessorArchitecture.Amd64 : ProcessorArchitecture.X86;
        }
    }
}
