// Stand-in for the Windows interop that Microsoft.Windows.CsWin32 generates from the Win32
// metadata; the generator is not served here. The project's interop files hold only the friendly
// half of these *_unmanaged structs; this is the raw half, in CsWin32's shape: only the vtable
// calls that friendly half makes, and the IID it names. The slots are Windows' own.

using global::System.Runtime.CompilerServices;
using Windows.Win32.Foundation;
using Windows.Win32.System.Com;

namespace Windows.Win32.Graphics.Direct3D11
{
    internal unsafe partial struct ID3D11Asynchronous_unmanaged
    {
        /// <summary>
        /// Only QueryInterface and the private-data calls are declared here. The Windows interface
        /// also has AddRef and Release in slots 1 and 2, GetDevice in slot 3 and GetDataSize in
        /// slot 7, and this stub gives none of them a method. Code that calls them does not compile
        /// against it.
        /// </summary>
        static ref readonly Guid IComIID.Guid => ref IID_Guid;

        internal HRESULT QueryInterface(Guid* riid, void** ppvObject)
        {
            return ((delegate* unmanaged[Stdcall]<ID3D11Asynchronous_unmanaged*, Guid*, void**, HRESULT>)lpVtbl[0])((ID3D11Asynchronous_unmanaged*)Unsafe.AsPointer(ref this), riid, ppvObject);
        }

        internal void GetPrivateData(Guid* guid, ref uint pDataSize, void* pData)
        {
            fixed (uint* pDataSizeLocal = &pDataSize)
            {
                ((delegate* unmanaged[Stdcall]<ID3D11Asynchronous_unmanaged*, Guid*, uint*, void*, HRESULT>)lpVtbl[4])((ID3D11Asynchronous_unmanaged*)Unsafe.AsPointer(ref this), guid, pDataSizeLocal, pData).ThrowOnFailure();
            }
        }

        internal void SetPrivateData(Guid* guid, uint DataSize, void* pData)
        {
            ((delegate* unmanaged[Stdcall]<ID3D11Asynchronous_unmanaged*, Guid*, uint, void*, HRESULT>)lpVtbl[5])((ID3D11Asynchronous_unmanaged*)Unsafe.AsPointer(ref this), guid, DataSize, pData).ThrowOnFailure();
        }

        internal void SetPrivateDataInterface(Guid* guid, IUnknown* pData)
        {
            ((delegate* unmanaged[Stdcall]<ID3D11Asynchronous_unmanaged*, Guid*, IUnknown*, HRESULT>)lpVtbl[6])((ID3D11Asynchronous_unmanaged*)Unsafe.AsPointer(ref this), guid, pData).ThrowOnFailure();
        }
    }

    internal unsafe partial struct ID3D11BlendState_unmanaged
    {
        /// <summary>
        /// The blend state declares QueryInterface, the private-data calls and GetDesc in slot 7.
        /// AddRef, Release and GetDevice, in slots 1 to 3 of the Windows interface, have no method
        /// here.
        /// </summary>
        static ref readonly Guid IComIID.Guid => ref IID_Guid;

        internal HRESULT QueryInterface(Guid* riid, void** ppvObject)
        {
            return ((delegate* unmanaged[Stdcall]<ID3D11BlendState_unmanaged*, Guid*, void**, HRESULT>)lpVtbl[0])((ID3D11BlendState_unmanaged*)Unsafe.AsPointer(ref this), riid, ppvObject);
        }

        internal void GetPrivateData(Guid* guid, ref uint pDataSize, void* pData)
        {
            fixed (uint* pDataSizeLocal = &pDataSize)
            {
                ((delegate* unmanaged[Stdcall]<ID3D11BlendState_unmanaged*, Guid*, uint*, void*, HRESULT>)lpVtbl[4])((ID3D11BlendState_unmanaged*)Unsafe.AsPointer(ref this), guid, pDataSizeLocal, pData).ThrowOnFailure();
            }
        }

        internal void SetPrivateData(Guid* guid, uint DataSize, void* pData)
        {
            ((delegate* unmanaged[Stdcall]<ID3D11BlendState_unmanaged*, Guid*, uint, void*, HRESULT>)lpVtbl[5])((ID3D11BlendState_unmanaged*)Unsafe.AsPointer(ref this), guid, DataSize, pData).ThrowOnFailure();
        }

        internal void SetPrivateDataInterface(Guid* guid, IUnknown* pData)
        {
            ((delegate* unmanaged[Stdcall]<ID3D11BlendState_unmanaged*, Guid*, IUnknown*, HRESULT>)lpVtbl[6])((ID3D11BlendState_unmanaged*)Unsafe.AsPointer(ref this), guid, pData).ThrowOnFailure();
        }

        internal void GetDesc(D3D11_BLEND_DESC* pDesc)
        {
            ((delegate* unmanaged[Stdcall]<ID3D11BlendState_unmanaged*, D3D11_BLEND_DESC*, void>)lpVtbl[7])((ID3D11BlendState_unmanaged*)Unsafe.AsPointer(ref this), pDesc);
        }
    }

    internal unsafe partial struct ID3D11Buffer_unmanaged
    {
        /// <summary>
        /// The buffer skips slots 8 and 9 of the Windows interface, SetEvictionPriority and
        /// GetEvictionPriority, so GetDesc is read straight from slot 10. Like the other structs in
        /// this stub, it leaves out AddRef, Release and GetDevice.
        /// </summary>
        static ref readonly Guid IComIID.Guid => ref IID_Guid;

        internal HRESULT QueryInterface(Guid* riid, void** ppvObject)
        {
            return ((delegate* unmanaged[Stdcall]<ID3D11Buffer_unmanaged*, Guid*, void**, HRESULT>)lpVtbl[0])((ID3D11Buffer_unmanaged*)Unsafe.AsPointer(ref this), riid, ppvObject);
        }

        internal void GetPrivateData(Guid* guid, ref uint pDataSize, void* pData)
        {
            fixed (uint* pDataSizeLocal = &pDataSize)
            {
                ((delegate* unmanaged[Stdcall]<ID3D11Buffer_unmanaged*, Guid*, uint*, void*, HRESULT>)lpVtbl[4])((ID3D11Buffer_unmanaged*)Unsafe.AsPointer(ref this), guid, pDataSizeLocal, pData).ThrowOnFailure();
            }
        }

        internal void SetPrivateData(Guid* guid, uint DataSize, void* pData)
        {
            ((delegate* unmanaged[Stdcall]<ID3D11Buffer_unmanaged*, Guid*, uint, void*, HRESULT>)lpVtbl[5])((ID3D11Buffer_unmanaged*)Unsafe.AsPointer(ref this), guid, DataSize, pData).ThrowOnFailure();
        }

        internal void SetPrivateDataInterface(Guid* guid, IUnknown* pData)
        {
            ((delegate* unmanaged[Stdcall]<ID3D11Buffer_unmanaged*, Guid*, IUnknown*, HRESULT>)lpVtbl[6])((ID3D11Buffer_unmanaged*)Unsafe.AsPointer(ref this), guid, pData).ThrowOnFailure();
        }

        internal void GetType(D3D11_RESOURCE_DIMENSION* pResourceDimension)
        {
            ((delegate* unmanaged[Stdcall]<ID3D11Buffer_unmanaged*, D3D11_RESOURCE_DIMENSION*, void>)lpVtbl[7])((ID3D11Buffer_unmanaged*)Unsafe.AsPointer(ref this), pResourceDimension);
        }

        internal void GetDesc(D3D11_BUFFER_DESC* pDesc)
        {
            ((delegate* unmanaged[Stdcall]<ID3D11Buffer_unmanaged*, D3D11_BUFFER_DESC*, void>)lpVtbl[10])((ID3D11Buffer_unmanaged*)Unsafe.AsPointer(ref this), pDesc);
        }
    }

    internal unsafe partial struct ID3D11ClassInstance_unmanaged
    {
        /// <summary>
        /// In the Windows interface, GetClassLinkage sits in slot 7, before GetDesc, and
        /// GetInstanceName and GetTypeName follow in slots 9 and 10. None of these three has a
        /// method in this stub.
        /// </summary>
        static ref readonly Guid IComIID.Guid => ref IID_Guid;

