/*
 * Declares, in one partial class, the native entry points the add-on calls: the C and C++
 * runtimes, kernel32, user32, dbghelp and the host server's exported functions. It also holds the
 * mixed-mode module's startup and shutdown bookkeeping, a reference-counted lock object,
 * per-domain exit-callback lists, and helpers that work on native vector, iterator and string
 * layouts through raw byte offsets. Loading goes through StartNativeModule, which stores a failure
 * message in a GC handle, takes a module reference and runs core initialization. OnAppDomainUnload
 * and ReleaseOnFailure give that reference back and finalize on the last one. The PC_ methods
 * forward server events to Addon.PluginCode, and every pointer is stored as a 4-byte int.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.ConstrainedExecution;
using System.Runtime.InteropServices;
using System.Security;
using System.Threading;

internal partial class Module1
{
	/// <summary>
	/// Guard for the unload path: OnAppDomainUnload sets it to 1 with Interlocked.Exchange, so only
	/// the first caller runs the exit work, and ClearExitGuard sets it back to 0.
	/// FixedAddressValueType keeps each of these statics at one address that does not move.
	/// </summary>
	[FixedAddressValueType]
	internal static int exitGuard;

	/// <summary>
	/// Startup progress marker; ResetStartupProgress returns it to Unattempted.
	/// </summary>
	[FixedAddressValueType]
	internal static CrtImplementationDetails.Progress.State startupProgress;

	/// <summary>
	/// Initialization flag; ClearInitialized sets it to false.
	/// </summary>
	[FixedAddressValueType]
	internal static bool isInitialized;

	/// <summary>
	/// Load progress marker; ResetLoadProgress returns it to Unattempted.
	/// </summary>
	[FixedAddressValueType]
	internal static CrtImplementationDetails.Progress.State loadProgress;

	/// <summary>
	/// While this is 0, OnAppDomainUnload does nothing at all, even before it looks at exitGuard;
	/// ClearExitHandlerArmed sets it to 0.
	/// </summary>
	[FixedAddressValueType]
	internal static int exitHandlerArmed;

	/// <summary>
	/// Registration progress marker; ResetRegistrationProgress returns it to Unattempted.
	/// </summary>
	[FixedAddressValueType]
	internal static CrtImplementationDetails.Progress.State registrationProgress;

	/// <summary>
	/// Shutdown progress marker; ResetShutdownProgress returns it to Unattempted.
	/// </summary>
	[FixedAddressValueType]
	internal static CrtImplementationDetails.Progress.State shutdownProgress;

	/// <summary>
	/// Capacity of the per-domain exit list, counted in entries: _initatexit_app_domain sets it to
	/// 32, which is its 128-byte buffer divided by 4-byte function pointers.
	/// </summary>
	[FixedAddressValueType]
	internal static uint __exit_list_size_app_domain;

	/// <summary>
	/// Start of the per-domain exit list, stored in the form _encode_pointer returns, so it has to
	/// go through _decode_pointer before it is dereferenced.
	/// </summary>
	[FixedAddressValueType]
	internal static unsafe delegate*<void>* __onexitbegin_app_domain;

	/// <summary>
	/// End of the used part of the per-domain exit list; it starts equal to the begin pointer,
	/// which means the list is empty.
	/// </summary>
	[FixedAddressValueType]
	internal static unsafe delegate*<void>* __onexitend_app_domain;

	/// <summary>
	/// When not null, GetManagedHandleValue reads this raw value as a GCHandle IntPtr.
	/// SetManagedHandleValue and AcquireLockSlot set it to null before they store the lock object.
	/// </summary>
	[FixedAddressValueType]
	internal static unsafe void* managedHandle;

	/// <summary>
	/// Nesting count for the shared lock object: AcquireLockSlot raises it, and ReleaseLockSlot and
	/// DecrementLockDepth lower it and release the object when it reaches 0.
	/// </summary>
	[FixedAddressValueType]
	internal static int lockDepth;

	/// <summary>
	/// Declares no library to import from, unlike the DllImport entries that follow.
	/// </summary>
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern void* _getFiberPtrId();

	/// <summary>
	/// C runtime exit routine that takes a message number; this class declares it but calls it
	/// nowhere.
	/// </summary>
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	[DllImport("msvcr90.dll", CallingConvention = CallingConvention.Cdecl, ExactSpelling = false, PreserveSig = true, SetLastError = true)]
	public static extern void _amsg_exit(int p0);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	public static extern void __security_init_cookie();

	/// <summary>
	/// Win32 Sleep; p0 is a delay in milliseconds, marshalled as an unsigned 4-byte value.
	/// </summary>
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	[DllImport("kernel32.dll", CallingConvention = CallingConvention.StdCall, ExactSpelling = false, PreserveSig = true, SetLastError = true)]
	public static extern void Sleep([MarshalAs(UnmanagedType.U4)] uint p0);

	/// <summary>
	/// Used by StartNativeModule to report a failed load, with the phase message read from the GC
	/// handle and the exception that caused the failure.
	/// </summary>
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	[DllImport("msvcm90.dll", CallingConvention = CallingConvention.Cdecl, ExactSpelling = false, PreserveSig = true, SetLastError = true)]
	public static extern void ThrowModuleLoadException(string p0, Exception p1);

	/// <summary>
	/// Overload that takes only the message text, with no inner exception.
	/// </summary>
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	[DllImport("msvcm90.dll", CallingConvention = CallingConvention.Cdecl, ExactSpelling = false, PreserveSig = true, SetLastError = true)]
	public static extern void ThrowModuleLoadException(string p0);

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	[DllImport("msvcm90.dll", CallingConvention = CallingConvention.Cdecl, ExactSpelling = false, PreserveSig = true, SetLastError = true)]
	public static extern void RaiseModuleError();

	/// <summary>
	/// ReleaseOnFailure calls this when cleanup itself throws, passing the original exception and
	/// the cleanup exception together.
	/// </summary>
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	[DllImport("msvcm90.dll", CallingConvention = CallingConvention.Cdecl, ExactSpelling = false, PreserveSig = true, SetLastError = true)]
	public static extern void ThrowNestedModuleException(Exception p0, Exception p1);

	/// <summary>
	/// RunUnloadRegistrationPhase hands OnAppDomainUnload to this, so the unload handler is known
	/// before any domain unload starts.
	/// </summary>
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	[DllImport("msvcm90.dll", CallingConvention = CallingConvention.Cdecl, ExactSpelling = false, PreserveSig = true, SetLastError = true)]
	public static extern void RegisterModuleUninitializer(EventHandler p0);

	/// <summary>
	/// C runtime cleanup; OnDomainExit calls it only when nativeStartupOwned is set.
	/// </summary>
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	[DllImport("msvcr90.dll", CallingConvention = CallingConvention.Cdecl, ExactSpelling = false, PreserveSig = true, SetLastError = true)]
	public static extern void _cexit();

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	[DllImport("msvcr90.dll", CallingConvention = CallingConvention.Cdecl, ExactSpelling = false, PreserveSig = true, SetLastError = true)]
	public static extern void terminate();

	/// <summary>
	/// Encodes a pointer; the exit-list fields here hold values produced by this call.
	/// </summary>
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	[DllImport("msvcr90.dll", CallingConvention = CallingConvention.Cdecl, ExactSpelling = false, PreserveSig = true, SetLastError = true)]
	public unsafe static extern void* _encode_pointer(void* p0);

	/// <summary>
	/// Reverses _encode_pointer; an encoded exit-list pointer has to pass through this before it is
	/// used.
	/// </summary>
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	[DllImport("msvcr90.dll", CallingConvention = CallingConvention.Cdecl, ExactSpelling = false, PreserveSig = true, SetLastError = true)]
	public unsafe static extern void* _decode_pointer(void* p0);

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	[DllImport("msvcr90.dll", CallingConvention = CallingConvention.Cdecl, ExactSpelling = false, PreserveSig = true, SetLastError = true)]
	public unsafe static extern void* _encoded_null();

	/// <summary>
	/// With CallingConvention.ThisCall, p0 is passed as the object pointer, and this holds for
	/// every ThisCall import in this class.
	/// </summary>
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	[DllImport("msvcp90.dll", CallingConvention = CallingConvention.ThisCall, ExactSpelling = false, PreserveSig = true, SetLastError = true)]
	public unsafe static extern std.locale.facet* ReleaseFacet(std.locale.facet* p0);

	/// <summary>
	/// Copy-constructs the native record at p0 from p1 and returns p0.
	/// </summary>
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	[DllImport("msvcp90.dll", CallingConvention = CallingConvention.ThisCall, ExactSpelling = false, PreserveSig = true, SetLastError = true)]
	public unsafe static extern std.NativeRecord* ConstructRecord(std.NativeRecord* p0, std.NativeRecord* p1);

	/// <summary>
	/// Runs the destructor of the native record at p0 without freeing its storage.
	/// </summary>
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	[DllImport("msvcp90.dll", CallingConvention = CallingConvention.ThisCall, ExactSpelling = false, PreserveSig = true, SetLastError = true)]
	public unsafe static extern void DestroyRecord(std.NativeRecord* p0);

	/// <summary>
	/// Returns the text pointer of a native record; GetLogicErrorWhat and GetRuntimeErrorWhat both
	/// read messages through it.
	/// </summary>
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	[DllImport("msvcp90.dll", CallingConvention = CallingConvention.ThisCall, ExactSpelling = false, PreserveSig = true, SetLastError = true)]
	public unsafe static extern sbyte* GetRecordText(std.NativeRecord* p0);

	/// <summary>
	/// Runtime allocation routine; the blocks AddFacet and the Allocate helpers take from it are
	/// freed through delete, not through Marshal.
	/// </summary>
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	[DllImport("msvcr90.dll", CallingConvention = CallingConvention.Cdecl, ExactSpelling = false, PreserveSig = true, SetLastError = true)]
	public unsafe static extern void* @new(uint p0);

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	[DllImport("msvcr90.dll", CallingConvention = CallingConvention.Cdecl, ExactSpelling = false, PreserveSig = true, SetLastError = true)]
	public unsafe static extern void delete(void* p0);

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	[DllImport("msvcr90.dll", CallingConvention = CallingConvention.Cdecl, ExactSpelling = false, PreserveSig = true, SetLastError = true)]
	public unsafe static extern void DeleteArray(void* p0);

	/// <summary>
	/// Takes a native runtime lock chosen by p0; _Fac_tidy_m pairs it with LeaveNativeLock, both
	/// using lock id 0.
	/// </summary>
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	[DllImport("msvcp90.dll", CallingConvention = CallingConvention.Cdecl, ExactSpelling = false, PreserveSig = true, SetLastError = true)]
	public static extern void EnterNativeLock(int p0);

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	[DllImport("msvcp90.dll", CallingConvention = CallingConvention.Cdecl, ExactSpelling = false, PreserveSig = true, SetLastError = true)]
	public static extern void LeaveNativeLock(int p0);

	/// <summary>
	/// Copy-constructs a native exception object at p0 from p1.
	/// </summary>
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	[DllImport("msvcr90.dll", CallingConvention = CallingConvention.ThisCall, ExactSpelling = false, PreserveSig = true, SetLastError = true)]
	public unsafe static extern std.exception* ConstructException(std.exception* p0, std.exception* p1);

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	[DllImport("msvcr90.dll", CallingConvention = CallingConvention.ThisCall, ExactSpelling = false, PreserveSig = true, SetLastError = true)]
	public unsafe static extern void DestroyException(std.exception* p0);

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	[DllImport("msvcr90.dll", CallingConvention = CallingConvention.Cdecl, ExactSpelling = false, PreserveSig = true, SetLastError = true)]
	public static extern void abort();

	/// <summary>
	/// Runtime filter applied while frames unwind during native exception handling.
	/// </summary>
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	[DllImport("msvcr90.dll", CallingConvention = CallingConvention.Cdecl, ExactSpelling = false, PreserveSig = true, SetLastError = true)]
	public unsafe static extern int __FrameUnwindFilter(_EXCEPTION_POINTERS* p0);

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	[DllImport("msvcp90.dll", CallingConvention = CallingConvention.ThisCall, ExactSpelling = false, PreserveSig = true, SetLastError = true)]
	public unsafe static extern std.NativeRecord* ConstructRecord(std.NativeRecord* p0, sbyte* p1);

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	[DllImport("msvcp90.dll", CallingConvention = CallingConvention.ThisCall, ExactSpelling = false, PreserveSig = true, SetLastError = true)]
	public unsafe static extern std.StringIterator* GetRecordBegin(std.NativeRecord* p0, std.StringIterator* p1);

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	[DllImport("msvcp90.dll", CallingConvention = CallingConvention.ThisCall, ExactSpelling = false, PreserveSig = true, SetLastError = true)]
	public unsafe static extern std.StringIterator* GetRecordEnd(std.NativeRecord* p0, std.StringIterator* p1);

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	[DllImport("msvcp90.dll", CallingConvention = CallingConvention.ThisCall, ExactSpelling = false, PreserveSig = true, SetLastError = true)]
	public unsafe static extern void ReserveRecord(std.NativeRecord* p0, uint p1);

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	[DllImport("msvcp90.dll", CallingConvention = CallingConvention.ThisCall, ExactSpelling = false, PreserveSig = true, SetLastError = true)]
	public unsafe static extern sbyte* GetRecordData(std.NativeRecord* p0);

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	[DllImport("msvcp90.dll", CallingConvention = CallingConvention.ThisCall, ExactSpelling = false, PreserveSig = true, SetLastError = true)]
	public unsafe static extern std.NativeRange* AssignRange(std.NativeRange* p0, std.NativeRange* p1);

	/// <summary>
	/// This and the following __Cxx imports are runtime hooks for native exception objects; this
	/// class declares them but calls none of them.
	/// </summary>
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	[DllImport("msvcr90.dll", CallingConvention = CallingConvention.Cdecl, ExactSpelling = false, PreserveSig = true, SetLastError = true)]
	public static extern int __CxxQueryExceptionSize();

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	[DllImport("msvcr90.dll", CallingConvention = CallingConvention.Cdecl, ExactSpelling = false, PreserveSig = true, SetLastError = true)]
	public unsafe static extern int __CxxDetectRethrow(void* p0);

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	[DllImport("msvcr90.dll", CallingConvention = CallingConvention.StdCall, ExactSpelling = false, PreserveSig = true, SetLastError = true)]
	public unsafe static extern void _CxxThrowException(void* p0, _s__ThrowInfo* p1);

	/// <summary>
	/// Writes one key under a section of an INI profile file; all four arguments are
	/// null-terminated ANSI strings, as the A suffix requires.
	/// </summary>
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	[DllImport("kernel32.dll", CallingConvention = CallingConvention.StdCall, ExactSpelling = false, PreserveSig = true, SetLastError = true)]
	public unsafe static extern int WritePrivateProfileStringA(sbyte* p0, sbyte* p1, sbyte* p2, sbyte* p3);

	/// <summary>
	/// Reads a profile string; p2 is the default value, p3 receives the text, p4 is the size of p3
	/// in characters and p5 is the file name.
	/// </summary>
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	[DllImport("kernel32.dll", CallingConvention = CallingConvention.StdCall, ExactSpelling = false, PreserveSig = true, SetLastError = true)]
	[return: MarshalAs(UnmanagedType.U4)]
	public unsafe static extern uint GetPrivateProfileStringA(sbyte* p0, sbyte* p1, sbyte* p2, sbyte* p3, [MarshalAs(UnmanagedType.U4)] uint p4, sbyte* p5);

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	[DllImport("msvcr90.dll", CallingConvention = CallingConvention.Cdecl, ExactSpelling = false, PreserveSig = true, SetLastError = true)]
	public unsafe static extern void __CxxUnregisterExceptionObject(void* p0, int p1);

	/// <summary>
	/// Bounded string copy, with p1 the destination size in bytes; the CopyTo helpers pass their
	/// fixed buffer sizes here.
	/// </summary>
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	[DllImport("msvcr90.dll", CallingConvention = CallingConvention.Cdecl, ExactSpelling = false, PreserveSig = true, SetLastError = true)]
	public unsafe static extern int strcpy_s(sbyte* p0, uint p1, sbyte* p2);

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	[DllImport("msvcr90.dll", CallingConvention = CallingConvention.Cdecl, ExactSpelling = false, PreserveSig = true, SetLastError = true)]
	public unsafe static extern int __CxxExceptionFilter(void* p0, void* p1, int p2, void* p3);

	/// <summary>
	/// Runtime invalid-parameter report; every iterator bounds and container check below calls it
	/// on failure.
	/// </summary>
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	[DllImport("msvcr90.dll", CallingConvention = CallingConvention.Cdecl, ExactSpelling = false, PreserveSig = true, SetLastError = true)]
	public static extern void _invalid_parameter_noinfo();

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	[DllImport("msvcr90.dll", CallingConvention = CallingConvention.Cdecl, ExactSpelling = false, PreserveSig = true, SetLastError = true)]
	public unsafe static extern int __CxxRegisterExceptionObject(void* p0, void* p1);

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	[DllImport("msvcr90.dll", CallingConvention = CallingConvention.ThisCall, ExactSpelling = false, PreserveSig = true, SetLastError = true)]
	public unsafe static extern std.exception* ConstructException(std.exception* p0, sbyte** p1);

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	[DllImport("msvcr90.dll", CallingConvention = CallingConvention.ThisCall, ExactSpelling = false, PreserveSig = true, SetLastError = true)]
	public unsafe static extern std.exception* ConstructException(std.exception* p0);

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	[DllImport("msvcr90.dll", CallingConvention = CallingConvention.ThisCall, ExactSpelling = false, PreserveSig = true, SetLastError = true)]
	public unsafe static extern sbyte* GetExceptionWhat(std.exception* p0);

	/// <summary>
	/// Compares two strings with no regard to case and returns 0 when they are equal.
	/// </summary>
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	[DllImport("msvcr90.dll", CallingConvention = CallingConvention.Cdecl, ExactSpelling = false, PreserveSig = true, SetLastError = true)]
	public unsafe static extern int _stricmp(sbyte* p0, sbyte* p1);

	/// <summary>
	/// Ends the whole process with exit code p0.
	/// </summary>
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	[DllImport("kernel32.dll", CallingConvention = CallingConvention.StdCall, ExactSpelling = false, PreserveSig = true, SetLastError = true)]
	public static extern void ExitProcess([MarshalAs(UnmanagedType.U4)] uint p0);

	/// <summary>
	/// Formats p2 with the variable-argument list at p3 into p0, which holds at most p1 bytes.
	/// </summary>
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	[DllImport("msvcr90.dll", CallingConvention = CallingConvention.Cdecl, ExactSpelling = false, PreserveSig = true, SetLastError = true)]
	public unsafe static extern int vsprintf_s(sbyte* p0, uint p1, sbyte* p2, sbyte* p3);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern void* DestroyXStr(XStr* p0, uint p1);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern void* DestroyCrypt(cCrypt* p0, uint p1);

	/// <summary>
	/// The length is marshalled as a native-sized unsigned value, which fits in uint only while
	/// pointers are 4 bytes.
	/// </summary>
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	[DllImport("msvcr90.dll", CallingConvention = CallingConvention.Cdecl, ExactSpelling = false, PreserveSig = true, SetLastError = true)]
	[return: MarshalAs(UnmanagedType.SysUInt)]
	public unsafe static extern uint strlen(sbyte* p0);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern void* AllocateNative(uint p0);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern void ReleaseFacetHandle(std.FacetHandle* p0);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern std.EightByteNode* InitEightByteNode(std.EightByteNode* p0);

	/// <summary>
	/// Changes the protection of p1 bytes at p0 to p2 and writes the previous protection to p3;
	/// returns 0 on failure.
	/// </summary>
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	[DllImport("kernel32.dll", CallingConvention = CallingConvention.StdCall, ExactSpelling = false, PreserveSig = true, SetLastError = true)]
	public unsafe static extern int VirtualProtect(void* p0, [MarshalAs(UnmanagedType.U4)] uint p1, [MarshalAs(UnmanagedType.U4)] uint p2, [MarshalAs(UnmanagedType.U4)] uint* p3);

	/// <summary>
	/// Flushes the instruction cache for p2 bytes at p1 in process p0, which is needed after code
	/// bytes have been rewritten.
	/// </summary>
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	[DllImport("kernel32.dll", CallingConvention = CallingConvention.StdCall, ExactSpelling = false, PreserveSig = true, SetLastError = true)]
	public unsafe static extern int FlushInstructionCache(void* p0, void* p1, [MarshalAs(UnmanagedType.U4)] uint p2);

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	[DllImport("kernel32.dll", CallingConvention = CallingConvention.StdCall, ExactSpelling = false, PreserveSig = true, SetLastError = true)]
	public unsafe static extern void* GetCurrentProcess();

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	[DllImport("msvcr90.dll", CallingConvention = CallingConvention.Cdecl, ExactSpelling = false, PreserveSig = true, SetLastError = true)]
	public unsafe static extern int memcmp(void* p0, void* p1, uint p2);

	/// <summary>
	/// Fills p1, a structure of p2 bytes, with details of the memory region that holds p0; returns
	/// the number of bytes written.
	/// </summary>
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	[DllImport("kernel32.dll", CallingConvention = CallingConvention.StdCall, ExactSpelling = false, PreserveSig = true, SetLastError = true)]
	[return: MarshalAs(UnmanagedType.U4)]
	public unsafe static extern uint VirtualQuery(void* p0, _MEMORY_BASIC_INFORMATION* p1, [MarshalAs(UnmanagedType.U4)] uint p2);

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	[DllImport("kernel32.dll", CallingConvention = CallingConvention.StdCall, ExactSpelling = false, PreserveSig = true, SetLastError = true)]
	[return: MarshalAs(UnmanagedType.U4)]
	public static extern uint GetCurrentProcessId();

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	[DllImport("kernel32.dll", CallingConvention = CallingConvention.StdCall, ExactSpelling = false, PreserveSig = true, SetLastError = true)]
	public unsafe static extern int CloseHandle(void* p0);

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	[DllImport("kernel32.dll", CallingConvention = CallingConvention.StdCall, ExactSpelling = false, PreserveSig = true, SetLastError = true)]
	[return: MarshalAs(UnmanagedType.U4)]
	public static extern uint GetCurrentThreadId();

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	[DllImport("kernel32.dll", CallingConvention = CallingConvention.StdCall, ExactSpelling = false, PreserveSig = true, SetLastError = true)]
	public unsafe static extern void GetLocalTime(_SYSTEMTIME* p0);

	/// <summary>
	/// dbghelp routine that writes a dump of process p0, with id p1, to file handle p2; p3 chooses
	/// which data the dump includes.
	/// </summary>
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	[DllImport("dbghelp.dll", CallingConvention = CallingConvention.StdCall, ExactSpelling = false, PreserveSig = true, SetLastError = true)]
	public unsafe static extern int MiniDumpWriteDump(void* p0, [MarshalAs(UnmanagedType.U4)] uint p1, void* p2, _MINIDUMP_TYPE p3, _MINIDUMP_EXCEPTION_INFORMATION* p4, _MINIDUMP_USER_STREAM_INFORMATION* p5, _MINIDUMP_CALLBACK_INFORMATION* p6);

	/// <summary>
	/// ANSI message box; the MessageBox wrapper below forwards to it unchanged.
	/// </summary>
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	[DllImport("user32.dll", CallingConvention = CallingConvention.StdCall, ExactSpelling = false, PreserveSig = true, SetLastError = true)]
	public unsafe static extern int MessageBoxA(HWND__* p0, sbyte* p1, sbyte* p2, [MarshalAs(UnmanagedType.U4)] uint p3);

	/// <summary>
	/// Declares no library to import from; only the byte-pointer signature is given here.
	/// </summary>
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern byte* DetourFunction(byte* p0, byte* p1);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern int DetourRemove(byte* p0, byte* p1);

	/// <summary>
	/// Opens or creates a file by ANSI path; on failure it returns the invalid handle value, not
	/// null.
	/// </summary>
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	[DllImport("kernel32.dll", CallingConvention = CallingConvention.StdCall, ExactSpelling = false, PreserveSig = true, SetLastError = true)]
	public unsafe static extern void* CreateFileA(sbyte* p0, [MarshalAs(UnmanagedType.U4)] uint p1, [MarshalAs(UnmanagedType.U4)] uint p2, _SECURITY_ATTRIBUTES* p3, [MarshalAs(UnmanagedType.U4)] uint p4, [MarshalAs(UnmanagedType.U4)] uint p5, void* p6);

	/// <summary>
	/// Current time as 64-bit seconds, also written to p0 when p0 is not null.
	/// </summary>
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	[DllImport("msvcr90.dll", CallingConvention = CallingConvention.Cdecl, ExactSpelling = false, PreserveSig = true, SetLastError = true)]
	public unsafe static extern long _time64(long* p0);

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	[DllImport("msvcr90.dll", CallingConvention = CallingConvention.Cdecl, ExactSpelling = false, PreserveSig = true, SetLastError = true)]
	public unsafe static extern int fclose(_iobuf* p0);

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	[DllImport("msvcr90.dll", CallingConvention = CallingConvention.Cdecl, ExactSpelling = false, PreserveSig = true, SetLastError = true)]
	public unsafe static extern int strcat_s(sbyte* p0, uint p1, sbyte* p2);

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	[DllImport("msvcr90.dll", CallingConvention = CallingConvention.Cdecl, ExactSpelling = false, PreserveSig = true, SetLastError = true)]
	public unsafe static extern uint fwrite(void* p0, uint p1, uint p2, _iobuf* p3);

	/// <summary>
	/// Formats the broken-down time at p3 using the format p2 into p0, which has room for p1 bytes;
	/// returns 0 if the result does not fit.
	/// </summary>
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	[DllImport("msvcr90.dll", CallingConvention = CallingConvention.Cdecl, ExactSpelling = false, PreserveSig = true, SetLastError = true)]
	public unsafe static extern uint strftime(sbyte* p0, uint p1, sbyte* p2, tm* p3);

	/// <summary>
	/// Creates one directory; the CreateDirectory wrapper below forwards to it.
	/// </summary>
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	[DllImport("kernel32.dll", CallingConvention = CallingConvention.StdCall, ExactSpelling = false, PreserveSig = true, SetLastError = true)]
	public unsafe static extern int CreateDirectoryA(sbyte* p0, _SECURITY_ATTRIBUTES* p1);

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	[DllImport("msvcr90.dll", CallingConvention = CallingConvention.Cdecl, ExactSpelling = false, PreserveSig = true, SetLastError = true)]
	public unsafe static extern void* memset(void* p0, int p1, uint p2);

	/// <summary>
	/// Opens a file, stores the stream in *p0 and returns 0 on success or an error code.
	/// </summary>
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	[DllImport("msvcr90.dll", CallingConvention = CallingConvention.Cdecl, ExactSpelling = false, PreserveSig = true, SetLastError = true)]
	public unsafe static extern int fopen_s(_iobuf** p0, sbyte* p1, sbyte* p2);

	/// <summary>
	/// Bounded formatted print: p1 is the buffer size and p2 the largest count of characters to
	/// write.
	/// </summary>
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	[DllImport("msvcr90.dll", CallingConvention = CallingConvention.Cdecl, ExactSpelling = false, PreserveSig = true, SetLastError = true)]
	public unsafe static extern int vsnprintf_s(sbyte* p0, uint p1, uint p2, sbyte* p3, sbyte* p4);

	/// <summary>
	/// Converts the 64-bit time at p1 into the local broken-down time at p0; returns 0 on success.
	/// </summary>
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	[DllImport("msvcr90.dll", CallingConvention = CallingConvention.Cdecl, ExactSpelling = false, PreserveSig = true, SetLastError = true)]
	public unsafe static extern int _localtime64_s(tm* p0, long* p1);

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	[DllImport("msvcr90.dll", CallingConvention = CallingConvention.Cdecl, ExactSpelling = false, PreserveSig = true, SetLastError = true)]
	public unsafe static extern void* memcpy(void* p0, void* p1, uint p2);

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	[DllImport("msvcr90.dll", CallingConvention = CallingConvention.Cdecl, ExactSpelling = false, PreserveSig = true, SetLastError = true)]
	public static extern int abs(int p0);

	/// <summary>
	/// Reads at most p1 - 1 characters, or up to a newline, from stream p2 into p0; returns null at
	/// end of file or on error.
	/// </summary>
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	[DllImport("msvcr90.dll", CallingConvention = CallingConvention.Cdecl, ExactSpelling = false, PreserveSig = true, SetLastError = true)]
	public unsafe static extern sbyte* fgets(sbyte* p0, int p1, _iobuf* p2);

	/// <summary>
	/// Parses a leading decimal integer and returns 0 when there are no digits.
	/// </summary>
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	[DllImport("msvcr90.dll", CallingConvention = CallingConvention.Cdecl, ExactSpelling = false, PreserveSig = true, SetLastError = true)]
	public unsafe static extern int atoi(sbyte* p0);

	/// <summary>
	/// Compares at most p2 characters with no regard to case.
	/// </summary>
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	[DllImport("msvcr90.dll", CallingConvention = CallingConvention.Cdecl, ExactSpelling = false, PreserveSig = true, SetLastError = true)]
	public unsafe static extern int _strnicmp(sbyte* p0, sbyte* p1, uint p2);

	/// <summary>
	/// Bound by explicit entry point to the host server module; text is a null-terminated ANSI
	/// string.
	/// </summary>
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	[DllImport("iw5mp_server", EntryPoint = "Cbuf_AddText")]
	public unsafe static extern void Cbuf_AddText(sbyte* text);

	/// <summary>
	/// Looks up a server variable by name in the host server module and returns it as a raw byte
	/// pointer.
	/// </summary>
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	[DllImport("iw5mp_server", EntryPoint = "Dvar_FindVar")]
	public unsafe static extern sbyte* Dvar_FindVar(sbyte* name);

	/// <summary>
	/// Host server export that takes no arguments.
	/// </summary>
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	[DllImport("iw5mp_server", EntryPoint = "GetMaxClients")]
	public static extern int GetMaxClients();

	/// <summary>
	/// Host server export that returns an int.
	/// </summary>
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	[DllImport("iw5mp_server", EntryPoint = "GetServer")]
	public static extern int GetServer();

	/// <summary>
	/// Default-constructs an empty native record at p0.
	/// </summary>
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	[DllImport("msvcp90.dll", CallingConvention = CallingConvention.ThisCall, ExactSpelling = false, PreserveSig = true, SetLastError = true)]
	public unsafe static extern std.NativeRecord* ConstructRecord(std.NativeRecord* p0);

	/// <summary>
	/// Replaces the contents of the record at p0 with the null-terminated text p1 and returns p0.
	/// </summary>
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	[DllImport("msvcp90.dll", CallingConvention = CallingConvention.ThisCall, ExactSpelling = false, PreserveSig = true, SetLastError = true)]
	public unsafe static extern std.NativeRecord* AssignRecordText(std.NativeRecord* p0, sbyte* p1);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern std.FourByteNode* InitFourByteNode(std.FourByteNode* p0);

	/// <summary>
	/// Overlap-safe copy: p1 is the destination size and p3 the number of bytes to move.
	/// MovePointerRangeBackward and CopyPointerAllocating pass the same byte count for both.
	/// </summary>
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	[DllImport("msvcr90.dll", CallingConvention = CallingConvention.Cdecl, ExactSpelling = false, PreserveSig = true, SetLastError = true)]
	public unsafe static extern int memmove_s(void* p0, uint p1, void* p2, uint p3);

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	[DllImport("msvcp90.dll", CallingConvention = CallingConvention.ThisCall, ExactSpelling = false, PreserveSig = true, SetLastError = true)]
	public unsafe static extern std.NativeRecord* AssignRecord(std.NativeRecord* p0, std.NativeRecord* p1);

	/// <summary>
	/// Replaces p2 characters, starting at index p1 of the record, with the text p3.
	/// </summary>
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	[DllImport("msvcp90.dll", CallingConvention = CallingConvention.ThisCall, ExactSpelling = false, PreserveSig = true, SetLastError = true)]
	public unsafe static extern std.NativeRecord* ReplaceRecordText(std.NativeRecord* p0, uint p1, uint p2, sbyte* p3);

	/// <summary>
	/// Substring search used by the strstr wrapper; returns null when there is no match.
	/// </summary>
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	[DllImport("msvcr90.dll", CallingConvention = CallingConvention.Cdecl, ExactSpelling = false, PreserveSig = true, SetLastError = true)]
	public unsafe static extern sbyte* FindSubstring(sbyte* p0, sbyte* p1);

	/// <summary>
	/// Sends text to one client connection through the host server module; type is passed through
	/// unchanged.
	/// </summary>
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	[DllImport("iw5mp_server", EntryPoint = "SendClientText")]
	public unsafe static extern void SendClientText(ConnectionInfo_t* client, int type, sbyte* text);

	/// <summary>
	/// Erases p2 characters of the record, starting at index p1.
	/// </summary>
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	[DllImport("msvcp90.dll", CallingConvention = CallingConvention.ThisCall, ExactSpelling = false, PreserveSig = true, SetLastError = true)]
	public unsafe static extern std.NativeRecord* EraseRecordRange(std.NativeRecord* p0, uint p1, uint p2);

	/// <summary>
	/// Searches record p0 for the contents of p1, starting at index p2, and returns an index.
	/// </summary>
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	[DllImport("msvcp90.dll", CallingConvention = CallingConvention.ThisCall, ExactSpelling = false, PreserveSig = true, SetLastError = true)]
	public unsafe static extern uint FindInRecord(std.NativeRecord* p0, std.NativeRecord* p1, uint p2);

	/// <summary>
	/// Declares no library to import from; it returns a pointer for a client number.
	/// </summary>
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern SC_Information* GetSCClientByNum(int p0);

	/// <summary>
	/// Host server export that returns the connection info for a client number.
	/// </summary>
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	[DllImport("iw5mp_server", EntryPoint = "GetCIClientByNum")]
	public unsafe static extern ConnectionInfo_t* GetCIClientByNum(int clientNum);

	/// <summary>
	/// Host server export that returns a nonzero int for a client it accepts.
	/// </summary>
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	[DllImport("iw5mp_server", EntryPoint = "IsClientValid")]
	public unsafe static extern int IsClientValid(ConnectionInfo_t* client);

	/// <summary>
	/// Reads an integer from a profile file; p2 is returned when the key is missing or has no
	/// value.
	/// </summary>
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	[DllImport("kernel32.dll", CallingConvention = CallingConvention.StdCall, ExactSpelling = false, PreserveSig = true, SetLastError = true)]
	[return: MarshalAs(UnmanagedType.U4)]
	public unsafe static extern uint GetPrivateProfileIntA(sbyte* p0, sbyte* p1, int p2, sbyte* p3);

	/// <summary>
	/// Returns the handle of a module that is already loaded, or the calling process's own image
	/// when p0 is null.
	/// </summary>
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	[DllImport("kernel32.dll", CallingConvention = CallingConvention.StdCall, ExactSpelling = false, PreserveSig = true, SetLastError = true)]
	public unsafe static extern HINSTANCE__* GetModuleHandleA(sbyte* p0);

	/// <summary>
	/// Waits on handle p0 for up to p1 milliseconds.
	/// </summary>
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	[DllImport("kernel32.dll", CallingConvention = CallingConvention.StdCall, ExactSpelling = false, PreserveSig = true, SetLastError = true)]
	[return: MarshalAs(UnmanagedType.U4)]
	public unsafe static extern uint WaitForSingleObject(void* p0, [MarshalAs(UnmanagedType.U4)] uint p1);

	/// <summary>
	/// strtok keeps its position in hidden runtime state between calls, so interleaved tokenizing
	/// of two strings interferes.
	/// </summary>
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	[DllImport("msvcr90.dll", CallingConvention = CallingConvention.Cdecl, ExactSpelling = false, PreserveSig = true, SetLastError = true)]
	public unsafe static extern sbyte* strtok(sbyte* p0, sbyte* p1);

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	[DllImport("msvcr90.dll", CallingConvention = CallingConvention.Cdecl, ExactSpelling = false, PreserveSig = true, SetLastError = true)]
	public unsafe static extern void* malloc(uint p0);

	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool IsDllMainReasonSet()
	{
		// uint.MaxValue is the value meaning no DllMain reason has been recorded.
		return __native_dllmain_reason != uint.MaxValue;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool IsDllMainProcessAttach()
	{
		// Reason 1 is the Win32 DLL_PROCESS_ATTACH value.
		return __native_dllmain_reason == 1;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool IsDllMainProcessDetach()
	{
		// Reason 0 is the Win32 DLL_PROCESS_DETACH value.
		return __native_dllmain_reason == 0;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool IsVcclrItReasonSet()
	{
		// Uses the same uint.MaxValue sentinel, applied here to the second reason field.
		return __native_vcclrit_reason != uint.MaxValue;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool IsNativeShutdownPending()
	{
		// Returns true in three cases: no DllMain reason recorded, any second reason recorded, or
		// a DllMain reason other than attach or detach. For example reason 2 gives true, while
		// reason 1 with no second reason gives false.
		if (__native_dllmain_reason == uint.MaxValue)
		{
			return true;
		}
		if (__native_vcclrit_reason != uint.MaxValue)
		{
			return true;
		}
		return __native_dllmain_reason != 1 && __native_dllmain_reason != 0;
	}

	internal static unsafe int KeepAliveCookie(void* cookie)
	{
		// The cookie argument is ignored and 0 is always returned.
		GC.KeepAlive(int.MaxValue);
		return 0;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool IsNativeRunRequired()
	{
		// True when a process attach is pending and the DllMain path has not started, or when the
		// second attach path is pending, not started, and native startup is still __uninitialized.
		return (IsProcessAttachPending() && !dllMainStarted) || (IsVcclrAttachPending() && !vcclrStarted && __native_startup_state == __enative_startup_state.__uninitialized);
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool IsStartupComplete()
	{
		// Reports the startupCompleted flag unchanged.
		return startupCompleted;
	}

	internal static void ClearExitHandlerArmed()
	{
		// Disarms OnAppDomainUnload, which then skips all exit work.
		exitHandlerArmed = 0;
	}

	internal static void ClearExitGuard()
	{
		// Lets OnAppDomainUnload's Exchange win once more after a reset.
		exitGuard = 0;
	}

	internal static void ClearInitialized()
	{
		isInitialized = false;
	}

	internal static void ResetRegistrationProgress()
	{
		// This method and the three Reset*Progress methods that follow each return a single
		// Progress field to Unattempted.
		registrationProgress = CrtImplementationDetails.Progress.State.Unattempted;
	}

	internal static void ResetLoadProgress()
	{
		loadProgress = CrtImplementationDetails.Progress.State.Unattempted;
	}

	internal static void ResetShutdownProgress()
	{
		shutdownProgress = CrtImplementationDetails.Progress.State.Unattempted;
	}

	internal static void ResetStartupProgress()
	{
		startupProgress = CrtImplementationDetails.Progress.State.Unattempted;
	}

	internal unsafe static void RunDefaultDomainPhase(CrtImplementationDetails.LanguageSupport* language)
	{
		// The failure text goes into the handle slot before InitializeDefaultDomain runs, so a
		// load error in that step reads this phase's message back through GetGCHandleTarget.
		SetGCHandleTarget((GCRootString*)language, "The C++ module failed to load while attempting to initialize the default appdomain.\n");
		InitializeDefaultDomain();
	}

	[DebuggerStepThrough]
	internal unsafe static void RunUnloadRegistrationPhase(CrtImplementationDetails.LanguageSupport* language)
	{
		// Sets this phase's failure text before registering OnAppDomainUnload as the module
		// uninitializer.
		SetGCHandleTarget((GCRootString*)language, "The C++ module failed to load during registration for the unload events.\n");
		RegisterModuleUninitializer(OnAppDomainUnload);
	}

	internal static void RunAppExitCallback()
	{
		// Calls _app_exit_callback directly; ReleaseOnFailure uses it during cleanup.
		_app_exit_callback();
	}

	internal static unsafe int OnDomainExit(void* cookie)
	{
		// The exit callback runs first and DllMain start is cleared next. Only a module that owns
		// native startup runs _cexit and puts the state back to __uninitialized, so that a later
		// attach can start it again. Always returns 0.
		_exit_callback();
		dllMainStarted = false;
		if (nativeStartupOwned)
		{
			_cexit();
			__native_startup_state = __enative_startup_state.__uninitialized;
			nativeStartupOwned = false;
		}
		vcclrStarted = false;
		return 0;
	}

	[PrePrepareMethod]
	[ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
	internal static void OnAppDomainUnload(object source, EventArgs arguments)
	{
		// Runs only when armed and only for the first caller to swap exitGuard from 0 to 1. The
		// reference is dropped before the callback runs, and FinalizeModule runs only when the
		// count reaches 0; for example, a count of 2 drops to 1 and nothing is finalized.
		if (exitHandlerArmed != 0 && Interlocked.Exchange(ref exitGuard, 1) == 0)
		{
			bool lastReference = Interlocked.Decrement(ref moduleRefCount) == 0;
			_app_exit_callback();
			if (lastReference)
			{
				FinalizeModule();
			}
		}
	}

	[DebuggerStepThrough]
	[ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
	internal unsafe static void ReleaseOnFailure(CrtImplementationDetails.LanguageSupport* language, Exception innerException)
	{
		// Gives back the reference StartNativeModule took, runs the exit callback, and finalizes
		// when that was the last reference. If cleanup throws, ThrowNestedModuleException gets
		// both the load error and the cleanup error.
		try
		{
			bool lastReference = Interlocked.Decrement(ref moduleRefCount) == 0;
			RunAppExitCallback();
			if (lastReference)
			{
				FinalizeModule();
			}
		}
		catch (Exception ex)
		{
			ThrowNestedModuleException(innerException, ex);
		}
	}

	[DebuggerStepThrough]
	[ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
	internal unsafe static void StartNativeModule(CrtImplementationDetails.LanguageSupport* language)
	{
		// referenceTaken stays false until the count has really been raised, so a failure earlier
		// than that does not release a reference that was never held.
		bool referenceTaken = false;
		RuntimeHelpers.PrepareConstrainedRegions();
		try
		{
			// Default failure text; each later phase overwrites the handle target with its own
			// message.
			SetGCHandleTarget((GCRootString*)language, "The C++ module failed to load.\n");
			// Doing the increment inside the finally of an empty try keeps the increment and the
			// referenceTaken flag from being split by an asynchronous abort.
			RuntimeHelpers.PrepareConstrainedRegions();
			try
			{
			}
			finally
			{
				Interlocked.Increment(ref moduleRefCount);
				referenceTaken = true;
			}
			// Core initialization runs only after the reference is held, so any throw from it goes
			// through ReleaseOnFailure.
			InitializeModuleCore(language);
		}
		catch (Exception ex)
		{
			if (referenceTaken)
			{
				ReleaseOnFailure(language, ex);
			}
			// Reports with whatever message the handle holds now, which is the text of the last
			// phase that set one.
			ThrowModuleLoadException(GetGCHandleTarget((GCRootString*)language), ex);
		}
	}

	internal unsafe static CrtImplementationDetails.LanguageSupport* CreateHandleWrapper(CrtImplementationDetails.LanguageSupport* language)
	{
		// Has to run before any SetGCHandleTarget or GetGCHandleTarget call on this object,
		// because those read the handle from its first 4 bytes.
		AllocGCHandle((GCRootString*)language);
		return language;
	}

	internal unsafe static void DestroyHandleWrapper(CrtImplementationDetails.LanguageSupport* language)
	{
		// Frees the handle that CreateHandleWrapper allocated and zeroes the slot.
		FreeGCHandle((GCRootString*)language);
	}

	[DebuggerStepThrough]
	internal unsafe static GCRootString* AllocGCHandle(GCRootString* root)
	{
		// Allocates a normal handle with a null target and stores its value as an int in the first
		// 4 bytes of root; SetGCHandleTarget fills in the target later.
		IntPtr value = (IntPtr)GCHandle.Alloc(null);
		*(int*)root = (int)value.ToPointer();
		return root;
	}

	[DebuggerStepThrough]
	internal unsafe static void FreeGCHandle(GCRootString* root)
	{
		// Rebuilds the GCHandle from the stored int and frees it; the slot is then zeroed so it no
		// longer holds the freed handle's value.
		GCHandle handle = (GCHandle)new IntPtr(*(int*)root);
		handle.Free();
		*(int*)root = 0;
	}

	[DebuggerStepThrough]
	internal unsafe static GCRootString* SetGCHandleTarget(GCRootString* root, string text)
	{
		// Replaces the target of the stored handle; the handle itself stays the same.
		GCHandle handle = (GCHandle)new IntPtr(*(int*)root);
		handle.Target = text;
		return root;
	}

	internal unsafe static string GetGCHandleTarget(GCRootString* root)
	{
		// Returns null for a null target; a target that is not a string makes the cast throw
		// InvalidCastException.
		GCHandle handle = (GCHandle)new IntPtr(*(int*)root);
		return (string)handle.Target;
	}

	[DebuggerStepThrough]
	internal unsafe static ValueType GetManagedHandleValue()
	{
		// Returns the handle boxed as a ValueType, or null when no raw handle is stored.
		if (managedHandle != null)
		{
			IntPtr handle = new IntPtr(managedHandle);
			return (ValueType)GCHandle.FromIntPtr(handle);
		}
		return null;
	}

	[DebuggerStepThrough]
	internal unsafe static void SetManagedHandleValue(object value)
	{
		// Clears the raw handle before passing the object to StoreLockObject.
		managedHandle = null;
		StoreLockObject(value);
	}

	[DebuggerStepThrough]
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool HasManagedHandle()
	{
		// Tests the object GetLockObject returns; managedHandle plays no part in this test.
		return GetLockObject() != null;
	}

	[DebuggerStepThrough]
	internal unsafe static void AcquireLockSlot()
	{
		// On first use it creates a fresh lock object and resets the depth to 0, so the increment
		// that follows leaves it at 1. A second call then only raises the depth, from 1 to 2.
		if (!HasManagedHandle())
		{
			object value = new object();
			managedHandle = null;
			StoreLockObject(value);
			lockDepth = 0;
		}
		lockDepth++;
	}

	[DebuggerStepThrough]
	internal static void ReleaseLockSlot()
	{
		// Each call has to match one AcquireLockSlot; the object is released only when the depth
		// falls from 1 to 0.
		lockDepth--;
		if (lockDepth == 0)
		{
			ReleaseLockObject();
		}
	}

	[DebuggerStepThrough]
	internal static void EnterLockMonitor()
	{
		// Call only while a lock object exists, since Monitor.Enter throws ArgumentNullException
		// for null.
		Monitor.Enter(GetLockObject());
	}

	[DebuggerStepThrough]
	internal static void ExitLockMonitor()
	{
		// The calling thread must own the monitor, or Monitor.Exit throws
		// SynchronizationLockException.
		Monitor.Exit(GetLockObject());
	}

	[DebuggerStepThrough]
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool TryEnterLock()
	{
		// Returns false without blocking when no lock object exists; otherwise it blocks until the
		// monitor is acquired and returns true.
		bool result = false;
		if (HasManagedHandle())
		{
			Monitor.Enter(GetLockObject());
			result = true;
		}
		return result;
	}

	[DebuggerStepThrough]
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool TryExitLock()
	{
		// Returns false when no lock object exists; otherwise it exits the monitor and returns
		// true.
		bool result = false;
		if (HasManagedHandle())
		{
			Monitor.Exit(GetLockObject());
			result = true;
		}
		return result;
	}

	[DebuggerStepThrough]
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool EnsureHandleExists()
	{
		// Counts as one AcquireLockSlot, so a successful call has to be balanced by
		// DecrementLockDepth or ReleaseLockSlot.
		AcquireLockSlot();
		return HasManagedHandle();
	}

	[DebuggerStepThrough]
	internal static void DecrementLockDepth()
	{
		// Same steps as ReleaseLockSlot: lower the depth and release the object at 0.
		lockDepth--;
		if (lockDepth == 0)
		{
			ReleaseLockObject();
		}
	}

	[DebuggerStepThrough]
	internal unsafe static int _initatexit_m()
	{
		// Returns 1 once it has set up a 128-byte list with 32 slots of 4-byte pointers, and 0
		// when EnsureHandleExists fails. The begin and end pointers start equal, meaning the list
		// is empty.
		int result = 0;
		if (EnsureHandleExists())
		{
			IntPtr buffer = Marshal.AllocHGlobal(128);
			exitListBegin = (delegate*<void>*)_encode_pointer(buffer.ToPointer());
			exitListEnd = exitListBegin;
			exitListSize = 32u;
			result = 1;
		}
		return result;
	}

	[DebuggerStepThrough]
	internal unsafe static int _initatexit_app_domain()
	{
		// Same setup as _initatexit_m but for the per-domain fields, and it returns 1 even when
		// nothing was set up.
		if (EnsureHandleExists())
		{
			IntPtr buffer = Marshal.AllocHGlobal(128);
			__onexitbegin_app_domain = (delegate*<void>*)_encode_pointer(buffer.ToPointer());
			__onexitend_app_domain = __onexitbegin_app_domain;
			__exit_list_size_app_domain = 32u;
		}
		return 1;
	}

	[SpecialName]
	internal unsafe static std._Container_base_aux* AssignContainerBase(std._Container_base_aux* self, std._Container_base_aux* other)
	{
		// Returns self without copying anything from other.
		return self;
	}

	internal unsafe static sbyte* GetLogicErrorWhat(std.logic_error* error)
	{
		// The message record sits 12 bytes into the error object, and its text is read through
		// GetRecordText.
		return GetRecordText((std.NativeRecord*)((byte*)error + 12));
	}

	internal unsafe static sbyte* GetRuntimeErrorWhat(std.runtime_error* error)
	{
		// Same 12-byte offset to the message record as GetLogicErrorWhat.
		return GetRecordText((std.NativeRecord*)((byte*)error + 12));
	}

	internal unsafe static void _AtModuleExit_m(delegate*<void> function)
	{
		// A nonzero result means registration failed, and abort then ends the process.
		if (_atexit_m_appdomain(function) != 0)
		{
			abort();
		}
	}

	internal unsafe static std._Fac_node* InitFacetNode(std._Fac_node* node, std._Fac_node* next, std.locale.facet* facet)
	{
		*(int*)node = (int)next;
		*(int*)((byte*)node + 4) = (int)facet;
		return node;
	}

	internal unsafe static void _Fac_tidy_m()
	{
		// Lock id 0 is used. The lock is taken inside the finally of an empty try, so locked
		// becomes true only together with a real acquisition.
		bool locked = false;
		int lockId = 0;
		RuntimeHelpers.PrepareConstrainedRegions();
		try
		{
			RuntimeHelpers.PrepareConstrainedRegions();
			try
			{
			}
			finally
			{
				EnterNativeLock(lockId);
				locked = true;
			}
			// Pops nodes from the head until the list is empty; a three-node list takes three
			// passes and leaves facetListHead null.
			while (facetListHead != null)
			{
				std._Fac_node* node = facetListHead;
				// The next pointer is read from the node's first field before the node is
				// destroyed.
				facetListHead = *(std._Fac_node**)facetListHead;
				DestroyFacetNode(node, 1u);
			}
		}
		finally
		{
			if (locked)
			{
				LeaveNativeLock(lockId);
			}
		}
	}

	internal unsafe static void* DestroyFacetNode(std._Fac_node* node, uint flags)
	{
		// Bit 1 of flags decides whether the node's memory is freed after destruction; _Fac_tidy_m
		// passes 1.
		DestructFacetNode(node);
		if ((flags & 1) != 0)
		{
			delete(node);
		}
		return node;
	}

	internal unsafe static void AddFacet(std.locale.facet* facet)
	{
		// Cleanup is registered only while the list is empty, so the first facet arms _Fac_tidy_m.
		// Once tidying has emptied the list, the next facet registers it again.
		if (facetListHead == null)
		{
			_AtModuleExit_m(&_Fac_tidy_m);
		}
		// 8 bytes fit exactly one next pointer and one facet pointer.
		std._Fac_node* node = (std._Fac_node*)@new(8u);
		bool constructed = false;
		std._Fac_node* result;
		try
		{
			// The new node points to the old head and becomes the new head, so facets are tidied
			// in reverse order of addition.
			if (node != null)
			{
				*(std._Fac_node**)node = facetListHead;
				*(int*)((byte*)node + 4) = (int)facet;
				result = node;
			}
			else
			{
				result = null;
			}
			constructed = true;
		}
		finally
		{
			// If an exception leaves constructed false, the raw block is freed here so it does not
			// leak.
			if (!constructed)
			{
				delete(node);
			}
		}
		facetListHead = result;
	}

	[SpecialName]
	internal unsafe static std.NativeHandle* AssignStringBuffer(std.NativeHandle* self, std.NativeHandle* other)
	{
		// Returns self without copying anything from other.
		return self;
	}

	[DebuggerStepThrough]
	internal static ModuleHandle GetThisModuleHandle()
	{
		// The module that holds ThisModule is the one whose metadata ResolveMethodPointer
		// searches.
		return typeof(CrtImplementationDetails.ThisModule).Module.ModuleHandle;
	}

	[DebuggerStepThrough]
	internal unsafe static delegate*<void*> ResolveMethodPointer(delegate*<void*> methodToken)
	{
		// The pointer's value is read as a metadata token in this module, and the resolved
		// method's native entry point is returned as a function pointer.
		RuntimeMethodHandle method = GetThisModuleHandle().ResolveMethodHandle((int)(void*)methodToken);
		IntPtr pointer = method.GetFunctionPointer();
		return (delegate*<void*>)pointer.ToPointer();
	}

	internal unsafe static std._Aux_cont* InitAuxContainer(std._Aux_cont* aux, std._Container_base_aux* container)
	{
		*(int*)aux = (int)container;
		return aux;
	}

	internal unsafe static std._Container_base_aux* ContainerBaseSelf(std._Container_base_aux* container)
	{
		// Returns its argument.
		return container;
	}

	internal unsafe static void ReleaseContainerBase(std._Container_base_aux* container)
	{
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool SecureIteratorsShareContainer(std._Iterator_base_secure* iterator, std._Iterator_base_secure* other)
	{
		// Both iterators keep their container pointer in the first 4 bytes; equal words mean they
		// share a container.
		return *(int*)iterator == *(int*)other;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool SecureIteratorHasContainer(std._Iterator_base_secure* iterator)
	{
		// A zero first word means the iterator is not attached to any container.
		return *(int*)iterator != 0;
	}

	internal unsafe static void* PlacementNew(uint size, void* where)
	{
		// Allocates nothing and ignores size: it returns where, the caller's storage.
		return where;
	}

	/// <summary>
	/// Placement-delete counterpart of PlacementNew; it does nothing.
	/// </summary>
	internal unsafe static void delete(void* pointer, void* where)
	{
	}

	internal static void PC_Init()
	{
		// Hands server start-up straight to Addon.PluginCode.Initialize.
		Addon.PluginCode.Initialize();
	}

	internal unsafe static int PC_TriggerSay(sbyte* Message, sbyte* Name)
	{
		// Passes the raw message and name pointers through and returns the plugin's int result
		// unchanged.
		return Addon.PluginCode.TriggerSay(Message, Name);
	}

	internal unsafe static void PC_TriggerConnect(ConnectionInfo_t* Client, int ClientNum)
	{
		// Forwards a client connection, with its number, to the plugin.
		Addon.PluginCode.TriggerConnect(Client, ClientNum);
	}

	internal static void PC_TriggerFrame()
	{
		// Called for every server frame; anything slow in TriggerServerFrame delays the frame.
		Addon.PluginCode.TriggerServerFrame();
	}

	internal static void PC_TriggerLoad()
	{
		// Forwards the server-load event.
		Addon.PluginCode.TriggerServerLoad();
	}

	internal static void PC_TriggerMap()
	{
		// Forwards the map-change event.
		Addon.PluginCode.TriggerMapChange();
	}

	internal static void PC_TriggerFastRestart()
	{
		// Forwards the fast-restart event.
		Addon.PluginCode.TriggerFastRestart();
	}

	internal unsafe static void DisposeVectorBase(std.VectorBase* vector)
	{
		// Hands the vector to DisposeVectorBaseImpl under the implementation type.
		DisposeVectorBaseImpl((std.VectorBaseImpl*)vector);
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool ReserveByteVector(std.ByteVector* vector, uint capacity)
	{
		*(int*)((byte*)vector + 12) = 0;
		*(int*)((byte*)vector + 16) = 0;
		*(int*)((byte*)vector + 20) = 0;
		// Vector layout: allocator at offset 8, first at 12, last used at 16 and end of storage at
		// 20; the three pointers are zeroed first so the vector starts empty.
		bool result;
		if (capacity == 0)
		{
			// A capacity of 0 allocates nothing and returns false, leaving the vector empty.
			result = false;
		}
		else
		{
			// The limit is 1073741823 elements; times 4 bytes that is 4294967292, the largest
			// pointer-count size that still fits in 32 bits.
			if (GetVectorMaxSize(vector) < capacity)
			{
				ThrowVectorTooLong();
			}
			else
			{
				*(int*)((byte*)vector + 12) = (int)AllocatePointerBuffer((std.NativeCursor*)((byte*)vector + 8), capacity);
				*(int*)((byte*)vector + 16) = *(int*)((byte*)vector + 12);
				*(int*)((byte*)vector + 20) = *(int*)((byte*)vector + 12) + (int)capacity * 4;
			}
			// With capacity 10, end of storage is first plus 40 bytes while last still equals
			// first, so the vector is empty but has room for 10.
			result = true;
		}
		return result;
	}

	internal unsafe static void ClearByteVector(std.ByteVector* vector)
	{
		// Storage is released only if first was ever set. The count handed over is (end - first)
		// >> 2, for example 40 bytes gives 10.
		if (*(int*)((byte*)vector + 12) != 0)
		{
			DestroyPointerRange(vector, (sbyte**)*(int*)((byte*)vector + 12), (sbyte**)*(int*)((byte*)vector + 16));
			DeallocatePointerBuffer((std.NativeCursor*)((byte*)vector + 8), (sbyte**)*(int*)((byte*)vector + 12), (uint)(*(int*)((byte*)vector + 20) - *(int*)((byte*)vector + 12) >> 2));
		}
		*(int*)((byte*)vector + 12) = 0;
		*(int*)((byte*)vector + 16) = 0;
		*(int*)((byte*)vector + 20) = 0;
	}

	internal unsafe static std.NativeCursor* GetAllocatorSelf(std.NativeCursor* allocator)
	{
		return allocator;
	}

	[SpecialName]
	internal unsafe static std.NativeCursor* AssignAllocator(std.NativeCursor* self, std.NativeCursor* other)
	{
		return self;
	}

	internal unsafe static int SecureIteratorDifference(std.SecureVectorIterator* left, std.SecureVectorIterator* right)
	{
		// When the first field is -4 the container checks are skipped; for any other value both
		// iterators must belong to the same container.
		if (*(int*)left != -4)
		{
			if (!SecureIteratorHasContainer((std._Iterator_base_secure*)left) || !SecureIteratorsShareContainer((std._Iterator_base_secure*)left, (std._Iterator_base_secure*)right))
			{
				_invalid_parameter_noinfo();
			}
		}
		// The result is the difference of the two position pointers at offset 4, in bytes.
		return *(int*)((byte*)left + 4) - *(int*)((byte*)right + 4);
	}

	internal unsafe static uint GetVectorMaxSize(std.ByteVector* vector)
	{
		// Asks the allocator at offset 8 for its limit.
		return GetAllocatorMaxCount((std.NativeCursor*)((byte*)vector + 8));
	}

	internal unsafe static void DestroyPointerRange(std.ByteVector* vector, sbyte** first, sbyte** last)
	{
		// For pointer elements the scalar tag leads to DestroyScalarRange, which does nothing, so
		// the pointed-to data is not freed.
		DestroyScalarRange(first, last, (std.NativeCursor*)((byte*)vector + 8), GetScalarIteratorTag(&first, &last));
	}

	internal unsafe static void DeallocatePointerBuffer(std.NativeCursor* allocator, sbyte** pointer, uint count)
	{
		// count is ignored; the block is freed through delete.
		delete(pointer);
	}

	internal unsafe static sbyte** AllocatePointerBuffer(std.NativeCursor* allocator, uint count)
	{
		// Always passes 0 as the second argument of AllocatePointers.
		return AllocatePointers(count, 0);
	}

	internal unsafe static void DeallocateAuxBuffer(std.VectorAuxAllocator* allocator, std._Aux_cont* pointer, uint count)
	{
		delete(pointer);
	}

	internal unsafe static uint GetAllocatorMaxCount(std.NativeCursor* allocator)
	{
		// The limit is above 0, so the 1u branch is never taken and 1073741823 is always returned.
		uint limit = 1073741823u;
		return (0u < limit) ? limit : 1u;
	}

	internal unsafe static std._Aux_cont* AllocateAuxBuffer(std.VectorAuxAllocator* allocator, uint count)
	{
		return AllocateAuxContainers(count, 0);
	}

	internal unsafe static int CopyToLargeBuffer(FixedBuffers.TextBuffer1024* destination, sbyte* source)
	{
		// 1024 is the full destination size in bytes, including the terminator; strcpy_s returns 0
		// on success.
		return strcpy_s((sbyte*)destination, 1024u, source);
	}

	internal unsafe static std.VectorAuxAllocator* GetAuxAllocatorSelf(std.VectorAuxAllocator* self, std.NativeCursor* other)
	{
		return self;
	}

	internal unsafe static std.StringIterator* ResetStringIterator(std.StringIterator* iterator)
	{
		// Resets the string iterator through its secure-iterator view.
		ResetSecureIterator((std.SecureVectorIterator*)iterator);
		return iterator;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool SecureIteratorsEquals(std.SecureVectorIterator* left, std.SecureVectorIterator* right)
	{
		// The same -4 bypass and same-container check as SecureIteratorDifference, followed by a
		// compare of the positions at offset 4.
		if (*(int*)left != -4)
		{
			if (!SecureIteratorHasContainer((std._Iterator_base_secure*)left) || !SecureIteratorsShareContainer((std._Iterator_base_secure*)left, (std._Iterator_base_secure*)right))
			{
				_invalid_parameter_noinfo();
			}
		}
		return *(int*)((byte*)left + 4) == *(int*)((byte*)right + 4);
	}

	internal unsafe static std._Scalar_ptr_iterator_tag GetScalarIteratorTag(sbyte*** first, sbyte*** last)
	{
		// Returns an empty tag value, used only to pick an overload.
		return default(std._Scalar_ptr_iterator_tag);
	}

	/// <summary>
	/// Does nothing for scalar pointer elements.
	/// </summary>
	internal unsafe static void DestroyScalarRange(sbyte** first, sbyte** last, std.NativeCursor* allocator, std._Scalar_ptr_iterator_tag tag)
	{
	}

	internal unsafe static sbyte* GetCheckedIteratorBase(std.StringIterator* iterator)
	{
		// Reads the position at offset 4 through ReadIteratorPointer.
		return GetCheckedIteratorPointer(iterator, default(std._Different_checked_iterator_base_type_tag));
	}

	internal unsafe static void SetIteratorBase(std.StringIterator* destination, sbyte** source)
	{
		// Copies the pointer that source points to into the iterator's position field.
		SetIteratorPointer(destination, *source);
	}

	internal unsafe static void SetIteratorPointer(std.StringIterator* iterator, sbyte* pointer)
	{
		*(int*)((byte*)iterator + 4) = (int)pointer;
	}

	internal unsafe static sbyte* GetIteratorPointer(std.StringIterator* iterator)
	{
		// Reads the position through the secure-iterator view.
		return GetSecureIteratorPointer((std.SecureVectorIterator*)iterator);
	}

	internal unsafe static sbyte* GetCheckedIteratorPointer(std.StringIterator* iterator, std._Different_checked_iterator_base_type_tag tag)
	{
		return ReadIteratorPointer(iterator);
	}

	internal unsafe static sbyte* ReadIteratorPointer(std.StringIterator* iterator)
	{
		// Returns the raw position without any bounds check.
		return (sbyte*)*(int*)((byte*)iterator + 4);
	}

	internal unsafe static std._Container_base_aux* GetContainerFromAux(std._Aux_cont* aux)
	{
		// The container pointer is the first 4 bytes of the aux object.
		return (std._Container_base_aux*)*(int*)aux;
	}

	internal unsafe static std._Iterator_base_aux* ResetIteratorAux(std._Iterator_base_aux* iterator)
	{
		*(int*)iterator = 0;
		return iterator;
	}

	internal unsafe static void CopyIteratorAux(std._Iterator_base_aux* iterator, std._Container_base_aux* container)
	{
		*(int*)iterator = *(int*)container;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool IteratorAuxShareContainer(std._Iterator_base_aux* iterator, std._Iterator_base_aux* other)
	{
		// Equal first words mean both iterators are attached to the same container.
		return *(int*)iterator == *(int*)other;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool IteratorAuxHasContainer(std._Iterator_base_aux* iterator)
	{
		// A zero first word means no container is attached.
		return *(int*)iterator != 0;
	}

	internal unsafe static std.EightByteVectorIterator* MakeBeginIterator(std.EightByteVector* vector, std.EightByteVectorIterator* iterator)
	{
		// The begin iterator points at first, offset 12 of the vector.
		InitIteratorAt(iterator, (Server.Destroy.SectionInformation_t*)*(int*)((byte*)vector + 12), (std._Container_base_aux*)vector);
		return iterator;
	}

	internal unsafe static std.EightByteVectorIterator* MakeEndIterator(std.EightByteVector* vector, std.EightByteVectorIterator* iterator)
	{
		// The end iterator points at last, offset 16, one past the final used element.
		InitIteratorAt(iterator, (Server.Destroy.SectionInformation_t*)*(int*)((byte*)vector + 16), (std._Container_base_aux*)vector);
		return iterator;
	}

	internal unsafe static std.EightByteVectorIterator* ClearIterator(std.EightByteVectorIterator* iterator)
	{
		// Clears both the container word and the position.
		ClearIteratorPosition((std.EightByteIterator*)iterator);
		return iterator;
	}

	internal unsafe static Server.Destroy.SectionInformation_t* GetCurrentSection(std.EightByteVectorIterator* iterator)
	{
		// Returns the section at the iterator's current position, with bounds checks.
		return GetSectionAtIterator(iterator);
	}

	internal unsafe static std.EightByteVectorIterator* AdvanceIterator(std.EightByteVectorIterator* iterator)
	{
		// Moves the iterator forward by one 8-byte element.
		IncrementEightByteIterator((std.EightByteIterator*)iterator);
		return iterator;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool EightByteIteratorLess(std.EightByteIterator* left, std.EightByteIterator* right)
	{
		// Both iterators must be attached to the same container before their positions are
		// compared.
		if (!IteratorAuxHasContainer((std._Iterator_base_aux*)left) || !IteratorAuxShareContainer((std._Iterator_base_aux*)left, (std._Iterator_base_aux*)right))
		{
			_invalid_parameter_noinfo();
		}
		// Positions are compared as unsigned values so that addresses with the high bit set still
		// order correctly.
		return (uint)(*(int*)((byte*)left + 4)) < (uint)(*(int*)((byte*)right + 4));
	}

	internal unsafe static uint GetEightByteVectorCapacity(std.EightByteVector* vector)
	{
		int result;
		// An unallocated vector, with first equal to 0, reports capacity 0 instead of subtracting
		// null pointers.
		if (*(int*)((byte*)vector + 12) == 0)
		{
			result = 0;
		}
		else
		{
			// Shifting by 3 divides by the 8-byte element size: a span of 24 bytes gives 3.
			result = *(int*)((byte*)vector + 20) - *(int*)((byte*)vector + 12) >> 3;
		}
		return (uint)result;
	}

	internal unsafe static uint GetEightByteVectorCount(std.EightByteVector* vector)
	{
		// Used element count (last - first) >> 3; 40 bytes gives 5.
		return (uint)(*(int*)((byte*)vector + 16) - *(int*)((byte*)vector + 12) >> 3);
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool ReserveEightByteVector(std.EightByteVector* vector, uint capacity)
	{
		*(int*)((byte*)vector + 12) = 0;
		*(int*)((byte*)vector + 16) = 0;
		*(int*)((byte*)vector + 20) = 0;
		bool result;
		// A capacity of 0 allocates nothing and returns false, just as ReserveByteVector does.
		if (capacity == 0)
		{
			result = false;
		}
		else
		{
			// The limit is 536870911 elements; times 8 bytes that is 4294967288, still within 32
			// bits.
			if (GetEightByteCapacityLimit(vector) < capacity)
			{
				ThrowSectionVectorTooLong();
			}
			else
			{
				*(int*)((byte*)vector + 12) = (int)AllocateSectionBuffer((std.NativeSlot*)((byte*)vector + 8), capacity);
				*(int*)((byte*)vector + 16) = *(int*)((byte*)vector + 12);
				*(int*)((byte*)vector + 20) = *(int*)((byte*)vector + 12) + (int)capacity * 8;
			}
			result = true;
		}
		return result;
	}

	internal unsafe static void ClearEightByteVector(std.EightByteVector* vector)
	{
		// Destroys the used range, frees storage with count (end - first) >> 3, then zeroes all
		// three pointers.
		if (*(int*)((byte*)vector + 12) != 0)
		{
			DestroySectionRange(vector, (Server.Destroy.SectionInformation_t*)*(int*)((byte*)vector + 12), (Server.Destroy.SectionInformation_t*)*(int*)((byte*)vector + 16));
			DeallocateSectionBuffer((std.NativeSlot*)((byte*)vector + 8), (Server.Destroy.SectionInformation_t*)*(int*)((byte*)vector + 12), (uint)(*(int*)((byte*)vector + 20) - *(int*)((byte*)vector + 12) >> 3));
		}
		*(int*)((byte*)vector + 12) = 0;
		*(int*)((byte*)vector + 16) = 0;
		*(int*)((byte*)vector + 20) = 0;
	}

	internal unsafe static Server.Destroy.SectionInformation_t* FillSectionRange(std.EightByteVector* vector, Server.Destroy.SectionInformation_t* pointer, uint count, Server.Destroy.SectionInformation_t* value)
	{
		// Returns the address just past the filled elements: for count 3 that is pointer plus 24
		// bytes.
		FillSectionElements(pointer, count, value, (std.NativeSlot*)((byte*)vector + 8));
		return (Server.Destroy.SectionInformation_t*)((byte*)pointer + (int)(count * 8));
	}

	internal unsafe static std.NativeSlot* GetEightByteAllocatorSelf(std.NativeSlot* allocator)
	{
		// Returns its argument.
		return allocator;
	}

	[SpecialName]
	internal unsafe static std.NativeSlot* AssignEightByteAllocator(std.NativeSlot* self, std.NativeSlot* other)
	{
		return self;
	}

	internal unsafe static std.EightByteVectorIterator* InitIteratorAt(std.EightByteVectorIterator* iterator, Server.Destroy.SectionInformation_t* pointer, std._Container_base_aux* vector)
	{
		// Binds the iterator to the vector at the given position, with range checks.
		SetIteratorPosition((std.EightByteIterator*)iterator, pointer, vector);
		return iterator;
	}

	internal unsafe static Server.Destroy.SectionInformation_t* GetSectionAtIterator(std.EightByteVectorIterator* iterator)
	{
		return DereferenceSectionIterator((std.EightByteIterator*)iterator);
	}

	internal unsafe static std.EightByteIterator* ClearIteratorPosition(std.EightByteIterator* iterator)
	{
		// Resets the container word and then zeroes the position at offset 4.
		InitEightByteNode((std.EightByteNode*)iterator);
		*(int*)((byte*)iterator + 4) = 0;
		return iterator;
	}

	internal unsafe static std.EightByteIterator* IncrementEightByteIterator(std.EightByteIterator* iterator)
	{
		// An iterator that is not attached to a container cannot be advanced.
		if (!IteratorAuxHasContainer((std._Iterator_base_aux*)iterator))
		{
			_invalid_parameter_noinfo();
		}
		// Offset 16 of the container is last; advancing from a position at or beyond last is
		// rejected.
		if ((uint)(*(int*)((byte*)iterator + 4)) >= (uint)(*(int*)((byte*)GetIteratorContainer((std._Iterator_base_aux*)iterator) + 16)))
		{
			_invalid_parameter_noinfo();
		}
		*(int*)((byte*)iterator + 4) = *(int*)((byte*)iterator + 4) + 8;
		return iterator;
	}

	internal unsafe static uint GetEightByteCapacityLimit(std.EightByteVector* vector)
	{
		// Asks the allocator at offset 8 for its limit.
		return GetSectionMaxSize((std.NativeSlot*)((byte*)vector + 8));
	}

	/// <summary>
	/// DestroySectionElements walks the range and calls DestroySectionElement on each eight-byte
	/// element.
	/// </summary>
	internal unsafe static void DestroySectionRange(std.EightByteVector* vector, Server.Destroy.SectionInformation_t* first, Server.Destroy.SectionInformation_t* last)
	{
		DestroySectionElements(first, last, (std.NativeSlot*)((byte*)vector + 8), GetSectionIteratorTag(&first, &last));
	}

	internal unsafe static void DeallocateSectionBuffer(std.NativeSlot* allocator, Server.Destroy.SectionInformation_t* pointer, uint count)
	{
		// count is ignored; the block is freed through delete.
		delete(pointer);
	}

	internal unsafe static Server.Destroy.SectionInformation_t* AllocateSectionBuffer(std.NativeSlot* allocator, uint count)
	{
		// Always passes 0 as the second argument of AllocateSections.
		return AllocateSections(count, 0);
	}

	internal unsafe static std.EightByteIterator* SetIteratorPosition(std.EightByteIterator* iterator, Server.Destroy.SectionInformation_t* pointer, std._Container_base_aux* vector)
	{
		InitEightByteNode((std.EightByteNode*)iterator);
		// The position must lie in [first, last]; last is allowed so that an end iterator can be
		// made, and a null vector is rejected.
		if (vector == null || (uint)(*(int*)((byte*)vector + 12)) > (uint)pointer || !((uint)pointer <= (uint)(*(int*)((byte*)vector + 16))))
		{
			_invalid_parameter_noinfo();
		}
		// The container word is copied only after the range check has run.
		CopyIteratorAux((std._Iterator_base_aux*)iterator, vector);
		*(int*)((byte*)iterator + 4) = (int)pointer;
		return iterator;
	}

	internal unsafe static Server.Destroy.SectionInformation_t* DereferenceSectionIterator(std.EightByteIterator* iterator)
	{
		// Dereferencing needs an attached iterator whose position is below last; the end position
		// itself cannot be read.
		if (!IteratorAuxHasContainer((std._Iterator_base_aux*)iterator))
		{
			_invalid_parameter_noinfo();
		}
		if ((uint)(*(int*)((byte*)iterator + 4)) >= (uint)(*(int*)((byte*)GetIteratorContainer((std._Iterator_base_aux*)iterator) + 16)))
		{
			_invalid_parameter_noinfo();
		}
		return (Server.Destroy.SectionInformation_t*)*(int*)((byte*)iterator + 4);
	}

	internal unsafe static int SectionIteratorDistance(std.EightByteIterator* left, std.EightByteIterator* right)
	{
		if (!IteratorAuxHasContainer((std._Iterator_base_aux*)left) || !IteratorAuxShareContainer((std._Iterator_base_aux*)left, (std._Iterator_base_aux*)right))
		{
			_invalid_parameter_noinfo();
		}
		// The byte difference is shifted by 3 to give elements: 40 bytes apart gives 5.
		return *(int*)((byte*)left + 4) - *(int*)((byte*)right + 4) >> 3;
	}

	internal unsafe static uint GetSectionMaxSize(std.NativeSlot* allocator)
	{
		// Nonzero, so the conditional always returns 536870911.
		uint limit = 536870911u;
		return (0u < limit) ? limit : 1u;
	}

	internal unsafe static std.EightByteVectorIterator* OffsetSectionIterator(std.EightByteVectorIterator* iterator, int offset)
	{
		// Moves the iterator by offset elements through the core routine.
		OffsetSectionIteratorCore((std.EightByteIterator*)iterator, offset);
		return iterator;
	}

	internal unsafe static std.EightByteIterator* OffsetSectionIteratorCore(std.EightByteIterator* iterator, int offset)
	{
		if (!IteratorAuxHasContainer((std._Iterator_base_aux*)iterator))
		{
			_invalid_parameter_noinfo();
		}
		// The new position must stay in [first, last]; offset -2 moves back 16 bytes and is
		// rejected if that would fall below first.
		if ((uint)(*(int*)((byte*)iterator + 4) + offset * 8) > (uint)(*(int*)((byte*)GetIteratorContainer((std._Iterator_base_aux*)iterator) + 16)) || (uint)(*(int*)((byte*)iterator + 4) + offset * 8) < (uint)(*(int*)((byte*)GetIteratorContainer((std._Iterator_base_aux*)iterator) + 12)))
		{
			_invalid_parameter_noinfo();
		}
		*(int*)((byte*)iterator + 4) = *(int*)((byte*)iterator + 4) + offset * 8;
		return iterator;
	}

	internal unsafe static Server.Destroy.SectionInformation_t* InsertSectionRange(std.EightByteVector* vector, Server.Destroy.SectionInformation_t* first, Server.Destroy.SectionInformation_t* last, Server.Destroy.SectionInformation_t* pointer)
	{
		// Copies [first, last) to pointer using the allocator at offset 8 of the vector.
		return CopySectionElements(first, last, pointer, (std.NativeSlot*)((byte*)vector + 8));
	}

	internal unsafe static std.VectorAuxAllocator* GetSectionAllocatorSelf(std.VectorAuxAllocator* self, std.NativeSlot* other)
	{
		// Returns self without using other.
		return self;
	}

	internal unsafe static std._Nonscalar_ptr_iterator_tag GetSectionIteratorTag(Server.Destroy.SectionInformation_t** first, Server.Destroy.SectionInformation_t** last)
	{
		// Returns an empty non-scalar tag value, used only to pick an overload.
		return default(std._Nonscalar_ptr_iterator_tag);
	}

	internal unsafe static void DestroySectionElements(Server.Destroy.SectionInformation_t* first, Server.Destroy.SectionInformation_t* last, std.NativeSlot* allocator, std._Nonscalar_ptr_iterator_tag tag)
	{
		// Each call ends in DestroySectionPointer, which does nothing, so this loop only walks the
		// range, 8 bytes per step.
		while (first != last)
		{
			DestroySectionElement(allocator, first);
			first = (Server.Destroy.SectionInformation_t*)((byte*)first + 8);
		}
	}

	internal unsafe static Server.Destroy.SectionInformation_t* GetUncheckedSectionPointer(Server.Destroy.SectionInformation_t** iterator)
	{
		// Forwards to the tagged overload, which reads the raw pointer.
		return GetUncheckedSectionPointer(iterator, default(std._Unchanged_checked_iterator_base_type_tag));
	}

	internal unsafe static std.random_access_iterator_tag* GetRandomAccessTagSelf(std.random_access_iterator_tag* tag, Server.Destroy.SectionInformation_t** first, Server.Destroy.SectionInformation_t** last)
	{
		// Returns the tag pointer it was given.
		return tag;
	}

	internal unsafe static std._Undefined_move_tag GetUndefinedMoveTag(Server.Destroy.SectionInformation_t** iterator)
	{
		return default(std._Undefined_move_tag);
	}

	internal unsafe static void ConstructSectionElement(std.NativeSlot* allocator, Server.Destroy.SectionInformation_t* pointer, Server.Destroy.SectionInformation_t* value)
	{
		// Constructs a copy of value at pointer; the allocator is not used.
		ConstructSectionValue(pointer, value);
	}

	internal unsafe static void DestroySectionElement(std.NativeSlot* allocator, Server.Destroy.SectionInformation_t* pointer)
	{
		// Forwards to DestroySectionPointer.
		DestroySectionPointer(pointer);
	}

	internal unsafe static Server.Destroy.SectionInformation_t* MoveSectionRange(Server.Destroy.SectionInformation_t* first, Server.Destroy.SectionInformation_t* last, Server.Destroy.SectionInformation_t* destination, std.NativeSlot* allocator, std._Undefined_move_tag moveTag, std._Range_checked_iterator_tag rangeTag)
	{
		// The tags only pick this overload; the copy itself is done by MoveSectionElements.
		return MoveSectionElements(first, last, destination, allocator);
	}

	internal unsafe static Server.Destroy.SectionInformation_t* GetUncheckedSectionPointer(Server.Destroy.SectionInformation_t** iterator, std._Unchanged_checked_iterator_base_type_tag tag)
	{
		// Reads the raw 4-byte pointer stored at iterator, with no checks.
		return (Server.Destroy.SectionInformation_t*)*(int*)iterator;
	}

	/// <summary>
	/// Destroying a section does nothing.
	/// </summary>
	internal unsafe static void DestroySectionPointer(Server.Destroy.SectionInformation_t* pointer)
	{
	}

	internal unsafe static int MessageBox(HWND__* hWnd, sbyte* lpText, sbyte* lpCaption, uint uType)
	{
		// Thin wrapper that passes all four arguments unchanged.
		return MessageBoxA(hWnd, lpText, lpCaption, uType);
	}

	internal unsafe static int CreateDirectory(sbyte* lpPathName, _SECURITY_ATTRIBUTES* lpSecurityAttributes)
	{
		// Thin wrapper that passes both arguments unchanged.
		return CreateDirectoryA(lpPathName, lpSecurityAttributes);
	}

	internal unsafe static int AppendToFixedBuffer(FixedBuffers.TextBuffer4500* destination, sbyte* source)
	{
		// 4500 is the total buffer size, so the existing text plus source plus terminator must fit
		// in 4500 bytes.
		return strcat_s((sbyte*)destination, 4500u, source);
	}

	internal unsafe static int CopyToFixedBuffer(FixedBuffers.TextBuffer4500* destination, sbyte* source)
	{
		// Copies into the 4500-byte buffer, overwriting what was there.
		return strcpy_s((sbyte*)destination, 4500u, source);
	}

	internal unsafe static int CopyToSmallBuffer(FixedBuffers.TextBuffer512* destination, sbyte* source)
	{
		// Copies into a 512-byte buffer.
		return strcpy_s((sbyte*)destination, 512u, source);
	}

	internal unsafe static std.FourByteVectorIterator* GetFourByteBegin(std.ByteVector* vector, std.FourByteVectorIterator* iterator)
	{
		// The begin iterator uses first at offset 12 of the pointer vector.
		SetFourByteIterator(iterator, (sbyte**)*(int*)((byte*)vector + 12), (std._Container_base_aux*)vector);
		return iterator;
	}

	internal unsafe static std.FourByteVectorIterator* GetFourByteEnd(std.ByteVector* vector, std.FourByteVectorIterator* iterator)
	{
		// The end iterator uses last at offset 16.
		SetFourByteIterator(iterator, (sbyte**)*(int*)((byte*)vector + 16), (std._Container_base_aux*)vector);
		return iterator;
	}

	internal unsafe static uint GetFourByteCount(std.ByteVector* vector)
	{
		// Shifting by 2 divides by the 4-byte element size: 40 bytes gives 10.
		return (uint)(*(int*)((byte*)vector + 16) - *(int*)((byte*)vector + 12) >> 2);
	}

	internal unsafe static std.FourByteVectorIterator* ClearFourByteIterator(std.FourByteVectorIterator* iterator)
	{
		// Clears the container word and the position.
		ResetFourByteNode((std.FourByteIterator*)iterator);
		return iterator;
	}

	internal unsafe static sbyte** DereferenceFourByteIterator(std.FourByteVectorIterator* iterator)
	{
		// Returns the slot address after checking it is below last.
		return DereferenceFourByteNode((std.FourByteIterator*)iterator);
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool FourByteIteratorLess(std.FourByteIterator* left, std.FourByteIterator* right)
	{
		// Both iterators must be attached to the same container before comparison.
		if (!IteratorAuxHasContainer((std._Iterator_base_aux*)left) || !IteratorAuxShareContainer((std._Iterator_base_aux*)left, (std._Iterator_base_aux*)right))
		{
			_invalid_parameter_noinfo();
		}
		// Unsigned compare of the positions at offset 4.
		return (uint)(*(int*)((byte*)left + 4)) < (uint)(*(int*)((byte*)right + 4));
	}

	/// <summary>
	/// Like GetEightByteVectorCapacity, this returns capacity (to offset 20), and 0 when first is null.
	/// </summary>
	internal unsafe static uint GetFourByteVectorCapacity(std.ByteVector* vector)
	{
		int result;
		if (*(int*)((byte*)vector + 12) == 0)
		{
			result = 0;
		}
		else
		{
			// For a storage span of 40 bytes this returns 10.
			result = *(int*)((byte*)vector + 20) - *(int*)((byte*)vector + 12) >> 2;
		}
		return (uint)result;
	}

	internal unsafe static sbyte** FillFourByteRange(std.ByteVector* vector, sbyte** pointer, uint count, sbyte** value)
	{
		FillPointerElements(pointer, count, value, (std.NativeCursor*)((byte*)vector + 8));
		// Returns the address just past the filled slots: count 5 gives pointer plus 20 bytes.
		return (sbyte**)((byte*)pointer + (int)(count * 4));
	}

	internal unsafe static std.FourByteVectorIterator* SetFourByteIterator(std.FourByteVectorIterator* iterator, sbyte** pointer, std._Container_base_aux* vector)
	{
		// Binds the four-byte iterator to the vector at the given position.
		SetFourByteNode((std.FourByteIterator*)iterator, pointer, vector);
		return iterator;
	}

	internal unsafe static std.FourByteVectorIterator* AdvanceFourByteIterator(std.FourByteVectorIterator* iterator)
	{
		// Advances by one 4-byte slot through IncrementFourByteNode.
		IncrementFourByteNode((std.FourByteIterator*)iterator);
		return iterator;
	}

	internal unsafe static std.FourByteIterator* ResetFourByteNode(std.FourByteIterator* iterator)
	{
		// Resets the container word, then zeroes the position.
		InitFourByteNode((std.FourByteNode*)iterator);
		*(int*)((byte*)iterator + 4) = 0;
		return iterator;
	}

	internal unsafe static sbyte** DereferenceFourByteNode(std.FourByteIterator* iterator)
	{
		if (!IteratorAuxHasContainer((std._Iterator_base_aux*)iterator))
		{
			_invalid_parameter_noinfo();
		}
		// The end position itself cannot be dereferenced.
		if ((uint)(*(int*)((byte*)iterator + 4)) >= (uint)(*(int*)((byte*)GetIteratorContainer((std._Iterator_base_aux*)iterator) + 16)))
		{
			_invalid_parameter_noinfo();
		}
		return (sbyte**)*(int*)((byte*)iterator + 4);
	}

	internal unsafe static std.FourByteIterator* SetFourByteNode(std.FourByteIterator* iterator, sbyte** pointer, std._Container_base_aux* vector)
	{
		InitFourByteNode((std.FourByteNode*)iterator);
		// The position must lie in [first, last], and a null vector is rejected.
		if (vector == null || (uint)(*(int*)((byte*)vector + 12)) > (uint)pointer || !((uint)pointer <= (uint)(*(int*)((byte*)vector + 16))))
		{
			_invalid_parameter_noinfo();
		}
		CopyIteratorAux((std._Iterator_base_aux*)iterator, vector);
		*(int*)((byte*)iterator + 4) = (int)pointer;
		return iterator;
	}

	internal unsafe static std.FourByteIterator* IncrementFourByteNode(std.FourByteIterator* iterator)
	{
		if (!IteratorAuxHasContainer((std._Iterator_base_aux*)iterator))
		{
			_invalid_parameter_noinfo();
		}
		// Advancing from a position at or beyond last is rejected; otherwise the position moves by
		// 4 bytes.
		if ((uint)(*(int*)((byte*)iterator + 4)) >= (uint)(*(int*)((byte*)GetIteratorContainer((std._Iterator_base_aux*)iterator) + 16)))
		{
			_invalid_parameter_noinfo();
		}
		*(int*)((byte*)iterator + 4) = *(int*)((byte*)iterator + 4) + 4;
		return iterator;
	}

	internal unsafe static int FourByteDistance(std.FourByteIterator* left, std.FourByteIterator* right)
	{
		if (!IteratorAuxHasContainer((std._Iterator_base_aux*)left) || !IteratorAuxShareContainer((std._Iterator_base_aux*)left, (std._Iterator_base_aux*)right))
		{
			_invalid_parameter_noinfo();
		}
		// Byte difference shifted by 2: 12 bytes apart gives 3 slots.
		return *(int*)((byte*)left + 4) - *(int*)((byte*)right + 4) >> 2;
	}

	internal unsafe static std.FourByteVectorIterator* OffsetFourByteIterator(std.FourByteVectorIterator* iterator, int offset)
	{
		// Moves the iterator by offset elements through the core routine.
		OffsetFourByteNode((std.FourByteIterator*)iterator, offset);
		return iterator;
	}

	internal unsafe static std.FourByteIterator* OffsetFourByteNode(std.FourByteIterator* iterator, int offset)
	{
		if (!IteratorAuxHasContainer((std._Iterator_base_aux*)iterator))
		{
			_invalid_parameter_noinfo();
		}
		// The new position, position plus offset × 4, must stay within [first, last]; offset 3
		// moves forward 12 bytes.
		if ((uint)(*(int*)((byte*)iterator + 4) + offset * 4) > (uint)(*(int*)((byte*)GetIteratorContainer((std._Iterator_base_aux*)iterator) + 16)) || (uint)(*(int*)((byte*)iterator + 4) + offset * 4) < (uint)(*(int*)((byte*)GetIteratorContainer((std._Iterator_base_aux*)iterator) + 12)))
		{
			_invalid_parameter_noinfo();
		}
		*(int*)((byte*)iterator + 4) = *(int*)((byte*)iterator + 4) + offset * 4;
		return iterator;
	}

	internal unsafe static sbyte** InsertFourByteRange(std.ByteVector* vector, sbyte** first, sbyte** last, sbyte** pointer)
	{
		// Copies [first, last) to pointer using the allocator at offset 8.
		return CopyPointerElements(first, last, pointer, (std.NativeCursor*)((byte*)vector + 8));
	}

	internal unsafe static void FillPointerRange(sbyte** first, uint count, sbyte** value, std.NativeCursor* allocator, std._Scalar_ptr_iterator_tag scalarTag, std._Range_checked_iterator_tag rangeTag)
	{
		// Tags pick the overload; the fill itself is done by FillPointerValues.
		FillPointerValues(first, count, value);
	}

	internal unsafe static sbyte** GetUncheckedPointer(sbyte*** iterator)
	{
		// Forwards to the tagged overload, which reads the raw pointer.
		return GetUncheckedPointer(iterator, default(std._Unchanged_checked_iterator_base_type_tag));
	}

	internal unsafe static void FillPointersBetween(sbyte** first, sbyte** last, sbyte** value)
	{
		// Writes the same pointer value, read from *value, into every slot from first up to but
		// not including last.
		while (first != last)
		{
			*(int*)first = (int)*value;
			first = (sbyte**)((byte*)first + 4);
		}
	}

	internal unsafe static std.random_access_iterator_tag* GetRandomAccessTagSelf(std.random_access_iterator_tag* tag, sbyte*** first, sbyte*** last)
	{
		// Returns the tag pointer it was given.
		return tag;
	}

	internal unsafe static std._Undefined_move_tag GetUndefinedMoveTag(sbyte*** iterator)
	{
		return default(std._Undefined_move_tag);
	}

	internal unsafe static sbyte** MovePointerRange(sbyte** first, sbyte** last, sbyte** destination, std.NativeCursor* allocator, std._Undefined_move_tag moveTag, std._Range_checked_iterator_tag rangeTag)
	{
		// The tags only pick this overload; the copy is done by MovePointerElements.
		return MovePointerElements(first, last, destination, allocator);
	}

	internal unsafe static sbyte** GetUncheckedPointer(sbyte*** iterator, std._Unchanged_checked_iterator_base_type_tag tag)
	{
		// Reads the raw 4-byte pointer stored at iterator, with no checks.
		return (sbyte**)*(int*)iterator;
	}

	internal unsafe static sbyte** MovePointerRangeBackward(sbyte** first, sbyte** last, sbyte** destination, std.random_access_iterator_tag accessTag, std._Scalar_ptr_iterator_tag scalarTag, std._Range_checked_iterator_tag rangeTag)
	{
		// destination marks the end of the target range, and the copy ends there. For 3 pointers
		// the target starts 12 bytes before destination, and that start is returned.
		int count = (int)((byte*)last - (byte*)first >> 2);
		sbyte** result = (sbyte**)((byte*)destination - count * 4);
		if (count > 0)
		{
			// memmove_s handles overlapping ranges, so shifting elements toward higher addresses
			// inside one buffer is allowed; nothing is copied for count 0.
			memmove_s(result, (uint)(count * 4), first, (uint)(count * 4));
		}
		return result;
	}

	internal unsafe static std.random_access_iterator_tag* GetRandomAccessTagForward(std.random_access_iterator_tag* tag, sbyte*** iterator)
	{
		// Returns the tag pointer it was given.
		return tag;
	}

	internal unsafe static void FillPointerCount(sbyte** first, uint count, sbyte** value, std._Range_checked_iterator_tag rangeTag)
	{
		// Writes *value into count slots starting at first; a count of 0 writes nothing.
		while (0u < count)
		{
			*(int*)first = (int)*value;
			count--;
			first = (sbyte**)((byte*)first + 4);
		}
	}

	internal unsafe static sbyte** CopyPointerAllocating(sbyte** first, sbyte** last, sbyte** destination, std.NativeCursor* allocator, std._Scalar_ptr_iterator_tag scalarTag, std._Range_checked_iterator_tag rangeTag)
	{
		// Forward copy that returns the address just past the copied slots: 4 pointers give
		// destination plus 16 bytes.
		uint count = (uint)(int)((byte*)last - (byte*)first >> 2);
		sbyte** result = (sbyte**)((byte*)destination + (int)(count * 4));
		if (0u < count)
		{
			memmove_s(destination, 4 * count, first, 4 * count);
		}
		return result;
	}

	internal unsafe static sbyte* strstr(sbyte* _Str, sbyte* _SubStr)
	{
		// Forwards to FindSubstring and returns null when there is no match.
		return FindSubstring(_Str, _SubStr);
	}

	internal unsafe static int CopyToPathBuffer(FixedBuffers.TextBuffer260* destination, sbyte* source)
	{
		// Copies into a 260-byte path buffer, 260 bytes including the terminator.
		return strcpy_s((sbyte*)destination, 260u, source);
	}
}
