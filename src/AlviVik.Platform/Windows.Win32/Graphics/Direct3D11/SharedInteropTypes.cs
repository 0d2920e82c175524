using System;
using System.CodeDom.Compiler;
using System.Runtime.InteropServices;

namespace Windows.Win32.Graphics.Direct3D11
{
    [GeneratedCode("Microsoft.Windows.CsWin32", "0.3.367+6f33343024.RR")]
    internal enum D3D11_DEVICE_CONTEXT_TYPE
    {
        D3D11_DEVICE_CONTEXT_IMMEDIATE = 0,
        D3D11_DEVICE_CONTEXT_DEFERRED = 1,
    }

    [GeneratedCode("Microsoft.Windows.CsWin32", "0.3.367+6f33343024.RR")]
    internal enum D3D11_COUNTER
    {
        D3D11_COUNTER_DEVICE_DEPENDENT_0 = 1 << 30, // 0x40000000
    }

    [GeneratedCode("Microsoft.Windows.CsWin32", "0.3.367+6f33343024.RR")]
    internal struct D3D11_COUNTER_INFO
    {
        internal D3D11_COUNTER LastDeviceDependentCounter;
        internal uint NumSimultaneousCounters;
        internal byte NumDetectableParallelUnits;
    }

    [GeneratedCode("Microsoft.Windows.CsWin32", "0.3.367+6f33343024.RR")]
    internal struct D3D11_COUNTER_DESC
    {
        internal D3D11_COUNTER Counter;
        internal uint MiscFlags;
    }

    [GeneratedCode("Microsoft.Windows.CsWin32", "0.3.367+6f33343024.RR")]
    internal enum D3D11_COUNTER_TYPE
    {
        D3D11_COUNTER_TYPE_FLOAT32 = 0,
        D3D11_COUNTER_TYPE_UINT16 = 1,
        D3D11_COUNTER_TYPE_UINT32 = 2,
        D3D11_COUNTER_TYPE_UINT64 = 3,
    }

    [Flags]
    [GeneratedCode("Microsoft.Windows.CsWin32", "0.3.367+6f33343024.RR")]
    internal enum D3D11_CPU_ACCESS_FLAG
    {
        D3D11_CPU_ACCESS_WRITE = 0x00010000,
        D3D11_CPU_ACCESS_READ = 0x00020000,
    }

    [Flags]
    [GeneratedCode("Microsoft.Windows.CsWin32", "0.3.367+6f33343024.RR")]
    internal enum D3D11_BIND_FLAG
    {
        D3D11_BIND_VERTEX_BUFFER = 0x1,
        D3D11_BIND_INDEX_BUFFER = 0x2,
        D3D11_BIND_CONSTANT_BUFFER = 0x4,
        D3D11_BIND_SHADER_RESOURCE = 0x8,
        D3D11_BIND_STREAM_OUTPUT = 0x10,
        D3D11_BIND_RENDER_TARGET = 0x20,
        D3D11_BIND_DEPTH_STENCIL = 0x40,
        D3D11_BIND_UNORDERED_ACCESS = 0x80,
        D3D11_BIND_DECODER = 0x200,
        D3D11_BIND_VIDEO_ENCODER = 0x400,
    }

    [GeneratedCode("Microsoft.Windows.CsWin32", "0.3.367+6f33343024.RR")]
    internal struct D3D11_BOX
    {
        internal uint left;
        internal uint top;
        internal uint front;
        internal uint right;
        internal uint bottom;
        internal uint back;
    }

    [GeneratedCode("Microsoft.Windows.CsWin32", "0.3.367+6f33343024.RR")]
    internal struct D3D11_BUFFEREX_SRV
    {
        internal uint FirstElement;
        internal uint NumElements;
        internal uint Flags;
    }

    [GeneratedCode("Microsoft.Windows.CsWin32", "0.3.367+6f33343024.RR")]
    internal struct D3D11_BUFFER_RTV
    {
        [StructLayout(LayoutKind.Explicit)]
        [GeneratedCode("Microsoft.Windows.CsWin32", "0.3.367+6f33343024.RR")]
        internal struct _Anonymous1_e__Union
        {
            [FieldOffset(0)]
            internal uint FirstElement;
            [FieldOffset(0)]
            internal uint ElementOffset;
        }

