using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace IWshRuntimeLibrary
{
    /// <summary>
    /// Local COM type for the Windows Script Host shell, bound late through its DispId; only the
    /// shortcut factory is declared.
    /// </summary>
    [ComImport(), Guid("41904400-BE18-11D3-A28B-00104BD35090"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch), TypeIdentifier()]
    public interface WshShell
    {
        /// <summary>
        /// Creates the shortcut object for the given .lnk path; Save writes it.
        /// </summary>
        [return: MarshalAs(UnmanagedType.IDispatch)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [DispId(1002)]
        object CreateShortcut([In, MarshalAs(UnmanagedType.BStr)] string PathLink);
    }
}