        internal HRESULT QueryInterface(Guid* riid, void** ppvObject)
        {
            return ((delegate* unmanaged[Stdcall]<ID3D11ClassInstance_unmanaged*, Guid*, void**, HRESULT>)lpVtbl[0])((ID3D11ClassInstance_unmanaged*)Unsafe.AsPointer(ref this), riid, ppvObject);
        }

        internal void GetPrivateData(Guid* guid, ref uint pDataSize, void* pData)
        {
            fixed (uint* pDataSizeLocal = &pDataSize)
            {
                ((delegate* unmanaged[Stdcall]<ID3D11ClassInstance_unmanaged*, Guid*, uint*, void*, HRESULT>)lpVtbl[4])((ID3D11ClassInstance_unmanaged*)Unsafe.AsPointer(ref this), guid, pDataSizeLocal, pData).ThrowOnFailure();
            }
        }

        internal void SetPrivateData(Guid* guid, uint DataSize, void* pData)
        {
            ((delegate* unmanaged[Stdcall]<ID3D11ClassInstance_unmanaged*, Guid*, uint, void*, HRESULT>)lpVtbl[5])((ID3D11ClassInstance_unmanaged*)Unsafe.AsPointer(ref this), guid, DataSize, pData).ThrowOnFailure();
        }

        internal void SetPrivateDataInterface(Guid* guid, IUnknown* pData)
        {
            ((delegate* unmanaged[Stdcall]<ID3D11ClassInstance_unmanaged*, Guid*, IUnknown*, HRESULT>)lpVtbl[6])((ID3D11ClassInstance_unmanaged*)Unsafe.AsPointer(ref this), guid, pData).ThrowOnFailure();
        }

        internal void GetDesc(D3D11_CLASS_INSTANCE_DESC* pDesc)
        {
            ((delegate* unmanaged[Stdcall]<ID3D11ClassInstance_unmanaged*, D3D11_CLASS_INSTANCE_DESC*, void>)lpVtbl[8])((ID3D11ClassInstance_unmanaged*)Unsafe.AsPointer(ref this), pDesc);
        }
    }

    internal unsafe partial struct ID3D11ClassLinkage_unmanaged
    {
        /// <summary>
        /// The class linkage keeps only QueryInterface and the private-data calls. GetClassInstance
        /// and CreateClassInstance, in slots 7 and 8 of the Windows interface, are absent.
        /// </summary>
        static ref readonly Guid IComIID.Guid => ref IID_Guid;

        internal HRESULT QueryInterface(Guid* riid, void** ppvObject)
        {
            return ((delegate* unmanaged[Stdcall]<ID3D11ClassLinkage_unmanaged*, Guid*, void**, HRESULT>)lpVtbl[0])((ID3D11ClassLinkage_unmanaged*)Unsafe.AsPointer(ref this), riid, ppvObject);
        }

        internal void GetPrivateData(Guid* guid, ref uint pDataSize, void* pData)
        {
            fixed (uint* pDataSizeLocal = &pDataSize)
            {
                ((delegate* unmanaged[Stdcall]<ID3D11ClassLinkage_unmanaged*, Guid*, uint*, void*, HRESULT>)lpVtbl[4])((ID3D11ClassLinkage_unmanaged*)Unsafe.AsPointer(ref this), guid, pDataSizeLocal, pData).ThrowOnFailure();
            }
        }

        internal void SetPrivateData(Guid* guid, uint DataSize, void* pData)
        {
            ((delegate* unmanaged[Stdcall]<ID3D11ClassLinkage_unmanaged*, Guid*, uint, void*, HRESULT>)lpVtbl[5])((ID3D11ClassLinkage_unmanaged*)Unsafe.AsPointer(ref this), guid, DataSize, pData).ThrowOnFailure();
        }

        internal void SetPrivateDataInterface(Guid* guid, IUnknown* pData)
        {
            ((delegate* unmanaged[Stdcall]<ID3D11ClassLinkage_unmanaged*, Guid*, IUnknown*, HRESULT>)lpVtbl[6])((ID3D11ClassLinkage_unmanaged*)Unsafe.AsPointer(ref this), guid, pData).ThrowOnFailure();
        }
    }

    internal unsafe partial struct ID3D11CommandList_unmanaged
    {
        static ref readonly Guid IComIID.Guid => ref IID_Guid;

        internal HRESULT QueryInterface(Guid* riid, void** ppvObject)
        {
            return ((delegate* unmanaged[Stdcall]<ID3D11CommandList_unmanaged*, Guid*, void**, HRESULT>)lpVtbl[0])((ID3D11CommandList_unmanaged*)Unsafe.AsPointer(ref this), riid, ppvObject);
        }

        internal void GetPrivateData(Guid* guid, ref uint pDataSize, void* pData)
        {
            fixed (uint* pDataSizeLocal = &pDataSize)
            {
                ((delegate* unmanaged[Stdcall]<ID3D11CommandList_unmanaged*, Guid*, uint*, void*, HRESULT>)lpVtbl[4])((ID3D11CommandList_unmanaged*)Unsafe.AsPointer(ref this), guid, pDataSizeLocal, pData).ThrowOnFailure();
            }
        }

        internal void SetPrivateData(Guid* guid, uint DataSize, void* pData)
        {
            ((delegate* unmanaged[Stdcall]<ID3D11CommandList_unmanaged*, Guid*, uint, void*, HRESULT>)lpVtbl[5])((ID3D11CommandList_unmanaged*)Unsafe.AsPointer(ref this), guid, DataSize, pData).ThrowOnFailure();
        }

        internal void SetPrivateDataInterface(Guid* guid, IUnknown* pData)
        {
            ((delegate* unmanaged[Stdcall]<ID3D11CommandList_unmanaged*, Guid*, IUnknown*, HRESULT>)lpVtbl[6])((ID3D11CommandList_unmanaged*)Unsafe.AsPointer(ref this), guid, pData).ThrowOnFailure();
        }
    }

    internal unsafe partial struct ID3D11ComputeShader_unmanaged
    {
        static ref readonly Guid IComIID.Guid => ref IID_Guid;

        internal HRESULT QueryInterface(Guid* riid, void** ppvObject)
        {
            return ((delegate* unmanaged[Stdcall]<ID3D11ComputeShader_unmanaged*, Guid*, void**, HRESULT>)lpVtbl[0])((ID3D11ComputeShader_unmanaged*)Unsafe.AsPointer(ref this), riid, ppvObject);
        }

        internal void GetPrivateData(Guid* guid, ref uint pDataSize, void* pData)
        {
            fixed (uint* pDataSizeLocal = &pDataSize)
            {
                ((delegate* unmanaged[Stdcall]<ID3D11ComputeShader_unmanaged*, Guid*, uint*, void*, HRESULT>)lpVtbl[4])((ID3D11ComputeShader_unmanaged*)Unsafe.AsPointer(ref this), guid, pDataSizeLocal, pData).ThrowOnFailure();
            }
        }

        internal void SetPrivateData(Guid* guid, uint DataSize, void* pData)
        {
            ((delegate* unmanaged[Stdcall]<ID3D11ComputeShader_unmanaged*, Guid*, uint, void*, HRESULT>)lpVtbl[5])((ID3D11ComputeShader_unmanaged*)Unsafe.AsPointer(ref this), guid, DataSize, pData).ThrowOnFailure();
        }

        internal void SetPrivateDataInterface(Guid* guid, IUnknown* pData)
        {
            ((delegate* unmanaged[Stdcall]<ID3D11ComputeShader_unmanaged*, Guid*, IUnknown*, HRESULT>)lpVtbl[6])((ID3D11ComputeShader_unmanaged*)Unsafe.AsPointer(ref this), guid, pData).ThrowOnFailure();
        }
    }