        [StructLayout(LayoutKind.Explicit)]
        [GeneratedCode("Microsoft.Windows.CsWin32", "0.3.367+6f33343024.RR")]
        internal struct _Anonymous2_e__Union
        {
            [FieldOffset(0)]
            internal uint NumElements;
            [FieldOffset(0)]
            internal uint ElementWidth;
        }

        internal _Anonymous1_e__Union Anonymous1;
        internal _Anonymous2_e__Union Anonymous2;
    }

    [GeneratedCode("Microsoft.Windows.CsWin32", "0.3.367+6f33343024.RR")]
    internal struct D3D11_BUFFER_SRV
    {
        [StructLayout(LayoutKind.Explicit)]
        [GeneratedCode("Microsoft.Windows.CsWin32", "0.3.367+6f33343024.RR")]
        internal struct _Anonymous1_e__Union
        {
            [FieldOffset(0)]
            internal uint FirstElement;
            [FieldOffset(0)]
            internal uint ElementOffset;
        }

        [StructLayout(LayoutKind.Explicit)]
        [GeneratedCode("Microsoft.Windows.CsWin32", "0.3.367+6f33343024.RR")]
        internal struct _Anonymous2_e__Union
        {
            [FieldOffset(0)]
            internal uint NumElements;
            [FieldOffset(0)]
            internal uint ElementWidth;
        }

        internal _Anonymous1_e__Union Anonymous1;
        internal _Anonymous2_e__Union Anonymous2;
    }

    [GeneratedCode("Microsoft.Windows.CsWin32", "0.3.367+6f33343024.RR")]
    internal struct D3D11_BUFFER_UAV
    {
        internal uint FirstElement;
        internal uint NumElements;
        internal uint Flags;
    }

    [GeneratedCode("Microsoft.Windows.CsWin32", "0.3.367+6f33343024.RR")]
    internal enum D3D11_AUTHENTICATED_CHANNEL_TYPE
    {
        D3D11_AUTHENTICATED_CHANNEL_D3D11 = 1,
        D3D11_AUTHENTICATED_CHANNEL_DRIVER_SOFTWARE = 2,
        D3D11_AUTHENTICATED_CHANNEL_DRIVER_HARDWARE = 3,
    }

    [GeneratedCode("Microsoft.Windows.CsWin32", "0.3.367+6f33343024.RR")]
    internal struct D3D11_AUTHENTICATED_CONFIGURE_OUTPUT
    {
        internal D3D11_OMAC omac;
        internal Guid ConfigureType;
        internal Windows.Win32.Foundation.HANDLE hChannel;
        internal uint SequenceNumber;
        internal Windows.Win32.Foundation.HRESULT ReturnCode;
    }

    [GeneratedCode("Microsoft.Windows.CsWin32", "0.3.367+6f33343024.RR")]
    internal struct D3D11_BLEND_DESC
    {
        internal Windows.Win32.Foundation.BOOL AlphaToCoverageEnable;
        internal Windows.Win32.Foundation.BOOL IndependentBlendEnable;
        internal __D3D11_RENDER_TARGET_BLEND_DESC_8 RenderTarget;
    }

    [GeneratedCode("Microsoft.Windows.CsWin32", "0.3.367+6f33343024.RR")]
    internal enum D3D11_BLEND_OP
    {
        D3D11_BLEND_OP_ADD = 1,
        D3D11_BLEND_OP_SUBTRACT = 2,
        D3D11_BLEND_OP_REV_SUBTRACT = 3,
        D3D11_BLEND_OP_MIN = 4,
        D3D11_BLEND_OP_MAX = 5,
    }

    [GeneratedCode("Microsoft.Windows.CsWin32", "0.3.367+6f33343024.RR")]
    internal struct D3D11_CLASS_INSTANCE_DESC
    {
        internal uint InstanceId;
        internal uint InstanceIndex;
        internal uint TypeId;
        internal uint ConstantBuffer;
        internal uint BaseConstantBufferOffset;
        internal uint BaseTexture;
        internal uint BaseSampler;
        internal Windows.Win32.Foundation.BOOL Created;
    }

