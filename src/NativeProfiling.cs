/*
 * Gives the native library two profiling callbacks. Enable converts the static Begin and End
 * delegates to function pointers and passes them to the library's ProfilerSetFunctions export. The
 * delegates sit in static fields so they are not garbage collected while native code holds their
 * pointers.
 */
using AOT;
using UnityEngine;
using System.Runtime.InteropServices;
using System;
using System.Reflection;

[System.Reflection.Obfuscation(Exclude = true)]
public class NativeProfiling {

    [DllImport(Drasaren.FFT.DllConfig.dllName, EntryPoint = "ProfilerSetFunctions")]
    [System.Reflection.Obfuscation(Exclude = true)]
	private static extern void ProfilerSetFunctions(IntPtr begin, IntPtr end);

	
	private static BeginDelegate _begin = new BeginDelegate(Begin);
	private static EndDelegate _end = new EndDelegate(End);
	
	/// <summary>
	/// Call only on platforms where the PrivarenDSP library is loaded, or DllNotFoundException is
	/// thrown.
	/// </summary>
	public static void Enable()
	{
		IntPtr begin = Marshal.GetFunctionPointerForDelegate(_begin);
		IntPtr end = Marshal.GetFunctionPointerForDelegate(_end);
		ProfilerSetFunctions(begin, end);
	}
	
	[MonoPInvokeCallback(typeof(BeginDelegate))]
	public static void Begin(string str)
	{
	}
	
	[MonoPInvokeCallback(typeof(EndDelegate))]
	public static void End()
	{
	}

	/// <summary>
	/// Cdecl sets the calling convention that native code uses when it calls through these
	/// pointers. Begin receives its label as a marshalled string.
	/// </summary>
	[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
	private delegate void BeginDelegate(string str);

	[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
	private delegate void EndDelegate();
	
}