    internal unsafe partial struct ID3D11Device_unmanaged
    {
        /// <summary>
        /// The device declares a sparse set of slots: 0, 11, 14, 20 to 26, 28 and 31 to 36.
        /// CreateBuffer, the texture, view and most shader creators (slots 3 to 10, 12, 13 and 15
        /// to 19) have no method here. Neither do CreateDeferredContext, CheckFormatSupport,
        /// CheckMultisampleQualityLevels, and everything from GetFeatureLevel in slot 37 on,
        /// including GetImmediateContext.
        /// </summary>
        static ref readonly Guid IComIID.Guid => ref IID_Guid;

        internal HRESULT QueryInterface(Guid* riid, void** ppvObject)
        {
            return ((delegate* unmanaged[Stdcall]<ID3D11Device_unmanaged*, Guid*, void**, HRESULT>)lpVtbl[0])((ID3D11Device_unmanaged*)Unsafe.AsPointer(ref this), riid, ppvObject);
        }

        internal void CreateInputLayout(D3D11_INPUT_ELEMENT_DESC* pInputElementDescs, uint NumElements, void* pShaderBytecodeWithInputSignature, nuint BytecodeLength, out ID3D11InputLayout_unmanaged* ppInputLayout)
        {
            fixed (ID3D11InputLayout_unmanaged** ppInputLayoutLocal = &ppInputLayout)
            {
                ((delegate* unmanaged[Stdcall]<ID3D11Device_unmanaged*, D3D11_INPUT_ELEMENT_DESC*, uint, void*, nuint, ID3D11InputLayout_unmanaged**, HRESULT>)lpVtbl[11])((ID3D11Device_unmanaged*)Unsafe.AsPointer(ref this), pInputElementDescs, NumElements, pShaderBytecodeWithInputSignature, BytecodeLength, ppInputLayoutLocal).ThrowOnFailure();
            }
        }

        internal void CreateGeometryShaderWithStreamOutput(void* pShaderBytecode, nuint BytecodeLength, D3D11_SO_DECLARATION_ENTRY* pSODeclaration, uint NumEntries, uint* pBufferStrides, uint NumStrides, uint RasterizedStream, ID3D11ClassLinkage_unmanaged* pClassLinkage, out ID3D11GeometryShader_unmanaged* ppGeometryShader)
        {
            fixed (ID3D11GeometryShader_unmanaged** ppGeometryShaderLocal = &ppGeometryShader)
            {
                ((delegate* unmanaged[Stdcall]<ID3D11Device_unmanaged*, void*, nuint, D3D11_SO_DECLARATION_ENTRY*, uint, uint*, uint, uint, ID3D11ClassLinkage_unmanaged*, ID3D11GeometryShader_unmanaged**, HRESULT>)lpVtbl[14])((ID3D11Device_unmanaged*)Unsafe.AsPointer(ref this), pShaderBytecode, BytecodeLength, pSODeclaration, NumEntries, pBufferStrides, NumStrides, RasterizedStream, pClassLinkage, ppGeometryShaderLocal).ThrowOnFailure();
            }
        }

        internal void CreateBlendState(D3D11_BLEND_DESC* pBlendStateDesc, out ID3D11BlendState_unmanaged* ppBlendState)
        {
            fixed (ID3D11BlendState_unmanaged** ppBlendStateLocal = &ppBlendState)
            {
                ((delegate* unmanaged[Stdcall]<ID3D11Device_unmanaged*, D3D11_BLEND_DESC*, ID3D11BlendState_unmanaged**, HRESULT>)lpVtbl[20])((ID3D11Device_unmanaged*)Unsafe.AsPointer(ref this), pBlendStateDesc, ppBlendStateLocal).ThrowOnFailure();
            }
        }

        internal void CreateDepthStencilState(D3D11_DEPTH_STENCIL_DESC* pDepthStencilDesc, out ID3D11DepthStencilState_unmanaged* ppDepthStencilState)
        {
            fixed (ID3D11DepthStencilState_unmanaged** ppDepthStencilStateLocal = &ppDepthStencilState)
            {
                ((delegate* unmanaged[Stdcall]<ID3D11Device_unmanaged*, D3D11_DEPTH_STENCIL_DESC*, ID3D11DepthStencilState_unmanaged**, HRESULT>)lpVtbl[21])((ID3D11Device_unmanaged*)Unsafe.AsPointer(ref this), pDepthStencilDesc, ppDepthStencilStateLocal).ThrowOnFailure();
            }
        }

        internal void CreateRasterizerState(D3D11_RASTERIZER_DESC* pRasterizerDesc, out ID3D11RasterizerState_unmanaged* ppRasterizerState)
        {
            fixed (ID3D11RasterizerState_unmanaged** ppRasterizerStateLocal = &ppRasterizerState)
            {
                ((delegate* unmanaged[Stdcall]<ID3D11Device_unmanaged*, D3D11_RASTERIZER_DESC*, ID3D11RasterizerState_unmanaged**, HRESULT>)lpVtbl[22])((ID3D11Device_unmanaged*)Unsafe.AsPointer(ref this), pRasterizerDesc, ppRasterizerStateLocal).ThrowOnFailure();
            }
        }

        internal void CreateSamplerState(D3D11_SAMPLER_DESC* pSamplerDesc, out ID3D11SamplerState_unmanaged* ppSamplerState)
        {
            fixed (ID3D11SamplerState_unmanaged** ppSamplerStateLocal = &ppSamplerState)
            {
                ((delegate* unmanaged[Stdcall]<ID3D11Device_unmanaged*, D3D11_SAMPLER_DESC*, ID3D11SamplerState_unmanaged**, HRESULT>)lpVtbl[23])((ID3D11Device_unmanaged*)Unsafe.AsPointer(ref this), pSamplerDesc, ppSamplerStateLocal).ThrowOnFailure();
            }
        }

        internal void CreateQuery(D3D11_QUERY_DESC* pQueryDesc, out ID3D11Query_unmanaged* ppQuery)
        {
            fixed (ID3D11Query_unmanaged** ppQueryLocal = &ppQuery)
            {
                ((delegate* unmanaged[Stdcall]<ID3D11Device_unmanaged*, D3D11_QUERY_DESC*, ID3D11Query_unmanaged**, HRESULT>)lpVtbl[24])((ID3D11Device_unmanaged*)Unsafe.AsPointer(ref this), pQueryDesc, ppQueryLocal).ThrowOnFailure();
            }
        }

        internal void CreatePredicate(D3D11_QUERY_DESC* pPredicateDesc, out ID3D11Predicate_unmanaged* ppPredicate)
        {
            fixed (ID3D11Predicate_unmanaged** ppPredicateLocal = &ppPredicate)
            {
                ((delegate* unmanaged[Stdcall]<ID3D11Device_unmanaged*, D3D11_QUERY_DESC*, ID3D11Predicate_unmanaged**, HRESULT>)lpVtbl[25])((ID3D11Device_unmanaged*)Unsafe.AsPointer(ref this), pPredicateDesc, ppPredicateLocal).ThrowOnFailure();
            }
        }

        internal void CreateCounter(D3D11_COUNTER_DESC* pCounterDesc, out ID3D11Counter_unmanaged* ppCounter)
        {
            fixed (ID3D11Counter_unmanaged** ppCounterLocal = &ppCounter)
            {
                ((delegate* unmanaged[Stdcall]<ID3D11Device_unmanaged*, D3D11_COUNTER_DESC*, ID3D11Counter_unmanaged**, HRESULT>)lpVtbl[26])((ID3D11Device_unmanaged*)Unsafe.AsPointer(ref this), pCounterDesc, ppCounterLocal).ThrowOnFailure();
            }
        }

        internal void OpenSharedResource(HANDLE hResource, Guid* ReturnedInterface, void** ppResource)
        {
            ((delegate* unmanaged[Stdcall]<ID3D11Device_unmanaged*, HANDLE, Guid*, void**, HRESULT>)lpVtbl[28])((ID3D11Device_unmanaged*)Unsafe.AsPointer(ref this), hResource, ReturnedInterface, ppResource).ThrowOnFailure();
        }

