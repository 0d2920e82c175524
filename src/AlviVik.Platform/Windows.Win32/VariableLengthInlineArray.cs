using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Windows.Win32;

/// <summary>
/// A variable length inline array. Access <see cref="AsSpan(int)"/> to treat it as a <see cref="Span{T}"/>.
/// </summary>
/// <typeparam name="T">The type of the elements in the array.</typeparam>
internal struct VariableLengthInlineArray<T>
    where T : unmanaged
{
    /// <summary>
    /// The first element of the underlying inline array.
    /// </summary>
    internal T e0;

    /// <summary>
    /// Gets a reference to the element at the specified index within the array.
    /// </summary>
    internal ref T this[int index]
    {
        // No bounds check is made, so index must fall within the elements the native memory
        // actually holds; only e0 is declared here.
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        [UnscopedRef]
        get => ref Unsafe.Add(ref e0, index);
    }

    /// <summary>
    /// Gets the underlying data as a span.
    /// </summary>
    /// <param name="length">The length of the native array.</param>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    [UnscopedRef]
    internal Span<T> AsSpan(int length)
    {
        // The span spans length elements from e0 unchecked, so length must match the native
        // element count.
        return MemoryMarshal.CreateSpan(ref e0, length);
    }
}
