namespace Windows.Win32;

/// <inheritdoc cref="ID3D11RasterizerState" />
[global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Windows.CsWin32", "0.3.367+6f33343024.RR")]
internal unsafe static partial class Graphics_Direct3D11_ID3D11RasterizerState_Extensions
{
    /// <inheritdoc cref="ID3D11RasterizerState.GetPrivateData(Guid*, ref uint, void*)" />
    internal static void GetPrivateData(
        this Windows.Win32.Graphics.Direct3D11.ID3D11RasterizerState @this
        , in global::System.Guid guid
        , ref uint pDataSize
        , [global::System.Runtime.InteropServices.OptionalAttribute] global::System.Span<byte> pData
    )
    {
        fixed (byte* pDataLocal = &pData.GetPinnableReference())
            fixed (global::System.Guid* guidLocal = &guid)
                @this.GetPrivateData(
                    guidLocal
                    , ref pDataSize
                    , pDataLocal
                );
    }

    /// <inheritdoc cref="ID3D11RasterizerState.SetPrivateData(Guid*, uint, void*)" />
    [global::System.Runtime.CompilerServices.OverloadResolutionPriority(1)]
    internal static void SetPrivateData(
        this Windows.Win32.Graphics.Direct3D11.ID3D11RasterizerState @this
        , in global::System.Guid guid
        , [global::System.Runtime.InteropServices.OptionalAttribute] global::System.ReadOnlySpan<byte> pData
    )
    {
        fixed (byte* pDataLocal = &pData.GetPinnableReference())
            fixed (global::System.Guid* guidLocal = &guid)
                @this.SetPrivateData(
                    guidLocal
                    , (uint)pData.Length
                    , pDataLocal
                );
    }

    /// <inheritdoc cref="ID3D11RasterizerState.SetPrivateDataInterface(Guid*, IUnknown)" />
    internal static void SetPrivateDataInterface(
        this Windows.Win32.Graphics.Direct3D11.ID3D11RasterizerState @this
        , in global::System.Guid guid
        , [global::System.Runtime.InteropServices.OptionalAttribute] object pData
    )
    {
        fixed (global::System.Guid* guidLocal = &guid)
            @this.SetPrivateDataInterface(
                guidLocal
                , pData
            );
    }

    /// <inheritdoc cref="ID3D11RasterizerState.GetDesc(D3D11_RASTERIZER_DESC*)" />
    internal static void GetDesc(
        this Windows.Win32.Graphics.Direct3D11.ID3D11RasterizerState @this
        , out Windows.Win32.Graphics.Direct3D11.D3D11_RASTERIZER_DESC pDesc
    )
    {
        fixed (Windows.Win32.Graphics.Direct3D11.D3D11_RASTERIZER_DESC* pDescLocal = &pDesc)
            @this.GetDesc(pDescLocal);
    }

}
