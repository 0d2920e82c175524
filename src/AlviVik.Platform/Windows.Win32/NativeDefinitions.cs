/*
 * Defines single-field interop structs that keep native layouts while adding typed access. There
 * is a view over a trailing inline array of unknown length in native memory, and there are
 * wrappers for the Win32 BOOL, BSTR and CHAR values with conversions, equality and hex or string
 * formatting. Because each wrapper holds one field, it can stand in for the native type in
 * signatures and struct fields.
 */
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Windows.Win32
{
    /// <summary>
    /// Stands in for a trailing array whose size is known only at run time. Only e0 is declared,
    /// and later elements are reached by offset from it.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct VariableLengthInlineArray<T> where T : unmanaged
    {
        internal T e0;

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        [UnscopedRef]
        internal Span<T> AsSpan(int length)
        {
            // Does no bounds check: length is trusted and must not exceed the elements the native
            // allocation really holds.
            return MemoryMarshal.CreateSpan(ref this.e0, length);
        }

        internal ref T this[int index]
        {
            // Unsafe.Add offsets from e0 without checking the index. UnscopedRef lets the returned
            // reference point into this struct, so it must not outlive the struct's storage.
            [UnscopedRef]
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            get => ref Unsafe.Add(ref e0, index);
        }
    }
}

namespace Windows.Win32.Foundation
{
    [DebuggerDisplay("{Value}")]
    [global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.367+6f33343024.RR")]
    internal readonly struct BOOL : IEquatable<BOOL>
    {
        /// <summary>
        /// Raw four-byte value; the bool conversion treats every nonzero value as true.
        /// </summary>
        internal readonly int Value;

        internal BOOL(int value) => this.Value = value;

        public static implicit operator int(BOOL value) => value.Value;

        public static explicit operator BOOL(int value) => new BOOL(value);

        /// <summary>
        /// Compares raw values, so BOOL(1) and BOOL(2) are unequal even though both convert to
        /// true.
        /// </summary>
        public static bool operator ==(BOOL left, BOOL right) => left.Value == right.Value;

        public static bool operator !=(BOOL left, BOOL right) => !(left == right);

        public bool Equals(BOOL other) => this.Value == other.Value;

        public override bool Equals(object? obj) => obj is BOOL && this.Equals((BOOL)obj);

        public override int GetHashCode() => this.Value.GetHashCode();

        /// <summary>
        /// Shows the raw value in hex, so true made from a bool prints as 0x1.
        /// </summary>
        public override string ToString() => $"0x{Value:x}";

        internal BOOL(bool value) => this.Value = value ? 1 : 0;

        public static implicit operator bool(BOOL value) => value.Value != 0;

        public static implicit operator BOOL(bool value) => new BOOL(value);
    }

    [StructLayout(LayoutKind.Sequential)]
    [DebuggerDisplay("{Value}")]
    [global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.367+6f33343024.RR")]
    internal readonly unsafe struct BSTR : IEquatable<BSTR>
    {
        /// <summary>
        /// Points at the first character; the byte-length prefix sits in the four bytes just before
        /// it.
        /// </summary>
        internal readonly char* Value;
        internal BSTR(char* value) => this.Value = value;

        internal BSTR(nint value)
            : this((char*)value)
        {
        }

        public static implicit operator char*(BSTR value) => value.Value;

        public static explicit operator BSTR(char* value) => new BSTR(value);

        public static bool operator ==(BSTR left, BSTR right) => left.Value == right.Value;

        public static bool operator !=(BSTR left, BSTR right) => !(left == right);

        public bool Equals(BSTR other) => this.Value == other.Value;

        public override bool Equals(object? obj) => obj is BSTR && this.Equals((BSTR)obj);

        /// <summary>
        /// Truncates the pointer to int for hashing, while equality still compares the full
        /// pointer.
        /// </summary>
        public override int GetHashCode() => (int)this.Value;

        public override string? ToString()
        {
            return this.Value is null
                ? null
                : Marshal.PtrToStringBSTR((IntPtr)this.Value);
        }

        public static implicit operator IntPtr(BSTR value) => (IntPtr)value.Value;

        public static explicit operator BSTR(nint value) => new BSTR((char*)value.ToPointer());

        public static explicit operator BSTR(nuint value) => new BSTR((char*)value.ToPointer());

        /// <summary>
        /// Reads the byte-count prefix at index -1 and halves it, so a prefix of 10 gives 5
        /// characters. A null pointer gives 0 without touching memory.
        /// </summary>
        internal int Length => this.Value is not null ? (int)(((uint*)this.Value)[-1] / 2) : 0;

        /// <summary>
        /// Exposes the same characters as a span without copying, using the same prefix arithmetic.
        /// A null BSTR gives an empty span.
        /// </summary>
        public static implicit operator ReadOnlySpan<char>(BSTR bstr) => bstr.Value == null ? default : new ReadOnlySpan<char>(bstr.Value, (int)(((uint*)bstr.Value)[-1]) / 2);

        internal ReadOnlySpan<char> AsSpan() => this;
    }

    [StructLayout(LayoutKind.Sequential)]
    [DebuggerDisplay("{Value}")]
    [global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.367+6f33343024.RR")]
    internal readonly struct CHAR : IEquatable<CHAR>
    {
        /// <summary>
        /// Signed byte, so ToString shows negative values in two's complement: a Value of -1 prints
        /// as 0xff.
        /// </summary>
        internal readonly sbyte Value;
        internal CHAR(sbyte value) => this.Value = value;

        public static implicit operator sbyte(CHAR value) => value.Value;

        public static explicit operator CHAR(sbyte value) => new CHAR(value);

        public static bool operator ==(CHAR left, CHAR right) => left.Value == right.Value;

        public static bool operator !=(CHAR left, CHAR right) => !(left == right);

        public bool Equals(CHAR other) => this.Value == other.Value;

        public override bool Equals(object? obj) => obj is CHAR && this.Equals((CHAR)obj);

        public override int GetHashCode() => this.Value.GetHashCode();

        public override string ToString() => $"0x{Value:x}";
    }
}
