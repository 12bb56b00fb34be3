using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

internal partial class Module1
{
	/// <summary>
	/// uint.MaxValue marks the reason as not yet recorded.
	/// </summary>
	[FixedAddressValueType]
	internal static uint __native_dllmain_reason = uint.MaxValue;

	[FixedAddressValueType]
	internal static uint __native_vcclrit_reason = uint.MaxValue;

	[FixedAddressValueType]
	internal static __enative_startup_state __native_startup_state;

	[FixedAddressValueType]
	internal static bool dllMainStarted;

	[FixedAddressValueType]
	internal static bool vcclrStarted;

	/// <summary>
	/// True only while this module is the one that started the native runtime.
	/// </summary>
	[FixedAddressValueType]
	internal static bool nativeStartupOwned;

	[FixedAddressValueType]
	internal static bool startupCompleted;

	/// <summary>
	/// One reference per StartNativeModule; the module is finalized when it returns to zero.
	/// </summary>
	[FixedAddressValueType]
	internal static int moduleRefCount;

	/// <summary>
	/// The module's own exit list, kept like the app domain's: both ends encoded, begin equal to
	/// end when empty.
	/// </summary>
	[FixedAddressValueType]
	internal static unsafe delegate*<void>* exitListBegin;

	[FixedAddressValueType]
	internal static unsafe delegate*<void>* exitListEnd;

	[FixedAddressValueType]
	internal static uint exitListSize;

	[FixedAddressValueType]
	internal static unsafe std._Fac_node* facetListHead;

