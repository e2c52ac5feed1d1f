/*
 * Treats the current process as a service when its access token reports session zero.
 */
using Fenriria.Lib.Security.Native;
using System;

namespace Fenriria.Lib.Security.Utils
{
    internal static class ServiceEnvironment
    {
        private const uint TokenQuery = 8;

        /// <summary>
        /// Returns true if current process is running as service.
        /// </summary>
        public static bool IsRunningAsService
        {
            get
            {
                IntPtr processTokenHandle = IntPtr.Zero;
                try
                {
                    // A token that cannot be opened, or whose session id cannot be read, yields
                    // false instead of an exception.
                    if (!Advapi32.OpenProcessToken(Kernel32.GetCurrentProcess(), TokenQuery, out processTokenHandle))
                    {
                        return false;
                    }

                    // The buffer length of 4 matches the size of the uint session id it is written
                    // into.
                    if (!Advapi32.GetTokenInformation(processTokenHandle, Advapi32.TOKEN_INFORMATION_CLASS.TokenSessionId,
                        out uint sessionId, 4, out uint dwReturnLength))
                    {
                        return false;
                    }

                    return sessionId == 0;
                }
                finally
                {
                    // Only a token handle that was actually opened is closed.
                    if (processTokenHandle != IntPtr.Zero)
                    {
                        Kernel32.CloseHandle(processTokenHandle);
                    }
                }
            }
        }
    }
}