        internal void CheckCounterInfo(D3D11_COUNTER_INFO* pCounterInfo)
        {
            ((delegate* unmanaged[Stdcall]<ID3D11Device_unmanaged*, D3D11_COUNTER_INFO*, void>)lpVtbl[31])((ID3D11Device_unmanaged*)Unsafe.AsPointer(ref this), pCounterInfo);
        }

        internal void CheckCounter(D3D11_COUNTER_DESC* pDesc, D3D11_COUNTER_TYPE* pType, out uint pActiveCounters, PSTR szName, uint* pNameLength, PSTR szUnits, uint* pUnitsLength, PSTR szDescription, uint* pDescriptionLength)
        {
            fixed (uint* pActiveCountersLocal = &pActiveCounters)
            {
                ((delegate* unmanaged[Stdcall]<ID3D11Device_unmanaged*, D3D11_COUNTER_DESC*, D3D11_COUNTER_TYPE*, uint*, PSTR, uint*, PSTR, uint*, PSTR, uint*, HRESULT>)lpVtbl[32])((ID3D11Device_unmanaged*)Unsafe.AsPointer(ref this), pDesc, pType, pActiveCountersLocal, szName, pNameLength, szUnits, pUnitsLength, szDescription, pDescriptionLength).ThrowOnFailure();
            }
        }

        internal void CheckFeatureSupport(D3D11_FEATURE Feature, void* pFeatureSupportData, uint FeatureSupportDataSize)
        {
            ((delegate* unmanaged[Stdcall]<ID3D11Device_unmanaged*, D3D11_FEATURE, void*, uint, HRESULT>)lpVtbl[33])((ID3D11Device_unmanaged*)Unsafe.AsPointer(ref this), Feature, pFeatureSupportData, FeatureSupportDataSize).ThrowOnFailure();
        }

        /// <summary>
        /// The device's private-data calls sit in slots 34 to 36, not 4 to 6, because the Windows
        /// device interface does not share the device-child layout that the other structs here
        /// follow.
        /// </summary>
        internal void GetPrivateData(Guid* guid, ref uint pDataSize, void* pData)
        {
            fixed (uint* pDataSizeLocal = &pDataSize)
            {
                ((delegate* unmanaged[Stdcall]<ID3D11Device_unmanaged*, Guid*, uint*, void*, HRESULT>)lpVtbl[34])((ID3D11Device_unmanaged*)Unsafe.AsPointer(ref this), guid, pDataSizeLocal, pData).ThrowOnFailure();
            }
        }

        internal void SetPrivateData(Guid* guid, uint DataSize, void* pData)
        {
            ((delegate* unmanaged[Stdcall]<ID3D11Device_unmanaged*, Guid*, uint, void*, HRESULT>)lpVtbl[35])((ID3D11Device_unmanaged*)Unsafe.AsPointer(ref this), guid, DataSize, pData).ThrowOnFailure();
        }

        internal void SetPrivateDataInterface(Guid* guid, IUnknown* pData)
        {
            ((delegate* unmanaged[Stdcall]<ID3D11Device_unmanaged*, Guid*, IUnknown*, HRESULT>)lpVtbl[36])((ID3D11Device_unmanaged*)Unsafe.AsPointer(ref this), guid, pData).ThrowOnFailure();
        }
    }

    internal unsafe partial struct ID3D11DomainShader_unmanaged
    {
        static ref readonly Guid IComIID.Guid => ref IID_Guid;

        internal HRESULT QueryInterface(Guid* riid, void** ppvObject)
        {
            return ((delegate* unmanaged[Stdcall]<ID3D11DomainShader_unmanaged*, Guid*, void**, HRESULT>)lpVtbl[0])((ID3D11DomainShader_unmanaged*)Unsafe.AsPointer(ref this), riid, ppvObject);
        }

        internal void GetPrivateData(Guid* guid, ref uint pDataSize, void* pData)
        {
            fixed (uint* pDataSizeLocal = &pDataSize)
            {
                ((delegate* unmanaged[Stdcall]<ID3D11DomainShader_unmanaged*, Guid*, uint*, void*, HRESULT>)lpVtbl[4])((ID3D11DomainShader_unmanaged*)Unsafe.AsPointer(ref this), guid, pDataSizeLocal, pData).ThrowOnFailure();
            }
        }

        internal void SetPrivateData(Guid* guid, uint DataSize, void* pData)
        {
            ((delegate* unmanaged[Stdcall]<ID3D11DomainShader_unmanaged*, Guid*, uint, void*, HRESULT>)lpVtbl[5])((ID3D11DomainShader_unmanaged*)Unsafe.AsPointer(ref this), guid, DataSize, pData).ThrowOnFailure();
        }

        internal void SetPrivateDataInterface(Guid* guid, IUnknown* pData)
        {
            ((delegate* unmanaged[Stdcall]<ID3D11DomainShader_unmanaged*, Guid*, IUnknown*, HRESULT>)lpVtbl[6])((ID3D11DomainShader_unmanaged*)Unsafe.AsPointer(ref this), guid, pData).ThrowOnFailure();
        }
    }

    internal unsafe partial struct ID3D11GeometryShader_unmanaged
    {
        static ref readonly Guid IComIID.Guid => ref IID_Guid;

        internal HRESULT QueryInterface(Guid* riid, void** ppvObject)
        {
            return ((delegate* unmanaged[Stdcall]<ID3D11GeometryShader_unmanaged*, Guid*, void**, HRESULT>)lpVtbl[0])((ID3D11GeometryShader_unmanaged*)Unsafe.AsPointer(ref this), riid, ppvObject);
        }

        internal void GetPrivateData(Guid* guid, ref uint pDataSize, void* pData)
        {
            fixed (uint* pDataSizeLocal = &pDataSize)
            {
                ((delegate* unmanaged[Stdcall]<ID3D11GeometryShader_unmanaged*, Guid*, uint*, void*, HRESULT>)lpVtbl[4])((ID3D11GeometryShader_unmanaged*)Unsafe.AsPointer(ref this), guid, pDataSizeLocal, pData).ThrowOnFailure();
            }
        }

        internal void SetPrivateData(Guid* guid, uint DataSize, void* pData)
        {
            ((delegate* unmanaged[Stdcall]<ID3D11GeometryShader_unmanaged*, Guid*, uint, void*, HRESULT>)lpVtbl[5])((ID3D11GeometryShader_unmanaged*)Unsafe.AsPointer(ref this), guid, DataSize, pData).ThrowOnFailure();
        }

        internal void SetPrivateDataInterface(Guid* guid, IUnknown* pData)
        {
            ((delegate* unmanaged[Stdcall]<ID3D11GeometryShader_unmanaged*, Guid*, IUnknown*, HRESULT>)lpVtbl[6])((ID3D11GeometryShader_unmanaged*)Unsafe.AsPointer(ref this), guid, pData).ThrowOnFailure();
        }
    }

    internal unsafe partial struct ID3D11HullShader_unmanaged
    {
        static ref readonly Guid IComIID.Guid => ref IID_Guid;

        internal HRESULT QueryInterface(Guid* riid, void** ppvObject)
        {
            return ((delegate* unmanaged[Stdcall]<ID3D11HullShader_unmanaged*, Guid*, void**, HRESULT>)lpVtbl[0])((ID3D11HullShader_unmanaged*)Unsafe.AsPointer(ref this), riid, ppvObject);
        }

        internal void GetPrivateData(Guid* guid, ref uint pDataSize, void* pData)
        {
            fixed (uint* pDataSizeLocal = &pDataSize)
            {
                ((delegate* unmanaged[Stdcall]<ID3D11HullShader_unmanaged*, Guid*, uint*, void*, HRESULT>)lpVtbl[4])((ID3D11HullShader_unmanaged*)Unsafe.AsPointer(ref this), guid, pDataSizeLocal, pData).ThrowOnFailure();
            }
        }

        internal void SetPrivateData(Guid* guid, uint DataSize, void* pData)
        {
            ((delegate* unmanaged[Stdcall]<ID3D11HullShader_unmanaged*, Guid*, uint, void*, HRESULT>)lpVtbl[5])((ID3D11HullShader_unmanaged*)Unsafe.AsPointer(ref this), guid, DataSize, pData).ThrowOnFailure();
        }