    [Flags]
    [GeneratedCode("Microsoft.Windows.CsWin32", "0.3.367+6f33343024.RR")]
    internal enum D3D11_CREATE_DEVICE_FLAG : uint
    {
        D3D11_CREATE_DEVICE_SINGLETHREADED = 1,
        D3D11_CREATE_DEVICE_DEBUG = 2,
        D3D11_CREATE_DEVICE_SWITCH_TO_REF = 4,
        D3D11_CREATE_DEVICE_PREVENT_INTERNAL_THREADING_OPTIMIZATIONS = 8,
        D3D11_CREATE_DEVICE_BGRA_SUPPORT = 0x20,
        D3D11_CREATE_DEVICE_DEBUGGABLE = 0x40,
        D3D11_CREATE_DEVICE_PREVENT_ALTERING_LAYER_SETTINGS_FROM_REGISTRY = 0x80,
        D3D11_CREATE_DEVICE_DISABLE_GPU_TIMEOUT = 0x100,
        D3D11_CREATE_DEVICE_VIDEO_SUPPORT = 0x800,
    }

    [GeneratedCode("Microsoft.Windows.CsWin32", "0.3.367+6f33343024.RR")]
    internal enum D3D11_CULL_MODE
    {
        D3D11_CULL_NONE = 1,
        D3D11_CULL_FRONT = 2,
        D3D11_CULL_BACK = 3,
    }

    [GeneratedCode("Microsoft.Windows.CsWin32", "0.3.367+6f33343024.RR")]
    internal struct D3D11_DEPTH_STENCILOP_DESC
    {
        internal D3D11_STENCIL_OP StencilFailOp;
        internal D3D11_STENCIL_OP StencilDepthFailOp;
        internal D3D11_STENCIL_OP StencilPassOp;
        internal D3D11_COMPARISON_FUNC StencilFunc;
    }

    [GeneratedCode("Microsoft.Windows.CsWin32", "0.3.367+6f33343024.RR")]
    internal struct D3D11_DEPTH_STENCIL_DESC
    {
        internal Windows.Win32.Foundation.BOOL DepthEnable;
        internal D3D11_DEPTH_WRITE_MASK DepthWriteMask;
        internal D3D11_COMPARISON_FUNC DepthFunc;
        internal Windows.Win32.Foundation.BOOL StencilEnable;
        internal byte StencilReadMask;
        internal byte StencilWriteMask;
        internal D3D11_DEPTH_STENCILOP_DESC FrontFace;
        internal D3D11_DEPTH_STENCILOP_DESC BackFace;
    }

    [GeneratedCode("Microsoft.Windows.CsWin32", "0.3.367+6f33343024.RR")]
    internal struct D3D11_DEPTH_STENCIL_VIEW_DESC
    {
        [StructLayout(LayoutKind.Explicit)]
        [GeneratedCode("Microsoft.Windows.CsWin32", "0.3.367+6f33343024.RR")]
        internal struct _Anonymous_e__Union
        {
            [FieldOffset(0)]
            internal D3D11_TEX1D_DSV Texture1D;
            [FieldOffset(0)]
            internal D3D11_TEX1D_ARRAY_DSV Texture1DArray;
            [FieldOffset(0)]
            internal D3D11_TEX2D_DSV Texture2D;
            [FieldOffset(0)]
            internal D3D11_TEX2D_ARRAY_DSV Texture2DArray;
            [FieldOffset(0)]
            internal D3D11_TEX2DMS_DSV Texture2DMS;
            [FieldOffset(0)]
            internal D3D11_TEX2DMS_ARRAY_DSV Texture2DMSArray;
        }

        internal Windows.Win32.Graphics.Dxgi.Common.DXGI_FORMAT Format;
        internal D3D11_DSV_DIMENSION ViewDimension;
        internal uint Flags;
        internal _Anonymous_e__Union Anonymous;
    }

    [GeneratedCode("Microsoft.Windows.CsWin32", "0.3.367+6f33343024.RR")]
    internal enum D3D11_DEPTH_WRITE_MASK
    {
        D3D11_DEPTH_WRITE_MASK_ZERO = 0,
        D3D11_DEPTH_WRITE_MASK_ALL = 1,
    }
}
