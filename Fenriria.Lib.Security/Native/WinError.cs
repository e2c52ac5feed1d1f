/*
 * Win32 error codes the library compares against last-error results.
 */
namespace Fenriria.Lib.Security.Native
{
    internal static class WinError
    {
        public const int ERROR_INSUFFICIENT_BUFFER = 122;
        public const int ERROR_MORE_DATA = 234;
    }
}
