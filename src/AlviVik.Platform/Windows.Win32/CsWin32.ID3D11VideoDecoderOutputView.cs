/*
 * Extension methods for ID3D11VideoDecoderOutputView that pin a GUID, a byte span or an out struct
 * and forward it to the interface member of the same name. Spans supply their own length except in
 * GetPrivateData, where the ref size is all the member sees. An empty span becomes a null pointer.
 */
using global::System;

using global::System.Diagnostics;
using global::System.Diagnostics.CodeAnalysis;
using global::System.Runtime.CompilerServices;
using global::System.Runtime.InteropServices;
using global::System.Runtime.InteropServices.Marshalling;

namespace Windows.Win32;

[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.367+6f33343024.RR")]
internal static unsafe class Graphics_Direct3D11_ID3D11VideoDecoderOutputView_Extensions
{
    internal static void GetPrivateData(this Windows.Win32.Graphics.Direct3D11.ID3D11VideoDecoderOutputView @this, in global::System.Guid guid, ref uint pDataSize, [Optional] global::System.Span<byte> pData)
    {
        fixed (byte* pData1 = &pData.GetPinnableReference())
        fixed (global::System.Guid* _guid_local = &guid)
        {
            @this.GetPrivateData(_guid_local, ref pDataSize, pData1);
        }
    }

    [OverloadResolutionPriority(1)]
    internal static void SetPrivateData(this Windows.Win32.Graphics.Direct3D11.ID3D11VideoDecoderOutputView @this, in global::System.Guid guid, [Optional] global::System.ReadOnlySpan<byte> pData)
    {
        fixed (byte* pData1 = &pData.GetPinnableReference())
        fixed (global::System.Guid* _guid_local = &guid)
        {
            @this.SetPrivateData(_guid_local, (uint)pData.Length, pData1);
        }
    }

    internal static void SetPrivateDataInterface(this Windows.Win32.Graphics.Direct3D11.ID3D11VideoDecoderOutputView @this, in global::System.Guid guid, [Optional] object pData)
    {
        fixed (global::System.Guid* _guid_local = &guid)
        {
            @this.SetPrivateDataInterface(_guid_local, pData);
        }
    }

    /// <summary>
    /// Pins the out descriptor so the member writes the view description directly into the caller's
    /// variable.
    /// </summary>
    internal static void GetDesc(this Windows.Win32.Graphics.Direct3D11.ID3D11VideoDecoderOutputView @this, out Windows.Win32.Graphics.Direct3D11.D3D11_VIDEO_DECODER_OUTPUT_VIEW_DESC pDesc)
    {
        fixed (Windows.Win32.Graphics.Direct3D11.D3D11_VIDEO_DECODER_OUTPUT_VIEW_DESC* _pDesc_local = &pDesc)
        {
            @this.GetDesc(_pDesc_local);
        }
    }
}
