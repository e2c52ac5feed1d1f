/*
 * Declares the CNG object release function and the key-spec value that marks a certificate key as
 * held by CNG.
 */
using System;
using System.Runtime.InteropServices;

namespace Fenriria.Lib.Security.Native
{
    internal static class Ncrypt
    {
        public const uint CERT_NCRYPT_KEY_SPEC = 0xffffffff; // 0xFFFFFFFF = 4294967295

        [DllImport("ncrypt.dll", CharSet = CharSet.Auto, SetLastError = true)]
        public static extern long NCryptFreeObject(IntPtr hObject);
    }
}
