// Stand-in for the Windows interop that Microsoft.Windows.CsWin32 generates from the Win32
// metadata; the generator is not served here. Declares the helper its friendly COM overloads
// call to turn an interface type into its IID and a native pointer into a managed object.

using global::System.Runtime.InteropServices;

namespace Windows.Win32
{
    internal static class ComOrWinRTObjectMarshaller
    {
        internal static Guid GetIID<T>()
            where T : class => typeof(T).GUID;

        internal static object ConvertToManaged(nint pointer) =>
            pointer == 0 ? null! : Marshal.GetObjectForIUnknown(pointer);
    }
}
