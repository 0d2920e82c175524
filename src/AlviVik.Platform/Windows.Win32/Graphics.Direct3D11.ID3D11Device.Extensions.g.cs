using global::System.Runtime.CompilerServices;

namespace Windows.Win32;

/// <inheritdoc cref="ID3D11Device" />
[global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Windows.CsWin32", "0.3.367+6f33343024.RR")]
internal unsafe static partial class Graphics_Direct3D11_ID3D11Device_Extensions
{
    /// <inheritdoc cref="ID3D11Device.CreateInputLayout(D3D11_INPUT_ELEMENT_DESC*, uint, void*, nuint, out ID3D11InputLayout*)" />
    internal static void CreateInputLayout(
        this Windows.Win32.Graphics.Direct3D11.ID3D11Device @this
        , global::System.ReadOnlySpan<Windows.Win32.Graphics.Direct3D11.D3D11_INPUT_ELEMENT_DESC> pInputElementDescs
        , void* pShaderBytecodeWithInputSignature
        , nuint BytecodeLength
    )
    {
        fixed (Windows.Win32.Graphics.Direct3D11.D3D11_INPUT_ELEMENT_DESC* pInputElementDescsLocal = &pInputElementDescs.GetPinnableReference())
            @this.CreateInputLayout(
                pInputElementDescsLocal
                , (uint)pInputElementDescs.Length
                , pShaderBytecodeWithInputSignature
                , BytecodeLength
                , null
            );
    }

    /// <inheritdoc cref="ID3D11Device.CreateVertexShader(void*, nuint, ID3D11ClassLinkage, out ID3D11VertexShader*)" />
    [global::System.Runtime.CompilerServices.OverloadResolutionPriority(1)]
    internal static void CreateVertexShader(
        this Windows.Win32.Graphics.Direct3D11.ID3D11Device @this
        , void* pShaderBytecode
        , nuint BytecodeLength
        , [global::System.Runtime.InteropServices.OptionalAttribute] Windows.Win32.Graphics.Direct3D11.ID3D11ClassLinkage pClassLinkage
    )
        => @this.CreateVertexShader(
            pShaderBytecode
            , BytecodeLength
            , pClassLinkage
            , null
        );

    /// <inheritdoc cref="ID3D11Device.CreateGeometryShader(void*, nuint, ID3D11ClassLinkage, out ID3D11GeometryShader*)" />
    [global::System.Runtime.CompilerServices.OverloadResolutionPriority(1)]
    internal static void CreateGeometryShader(
        this Windows.Win32.Graphics.Direct3D11.ID3D11Device @this
        , void* pShaderBytecode
        , nuint BytecodeLength
        , [global::System.Runtime.InteropServices.OptionalAttribute] Windows.Win32.Graphics.Direct3D11.ID3D11ClassLinkage pClassLinkage
    )
        => @this.CreateGeometryShader(
            pShaderBytecode
            , BytecodeLength
            , pClassLinkage
            , null
        );

    /// <inheritdoc cref="ID3D11Device.CreateGeometryShaderWithStreamOutput(void*, nuint, D3D11_SO_DECLARATION_ENTRY*, uint, uint*, uint, uint, ID3D11ClassLinkage, out ID3D11GeometryShader*)" />
    internal static void CreateGeometryShaderWithStreamOutput(
        this Windows.Win32.Graphics.Direct3D11.ID3D11Device @this
        , void* pShaderBytecode
        , nuint BytecodeLength
        , [global::System.Runtime.InteropServices.OptionalAttribute] global::System.ReadOnlySpan<Windows.Win32.Graphics.Direct3D11.D3D11_SO_DECLARATION_ENTRY> pSODeclaration
        , [global::System.Runtime.InteropServices.OptionalAttribute] global::System.ReadOnlySpan<uint> pBufferStrides
        , uint RasterizedStream
        , [global::System.Runtime.InteropServices.OptionalAttribute] Windows.Win32.Graphics.Direct3D11.ID3D11ClassLinkage pClassLinkage
    )
    {
        fixed (uint* pBufferStridesLocal = &pBufferStrides.GetPinnableReference())
            fixed (Windows.Win32.Graphics.Direct3D11.D3D11_SO_DECLARATION_ENTRY* pSODeclarationLocal = &pSODeclaration.GetPinnableReference())
                @this.CreateGeometryShaderWithStreamOutput(
                    pShaderBytecode
                    , BytecodeLength
                    , pSODeclarationLocal
                    , (uint)pSODeclaration.Length
                    , pBufferStridesLocal
                    , (uint)pBufferStrides.Length
                    , RasterizedStream
                    , pClassLinkage
                    , null
                );
    }

    /// <inheritdoc cref="ID3D11Device.CreatePixelShader(void*, nuint, ID3D11ClassLinkage, out ID3D11PixelShader*)" />
    [global::System.Runtime.CompilerServices.OverloadResolutionPriority(1)]
    internal static void CreatePixelShader(
        this Windows.Win32.Graphics.Direct3D11.ID3D11Device @this
        , void* pShaderBytecode
        , nuint BytecodeLength
        , [global::System.Runtime.InteropServices.OptionalAttribute] Windows.Win32.Graphics.Direct3D11.ID3D11ClassLinkage pClassLinkage
    )
        => @this.CreatePixelShader(
            pShaderBytecode
            , BytecodeLength
            , pClassLinkage
            , null
        );

    /// <inheritdoc cref="ID3D11Device.CreateHullShader(void*, nuint, ID3D11ClassLinkage, out ID3D11HullShader*)" />
    [global::System.Runtime.CompilerServices.OverloadResolutionPriority(1)]
    internal static void CreateHullShader(
        this Windows.Win32.Graphics.Direct3D11.ID3D11Device @this
        , void* pShaderBytecode
        , nuint BytecodeLength
        , [global::System.Runtime.InteropServices.OptionalAttribute] Windows.Win32.Graphics.Direct3D11.ID3D11ClassLinkage pClassLinkage
    )
        => @this.CreateHullShader(
            pShaderBytecode
            , BytecodeLength
            , pClassLinkage
            , null
        );

    /// <inheritdoc cref="ID3D11Device.CreateDomainShader(void*, nuint, ID3D11ClassLinkage, out ID3D11DomainShader*)" />
    [global::System.Runtime.CompilerServices.OverloadResolutionPriority(1)]
    internal static void CreateDomainShader(
        this Windows.Win32.Graphics.Direct3D11.ID3D11Device @this
        , void* pShaderBytecode
        , nuint BytecodeLength
        , [global::System.Runtime.InteropServices.OptionalAttribute] Windows.Win32.Graphics.Direct3D11.ID3D11ClassLinkage pClassLinkage
    )
        => @this.CreateDomainShader(
            pShaderBytecode
            , BytecodeLength
            , pClassLinkage
            , null
        );

    /// <inheritdoc cref="ID3D11Device.CreateComputeShader(void*, nuint, ID3D11ClassLinkage, out ID3D11ComputeShader*)" />
    [global::System.Runtime.CompilerServices.OverloadResolutionPriority(1)]
    internal static void CreateComputeShader(
        this Windows.Win32.Graphics.Direct3D11.ID3D11Device @this
        , void* pShaderBytecode
        , nuint BytecodeLength
        , [global::System.Runtime.InteropServices.OptionalAttribute] Windows.Win32.Graphics.Direct3D11.ID3D11ClassLinkage pClassLinkage
    )
        => @this.CreateComputeShader(
            pShaderBytecode
            , BytecodeLength
            , pClassLinkage
            , null
        );

    /// <inheritdoc cref="ID3D11Device.CreateBlendState(D3D11_BLEND_DESC*, out ID3D11BlendState*)" />
    [global::System.Runtime.CompilerServices.OverloadResolutionPriority(1)]
    internal static void CreateBlendState(
        this Windows.Win32.Graphics.Direct3D11.ID3D11Device @this
        , in Windows.Win32.Graphics.Direct3D11.D3D11_BLEND_DESC pBlendStateDesc
    )
    {
        fixed (Windows.Win32.Graphics.Direct3D11.D3D11_BLEND_DESC* pBlendStateDescLocal = &pBlendStateDesc)
            @this.CreateBlendState(
                pBlendStateDescLocal
                , null
            );
    }

    /// <inheritdoc cref="ID3D11Device.CreateDepthStencilState(D3D11_DEPTH_STENCIL_DESC*, out ID3D11DepthStencilState*)" />
    [global::System.Runtime.CompilerServices.OverloadResolutionPriority(1)]
    internal static void CreateDepthStencilState(
        this Windows.Win32.Graphics.Direct3D11.ID3D11Device @this
        , in Windows.Win32.Graphics.Direct3D11.D3D11_DEPTH_STENCIL_DESC pDepthStencilDesc
    )
    {
        fixed (Windows.Win32.Graphics.Direct3D11.D3D11_DEPTH_STENCIL_DESC* pDepthStencilDescLocal = &pDepthStencilDesc)
            @this.CreateDepthStencilState(
                pDepthStencilDescLocal
                , null
            );
    }

    /// <inheritdoc cref="ID3D11Device.CreateRasterizerState(D3D11_RASTERIZER_DESC*, out ID3D11RasterizerState*)" />
    [global::System.Runtime.CompilerServices.OverloadResolutionPriority(1)]
    internal static void CreateRasterizerState(
        this Windows.Win32.Graphics.Direct3D11.ID3D11Device @this
        , in Windows.Win32.Graphics.Direct3D11.D3D11_RASTERIZER_DESC pRasterizerDesc
    )
    {
        fixed (Windows.Win32.Graphics.Direct3D11.D3D11_RASTERIZER_DESC* pRasterizerDescLocal = &pRasterizerDesc)
            @this.CreateRasterizerState(
                pRasterizerDescLocal
                , null
            );
    }

    /// <inheritdoc cref="ID3D11Device.CreateSamplerState(D3D11_SAMPLER_DESC*, out ID3D11SamplerState*)" />
    [global::System.Runtime.CompilerServices.OverloadResolutionPriority(1)]
    internal static void CreateSamplerState(
        this Windows.Win32.Graphics.Direct3D11.ID3D11Device @this
        , in Windows.Win32.Graphics.Direct3D11.D3D11_SAMPLER_DESC pSamplerDesc
    )
    {
        fixed (Windows.Win32.Graphics.Direct3D11.D3D11_SAMPLER_DESC* pSamplerDescLocal = &pSamplerDesc)
            @this.CreateSamplerState(
                pSamplerDescLocal
                , null
            );
    }

    /// <inheritdoc cref="ID3D11Device.CreateQuery(D3D11_QUERY_DESC*, out ID3D11Query*)" />
    [global::System.Runtime.CompilerServices.OverloadResolutionPriority(1)]
    internal static void CreateQuery(
        this Windows.Win32.Graphics.Direct3D11.ID3D11Device @this
        , in Windows.Win32.Graphics.Direct3D11.D3D11_QUERY_DESC pQueryDesc
    )
    {
        fixed (Windows.Win32.Graphics.Direct3D11.D3D11_QUERY_DESC* pQueryDescLocal = &pQueryDesc)
            @this.CreateQuery(
                pQueryDescLocal
                , null
            );
    }

    /// <inheritdoc cref="ID3D11Device.CreatePredicate(D3D11_QUERY_DESC*, out ID3D11Predicate*)" />
    [global::System.Runtime.CompilerServices.OverloadResolutionPriority(1)]
    internal static void CreatePredicate(
        this Windows.Win32.Graphics.Direct3D11.ID3D11Device @this
        , in Windows.Win32.Graphics.Direct3D11.D3D11_QUERY_DESC pPredicateDesc
    )
    {
        fixed (Windows.Win32.Graphics.Direct3D11.D3D11_QUERY_DESC* pPredicateDescLocal = &pPredicateDesc)
            @this.CreatePredicate(
                pPredicateDescLocal
                , null
            );
    }

    /// <inheritdoc cref="ID3D11Device.CreateCounter(D3D11_COUNTER_DESC*, out ID3D11Counter*)" />
    [global::System.Runtime.CompilerServices.OverloadResolutionPriority(1)]
    internal static void CreateCounter(
        this Windows.Win32.Graphics.Direct3D11.ID3D11Device @this
        , in Windows.Win32.Graphics.Direct3D11.D3D11_COUNTER_DESC pCounterDesc
    )
    {
        fixed (Windows.Win32.Graphics.Direct3D11.D3D11_COUNTER_DESC* pCounterDescLocal = &pCounterDesc)
            @this.CreateCounter(
                pCounterDescLocal
                , null
            );
    }

    /// <inheritdoc cref="ID3D11Device.CreateDeferredContext(uint, out ID3D11DeviceContext*)" />
    [global::System.Runtime.CompilerServices.OverloadResolutionPriority(1)]
    internal static void CreateDeferredContext(
        this Windows.Win32.Graphics.Direct3D11.ID3D11Device @this
        , uint ContextFlags
    )
        => @this.CreateDeferredContext(
            ContextFlags
            , null
        );

    /// <inheritdoc cref="ID3D11Device.OpenSharedResource(HANDLE, Guid*, out void*)" />
    [global::System.Runtime.CompilerServices.OverloadResolutionPriority(1)]
    internal static void OpenSharedResource<[global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMembers(global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicFields)] T>(
        this Windows.Win32.Graphics.Direct3D11.ID3D11Device @this
        , global::System.Runtime.InteropServices.SafeHandle hResource
        , out T ppResource
    )
        where T : class
    {
        bool hResource_gotRef = false;
        void* ppResource_local = default;
        try
        {
            Windows.Win32.Foundation.HANDLE __hResource_local;
            if (hResource != null)
            {
                hResource.DangerousAddRef(ref hResource_gotRef);
                __hResource_local = new Windows.Win32.Foundation.HANDLE(hResource.DangerousGetHandle());
            }
            else
            {
                throw new global::System.ArgumentNullException(nameof(hResource));
            }

            global::System.Guid ppResource__iid = ComOrWinRTObjectMarshaller.GetIID<T>();
            @this.OpenSharedResource(
                __hResource_local,
                &ppResource__iid,
                out ppResource_local
            );
            ppResource = (T)ComOrWinRTObjectMarshaller.ConvertToManaged((nint)ppResource_local);
        }
        finally
        {
            if (hResource_gotRef)
            {
                hResource.DangerousRelease();
            }

            if ((nuint)ppResource_local != 0u)
            {
                _ = global::System.Runtime.InteropServices.Marshal.Release((nint)ppResource_local);
            }
        }
    }

    /// <inheritdoc cref="ID3D11Device.CheckCounterInfo(D3D11_COUNTER_INFO*)" />
    internal static void CheckCounterInfo(
        this Windows.Win32.Graphics.Direct3D11.ID3D11Device @this
        , out Windows.Win32.Graphics.Direct3D11.D3D11_COUNTER_INFO pCounterInfo
    )
    {
        fixed (Windows.Win32.Graphics.Direct3D11.D3D11_COUNTER_INFO* pCounterInfoLocal = &pCounterInfo)
            @this.CheckCounterInfo(pCounterInfoLocal);
    }

    /// <inheritdoc cref="ID3D11Device.CheckCounter(D3D11_COUNTER_DESC*, D3D11_COUNTER_TYPE*, out uint, PSTR, uint*, PSTR, uint*, PSTR, uint*)" />
    internal static void CheckCounter(
        this Windows.Win32.Graphics.Direct3D11.ID3D11Device @this
        , in Windows.Win32.Graphics.Direct3D11.D3D11_COUNTER_DESC pDesc
        , out Windows.Win32.Graphics.Direct3D11.D3D11_COUNTER_TYPE pType
        , out uint pActiveCounters
        , [global::System.Runtime.InteropServices.OptionalAttribute] Windows.Win32.Foundation.PSTR szName
        , ref uint pNameLength
        , [global::System.Runtime.InteropServices.OptionalAttribute] Windows.Win32.Foundation.PSTR szUnits
        , ref uint pUnitsLength
        , [global::System.Runtime.InteropServices.OptionalAttribute] Windows.Win32.Foundation.PSTR szDescription
        , ref uint pDescriptionLength
    )
    {
        fixed (uint* pDescriptionLengthLocal = &pDescriptionLength)
            fixed (uint* pUnitsLengthLocal = &pUnitsLength)
                fixed (uint* pNameLengthLocal = &pNameLength)
                    fixed (Windows.Win32.Graphics.Direct3D11.D3D11_COUNTER_TYPE* pTypeLocal = &pType)
                        fixed (Windows.Win32.Graphics.Direct3D11.D3D11_COUNTER_DESC* pDescLocal = &pDesc)
                            @this.CheckCounter(
                                pDescLocal
                                , pTypeLocal
                                , out pActiveCounters
                                , szName
                                , pNameLengthLocal
                                , szUnits
                                , pUnitsLengthLocal
                                , szDescription
                                , pDescriptionLengthLocal
                            );
    }

    /// <inheritdoc cref="ID3D11Device.CheckCounter(D3D11_COUNTER_DESC*, D3D11_COUNTER_TYPE*, out uint, PSTR, uint*, PSTR, uint*, PSTR, uint*)" />
    internal static void CheckCounter(
        this Windows.Win32.Graphics.Direct3D11.ID3D11Device @this
        , in Windows.Win32.Graphics.Direct3D11.D3D11_COUNTER_DESC pDesc
        , out Windows.Win32.Graphics.Direct3D11.D3D11_COUNTER_TYPE pType
        , out uint pActiveCounters
        , [global::System.Runtime.InteropServices.OptionalAttribute] Windows.Win32.Foundation.PSTR szName
        , [global::System.Runtime.InteropServices.OptionalAttribute] Windows.Win32.Foundation.PSTR szUnits
        , [global::System.Runtime.InteropServices.OptionalAttribute] Windows.Win32.Foundation.PSTR szDescription
    )
    {
        fixed (Windows.Win32.Graphics.Direct3D11.D3D11_COUNTER_TYPE* pTypeLocal = &pType)
            fixed (Windows.Win32.Graphics.Direct3D11.D3D11_COUNTER_DESC* pDescLocal = &pDesc)
                @this.CheckCounter(
                    pDescLocal
                    , pTypeLocal
                    , out pActiveCounters
                    , szName
                    , null
                    , szUnits
                    , null
                    , szDescription
                    , null
                );
    }

    /// <inheritdoc cref="ID3D11Device.CheckFeatureSupport(D3D11_FEATURE, void*, uint)" />
    [global::System.Runtime.CompilerServices.OverloadResolutionPriority(1)]
    internal static void CheckFeatureSupport(
        this Windows.Win32.Graphics.Direct3D11.ID3D11Device @this
        , Windows.Win32.Graphics.Direct3D11.D3D11_FEATURE Feature
        , global::System.Span<byte> pFeatureSupportData
    )
    {
        fixed (byte* pFeatureSupportDataLocal = &pFeatureSupportData.GetPinnableReference())
            @this.CheckFeatureSupport(
                Feature
                , pFeatureSupportDataLocal
                , (uint)pFeatureSupportData.Length
            );
    }

    /// <inheritdoc cref="ID3D11Device.GetPrivateData(Guid*, ref uint, void*)" />
    internal static void GetPrivateData(
        this Windows.Win32.Graphics.Direct3D11.ID3D11Device @this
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

    /// <inheritdoc cref="ID3D11Device.SetPrivateData(Guid*, uint, void*)" />
    [global::System.Runtime.CompilerServices.OverloadResolutionPriority(1)]
    internal static void SetPrivateData(
        this Windows.Win32.Graphics.Direct3D11.ID3D11Device @this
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

    /// <inheritdoc cref="ID3D11Device.SetPrivateDataInterface(Guid*, IUnknown)" />
    internal static void SetPrivateDataInterface(
        this Windows.Win32.Graphics.Direct3D11.ID3D11Device @this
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

}
