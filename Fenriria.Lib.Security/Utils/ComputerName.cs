/*
 * Reads one form of the local computer name, such as the DNS host name or fully qualified name,
 * through two GetComputerNameEx calls: a probe that reports the needed length and a second call
 * that fills a buffer of that size.
 */
using Fenriria.Lib.Security.Logging;
using Fenriria.Lib.Security.Native;
using Fenriria.Lib.Security.Properties;
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace Fenriria.Lib.Security.Utils
{
    internal static class ComputerName
    {
        private const int ErrorMoreData = 234;

        public static string Read(Kernel32.COMPUTER_NAME_FORMAT nameType)
        {
            if (nameType == Kernel32.COMPUTER_NAME_FORMAT.ComputerNameMax)
            {
                throw new ArgumentException(Resources.ERR_INVALID_PARAMETER, "nameType");
            }

            uint size = 0;
            Kernel32.GetComputerNameEx(nameType, null, ref size);
            int lastError = Marshal.GetLastWin32Error();
            // The probe with a null buffer is expected to fail with ErrorMoreData and report a
            // non-zero size; any other outcome throws with the last error code.
            if (lastError != ErrorMoreData || size == 0)
            {
                throw new InvalidOperationException(string.Format("GetComputerNameEx({0}) failed with error {1}.", nameType, lastError));
            }

            StringBuilder name = new StringBuilder(Convert.ToInt32(size + 1));
            if (!Kernel32.GetComputerNameEx(nameType, name, ref size))
            {
                lastError = Marshal.GetLastWin32Error();
                throw new InvalidOperationException(string.Format("GetComputerNameEx({0}) failed with error {1}.", nameType, lastError));
            }

            string computerName = name.ToString();
            // An empty name is treated as a failure, so callers never receive an empty string.
            if ((size == 0) || string.IsNullOrEmpty(computerName))
            {
                throw new InvalidOperationException(string.Format("GetComputerNameEx({0}) returned empty computer name.", nameType));
            }

            typeof(ComputerName).Debug(string.Format("Read computer name '{0}' with name type '{1}'.", computerName, nameType));
            return computerName;
        }
    }
}
