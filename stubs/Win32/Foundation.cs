// Stand-in for the Windows interop that Microsoft.Windows.CsWin32 generates from the Win32
// metadata; the generator is not served here. Declares, in CsWin32's shape and namespace, only
// what the project's interop files use: Windows.Win32.Foundation's handles, strings and results.

using global::System.Runtime.InteropServices;

namespace Windows.Win32.Foundation
{
    /// <summary>A COM result code; negative values are failures.</summary>
    internal readonly struct HRESULT
    {
        internal readonly int Value;

        internal HRESULT(int value) => this.Value = value;

        public static implicit operator int(HRESULT value) => value.Value;

        public static explicit operator HRESULT(int value) => new(value);

        /// <summary>Throws the exception that the runtime maps this failure to.</summary>
        internal HRESULT ThrowOnFailure()
        {
            Marshal.ThrowExceptionForHR(this.Value);
            return this;
        }
    }

    /// <summary>An NT status code; its top two bits carry the severity.</summary>
    internal readonly struct NTSTATUS
    {
        internal readonly int Value;

        internal NTSTATUS(int value) => this.Value = value;

        internal Severity SeverityCode => (Severity)(((uint)this.Value & 0xC0000000) >> 30);

        internal enum Severity
        {
            Success,
            Informational,
            Warning,
            Error,
        }
    }

    internal readonly struct HANDLE
    {
        internal readonly nint Value;

        internal HANDLE(nint value) => this.Value = value;

        public static explicit operator HANDLE(nint value) => new(value);
    }

    internal readonly struct HWND
    {
        internal readonly nint Value;
    }

    internal readonly struct HMODULE
    {
        internal readonly nint Value;
    }

    internal readonly unsafe struct PSTR
    {
        internal readonly byte* Value;
    }

    internal readonly unsafe struct PCSTR
    {
        internal readonly byte* Value;
    }

    internal readonly unsafe struct PWSTR
    {
        internal readonly char* Value;

        internal PWSTR(char* value) => this.Value = value;

        public static implicit operator PWSTR(char* value) => new(value);
    }

    internal readonly unsafe struct PCWSTR
    {
        internal readonly char* Value;

        internal PCWSTR(char* value) => this.Value = value;

        public static implicit operator PCWSTR(char* value) => new(value);
    }

    internal readonly struct VARIANT_BOOL
    {
        internal readonly short Value;
    }

    internal struct RECT
    {
        internal int left;
        internal int top;
        internal int right;
        internal int bottom;
    }

    internal struct SIZE
    {
        internal int cx;
        internal int cy;
    }
}
