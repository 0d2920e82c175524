// Stand-in for the Windows interop that Microsoft.Windows.CsWin32 generates from the Win32
// metadata; the generator is not served here. Declares, in CsWin32's shape and namespaces, only
// the Direct3D and Direct3D 11 types, members and values the project's interop files use. COM interfaces
// list only the members those files call, so their vtables are not Windows' own; the code that
// reaches them runs on Windows only.

using global::System.Runtime.InteropServices;

namespace Windows.Win32.Graphics.Direct3D
{
    internal enum D3D_DRIVER_TYPE
    {
        D3D_DRIVER_TYPE_HARDWARE = 1,
    }

    internal enum D3D_FEATURE_LEVEL
    {
    }

    internal enum D3D_SRV_DIMENSION
    {
    }
}

namespace Windows.Win32.Graphics.Direct3D11
{
    [ComImport]
    [Guid("1841E5C8-16B0-489B-BCC8-44CFB0D5DEAE")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    internal interface ID3D11DeviceChild
    {
        [PreserveSig]
        void GetDevice(out ID3D11Device ppDevice);

        unsafe void GetPrivateData(Guid* guid, ref uint pDataSize, [Optional] void* pData);

        unsafe void SetPrivateData(Guid* guid, uint DataSize, [Optional] void* pData);

        unsafe void SetPrivateDataInterface(Guid* guid, [Optional, MarshalAs(UnmanagedType.IUnknown)] object? pData);
    }

    /// <summary>
    /// Windows' ID3D11Device has more members than are declared here. Ahead of CreateInputLayout it
    /// has CreateBuffer, CreateTexture1D, CreateTexture2D, CreateTexture3D and four view-creation
    /// methods. Ahead of CheckCounterInfo it has CheckFormatSupport and
    /// CheckMultisampleQualityLevels. At its end it has GetFeatureLevel through GetExceptionMode.
    /// Because those are missing, each member here sits in a lower vtable slot than its Windows
    /// counterpart.
    /// </summary>
    [ComImport]
    [Guid("DB6F6DDB-AC77-4E88-8253-819DF9BBF140")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    internal interface ID3D11Device
    {
        unsafe void CreateInputLayout(D3D11_INPUT_ELEMENT_DESC* pInputElementDescs, uint NumElements, void* pShaderBytecodeWithInputSignature, nuint BytecodeLength, [Optional] ID3D11InputLayout_unmanaged** ppInputLayout);

        unsafe void CreateVertexShader(void* pShaderBytecode, nuint BytecodeLength, [Optional] ID3D11ClassLinkage? pClassLinkage, [Optional] ID3D11VertexShader_unmanaged** ppVertexShader);

        unsafe void CreateGeometryShader(void* pShaderBytecode, nuint BytecodeLength, [Optional] ID3D11ClassLinkage? pClassLinkage, [Optional] ID3D11GeometryShader_unmanaged** ppGeometryShader);

        unsafe void CreateGeometryShaderWithStreamOutput(void* pShaderBytecode, nuint BytecodeLength, [Optional] D3D11_SO_DECLARATION_ENTRY* pSODeclaration, uint NumEntries, [Optional] uint* pBufferStrides, uint NumStrides, uint RasterizedStream, [Optional] ID3D11ClassLinkage? pClassLinkage, [Optional] ID3D11GeometryShader_unmanaged** ppGeometryShader);

        unsafe void CreatePixelShader(void* pShaderBytecode, nuint BytecodeLength, [Optional] ID3D11ClassLinkage? pClassLinkage, [Optional] ID3D11PixelShader_unmanaged** ppPixelShader);

        unsafe void CreateHullShader(void* pShaderBytecode, nuint BytecodeLength, [Optional] ID3D11ClassLinkage? pClassLinkage, [Optional] ID3D11HullShader_unmanaged** ppHullShader);

        unsafe void CreateDomainShader(void* pShaderBytecode, nuint BytecodeLength, [Optional] ID3D11ClassLinkage? pClassLinkage, [Optional] ID3D11DomainShader_unmanaged** ppDomainShader);

        unsafe void CreateComputeShader(void* pShaderBytecode, nuint BytecodeLength, [Optional] ID3D11ClassLinkage? pClassLinkage, [Optional] ID3D11ComputeShader_unmanaged** ppComputeShader);

        unsafe void CreateBlendState(D3D11_BLEND_DESC* pBlendStateDesc, [Optional] ID3D11BlendState_unmanaged** ppBlendState);

        unsafe void CreateDepthStencilState(D3D11_DEPTH_STENCIL_DESC* pDepthStencilDesc, [Optional] ID3D11DepthStencilState_unmanaged** ppDepthStencilState);

        unsafe void CreateRasterizerState(D3D11_RASTERIZER_DESC* pRasterizerDesc, [Optional] ID3D11RasterizerState_unmanaged** ppRasterizerState);

        unsafe void CreateSamplerState(D3D11_SAMPLER_DESC* pSamplerDesc, [Optional] ID3D11SamplerState_unmanaged** ppSamplerState);

        unsafe void CreateQuery(D3D11_QUERY_DESC* pQueryDesc, [Optional] ID3D11Query_unmanaged** ppQuery);

        unsafe void CreatePredicate(D3D11_QUERY_DESC* pPredicateDesc, [Optional] ID3D11Predicate_unmanaged** ppPredicate);

        unsafe void CreateCounter(D3D11_COUNTER_DESC* pCounterDesc, [Optional] ID3D11Counter_unmanaged** ppCounter);

        unsafe void CreateDeferredContext(uint ContextFlags, [Optional] ID3D11DeviceContext_unmanaged** ppDeferredContext);

        unsafe void OpenSharedResource(global::Windows.Win32.Foundation.HANDLE hResource, Guid* ReturnedInterface, out void* ppResource);

        [PreserveSig]
        unsafe void CheckCounterInfo(D3D11_COUNTER_INFO* pCounterInfo);

        unsafe void CheckCounter(D3D11_COUNTER_DESC* pDesc, D3D11_COUNTER_TYPE* pType, out uint pActiveCounters, [Optional] global::Windows.Win32.Foundation.PSTR szName, [Optional] uint* pNameLength, [Optional] global::Windows.Win32.Foundation.PSTR szUnits, [Optional] uint* pUnitsLength, [Optional] global::Windows.Win32.Foundation.PSTR szDescription, [Optional] uint* pDescriptionLength);

        unsafe void CheckFeatureSupport(D3D11_FEATURE Feature, void* pFeatureSupportData, uint FeatureSupportDataSize);

        unsafe void GetPrivateData(Guid* guid, ref uint pDataSize, [Optional] void* pData);

        unsafe void SetPrivateData(Guid* guid, uint DataSize, [Optional] void* pData);

        unsafe void SetPrivateDataInterface(Guid* guid, [Optional, MarshalAs(UnmanagedType.IUnknown)] object? pData);
    }

    /// <summary>
    /// This interface is empty here. Under .NET COM interop, a ComImport interface gets slots past
    /// IUnknown only for the members it redeclares, as ID3D11Asynchronous does. So this one exposes
    /// nothing, not even the ID3D11DeviceChild members. Windows' ID3D11DeviceContext has those
    /// members and many state and drawing methods.
    /// </summary>
    [ComImport]
    [Guid("C0BFA96C-E089-44FB-8EAF-26F8796190DA")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    internal interface ID3D11DeviceContext : ID3D11DeviceChild
    {
    }

    [ComImport]
    [Guid("4B35D0CD-1E15-4258-9C98-1B1333F6DD3B")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    internal interface ID3D11Asynchronous : ID3D11DeviceChild
    {
        [PreserveSig]
        new void GetDevice(out ID3D11Device ppDevice);

        new unsafe void GetPrivateData(Guid* guid, ref uint pDataSize, [Optional] void* pData);

        new unsafe void SetPrivateData(Guid* guid, uint DataSize, [Optional] void* pData);

        new unsafe void SetPrivateDataInterface(Guid* guid, [Optional, MarshalAs(UnmanagedType.IUnknown)] object? pData);

        [PreserveSig]
        uint GetDataSize();
    }

    [ComImport]
    [Guid("DDF57CBA-9543-46E4-A12B-F207A0FE7FED")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    internal interface ID3D11ClassLinkage : ID3D11DeviceChild
    {
    }

    [ComImport]
    [Guid("3015A308-DCBD-47AA-A747-192486D14D4A")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    internal interface ID3D11AuthenticatedChannel : ID3D11DeviceChild
    {
    }

    [ComImport]
    [Guid("9B32F9AD-BDCC-40A6-A39D-D5C865845720")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    internal interface ID3D11CryptoSession : ID3D11DeviceChild
    {
    }

    /// <summary>
    /// Only the vtable pointer is declared here, with none of the method wrappers that CsWin32
    /// generates on its *_unmanaged structs.
    /// </summary>
    internal unsafe struct ID3D11DeviceContext_unmanaged
    {
        private void** lpVtbl;
    }

    internal unsafe struct ID3D11Counter_unmanaged
    {
        private void** lpVtbl;
    }

    internal unsafe struct ID3D11DepthStencilState_unmanaged
    {
        private void** lpVtbl;
    }

    internal unsafe struct ID3D11VideoDecoderOutputView_unmanaged
    {
        private void** lpVtbl;
    }

    internal unsafe struct ID3D11VideoProcessorInputView_unmanaged
    {
        private void** lpVtbl;
    }

    internal unsafe struct ID3D11VideoProcessorOutputView_unmanaged
    {
        private void** lpVtbl;
    }

    internal enum D3D11_BLEND
    {
    }

    internal enum D3D11_COMPARISON_FUNC
    {
    }

    internal enum D3D11_DSV_DIMENSION
    {
    }

    internal enum D3D11_FILTER
    {
    }

    internal enum D3D11_QUERY
    {
    }

    internal enum D3D11_RTV_DIMENSION
    {
    }

    internal enum D3D11_STENCIL_OP
    {
    }

    internal enum D3D11_USAGE
    {
    }

    internal enum D3D11_FEATURE
    {
    }

    internal enum D3D11_VIDEO_PROCESSOR_FILTER
    {
    }

    internal enum D3D11_VIDEO_PROCESSOR_STEREO_FORMAT
    {
    }

    internal enum D3D11_VIDEO_PROCESSOR_STEREO_FLIP_MODE
    {
    }

    internal enum D3D11_VIDEO_PROCESSOR_ROTATION
    {
    }

    internal enum D3D11_VIDEO_PROCESSOR_OUTPUT_RATE
    {
    }

    internal enum D3D11_VIDEO_PROCESSOR_ALPHA_FILL_MODE
    {
    }

    internal enum D3D11_VIDEO_FRAME_FORMAT
    {
    }

    internal enum D3D11_VIDEO_DECODER_BUFFER_TYPE
    {
    }

    /// <summary>
    /// This struct is empty, so sizeof gives 1 here rather than the size of Windows' descriptor
    /// with its fields.
    /// </summary>
    internal struct D3D11_UNORDERED_ACCESS_VIEW_DESC
    {
    }

    internal struct D3D11_VIDEO_DECODER_DESC
    {
    }

    internal struct D3D11_VIDEO_DECODER_CONFIG
    {
    }

    internal struct D3D11_VIDEO_PROCESSOR_CONTENT_DESC
    {
    }

    internal struct D3D11_VIDEO_DECODER_OUTPUT_VIEW_DESC
    {
    }

    internal struct D3D11_VIDEO_COLOR
    {
    }

    internal struct D3D11_VIDEO_PROCESSOR_RATE_CONVERSION_CAPS
    {
    }

    internal struct D3D11_VIDEO_PROCESSOR_OUTPUT_VIEW_DESC
    {
    }

    internal struct D3D11_VIDEO_PROCESSOR_INPUT_VIEW_DESC
    {
    }

    internal struct D3D11_VIDEO_PROCESSOR_STREAM
    {
    }

    internal struct D3D11_VIDEO_DECODER_BUFFER_DESC
    {
    }

    internal struct D3D11_VIDEO_PROCESSOR_FILTER_RANGE
    {
    }

    internal struct D3D11_VIDEO_PROCESSOR_CUSTOM_RATE
    {
    }

    internal struct D3D11_VIDEO_PROCESSOR_CAPS
    {
    }

    internal struct D3D11_VIDEO_DECODER_EXTENSION
    {
    }

    internal struct D3D11_VIDEO_CONTENT_PROTECTION_CAPS
    {
    }
}
