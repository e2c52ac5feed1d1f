/*
 * Declares the kernel32 functions and constants this library calls through platform invoke:
 * allocating and releasing local-heap memory, reading the computer name in a chosen format,
 * closing handles and getting the current process handle.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace Fenriria.Lib.Security.Native
{
    internal static class Kernel32
    {
        #region constants

        public const int ERROR_SUCCESS = 0;

        // Dwords

        public const uint LMEM_FIXED = 0;

        public const uint LMEM_ZEROINIT = 64;

        /// <summary>
        /// Combines fixed allocation with zero-initialisation, so LocalAlloc with LPTR returns
        /// zero-filled memory that can be used directly as a pointer.
        /// </summary>
        public const uint LPTR = (LMEM_FIXED | LMEM_ZEROINIT);

        #endregion

        #region methods

        // IntPtr
        [DllImport("kernel32.dll", CallingConvention = CallingConvention.Winapi, CharSet = CharSet.Auto, SetLastError = true)]
        public static extern IntPtr LocalAlloc(uint uFlags, UIntPtr uBytes);

        // IntPtr
        [DllImport("kernel32.dll", CallingConvention = CallingConvention.Winapi, CharSet = CharSet.Auto, SetLastError = true)]
        public static extern IntPtr LocalFree(IntPtr hMem);

        // bool

        [DllImport("kernel32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        public static extern bool GetComputerNameEx(COMPUTER_NAME_FORMAT nameType, StringBuilder lpBuffer, ref uint nSize);

        [DllImport("kernel32.dll", SetLastError = true)]
        public static extern bool CloseHandle(IntPtr hObject);

        /// <summary>
        /// Declared without SetLastError; the value returned is a pseudo-handle for the calling
        /// process.
        /// </summary>
        [DllImport("kernel32.dll")]
        public static extern IntPtr GetCurrentProcess();

        #endregion

        #region enums

        /// <summary>
        /// Values mirror the native format codes by number, so they must not be renumbered;
        /// ComputerNameMax marks the end of the range.
        /// </summary>
        public enum COMPUTER_NAME_FORMAT
        {
            ComputerNameNetBIOS = 0,
            ComputerNameDnsHostname = 1,
            ComputerNameDnsDomain = 2,
            ComputerNameDnsFullyQualified = 3,
            ComputerNamePhysicalNetBIOS = 4,
            ComputerNamePhysicalDnsHostname = 5,
            ComputerNamePhysicalDnsDomain = 6,
            ComputerNamePhysicalDnsFullyQualified = 7,
            ComputerNameMax = 8
        }

        #endregion
    }
}
