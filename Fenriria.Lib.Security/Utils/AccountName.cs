/*
 * Turns a SID string into the account name it maps to on the local machine, using two native
 * lookups whose buffers are sized by a first probing call. The SID string is first converted to a
 * native SID, whose memory is released on every path, including thrown errors. Firewall's HTTP and
 * HTTPS setup pass the returned name as the user of each URL reservation.
 */
using Fenriria.Lib.Security.Logging;
using Fenriria.Lib.Security.Native;
using Fenriria.Lib.Security.Properties;
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace Fenriria.Lib.Security.Utils
{
    internal static class AccountName
    {
        public static string Translate(string accountSid)
        {
            if (string.IsNullOrEmpty(accountSid))
            {
                throw new ArgumentException(Resources.ERR_INVALID_PARAMETER, "accountSid");
            }

            IntPtr binarySid = IntPtr.Zero;
            try
            {
                if (!Advapi32.ConvertStringSidToSid(accountSid, out binarySid))
                {
                    throw new ArgumentException("Invalid sid '" + accountSid + "' specified.");
                }

                // Both size counters start at zero so the first lookup, given null buffers, only
                // reports the lengths it needs; a user length still zero after it means the lookup
                // failed outright.
                uint username = 0;
                uint domainName = 0;
                int ntstatus = 0;
                // first call queries the size of the strings required and returns ERROR_INSUFFICIENT_BUFFER, followed by a second call which passes in buffer of appropriate size
                Advapi32.LookupAccountSid(null, binarySid, null, ref username, null, ref domainName, out ntstatus);
                if (username == 0)
                {
                    int errorCode = Marshal.GetLastWin32Error();
                    throw new InvalidOperationException(string.Format("LookupAccountSid for sid '{0}' failed with error '{1}'.", accountSid, errorCode));
                }

                // One extra character of capacity leaves room for the terminator; the domain name
                // is fetched only because the call requires it and is never returned.
                StringBuilder userName = new StringBuilder(Convert.ToInt32(username + 1));
                StringBuilder domainNameUsed = new StringBuilder(Convert.ToInt32(domainName + 1));
                if (!Advapi32.LookupAccountSid(null, binarySid, userName, ref username, domainNameUsed, ref domainName, out ntstatus))
                {
                    int errorCode = Marshal.GetLastWin32Error();
                    throw new InvalidOperationException(string.Format("LookupAccountSid for sid '{0}' failed with error '{1}'.", accountSid, errorCode));
                }

                return userName.ToString();
            }
            finally
            {
                if (binarySid != IntPtr.Zero)
                {
                    Kernel32.LocalFree(binarySid);
                }
            }
        }
    }
}