        internal void SetPrivateDataInterface(Guid* guid, IUnknown* pData)
        {
            ((delegate* unmanaged[Stdcall]<ID3D11HullShader_unmanaged*, Guid*, IUnknown*, HRESULT>)lpVtbl[6])((ID3D11HullShader_unmanaged*)Unsafe.AsPointer(ref this), guid, pData).ThrowOnFailure();
        }
    }

    internal unsafe partial struct ID3D11InputLayout_unmanaged
    {
        static ref readonly Guid IComIID.Guid => ref IID_Guid;

        internal HRESULT QueryInterface(Guid* riid, void** ppvObject)
        {
            return ((delegate* unmanaged[Stdcall]<ID3D11InputLayout_unmanaged*, Guid*, void**, HRESULT>)lpVtbl[0])((ID3D11InputLayout_unmanaged*)Unsafe.AsPointer(ref this), riid, ppvObject);
        }

        internal void GetPrivateData(Guid* guid, ref uint pDataSize, void* pData)
        {
            fixed (uint* pDataSizeLocal = &pDataSize)
            {
                ((delegate* unmanaged[Stdcall]<ID3D11InputLayout_unmanaged*, Guid*, uint*, void*, HRESULT>)lpVtbl[4])((ID3D11InputLayout_unmanaged*)Unsafe.AsPointer(ref this), guid, pDataSizeLocal, pData).ThrowOnFailure();
            }
        }

        internal void SetPrivateData(Guid* guid, uint DataSize, void* pData)
        {
            ((delegate* unmanaged[Stdcall]<ID3D11InputLayout_unmanaged*, Guid*, uint, void*, HRESULT>)lpVtbl[5])((ID3D11InputLayout_unmanaged*)Unsafe.AsPointer(ref this), guid, DataSize, pData).ThrowOnFailure();
        }

        internal void SetPrivateDataInterface(Guid* guid, IUnknown* pData)
        {
            ((delegate* unmanaged[Stdcall]<ID3D11InputLayout_unmanaged*, Guid*, IUnknown*, HRESULT>)lpVtbl[6])((ID3D11InputLayout_unmanaged*)Unsafe.AsPointer(ref this), guid, pData).ThrowOnFailure();
        }
    }

    internal unsafe partial struct ID3D11PixelShader_unmanaged
    {
        static ref readonly Guid IComIID.Guid => ref IID_Guid;

        internal HRESULT QueryInterface(Guid* riid, void** ppvObject)
        {
            return ((delegate* unmanaged[Stdcall]<ID3D11PixelShader_unmanaged*, Guid*, void**, HRESULT>)lpVtbl[0])((ID3D11PixelShader_unmanaged*)Unsafe.AsPointer(ref this), riid, ppvObject);
        }

        internal void GetPrivateData(Guid* guid, ref uint pDataSize, void* pData)
        {
            fixed (uint* pDataSizeLocal = &pDataSize)
            {
                ((delegate* unmanaged[Stdcall]<ID3D11PixelShader_unmanaged*, Guid*, uint*, void*, HRESULT>)lpVtbl[4])((ID3D11PixelShader_unmanaged*)Unsafe.AsPointer(ref this), guid, pDataSizeLocal, pData).ThrowOnFailure();
            }
        }

        internal void SetPrivateData(Guid* guid, uint DataSize, void* pData)
        {
            ((delegate* unmanaged[Stdcall]<ID3D11PixelShader_unmanaged*, Guid*, uint, void*, HRESULT>)lpVtbl[5])((ID3D11PixelShader_unmanaged*)Unsafe.AsPointer(ref this), guid, DataSize, pData).ThrowOnFailure();
        }

        internal void SetPrivateDataInterface(Guid* guid, IUnknown* pData)
        {
            ((delegate* unmanaged[Stdcall]<ID3D11PixelShader_unmanaged*, Guid*, IUnknown*, HRESULT>)lpVtbl[6])((ID3D11PixelShader_unmanaged*)Unsafe.AsPointer(ref this), guid, pData).ThrowOnFailure();
        }
    }

    internal unsafe partial struct ID3D11Predicate_unmanaged
    {
        /// <summary>
        /// The predicate reads GetDesc from slot 8. Slot 7 is GetDataSize in the Windows interface,
        /// and this stub gives it no method.
        /// </summary>
        static ref readonly Guid IComIID.Guid => ref IID_Guid;

        internal HRESULT QueryInterface(Guid* riid, void** ppvObject)
        {
            return ((delegate* unmanaged[Stdcall]<ID3D11Predicate_unmanaged*, Guid*, void**, HRESULT>)lpVtbl[0])((ID3D11Predicate_unmanaged*)Unsafe.AsPointer(ref this), riid, ppvObject);
        }

        internal void GetPrivateData(Guid* guid, ref uint pDataSize, void* pData)
        {
            fixed (uint* pDataSizeLocal = &pDataSize)
            {
                ((delegate* unmanaged[Stdcall]<ID3D11Predicate_unmanaged*, Guid*, uint*, void*, HRESULT>)lpVtbl[4])((ID3D11Predicate_unmanaged*)Unsafe.AsPointer(ref this), guid, pDataSizeLocal, pData).ThrowOnFailure();
            }
        }

        internal void SetPrivateData(Guid* guid, uint DataSize, void* pData)
        {
            ((delegate* unmanaged[Stdcall]<ID3D11Predicate_unmanaged*, Guid*, uint, void*, HRESULT>)lpVtbl[5])((ID3D11Predicate_unmanaged*)Unsafe.AsPointer(ref this), guid, DataSize, pData).ThrowOnFailure();
        }

        internal void SetPrivateDataInterface(Guid* guid, IUnknown* pData)
        {
            ((delegate* unmanaged[Stdcall]<ID3D11Predicate_unmanaged*, Guid*, IUnknown*, HRESULT>)lpVtbl[6])((ID3D11Predicate_unmanaged*)Unsafe.AsPointer(ref this), guid, pData).ThrowOnFailure();
        }

        internal void GetDesc(D3D11_QUERY_DESC* pDesc)
        {
            ((delegate* unmanaged[Stdcall]<ID3D11Predicate_unmanaged*, D3D11_QUERY_DESC*, void>)lpVtbl[8])((ID3D11Predicate_unmanaged*)Unsafe.AsPointer(ref this), pDesc);
        }
    }

    internal unsafe partial struct ID3D11Query_unmanaged
    {
        /// <summary>
        /// The query shows the same gap as the predicate: GetDataSize in slot 7 of the Windows
        /// interface is not declared, and neither are AddRef, Release or GetDevice.
        /// </summary>
        static ref readonly Guid IComIID.Guid => ref IID_Guid;

        internal HRESULT QueryInterface(Guid* riid, void** ppvObject)
        {
            return ((delegate* unmanaged[Stdcall]<ID3D11Query_unmanaged*, Guid*, void**, HRESULT>)lpVtbl[0])((ID3D11Query_unmanaged*)Unsafe.AsPointer(ref this), riid, ppvObject);
        }

        internal void GetPrivateData(Guid* guid, ref uint pDataSize, void* pData)
        {
            fixed (uint* pDataSizeLocal = &pDataSize)
            {
                ((delegate* unmanaged[Stdcall]<ID3D11Query_unmanaged*, Guid*, uint*, void*, HRESULT>)lpVtbl[4])((ID3D11Query_unmanaged*)Unsafe.AsPointer(ref this), guid, pDataSizeLocal, pData).ThrowOnFailure();
            }
        }

        internal void SetPrivateData(Guid* guid, uint DataSize, void* pData)
        {
            ((delegate* unmanaged[Stdcall]<ID3D11Query_unmanaged*, Guid*, uint, void*, HRESULT>)lpVtbl[5])((ID3D11Query_unmanaged*)Unsafe.AsPointer(ref this), guid, DataSize, pData).ThrowOnFailure();
        }

        internal void SetPrivateDataInterface(Guid* guid, IUnknown* pData)
        {
            ((delegate* unmanaged[Stdcall]<ID3D11Query_unmanaged*, Guid*, IUnknown*, HRESULT>)lpVtbl[6])((ID3D11Query_unmanaged*)Unsafe.AsPointer(ref this), guid, pData).ThrowOnFailure();
        }

