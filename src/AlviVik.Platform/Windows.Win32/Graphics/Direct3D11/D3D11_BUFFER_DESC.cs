/*
 * Describes a Direct3D 11 buffer, plus an eight-slot array of render-target blend descriptions, as
 * plain structs whose field order is the layout passed to native code. The buffer struct keeps its
 * three flag fields private behind pass-through properties, so the layout stays fixed while
 * callers use the enum names. The eight-slot struct holds its elements as consecutive fields and
 * exposes them as spans for indexing, copying and filling.
 */
using Windows.Win32.Graphics.Direct3D11;

namespace Windows.Win32.Graphics.Direct3D11;

[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.367+6f33343024.RR")]
internal struct D3D11_BUFFER_DESC
{
    internal uint ByteWidth;
    internal D3D11_USAGE Usage;
    private D3D11_BIND_FLAG _BindFlags;
    private D3D11_CPU_ACCESS_FLAG _CPUAccessFlags;
    private D3D11_RESOURCE_MISC_FLAG _MiscFlags;
    internal uint StructureByteStride;

    internal D3D11_BIND_FLAG BindFlags
    {
        get => _BindFlags;
        set => _BindFlags = value;
    }

    internal D3D11_CPU_ACCESS_FLAG CPUAccessFlags
    {
        get => _CPUAccessFlags;
        set => _CPUAccessFlags = value;
    }

    internal D3D11_RESOURCE_MISC_FLAG MiscFlags
    {
        get => _MiscFlags;
        set => _MiscFlags = value;
    }
}

/// <summary>
/// Eight adjacent fields form an inline array, and both span methods index from _0, so the fields
/// must stay in order with nothing between them.
/// </summary>
internal struct __D3D11_RENDER_TARGET_BLEND_DESC_8
{
    private const int SpanLength = 8;
    internal D3D11_RENDER_TARGET_BLEND_DESC _0;
    internal D3D11_RENDER_TARGET_BLEND_DESC _1;
    internal D3D11_RENDER_TARGET_BLEND_DESC _2;
    internal D3D11_RENDER_TARGET_BLEND_DESC _3;
    internal D3D11_RENDER_TARGET_BLEND_DESC _4;
    internal D3D11_RENDER_TARGET_BLEND_DESC _5;
    internal D3D11_RENDER_TARGET_BLEND_DESC _6;
    internal D3D11_RENDER_TARGET_BLEND_DESC _7;

    internal readonly int Length => SpanLength;

    [global::System.Diagnostics.CodeAnalysis.UnscopedRef]
    internal global::System.Span<D3D11_RENDER_TARGET_BLEND_DESC> AsSpan()
        => global::System.Runtime.InteropServices.MemoryMarshal.CreateSpan(ref _0, SpanLength);

    [global::System.Diagnostics.CodeAnalysis.UnscopedRef]
    internal readonly global::System.ReadOnlySpan<D3D11_RENDER_TARGET_BLEND_DESC> AsReadOnlySpan()
        => global::System.Runtime.InteropServices.MemoryMarshal.CreateReadOnlySpan(ref global::System.Runtime.CompilerServices.Unsafe.AsRef(in _0), SpanLength);

    /// <summary>
    /// SkipInit leaves the result uninitialized, so the tail is zeroed after the input is copied.
    /// For example, three elements fill _0 to _2 and _3 to _7 are cleared, while more than eight
    /// elements make CopyTo throw.
    /// </summary>
    public static implicit operator __D3D11_RENDER_TARGET_BLEND_DESC_8(ReadOnlySpan<D3D11_RENDER_TARGET_BLEND_DESC> value)
    {
        __D3D11_RENDER_TARGET_BLEND_DESC_8 @return;
        global::System.Runtime.CompilerServices.Unsafe.SkipInit(out @return);
        value.CopyTo(@return.AsSpan());
        int wholeArrayLength = value.Length;
        var s = @return.AsSpan();
        s.Slice(wholeArrayLength, 8 - wholeArrayLength).Clear();
        return @return;
    }
}