	/// <summary>
	/// The object behind HasManagedHandle and the lock monitor.
	/// </summary>
	internal static object lockObject;

	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool IsProcessAttachPending()
	{
		return IsDllMainProcessAttach();
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool IsVcclrAttachPending()
	{
		return __native_vcclrit_reason == 1;
	}

	internal static void InitializeDefaultDomain()
	{
		startupProgress = CrtImplementationDetails.Progress.State.Succeeded;
	}

	/// <summary>
	/// Runs the load phases in order, each after its message is in the handle, so a failure
	/// reports the phase it happened in.
	/// </summary>
	internal unsafe static void InitializeModuleCore(CrtImplementationDetails.LanguageSupport* language)
	{
		RunDefaultDomainPhase(language);
		if (IsNativeRunRequired())
		{
			SetGCHandleTarget((GCRootString*)language, "The C++ module failed to load during native initialization.\n");
			__native_startup_state = __enative_startup_state.__initialized;
			nativeStartupOwned = true;
			dllMainStarted = IsProcessAttachPending();
			vcclrStarted = IsVcclrAttachPending();
			loadProgress = CrtImplementationDetails.Progress.State.Succeeded;
		}
		SetGCHandleTarget((GCRootString*)language, "The C++ module failed to load during registration for the exit lists.\n");
		_initatexit_m();
		_initatexit_app_domain();
		registrationProgress = CrtImplementationDetails.Progress.State.Succeeded;
		RunUnloadRegistrationPhase(language);
		exitHandlerArmed = 1;
		isInitialized = true;
		startupCompleted = true;
	}

	/// <summary>
	/// Runs once the last module reference is gone, after the app domain's exit list.
	/// </summary>
	internal unsafe static void FinalizeModule()
	{
		OnDomainExit(null);
		startupCompleted = false;
		shutdownProgress = CrtImplementationDetails.Progress.State.Succeeded;
	}

	internal unsafe static void _app_exit_callback()
	{
		RunExitList(ref __onexitbegin_app_domain, ref __onexitend_app_domain);
		__exit_list_size_app_domain = 0;
	}

	internal unsafe static void _exit_callback()
	{
		RunExitList(ref exitListBegin, ref exitListEnd);
		exitListSize = 0;
	}

	/// <summary>
	/// Calls the entries from the last registered to the first, frees the list, leaves both ends
	/// null and gives back the lock slot its _initatexit call took.
	/// </summary>
	internal unsafe static void RunExitList(ref delegate*<void>* begin, ref delegate*<void>* end)
	{
		if (begin != null)
		{
			delegate*<void>* first = (delegate*<void>*)_decode_pointer(begin);
			delegate*<void>* last = (delegate*<void>*)_decode_pointer(end);
			while (--last >= first)
			{
				delegate*<void> function = (delegate*<void>)_decode_pointer((void*)*last);
				if (function != null)
				{
					function();
				}
			}
			Marshal.FreeHGlobal((IntPtr)first);
			begin = null;
			end = null;
		}
		DecrementLockDepth();
	}

	internal static void StoreLockObject(object value)
	{
		lockObject = value;
	}

	internal static object GetLockObject()
	{
		return lockObject;
	}

	internal static void ReleaseLockObject()
	{
		lockObject = null;
	}

	/// <summary>
	/// Appends the encoded function to the app domain's exit list, doubling the list when it is
	/// full. Returns 0, or -1 when the list was never allocated.
	/// </summary>
	internal unsafe static int _atexit_m_appdomain(delegate*<void> function)
	{
		if (__onexitbegin_app_domain == null)
		{
			return -1;
		}
		delegate*<void>* begin = (delegate*<void>*)_decode_pointer(__onexitbegin_app_domain);
		delegate*<void>* end = (delegate*<void>*)_decode_pointer(__onexitend_app_domain);
		uint count = (uint)(end - begin);
		if (count == __exit_list_size_app_domain)
		{
			__exit_list_size_app_domain *= 2;
			begin = (delegate*<void>*)Marshal.ReAllocHGlobal((IntPtr)begin, (IntPtr)(__exit_list_size_app_domain * sizeof(delegate*<void>))).ToPointer();
			end = begin + count;
			__onexitbegin_app_domain = (delegate*<void>*)_encode_pointer(begin);
		}
		*end = (delegate*<void>)_encode_pointer((void*)function);
		__onexitend_app_domain = (delegate*<void>*)_encode_pointer(end + 1);
		return 0;
	}

	/// <summary>
	/// Drops the node's reference to its facet and deletes the facet when that was the last one.
	/// </summary>
	internal unsafe static void DestructFacetNode(std._Fac_node* node)
	{
		std.locale.facet* facet = ReleaseFacet((std.locale.facet*)*(int*)((byte*)node + 4));
		if (facet != null)
		{
			delete(facet);
		}
	}

	/// <summary>
	/// Frees the aux container the vector owns at offset 0 through the aux allocator at offset 4.
	/// </summary>
	internal unsafe static void DisposeVectorBaseImpl(std.VectorBaseImpl* vector)
	{
		DeallocateAuxBuffer((std.VectorAuxAllocator*)((byte*)vector + 4), (std._Aux_cont*)*(int*)vector, 1u);
	}

	internal static void ThrowVectorTooLong()
	{
		throw new InvalidOperationException("vector<T> too long");
	}

	internal static void ThrowSectionVectorTooLong()
	{
		ThrowVectorTooLong();
	}

	/// <summary>
	/// Native storage for count elements of size bytes each; refused when the byte count would
	/// not fit in 32 bits.
	/// </summary>
	internal unsafe static void* AllocateElements(uint count, uint size)
	{
		if (count != 0 && uint.MaxValue / count < size)
		{
			throw new OutOfMemoryException();
		}
		return @new(count * size);
	}

	internal unsafe static sbyte** AllocatePointers(uint count, int hint)
	{
		return (sbyte**)AllocateElements(count, 4u);
	}

	internal unsafe static std._Aux_cont* AllocateAuxContainers(uint count, int hint)
	{
		return (std._Aux_cont*)AllocateElements(count, 4u);
	}

	internal unsafe static Server.Destroy.SectionInformation_t* AllocateSections(uint count, int hint)
	{
		return (Server.Destroy.SectionInformation_t*)AllocateElements(count, 8u);
	}

	/// <summary>
	/// Detaches the iterator: no container and a null pointer.
	/// </summary>
	internal unsafe static void ResetSecureIterator(std.SecureVectorIterator* iterator)
	{
		*(int*)iterator = 0;
		*(int*)((byte*)iterator + 4) = 0;
	}

	/// <summary>
	/// Same -4 rule as SecureIteratorDifference; an iterator attached to no container is reported.
	/// </summary>
	internal unsafe static sbyte* GetSecureIteratorPointer(std.SecureVectorIterator* iterator)
	{
		if (*(int*)iterator != -4 && !SecureIteratorHasContainer((std._Iterator_base_secure*)iterator))
		{
			_invalid_parameter_noinfo();
		}
		return (sbyte*)*(int*)((byte*)iterator + 4);
	}

	/// <summary>
	/// The iterator's first field is its aux container, whose first field is the vector.
	/// </summary>
	internal unsafe static std._Container_base_aux* GetIteratorContainer(std._Iterator_base_aux* iterator)
	{
		return GetContainerFromAux((std._Aux_cont*)*(int*)iterator);
	}

	internal unsafe static void FillSectionElements(Server.Destroy.SectionInformation_t* pointer, uint count, Server.Destroy.SectionInformation_t* value, std.NativeSlot* allocator)
	{
		for (; count > 0; count--)
		{
			ConstructSectionElement(allocator, pointer, value);
			pointer = (Server.Destroy.SectionInformation_t*)((byte*)pointer + 8);
		}
	}

	/// <summary>
	/// Copies first through last into the slots from destination on and returns the slot past the
	/// last one written.
	/// </summary>
	internal unsafe static Server.Destroy.SectionInformation_t* CopySectionElements(Server.Destroy.SectionInformation_t* first, Server.Destroy.SectionInformation_t* last, Server.Destroy.SectionInformation_t* destination, std.NativeSlot* allocator)
	{
		while (first != last)
		{
			ConstructSectionElement(allocator, destination, first);
			first = (Server.Destroy.SectionInformation_t*)((byte*)first + 8);
			destination = (Server.Destroy.SectionInformation_t*)((byte*)destination + 8);
		}
		return destination;
	}

	/// <summary>
	/// Placement copy of the eight-byte value; a null slot is left alone.
	/// </summary>
	internal unsafe static void ConstructSectionValue(Server.Destroy.SectionInformation_t* pointer, Server.Destroy.SectionInformation_t* value)
	{
		if (pointer != null)
		{
			*(long*)pointer = *(long*)value;
		}
	}

	internal unsafe static Server.Destroy.SectionInformation_t* MoveSectionElements(Server.Destroy.SectionInformation_t* first, Server.Destroy.SectionInformation_t* last, Server.Destroy.SectionInformation_t* destination, std.NativeSlot* allocator)
	{
		return CopySectionElements(first, last, destination, allocator);
	}

	internal unsafe static void FillPointerElements(sbyte** pointer, uint count, sbyte** value, std.NativeCursor* allocator)
	{
		FillPointerRange(pointer, count, value, allocator, default(std._Scalar_ptr_iterator_tag), default(std._Range_checked_iterator_tag));
	}

	internal unsafe static void FillPointerValues(sbyte** first, uint count, sbyte** value)
	{
		FillPointerCount(first, count, value, default(std._Range_checked_iterator_tag));
	}

	internal unsafe static sbyte** CopyPointerElements(sbyte** first, sbyte** last, sbyte** destination, std.NativeCursor* allocator)
	{
		return CopyPointerAllocating(first, last, destination, allocator, default(std._Scalar_ptr_iterator_tag), default(std._Range_checked_iterator_tag));
	}

	internal unsafe static sbyte** MovePointerElements(sbyte** first, sbyte** last, sbyte** destination, std.NativeCursor* allocator)
	{
		return CopyPointerElements(first, last, destination, allocator);
	}
}
