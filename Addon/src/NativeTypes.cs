using System.Runtime.InteropServices;

/// <summary>
/// The server's per-client connection record, opaque here: ServerClient.SetInformation reads the
/// name at offset 0, the ping at 0x54, the rate at 0x68 and the XUID text at 0x20870.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 0x20890)]
internal struct ConnectionInfo_t
{
}

internal struct SC_Information
{
}

/// <summary>
/// Holds a GCHandle in its first four bytes.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct GCRootString
{
}

[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct HWND__
{
}

[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct HINSTANCE__
{
}

internal struct XStr
{
}

internal struct cCrypt
{
}

internal struct tm
{
}

internal struct _iobuf
{
}

internal struct _SYSTEMTIME
{
}

internal struct _SECURITY_ATTRIBUTES
{
}

internal struct _MEMORY_BASIC_INFORMATION
{
}

internal enum _MINIDUMP_TYPE
{
}

internal struct _MINIDUMP_EXCEPTION_INFORMATION
{
}

internal struct _MINIDUMP_USER_STREAM_INFORMATION
{
}

internal struct _MINIDUMP_CALLBACK_INFORMATION
{
}

internal struct _EXCEPTION_POINTERS
{
}

internal struct _s__ThrowInfo
{
}

internal enum __enative_startup_state
{
	__uninitialized,
	__initializing,
	__initialized
}

namespace CrtImplementationDetails
{
	internal class ThisModule
	{
	}

	internal class Progress
	{
		internal enum State
		{
			Unattempted,
			Started,
			Succeeded
		}
	}

	/// <summary>
	/// Holds the GCRootString with the current phase message in its first four bytes.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Size = 4)]
	internal struct LanguageSupport
	{
	}
}

namespace Server.Destroy
{
	[StructLayout(LayoutKind.Sequential, Size = 8)]
	internal struct SectionInformation_t
	{
	}
}

namespace FixedBuffers
{
	[StructLayout(LayoutKind.Sequential, Size = 260)]
	internal struct TextBuffer260
	{
	}

	[StructLayout(LayoutKind.Sequential, Size = 512)]
	internal struct TextBuffer512
	{
	}

	[StructLayout(LayoutKind.Sequential, Size = 1024)]
	internal struct TextBuffer1024
	{
	}

	[StructLayout(LayoutKind.Sequential, Size = 4500)]
	internal struct TextBuffer4500
	{
	}
}

namespace std
{
	internal struct locale
	{
		internal struct facet
		{
		}
	}

	internal struct exception
	{
	}

	/// <summary>
	/// The message record sits 12 bytes in.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Size = 16)]
	internal struct logic_error
	{
	}

	[StructLayout(LayoutKind.Sequential, Size = 16)]
	internal struct runtime_error
	{
	}

	internal struct NativeRecord
	{
	}

	internal struct NativeRange
	{
	}

	internal struct NativeHandle
	{
	}

	internal struct FacetHandle
	{
	}

	/// <summary>
	/// Next node at offset 0, facet at offset 4.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Size = 8)]
	internal struct _Fac_node
	{
	}

	/// <summary>
	/// Owned aux container pointer at offset 0.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Size = 4)]
	internal struct _Container_base_aux
	{
	}

	/// <summary>
	/// Container pointer at offset 0.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Size = 4)]
	internal struct _Aux_cont
	{
	}

	[StructLayout(LayoutKind.Sequential, Size = 4)]
	internal struct _Iterator_base_secure
	{
	}

	[StructLayout(LayoutKind.Sequential, Size = 4)]
	internal struct _Iterator_base_aux
	{
	}

	[StructLayout(LayoutKind.Sequential, Size = 4)]
	internal struct EightByteNode
	{
	}

	[StructLayout(LayoutKind.Sequential, Size = 4)]
	internal struct FourByteNode
	{
	}

	/// <summary>
	/// Container field at offset 0, pointer at offset 4.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Size = 8)]
	internal struct SecureVectorIterator
	{
	}

	[StructLayout(LayoutKind.Sequential, Size = 8)]
	internal struct StringIterator
	{
	}

	[StructLayout(LayoutKind.Sequential, Size = 8)]
	internal struct EightByteIterator
	{
	}

	[StructLayout(LayoutKind.Sequential, Size = 8)]
	internal struct EightByteVectorIterator
	{
	}

	[StructLayout(LayoutKind.Sequential, Size = 8)]
	internal struct FourByteIterator
	{
	}

	[StructLayout(LayoutKind.Sequential, Size = 8)]
	internal struct FourByteVectorIterator
	{
	}

	/// <summary>
	/// Owned aux container at offset 0, aux allocator at offset 4.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Size = 8)]
	internal struct VectorBase
	{
	}

	[StructLayout(LayoutKind.Sequential, Size = 8)]
	internal struct VectorBaseImpl
	{
	}

	/// <summary>
	/// Allocator at offset 8, first at 12, last at 16, end of storage at 20.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Size = 24)]
	internal struct ByteVector
	{
	}

	[StructLayout(LayoutKind.Sequential, Size = 24)]
	internal struct EightByteVector
	{
	}

	internal struct NativeCursor
	{
	}

	internal struct NativeSlot
	{
	}

	internal struct VectorAuxAllocator
	{
	}

	internal struct random_access_iterator_tag
	{
	}

	internal struct _Scalar_ptr_iterator_tag
	{
	}

	internal struct _Nonscalar_ptr_iterator_tag
	{
	}

	internal struct _Different_checked_iterator_base_type_tag
	{
	}

	internal struct _Unchanged_checked_iterator_base_type_tag
	{
	}

	internal struct _Undefined_move_tag
	{
	}

	internal struct _Range_checked_iterator_tag
	{
	}
}