        internal void GetDesc(D3D11_QUERY_DESC* pDesc)
        {
            ((delegate* unmanaged[Stdcall]<ID3D11Query_unmanaged*, D3D11_QUERY_DESC*, void>)lpVtbl[8])((ID3D11Query_unmanaged*)Unsafe.AsPointer(ref this), pDesc);
        }
    }

    internal unsafe partial struct ID3D11RasterizerState_unmanaged
    {
        static ref readonly Guid IComIID.Guid => ref IID_Guid;

        internal HRESULT QueryInterface(Guid* riid, void** ppvObject)
        {
            return ((delegate* unmanaged[Stdcall]<ID3D11RasterizerState_unmanaged*, Guid*, void**, HRESULT>)lpVtbl[0])((ID3D11RasterizerState_unmanaged*)Unsafe.AsPointer(ref this), riid, ppvObject);
        }

        internal void GetPrivateData(Guid* guid, ref uint pDataSize, void* pData)
        {
            fixed (uint* pDataSizeLocal = &pDataSize)
            {
                ((delegate* unmanaged[Stdcall]<ID3D11RasterizerState_unmanaged*, Guid*, uint*, void*, HRESULT>)lpVtbl[4])((ID3D11RasterizerState_unmanaged*)Unsafe.AsPointer(ref this), guid, pDataSizeLocal, pData).ThrowOnFailure();
            }
        }

        internal void SetPrivateData(Guid* guid, uint DataSize, void* pData)
        {
            ((delegate* unmanaged[Stdcall]<ID3D11RasterizerState_unmanaged*, Guid*, uint, void*, HRESULT>)lpVtbl[5])((ID3D11RasterizerState_unmanaged*)Unsafe.AsPointer(ref this), guid, DataSize, pData).ThrowOnFailure();
        }

        internal void SetPrivateDataInterface(Guid* guid, IUnknown* pData)
        {
            ((delegate* unmanaged[Stdcall]<ID3D11RasterizerState_unmanaged*, Guid*, IUnknown*, HRESULT>)lpVtbl[6])((ID3D11RasterizerState_unmanaged*)Unsafe.AsPointer(ref this), guid, pData).ThrowOnFailure();
        }

        internal void GetDesc(D3D11_RASTERIZER_DESC* pDesc)
        {
            ((delegate* unmanaged[Stdcall]<ID3D11RasterizerState_unmanaged*, D3D11_RASTERIZER_DESC*, void>)lpVtbl[7])((ID3D11RasterizerState_unmanaged*)Unsafe.AsPointer(ref this), pDesc);
        }
    }

    internal unsafe partial struct ID3D11RenderTargetView_unmanaged
    {
        /// <summary>
        /// For the render target view, GetResource in slot 7 of the Windows interface has no method
        /// here; only GetDesc in slot 8 is declared. The same holds for the shader resource and
        /// unordered access views below.
        /// </summary>
        static ref readonly Guid IComIID.Guid => ref IID_Guid;

        internal HRESULT QueryInterface(Guid* riid, void** ppvObject)
        {
            return ((delegate* unmanaged[Stdcall]<ID3D11RenderTargetView_unmanaged*, Guid*, void**, HRESULT>)lpVtbl[0])((ID3D11RenderTargetView_unmanaged*)Unsafe.AsPointer(ref this), riid, ppvObject);
        }

        internal void GetPrivateData(Guid* guid, ref uint pDataSize, void* pData)
        {
            fixed (uint* pDataSizeLocal = &pDataSize)
            {
                ((delegate* unmanaged[Stdcall]<ID3D11RenderTargetView_unmanaged*, Guid*, uint*, void*, HRESULT>)lpVtbl[4])((ID3D11RenderTargetView_unmanaged*)Unsafe.AsPointer(ref this), guid, pDataSizeLocal, pData).ThrowOnFailure();
            }
        }

        internal void SetPrivateData(Guid* guid, uint DataSize, void* pData)
        {
            ((delegate* unmanaged[Stdcall]<ID3D11RenderTargetView_unmanaged*, Guid*, uint, void*, HRESULT>)lpVtbl[5])((ID3D11RenderTargetView_unmanaged*)Unsafe.AsPointer(ref this), guid, DataSize, pData).ThrowOnFailure();
        }

        internal void SetPrivateDataInterface(Guid* guid, IUnknown* pData)
        {
            ((delegate* unmanaged[Stdcall]<ID3D11RenderTargetView_unmanaged*, Guid*, IUnknown*, HRESULT>)lpVtbl[6])((ID3D11RenderTargetView_unmanaged*)Unsafe.AsPointer(ref this), guid, pData).ThrowOnFailure();
        }

        internal void GetDesc(D3D11_RENDER_TARGET_VIEW_DESC* pDesc)
        {
            ((delegate* unmanaged[Stdcall]<ID3D11RenderTargetView_unmanaged*, D3D11_RENDER_TARGET_VIEW_DESC*, void>)lpVtbl[8])((ID3D11RenderTargetView_unmanaged*)Unsafe.AsPointer(ref this), pDesc);
        }
    }

    internal unsafe partial struct ID3D11Resource_unmanaged
    {
        /// <summary>
        /// The resource declares GetType in slot 7 but not SetEvictionPriority or
        /// GetEvictionPriority in slots 8 and 9 of the Windows interface.
        /// </summary>
        static ref readonly Guid IComIID.Guid => ref IID_Guid;

        internal HRESULT QueryInterface(Guid* riid, void** ppvObject)
        {
            return ((delegate* unmanaged[Stdcall]<ID3D11Resource_unmanaged*, Guid*, void**, HRESULT>)lpVtbl[0])((ID3D11Resource_unmanaged*)Unsafe.AsPointer(ref this), riid, ppvObject);
        }

        internal void GetPrivateData(Guid* guid, ref uint pDataSize, void* pData)
        {
            fixed (uint* pDataSizeLocal = &pDataSize)
            {
                ((delegate* unmanaged[Stdcall]<ID3D11Resource_unmanaged*, Guid*, uint*, void*, HRESULT>)lpVtbl[4])((ID3D11Resource_unmanaged*)Unsafe.AsPointer(ref this), guid, pDataSizeLocal, pData).ThrowOnFailure();
            }
        }

        internal void SetPrivateData(Guid* guid, uint DataSize, void* pData)
        {
            ((delegate* unmanaged[Stdcall]<ID3D11Resource_unmanaged*, Guid*, uint, void*, HRESULT>)lpVtbl[5])((ID3D11Resource_unmanaged*)Unsafe.AsPointer(ref this), guid, DataSize, pData).ThrowOnFailure();
        }

        internal void SetPrivateDataInterface(Guid* guid, IUnknown* pData)
        {
            ((delegate* unmanaged[Stdcall]<ID3D11Resource_unmanaged*, Guid*, IUnknown*, HRESULT>)lpVtbl[6])((ID3D11Resource_unmanaged*)Unsafe.AsPointer(ref this), guid, pData).ThrowOnFailure();
        }

        internal void GetType(D3D11_RESOURCE_DIMENSION* pResourceDimension)
        {
            ((delegate* unmanaged[Stdcall]<ID3D11Resource_unmanaged*, D3D11_RESOURCE_DIMENSION*, void>)lpVtbl[7])((ID3D11Resource_unmanaged*)Unsafe.AsPointer(ref this), pResourceDimension);
        }
    }

    internal unsafe partial struct ID3D11SamplerState_unmanaged
    {
        static ref readonly Guid IComIID.Guid => ref IID_Guid;

        internal HRESULT QueryInterface(Guid* riid, void** ppvObject)
        {
            return ((delegate* unmanaged[Stdcall]<ID3D11SamplerState_unmanaged*, Guid*, void**, HRESULT>)lpVtbl[0])((ID3D11SamplerState_unmanaged*)Unsafe.AsPointer(ref this), riid, ppvObject);
        }

