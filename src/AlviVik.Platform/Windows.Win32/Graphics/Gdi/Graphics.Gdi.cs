using System;
using System.CodeDom.Compiler;
using System.Diagnostics;

namespace Windows.Win32.Graphics.Gdi;

/// <summary>
/// Represents a handle to a display monitor.
/// </summary>
[DebuggerDisplay("{Value}")]
[GeneratedCode("Microsoft.Windows.CsWin32", "0.3.367+6f33343024.RR")]
internal readonly unsafe struct HMONITOR : IEquatable<HMONITOR>
{
    internal readonly void* Value;

    internal HMONITOR(void* value) => Value = value;

    internal HMONITOR(IntPtr value) : this(value.ToPointer())
    {
    }

    internal static HMONITOR Null => default;

    internal bool IsNull => Value == null;

    public static implicit operator void*(HMONITOR value) => value.Value;

    public static explicit operator HMONITOR(void* value) => new HMONITOR(value);

    /// <summary>
    /// Determines whether the specified object is equal to this instance.
    /// </summary>
    /// <param name="obj">The object to compare with this instance.</param>
    /// <returns><see langword="true" /> if the specified object is equal to this instance; otherwise, <see langword="false" />.</returns>
    public override bool Equals(object? obj) => obj is HMONITOR other && Equals(other);

    /// <summary>
    /// Determines whether the specified <see cref="HMONITOR" /> is equal to this instance.
    /// </summary>
    /// <param name="other">The <see cref="HMONITOR" /> to compare with this instance.</param>
    /// <returns><see langword="true" /> if the specified <see cref="HMONITOR" /> is equal to this instance; otherwise, <see langword="false" />.</returns>
    public bool Equals(HMONITOR other) => Value == other.Value;

    /// <summary>
    /// Returns a hash code for the this instance.
    /// </summary>
    /// <returns>A hash code for this instance.</returns>
    public override int GetHashCode() => (int)Value;

    /// <summary>
    /// Returns the hexadecimal string representation of this instance.
    /// </summary>
    /// <returns>The hexadecimal string representation of this instance.</returns>
    public override string ToString() => $"0x{(nuint)Value:x}";

    /// <summary>
    /// Returns a value indicating whether this instance is equal to a specified <see cref="HMONITOR" /> value.
    /// </summary>
    /// <param name="left">A <see cref="HMONITOR" /> instance to compare.</param>
    /// <param name="right">A <see cref="HMONITOR" /> instance to compare with <paramref name="left" />.</param>
    /// <returns><see langword="true" /> if <paramref name="left" /> and this instance are equal; otherwise, <see langword="false" />.</returns>
    public static bool operator ==(HMONITOR left, HMONITOR right) => left.Value == right.Value;

    /// <summary>
    /// Returns a value indicating whether this instance is not equal to a specified <see cref="HMONITOR" /> value.
    /// </summary>
    /// <param name="left">A <see cref="HMONITOR" /> instance to compare.</param>
    /// <param name="right">A <see cref="HMONITOR" /> instance to compare with <paramref name="left" />.</param>
    /// <returns><see langword="true" /> if <paramref name="left" /> and this instance are not equal; otherwise, <see langword="false" />.</returns>
    public static bool operator !=(HMONITOR left, HMONITOR right) => !(left == right);

    public static implicit operator IntPtr(HMONITOR value) => new IntPtr(value.Value);

    public static explicit operator HMONITOR(IntPtr value) => new HMONITOR(value.ToPointer());

    public static explicit operator HMONITOR(UIntPtr value) => new HMONITOR(value.ToPointer());
}
