/*
 * Presents a native Direct3D 11 device object to managed code: the struct's only field is the
 * vtable pointer, so a pointer to this struct serves as the COM interface pointer itself. Each
 * method here is a convenience overload. It turns spans, in/out references and SafeHandles into
 * the raw pointers and counts that the same-named pointer overloads take, pins them with fixed for
 * exactly the length of one call, and forwards to that overload. No state is kept between calls.
 * QueryInterface and OpenSharedResource also turn the returned interface pointer into a managed
 * object and then drop the raw reference.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Runtime.Versioning;
using System.Security;
using Windows.Win32.Foundation;
using Windows.Win32.System.Com;

namespace Windows.Win32.Graphics.Direct3D11;

[global::System.Runtime.InteropServices.Guid("DB6F6DDB-AC77-4E88-8253-819DF9BBF140")]
[SupportedOSPlatform("windows6.1")]
[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.367+6f33343024.RR")]
internal partial struct ID3D11Device_unmanaged : IComIID
{
    /// <summary>
    /// Points to the object's table of function pointers, which is how COM lays out every
    /// interface. Because it is the first and only field, the struct's address stands for the
    /// native interface pointer.
    /// </summary>
    private unsafe void** lpVtbl;

    [SupportedOSPlatform("windows6.1")]
    internal unsafe HRESULT QueryInterface<[global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMembers(global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicFields)] T>(out T ppvObject)
        where T: class
    {
        // Starts as null so the finally block can tell whether a pointer was ever written, and
        // skips Release when none was.
        void* ppvInner = null;
        try
        {
            // The interface ID comes from the type argument T, so the caller chooses the interface
            // by type rather than by passing a Guid.
            var guid = ComOrWinRTObjectMarshaller.GetIID<T>();
            // guid is a local, so its address stays valid for the call without pinning. The
            // HRESULT is returned rather than thrown, so the caller has to check it.
            var __retVal = this.QueryInterface(&guid, &ppvInner);
            // The cast throws InvalidCastException if the converted object is not a T; the finally
            // block still runs in that case.
            ppvObject = (T)ComOrWinRTObjectMarshaller.ConvertToManaged((nint)ppvInner);
            return __retVal;
        }
        finally
        {
            if (ppvInner is not null)
            {
                // Drops the raw reference handed back in ppvInner once the managed object exists.
                // It also runs when the conversion or the cast throws.
                global::System.Runtime.InteropServices.Marshal.Release((nint)ppvInner);
            }
        }
    }

    [SupportedOSPlatform("windows6.1")]
    internal unsafe void CreateInputLayout(global::System.ReadOnlySpan<global::Windows.Win32.Graphics.Direct3D11.D3D11_INPUT_ELEMENT_DESC> pInputElementDescs, void* pShaderBytecodeWithInputSignature, nuint BytecodeLength, out global::Windows.Win32.Graphics.Direct3D11.ID3D11InputLayout_unmanaged* ppInputLayout)
    {
        // Pinning an empty span yields a null pointer, so passing no elements sends null with a
        // count of zero.
        fixed (global::Windows.Win32.Graphics.Direct3D11.D3D11_INPUT_ELEMENT_DESC* pInputElementDescsLocal = &pInputElementDescs.GetPinnableReference())
        {
            // A span's Length is never negative, so the uint cast keeps its value; three element
            // descriptions send a count of 3. The bytecode pointer and its length are forwarded
            // unchanged.
            this.CreateInputLayout(pInputElementDescsLocal, (uint)pInputElementDescs.Length, pShaderBytecodeWithInputSignature, BytecodeLength, out ppInputLayout);
        }
    }

    [SupportedOSPlatform("windows6.1")]
    internal unsafe void CreateGeometryShaderWithStreamOutput(void* pShaderBytecode, nuint BytecodeLength, [global::System.Runtime.InteropServices.Optional] global::System.ReadOnlySpan<global::Windows.Win32.Graphics.Direct3D11.D3D11_SO_DECLARATION_ENTRY> pSODeclaration, [global::System.Runtime.InteropServices.Optional] global::System.ReadOnlySpan<uint> pBufferStrides, uint RasterizedStream, [global::System.Runtime.InteropServices.Optional] global::Windows.Win32.Graphics.Direct3D11.ID3D11ClassLinkage_unmanaged* pClassLinkage, out global::Windows.Win32.Graphics.Direct3D11.ID3D11GeometryShader_unmanaged* ppGeometryShader)
    {
        // Both optional spans stay pinned for the whole call. Either one left empty becomes a null
        // pointer with count 0, which is how that argument is left out.
        fixed (uint* pBufferStridesLocal = &pBufferStrides.GetPinnableReference())
        {
            fixed (global::Windows.Win32.Graphics.Direct3D11.D3D11_SO_DECLARATION_ENTRY* pSODeclarationLocal = &pSODeclaration.GetPinnableReference())
            {
                // Each count is taken from its own span, so the declaration count and the stride
                // count always match the data actually pinned. pClassLinkage may be null and is
                // forwarded as it is.
                this.CreateGeometryShaderWithStreamOutput(pShaderBytecode, BytecodeLength, pSODeclarationLocal, (uint)pSODeclaration.Length, pBufferStridesLocal, (uint)pBufferStrides.Length, RasterizedStream, pClassLinkage, out ppGeometryShader);
            }
        }
    }

    /// <summary>
    /// When a call could bind to both forms, the priority attribute makes the compiler pick this
    /// by-reference form over the pointer overload. Because in passes by reference, the description
    /// is read through the caller's own variable.
    /// </summary>
    [OverloadResolutionPriority(1)]
    [SupportedOSPlatform("windows6.1")]
    internal unsafe void CreateBlendState(scoped in global::Windows.Win32.Graphics.Direct3D11.D3D11_BLEND_DESC pBlendStateDesc, out global::Windows.Win32.Graphics.Direct3D11.ID3D11BlendState_unmanaged* ppBlendState)
    {
        // Pinning the in reference gives the address of the caller's struct, and that address
        // stays valid until the block ends, which covers the native call.
        fixed (global::Windows.Win32.Graphics.Direct3D11.D3D11_BLEND_DESC* pBlendStateDesc1 = &pBlendStateDesc)
        {
            this.CreateBlendState(pBlendStateDesc1, out ppBlendState);
        }
    }

    /// <summary>
    /// Follows the same steps as CreateBlendState: the depth-stencil description is pinned where it
    /// lies, and its address is forwarded together with the out slot.
    /// </summary>
    [OverloadResolutionPriority(1)]
    [SupportedOSPlatform("windows6.1")]
    internal unsafe void CreateDepthStencilState(scoped in global::Windows.Win32.Graphics.Direct3D11.D3D11_DEPTH_STENCIL_DESC pDepthStencilDesc, out global::Windows.Win32.Graphics.Direct3D11.ID3D11DepthStencilState_unmanaged* ppDepthStencilState)
    {
        fixed (global::Windows.Win32.Graphics.Direct3D11.D3D11_DEPTH_STENCIL_DESC* pDepthStencilDesc1 = &pDepthStencilDesc)
        {
            this.CreateDepthStencilState(pDepthStencilDesc1, out ppDepthStencilState);
        }
    }

    /// <summary>
    /// The rasterizer description is passed by the address of the caller's variable. The out
    /// pointer receives whatever the pointer overload writes.
    /// </summary>
    [OverloadResolutionPriority(1)]
    [SupportedOSPlatform("windows6.1")]
    internal unsafe void CreateRasterizerState(scoped in global::Windows.Win32.Graphics.Direct3D11.D3D11_RASTERIZER_DESC pRasterizerDesc, out global::Windows.Win32.Graphics.Direct3D11.ID3D11RasterizerState_unmanaged* ppRasterizerState)
    {
        fixed (global::Windows.Win32.Graphics.Direct3D11.D3D11_RASTERIZER_DESC* pRasterizerDesc1 = &pRasterizerDesc)
        {
            this.CreateRasterizerState(pRasterizerDesc1, out ppRasterizerState);
        }
    }

    /// <summary>
    /// The sampler description is pinned in place for the single forwarded call.
    /// </summary>
    [OverloadResolutionPriority(1)]
    [SupportedOSPlatform("windows6.1")]
    internal unsafe void CreateSamplerState(scoped in global::Windows.Win32.Graphics.Direct3D11.D3D11_SAMPLER_DESC pSamplerDesc, out global::Windows.Win32.Graphics.Direct3D11.ID3D11SamplerState_unmanaged* ppSamplerState)
    {
        fixed (global::Windows.Win32.Graphics.Direct3D11.D3D11_SAMPLER_DESC* pSamplerDesc1 = &pSamplerDesc)
        {
            this.CreateSamplerState(pSamplerDesc1, out ppSamplerState);
        }
    }

    /// <summary>
    /// The query description is pinned, and its address is passed along with the out slot for the
    /// new query.
    /// </summary>
    [OverloadResolutionPriority(1)]
    [SupportedOSPlatform("windows6.1")]
    internal unsafe void CreateQuery(scoped in global::Windows.Win32.Graphics.Direct3D11.D3D11_QUERY_DESC pQueryDesc, out global::Windows.Win32.Graphics.Direct3D11.ID3D11Query_unmanaged* ppQuery)
    {
        fixed (global::Windows.Win32.Graphics.Direct3D11.D3D11_QUERY_DESC* pQueryDesc1 = &pQueryDesc)
        {
            this.CreateQuery(pQueryDesc1, out ppQuery);
        }
    }

    /// <summary>
    /// Predicates use the same D3D11_QUERY_DESC type as queries, so the same struct is pinned here
    /// as in CreateQuery.
    /// </summary>
    [OverloadResolutionPriority(1)]
    [SupportedOSPlatform("windows6.1")]
    internal unsafe void CreatePredicate(scoped in global::Windows.Win32.Graphics.Direct3D11.D3D11_QUERY_DESC pPredicateDesc, out global::Windows.Win32.Graphics.Direct3D11.ID3D11Predicate_unmanaged* ppPredicate)
    {
        fixed (global::Windows.Win32.Graphics.Direct3D11.D3D11_QUERY_DESC* pPredicateDesc1 = &pPredicateDesc)
        {
            this.CreatePredicate(pPredicateDesc1, out ppPredicate);
        }
    }

    /// <summary>
    /// The counter description is pinned in place and forwarded by address.
    /// </summary>
    [OverloadResolutionPriority(1)]
    [SupportedOSPlatform("windows6.1")]
    internal unsafe void CreateCounter(scoped in global::Windows.Win32.Graphics.Direct3D11.D3D11_COUNTER_DESC pCounterDesc, out global::Windows.Win32.Graphics.Direct3D11.ID3D11Counter_unmanaged* ppCounter)
    {
        fixed (global::Windows.Win32.Graphics.Direct3D11.D3D11_COUNTER_DESC* pCounterDesc1 = &pCounterDesc)
        {
            this.CreateCounter(pCounterDesc1, out ppCounter);
        }
    }

    [SupportedOSPlatform("windows6.1")]
    internal unsafe void OpenSharedResource<[global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMembers(global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicFields)] T>(global::System.Runtime.InteropServices.SafeHandle hResource, out T ppResource)
        where T: class
    {
        // Becomes true only after DangerousAddRef succeeds, so the finally block releases the
        // handle only when a reference was actually added.
        bool hResourceAddRef = false;
        void* ppResourceInner = null;
        try
        {
            HANDLE hResource2;
            // A null SafeHandle is rejected at once with ArgumentNullException. The finally block
            // then finds no flag set and no pointer written, so it does nothing.
            if (hResource is not null)
            {
                // While this added reference is held, the handle cannot be closed under the native
                // call that uses its raw value. If the handle is already closed, DangerousAddRef
                // throws ObjectDisposedException and the flag stays false.
                hResource.DangerousAddRef(ref hResourceAddRef);
                hResource2 = (HANDLE)hResource.DangerousGetHandle();
            }
            else
            {
                throw new global::System.ArgumentNullException(nameof(hResource));
            }

            // As in QueryInterface, the requested interface is chosen by T.
            var guid = ComOrWinRTObjectMarshaller.GetIID<T>();
            this.OpenSharedResource(hResource2, &guid, &ppResourceInner);
            // The conversion and the cast run while the handle reference is still held.
            ppResource = (T)ComOrWinRTObjectMarshaller.ConvertToManaged((nint)ppResourceInner);
        }
        finally
        {
            if (hResourceAddRef)
            {
                // The ! only silences the nullable warning: the flag can be true only after
                // hResource was found to be non-null.
                hResource!.DangerousRelease();
            }

            if (ppResourceInner is not null)
            {
                // Releases the raw interface reference after the managed object is built, in the
                // same way QueryInterface does.
                global::System.Runtime.InteropServices.Marshal.Release((nint)ppResourceInner);
            }
        }
    }

    /// <summary>
    /// The out struct is pinned so that the native side writes straight into the caller's variable.
    /// </summary>
    [OverloadResolutionPriority(1)]
    [SupportedOSPlatform("windows6.1")]
    internal unsafe void CheckCounterInfo(out global::Windows.Win32.Graphics.Direct3D11.D3D11_COUNTER_INFO pCounterInfo)
    {
        fixed (global::Windows.Win32.Graphics.Direct3D11.D3D11_COUNTER_INFO* pCounterInfo1 = &pCounterInfo)
        {
            this.CheckCounterInfo(pCounterInfo1);
        }
    }

    /// <summary>
    /// Each by-reference argument is pinned in its own nested fixed, so all five pointers stay
    /// valid together for the single native call.
    /// </summary>
    [OverloadResolutionPriority(1)]
    [SupportedOSPlatform("windows6.1")]
    internal unsafe void CheckCounter(scoped in global::Windows.Win32.Graphics.Direct3D11.D3D11_COUNTER_DESC pDesc, out global::Windows.Win32.Graphics.Direct3D11.D3D11_COUNTER_TYPE pType, out uint pActiveCounters, [global::System.Runtime.InteropServices.Optional] global::Windows.Win32.Foundation.PSTR szName, ref uint pNameLength, [global::System.Runtime.InteropServices.Optional] global::Windows.Win32.Foundation.PSTR szUnits, ref uint pUnitsLength, [global::System.Runtime.InteropServices.Optional] global::Windows.Win32.Foundation.PSTR szDescription, ref uint pDescriptionLength)
    {
        // The three length arguments are ref, so the callee can read the values passed in and
        // update them. Each length pairs with the PSTR buffer listed just before it.
        fixed (uint* pDescriptionLength1 = &pDescriptionLength)
        {
            fixed (uint* pUnitsLength1 = &pUnitsLength)
            {
                fixed (uint* pNameLength1 = &pNameLength)
                {
                    fixed (global::Windows.Win32.Graphics.Direct3D11.D3D11_COUNTER_TYPE* pType1 = &pType)
                    {
                        fixed (global::Windows.Win32.Graphics.Direct3D11.D3D11_COUNTER_DESC* pDesc1 = &pDesc)
                        {
                            // pActiveCounters stays an out argument because the pointer overload
                            // takes it by reference directly. The PSTR buffers are already
                            // pointers and pass through unchanged.
                            this.CheckCounter(pDesc1, pType1, out pActiveCounters, szName, pNameLength1, szUnits, pUnitsLength1, szDescription, pDescriptionLength1);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// This variant takes no lengths, so only the description and the type need pinning.
    /// </summary>
    [SupportedOSPlatform("windows6.1")]
    internal unsafe void CheckCounter(scoped in global::Windows.Win32.Graphics.Direct3D11.D3D11_COUNTER_DESC pDesc, out global::Windows.Win32.Graphics.Direct3D11.D3D11_COUNTER_TYPE pType, out uint pActiveCounters, [global::System.Runtime.InteropServices.Optional] global::Windows.Win32.Foundation.PSTR szName, [global::System.Runtime.InteropServices.Optional] global::Windows.Win32.Foundation.PSTR szUnits, [global::System.Runtime.InteropServices.Optional] global::Windows.Win32.Foundation.PSTR szDescription)
    {
        fixed (global::Windows.Win32.Graphics.Direct3D11.D3D11_COUNTER_TYPE* pType1 = &pType)
        {
            fixed (global::Windows.Win32.Graphics.Direct3D11.D3D11_COUNTER_DESC* pDesc1 = &pDesc)
            {
                // null is sent for each of the three length arguments.
                this.CheckCounter(pDesc1, pType1, out pActiveCounters, szName, null, szUnits, null, szDescription, null);
            }
        }
    }

    /// <summary>
    /// Sends a writable byte buffer whose size in bytes is the span's Length, so a span over a
    /// 4-byte struct sends 4.
    /// </summary>
    [SupportedOSPlatform("windows6.1")]
    internal unsafe void CheckFeatureSupport(global::Windows.Win32.Graphics.Direct3D11.D3D11_FEATURE Feature, global::System.Span<byte> pFeatureSupportData)
    {
        // An empty span pins to null and sends a size of 0.
        fixed (byte* pFeatureSupportDataLocal = &pFeatureSupportData.GetPinnableReference())
        {
            this.CheckFeatureSupport(Feature, (void*)pFeatureSupportDataLocal, (uint)pFeatureSupportData.Length);
        }
    }

    /// <summary>
    /// pDataSize is forwarded by reference without change and does not depend on pData.Length. An
    /// empty pData sends a null buffer pointer.
    /// </summary>
    [OverloadResolutionPriority(1)]
    [SupportedOSPlatform("windows6.1")]
    internal unsafe void GetPrivateData(scoped in global::System.Guid guid, ref uint pDataSize, [global::System.Runtime.InteropServices.Optional] global::System.Span<byte> pData)
    {
        // pData is pinned first and then guid; both stay pinned until the forwarded call returns.
        fixed (byte* pDataLocal = &pData.GetPinnableReference())
        {
            fixed (global::System.Guid* guidLocal = &guid)
            {
                this.GetPrivateData(guidLocal, ref pDataSize, (void*)pDataLocal);
            }
        }
    }

    /// <summary>
    /// The size sent is pData.Length in bytes, so 16 bytes send 16. An empty span sends a null
    /// pointer and 0.
    /// </summary>
    [SupportedOSPlatform("windows6.1")]
    internal unsafe void SetPrivateData(scoped in global::System.Guid guid, [global::System.Runtime.InteropServices.Optional] global::System.ReadOnlySpan<byte> pData)
    {
        fixed (byte* pDataLocal = &pData.GetPinnableReference())
        {
            fixed (global::System.Guid* guidLocal = &guid)
            {
                this.SetPrivateData(guidLocal, (uint)pData.Length, (void*)pDataLocal);
            }
        }
    }

    /// <summary>
    /// The interface pointer is forwarded as given, and the Optional marker allows null. Only the
    /// Guid needs pinning.
    /// </summary>
    [OverloadResolutionPriority(1)]
    [SupportedOSPlatform("windows6.1")]
    internal unsafe void SetPrivateDataInterface(scoped in global::System.Guid guid, [global::System.Runtime.InteropServices.Optional] global::Windows.Win32.System.Com.IUnknown* pData)
    {
        fixed (global::System.Guid* guidLocal = &guid)
        {
            this.SetPrivateDataInterface(guidLocal, pData);
        }
    }

    /// <summary>The interface identifier for <see cref="global::Windows.Win32.Graphics.Direct3D11.ID3D11Device"/>.</summary>
    internal static readonly global::System.Guid IID_Guid = new global::System.Guid(0xDB6F6DDBu, 0xAC77, 0x4E88, 0x82, 0x53, 0x81, 0x9D, 0xF9, 0xBB, 0xF1, 0x40);
}