        internal void GetPrivateData(Guid* guid, ref uint pDataSize, void* pData)
        {
            fixed (uint* pDataSizeLocal = &pDataSize)
            {
                ((delegate* unmanaged[Stdcall]<ID3D11SamplerState_unmanaged*, Guid*, uint*, void*, HRESULT>)lpVtbl[4])((ID3D11SamplerState_unmanaged*)Unsafe.AsPointer(ref this), guid, pDataSizeLocal, pData).ThrowOnFailure();
            }
        }

        internal void SetPrivateData(Guid* guid, uint DataSize, void* pData)
        {
            ((delegate* unmanaged[Stdcall]<ID3D11SamplerState_unmanaged*, Guid*, uint, void*, HRESULT>)lpVtbl[5])((ID3D11SamplerState_unmanaged*)Unsafe.AsPointer(ref this), guid, DataSize, pData).ThrowOnFailure();
        }

        internal void SetPrivateDataInterface(Guid* guid, IUnknown* pData)
        {
            ((delegate* unmanaged[Stdcall]<ID3D11SamplerState_unmanaged*, Guid*, IUnknown*, HRESULT>)lpVtbl[6])((ID3D11SamplerState_unmanaged*)Unsafe.AsPointer(ref this), guid, pData).ThrowOnFailure();
        }

        internal void GetDesc(D3D11_SAMPLER_DESC* pDesc)
        {
            ((delegate* unmanaged[Stdcall]<ID3D11SamplerState_unmanaged*, D3D11_SAMPLER_DESC*, void>)lpVtbl[7])((ID3D11SamplerState_unmanaged*)Unsafe.AsPointer(ref this), pDesc);
        }
    }

    internal unsafe partial struct ID3D11ShaderResourceView_unmanaged
    {
        static ref readonly Guid IComIID.Guid => ref IID_Guid;

        internal HRESULT QueryInterface(Guid* riid, void** ppvObject)
        {
            return ((delegate* unmanaged[Stdcall]<ID3D11ShaderResourceView_unmanaged*, Guid*, void**, HRESULT>)lpVtbl[0])((ID3D11ShaderResourceView_unmanaged*)Unsafe.AsPointer(ref this), riid, ppvObject);
        }

        internal void GetPrivateData(Guid* guid, ref uint pDataSize, void* pData)
        {
            fixed (uint* pDataSizeLocal = &pDataSize)
            {
                ((delegate* unmanaged[Stdcall]<ID3D11ShaderResourceView_unmanaged*, Guid*, uint*, void*, HRESULT>)lpVtbl[4])((ID3D11ShaderResourceView_unmanaged*)Unsafe.AsPointer(ref this), guid, pDataSizeLocal, pData).ThrowOnFailure();
            }
        }

        internal void SetPrivateData(Guid* guid, uint DataSize, void* pData)
        {
            ((delegate* unmanaged[Stdcall]<ID3D11ShaderResourceView_unmanaged*, Guid*, uint, void*, HRESULT>)lpVtbl[5])((ID3D11ShaderResourceView_unmanaged*)Unsafe.AsPointer(ref this), guid, DataSize, pData).ThrowOnFailure();
        }

        internal void SetPrivateDataInterface(Guid* guid, IUnknown* pData)
        {
            ((delegate* unmanaged[Stdcall]<ID3D11ShaderResourceView_unmanaged*, Guid*, IUnknown*, HRESULT>)lpVtbl[6])((ID3D11ShaderResourceView_unmanaged*)Unsafe.AsPointer(ref this), guid, pData).ThrowOnFailure();
        }

        internal void GetDesc(D3D11_SHADER_RESOURCE_VIEW_DESC* pDesc)
        {
            ((delegate* unmanaged[Stdcall]<ID3D11ShaderResourceView_unmanaged*, D3D11_SHADER_RESOURCE_VIEW_DESC*, void>)lpVtbl[8])((ID3D11ShaderResourceView_unmanaged*)Unsafe.AsPointer(ref this), pDesc);
        }
    }

    internal unsafe partial struct ID3D11Texture1D_unmanaged
    {
        static ref readonly Guid IComIID.Guid => ref IID_Guid;

        internal HRESULT QueryInterface(Guid* riid, void** ppvObject)
        {
            return ((delegate* unmanaged[Stdcall]<ID3D11Texture1D_unmanaged*, Guid*, void**, HRESULT>)lpVtbl[0])((ID3D11Texture1D_unmanaged*)Unsafe.AsPointer(ref this), riid, ppvObject);
        }

        internal void GetPrivateData(Guid* guid, ref uint pDataSize, void* pData)
        {
            fixed (uint* pDataSizeLocal = &pDataSize)
            {
                ((delegate* unmanaged[Stdcall]<ID3D11Texture1D_unmanaged*, Guid*, uint*, void*, HRESULT>)lpVtbl[4])((ID3D11Texture1D_unmanaged*)Unsafe.AsPointer(ref this), guid, pDataSizeLocal, pData).ThrowOnFailure();
            }
        }

        internal void SetPrivateData(Guid* guid, uint DataSize, void* pData)
        {
            ((delegate* unmanaged[Stdcall]<ID3D11Texture1D_unmanaged*, Guid*, uint, void*, HRESULT>)lpVtbl[5])((ID3D11Texture1D_unmanaged*)Unsafe.AsPointer(ref this), guid, DataSize, pData).ThrowOnFailure();
        }

        internal void SetPrivateDataInterface(Guid* guid, IUnknown* pData)
        {
            ((delegate* unmanaged[Stdcall]<ID3D11Texture1D_unmanaged*, Guid*, IUnknown*, HRESULT>)lpVtbl[6])((ID3D11Texture1D_unmanaged*)Unsafe.AsPointer(ref this), guid, pData).ThrowOnFailure();
        }

        internal void GetType(D3D11_RESOURCE_DIMENSION* pResourceDimension)
        {
            ((delegate* unmanaged[Stdcall]<ID3D11Texture1D_unmanaged*, D3D11_RESOURCE_DIMENSION*, void>)lpVtbl[7])((ID3D11Texture1D_unmanaged*)Unsafe.AsPointer(ref this), pResourceDimension);
        }

        internal void GetDesc(D3D11_TEXTURE1D_DESC* pDesc)
        {
            ((delegate* unmanaged[Stdcall]<ID3D11Texture1D_unmanaged*, D3D11_TEXTURE1D_DESC*, void>)lpVtbl[10])((ID3D11Texture1D_unmanaged*)Unsafe.AsPointer(ref this), pDesc);
        }
    }

    internal unsafe partial struct ID3D11Texture2D_unmanaged
    {
        /// <summary>
        /// The 2D texture leaves out the eviction-priority slots 8 and 9, as the buffer and 1D
        /// texture do, and reads GetDesc from slot 10.
        /// </summary>
        static ref readonly Guid IComIID.Guid => ref IID_Guid;

        internal HRESULT QueryInterface(Guid* riid, void** ppvObject)
        {
            return ((delegate* unmanaged[Stdcall]<ID3D11Texture2D_unmanaged*, Guid*, void**, HRESULT>)lpVtbl[0])((ID3D11Texture2D_unmanaged*)Unsafe.AsPointer(ref this), riid, ppvObject);
        }

        internal void GetPrivateData(Guid* guid, ref uint pDataSize, void* pData)
        {
            fixed (uint* pDataSizeLocal = &pDataSize)
            {
                ((delegate* unmanaged[Stdcall]<ID3D11Texture2D_unmanaged*, Guid*, uint*, void*, HRESULT>)lpVtbl[4])((ID3D11Texture2D_unmanaged*)Unsafe.AsPointer(ref this), guid, pDataSizeLocal, pData).ThrowOnFailure();
            }
        }

        internal void SetPrivateData(Guid* guid, uint DataSize, void* pData)
        {
            ((delegate* unmanaged[Stdcall]<ID3D11Texture2D_unmanaged*, Guid*, uint, void*, HRESULT>)lpVtbl[5])((ID3D11Texture2D_unmanaged*)Unsafe.AsPointer(ref this), guid, DataSize, pData).ThrowOnFailure();
        }

