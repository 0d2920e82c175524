/*
 * Packs a video processor colour-space description into one 32-bit word. Each property reads or
 * rewrites only its own bits through shifts and masks, leaving the others intact.
 */
using System.Runtime.CompilerServices;

namespace Windows.Win32.Graphics.Direct3D11;

[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.367+6f33343024.RR")]
internal struct D3D11_VIDEO_PROCESSOR_COLOR_SPACE
{
    /// <summary>
    /// Bit 0 holds Usage, bit 1 RGB_Range, bit 2 YCbCr_Matrix, bit 3 YCbCr_xvYCC, bits 4 and 5
    /// Nominal_Range, and bits 6 to 31 Reserved.
    /// </summary>
    internal uint _bitfield;

    internal bool Usage
    {
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        readonly get => (_bitfield & 0x1u) != 0;
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        set => _bitfield = value ? _bitfield | 0x1u : _bitfield & ~0x1u;
    }

    internal bool RGB_Range
    {
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        readonly get => (_bitfield & 0x2u) != 0;
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        set => _bitfield = value ? _bitfield | 0x2u : _bitfield & ~0x2u;
    }

    internal bool YCbCr_Matrix
    {
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        readonly get => (_bitfield & 0x4u) != 0;
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        set => _bitfield = value ? _bitfield | 0x4u : _bitfield & ~0x4u;
    }

    internal bool YCbCr_xvYCC
    {
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        readonly get => (_bitfield & 0x8u) != 0;
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        set => _bitfield = value ? _bitfield | 0x8u : _bitfield & ~0x8u;
    }

    internal byte Nominal_Range
    {
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        readonly get => (byte)((_bitfield >> 4) & 0x3u);
        // Clears bits 4 and 5 and writes the low two bits of value there. Setting 2 yields 0x20 in
        // those bits, while setting 5 is masked down to 1, so out-of-range values are truncated
        // without error.
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        set => _bitfield = (_bitfield & ~0x30u) | ((value & 0x3u) << 4);
    }

    internal uint Reserved
    {
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        readonly get => (_bitfield >> 6) & 0x3FFFFFFu;
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        set => _bitfield = (_bitfield & 0x3Fu) | ((value & 0x3FFFFFFu) << 6);
    }
}
