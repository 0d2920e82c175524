/*
 * Wraps a native media buffer so managed code can lock it and get a raw pointer to its bytes. The
 * struct holds only a vtable pointer, and each Lock overload pins its out arguments before
 * forwarding them to the pointer-taking Lock.
 */
using System;
using System.Runtime.InteropServices;

namespace Windows.Win32.Media.MediaFoundation;
[Guid("045FA593-8799-42B8-BC8D-8968C6453507")]
[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.367+6f33343024.RR")]
[global::System.Runtime.Versioning.SupportedOSPlatform("windows6.0.6000")]
internal partial struct IMFMediaBuffer_unmanaged : IComIID
{
    private unsafe void** lpVtbl;

    /// <summary>
    /// Same shape as the other QueryInterface wrappers: returns the HRESULT and releases the raw
    /// pointer after conversion.
    /// </summary>
    internal unsafe global::Windows.Win32.Foundation.HRESULT QueryInterface<[global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMembers(global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicFields)] T>(out T ppvObject) where T : class
    {
        void* ppvObject2 = default;
        try
        {
            Guid iid = ComOrWinRTObjectMarshaller.GetIID<T>();
            global::Windows.Win32.Foundation.HRESULT result = this.QueryInterface(&iid, &ppvObject2);
            ppvObject = (T)ComOrWinRTObjectMarshaller.ConvertToManaged((nint)ppvObject2);
            return result;
        }
        finally
        {
            if ((nuint)ppvObject2 != 0)
            {
                Marshal.Release((nint)ppvObject2);
            }
        }
    }

    /// <summary>
    /// Passes null for both length pointers, so only the data pointer comes back, and the caller
    /// must learn the valid length some other way.
    /// </summary>
    internal unsafe void Lock(out byte* ppbBuffer)
    {
        fixed (byte** ptr = &ppbBuffer)
        {
            this.Lock(ptr, null, null);
        }
    }

    /// <summary>
    /// The capacity and the count of valid bytes come back alongside the pointer. Reads beyond
    /// pcbCurrentLength leave the data, and reads beyond pcbMaxLength leave the buffer.
    /// </summary>
    [global::System.Runtime.CompilerServices.OverloadResolutionPriorityAttribute(1)]
    internal unsafe void Lock(out byte* ppbBuffer, out uint pcbMaxLength, out uint pcbCurrentLength)
    {
        fixed (uint* ptr = &pcbCurrentLength)
        {
            fixed (uint* ptr2 = &pcbMaxLength)
            {
                fixed (byte** ptr3 = &ppbBuffer)
                {
                    this.Lock(ptr3, ptr2, ptr);
                }
            }
        }
    }

    internal static readonly global::System.Guid IID_Guid = new global::System.Guid(0x045FA593u, 0x8799, 0x42B8, 0xBC, 0x8D, 0x89, 0x68, 0xC6, 0x45, 0x35, 0x07);
}