        internal void SetPrivateDataInterface(Guid* guid, IUnknown* pData)
        {
            ((delegate* unmanaged[Stdcall]<ID3D11Texture2D_unmanaged*, Guid*, IUnknown*, HRESULT>)lpVtbl[6])((ID3D11Texture2D_unmanaged*)Unsafe.AsPointer(ref this), guid, pData).ThrowOnFailure();
        }

        internal void GetType(D3D11_RESOURCE_DIMENSION* pResourceDimension)
        {
            ((delegate* unmanaged[Stdcall]<ID3D11Texture2D_unmanaged*, D3D11_RESOURCE_DIMENSION*, void>)lpVtbl[7])((ID3D11Texture2D_unmanaged*)Unsafe.AsPointer(ref this), pResourceDimension);
        }

        internal void GetDesc(D3D11_TEXTURE2D_DESC* pDesc)
        {
            ((delegate* unmanaged[Stdcall]<ID3D11Texture2D_unmanaged*, D3D11_TEXTURE2D_DESC*, void>)lpVtbl[10])((ID3D11Texture2D_unmanaged*)Unsafe.AsPointer(ref this), pDesc);
        }
    }

    internal unsafe partial struct ID3D11Texture3D_unmanaged
    {
        static ref readonly Guid IComIID.Guid => ref IID_Guid;

        internal HRESULT QueryInterface(Guid* riid, void** ppvObject)
        {
            return ((delegate* unmanaged[Stdcall]<ID3D11Texture3D_unmanaged*, Guid*, void**, HRESULT>)lpVtbl[0])((ID3D11Texture3D_unmanaged*)Unsafe.AsPointer(ref this), riid, ppvObject);
        }

        internal void GetPrivateData(Guid* guid, ref uint pDataSize, void* pData)
        {
            fixed (uint* pDataSizeLocal = &pDataSize)
            {
                ((delegate* unmanaged[Stdcall]<ID3D11Texture3D_unmanaged*, Guid*, uint*, void*, HRESULT>)lpVtbl[4])((ID3D11Texture3D_unmanaged*)Unsafe.AsPointer(ref this), guid, pDataSizeLocal, pData).ThrowOnFailure();
            }
        }

        internal void SetPrivateData(Guid* guid, uint DataSize, void* pData)
        {
            ((delegate* unmanaged[Stdcall]<ID3D11Texture3D_unmanaged*, Guid*, uint, void*, HRESULT>)lpVtbl[5])((ID3D11Texture3D_unmanaged*)Unsafe.AsPointer(ref this), guid, DataSize, pData).ThrowOnFailure();
        }

        internal void SetPrivateDataInterface(Guid* guid, IUnknown* pData)
        {
            ((delegate* unmanaged[Stdcall]<ID3D11Texture3D_unmanaged*, Guid*, IUnknown*, HRESULT>)lpVtbl[6])((ID3D11Texture3D_unmanaged*)Unsafe.AsPointer(ref this), guid, pData).ThrowOnFailure();
        }

        internal void GetType(D3D11_RESOURCE_DIMENSION* pResourceDimension)
        {
            ((delegate* unmanaged[Stdcall]<ID3D11Texture3D_unmanaged*, D3D11_RESOURCE_DIMENSION*, void>)lpVtbl[7])((ID3D11Texture3D_unmanaged*)Unsafe.AsPointer(ref this), pResourceDimension);
        }

        internal void GetDesc(D3D11_TEXTURE3D_DESC* pDesc)
        {
            ((delegate* unmanaged[Stdcall]<ID3D11Texture3D_unmanaged*, D3D11_TEXTURE3D_DESC*, void>)lpVtbl[10])((ID3D11Texture3D_unmanaged*)Unsafe.AsPointer(ref this), pDesc);
        }
    }

    internal unsafe partial struct ID3D11UnorderedAccessView_unmanaged
    {
        static ref readonly Guid IComIID.Guid => ref IID_Guid;

        internal HRESULT QueryInterface(Guid* riid, void** ppvObject)
        {
            return ((delegate* unmanaged[Stdcall]<ID3D11UnorderedAccessView_unmanaged*, Guid*, void**, HRESULT>)lpVtbl[0])((ID3D11UnorderedAccessView_unmanaged*)Unsafe.AsPointer(ref this), riid, ppvObject);
        }

        internal void GetPrivateData(Guid* guid, ref uint pDataSize, void* pData)
        {
            fixed (uint* pDataSizeLocal = &pDataSize)
            {
                ((delegate* unmanaged[Stdcall]<ID3D11UnorderedAccessView_unmanaged*, Guid*, uint*, void*, HRESULT>)lpVtbl[4])((ID3D11UnorderedAccessView_unmanaged*)Unsafe.AsPointer(ref this), guid, pDataSizeLocal, pData).ThrowOnFailure();
            }
        }

        internal void SetPrivateData(Guid* guid, uint DataSize, void* pData)
        {
            ((delegate* unmanaged[Stdcall]<ID3D11UnorderedAccessView_unmanaged*, Guid*, uint, void*, HRESULT>)lpVtbl[5])((ID3D11UnorderedAccessView_unmanaged*)Unsafe.AsPointer(ref this), guid, DataSize, pData).ThrowOnFailure();
        }

        internal void SetPrivateDataInterface(Guid* guid, IUnknown* pData)
        {
            ((delegate* unmanaged[Stdcall]<ID3D11UnorderedAccessView_unmanaged*, Guid*, IUnknown*, HRESULT>)lpVtbl[6])((ID3D11UnorderedAccessView_unmanaged*)Unsafe.AsPointer(ref this), guid, pData).ThrowOnFailure();
        }

        internal void GetDesc(D3D11_UNORDERED_ACCESS_VIEW_DESC* pDesc)
        {
            ((delegate* unmanaged[Stdcall]<ID3D11UnorderedAccessView_unmanaged*, D3D11_UNORDERED_ACCESS_VIEW_DESC*, void>)lpVtbl[8])((ID3D11UnorderedAccessView_unmanaged*)Unsafe.AsPointer(ref this), pDesc);
        }
    }

    internal unsafe partial struct ID3D11VertexShader_unmanaged
    {
        /// <summary>
        /// The vertex shader, like the other shader structs here, declares only QueryInterface and
        /// the private-data calls. AddRef, Release and GetDevice of the Windows interface are left
        /// out.
        /// </summary>
        static ref readonly Guid IComIID.Guid => ref IID_Guid;

        internal HRESULT QueryInterface(Guid* riid, void** ppvObject)
        {
            return ((delegate* unmanaged[Stdcall]<ID3D11VertexShader_unmanaged*, Guid*, void**, HRESULT>)lpVtbl[0])((ID3D11VertexShader_unmanaged*)Unsafe.AsPointer(ref this), riid, ppvObject);
        }

        internal void GetPrivateData(Guid* guid, ref uint pDataSize, void* pData)
        {
            fixed (uint* pDataSizeLocal = &pDataSize)
            {
                ((delegate* unmanaged[Stdcall]<ID3D11VertexShader_unmanaged*, Guid*, uint*, void*, HRESULT>)lpVtbl[4])((ID3D11VertexShader_unmanaged*)Unsafe.AsPointer(ref this), guid, pDataSizeLocal, pData).ThrowOnFailure();
            }
        }

        internal void SetPrivateData(Guid* guid, uint DataSize, void* pData)
        {
            ((delegate* unmanaged[Stdcall]<ID3D11VertexShader_unmanaged*, Guid*, uint, void*, HRESULT>)lpVtbl[5])((ID3D11VertexShader_unmanaged*)Unsafe.AsPointer(ref this), guid, DataSize, pData).ThrowOnFailure();
        }

        internal void SetPrivateDataInterface(Guid* guid, IUnknown* pData)
        {
            ((delegate* unmanaged[Stdcall]<ID3D11VertexShader_unmanaged*, Guid*, IUnknown*, HRESULT>)lpVtbl[6])((ID3D11VertexShader_unmanaged*)Unsafe.AsPointer(ref this), guid, pData).ThrowOnFailure();
        }
    }
}
