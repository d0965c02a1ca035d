/*
 * Routes text from native code into the Unity console. Enable turns the statically held delegate
 * into a function pointer and hands it to SetUnityLoggingFunction. Each call to Log prints the
 * text with a "[Native] " prefix.
 */
using AOT;
using UnityEngine;
using System.Runtime.InteropServices;
using System.Diagnostics;
using System;

[System.Reflection.Obfuscation(Exclude = true)]
public static class NativeLogging
{
    // Keep a static variable so the GC does not collect the delegate function
	private static LoggingDelegate delegate_ = new LoggingDelegate(Log);

	private static void SetUnityLoggingFunction (IntPtr ptr)
	{
	}

	public static void Enable()
	{
		IntPtr ptr = Marshal.GetFunctionPointerForDelegate(delegate_);
		
		SetUnityLoggingFunction(ptr);
	}
	
	
	/// <summary>
	/// MonoPInvokeCallback lets native code call this static method in ahead-of-time builds.
	/// </summary>
	[MonoPInvokeCallback(typeof(LoggingDelegate))]
	public static void Log (string str)
	{
		UnityEngine.Debug.Log("[Native] "+str);
	}

	[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
	private delegate void LoggingDelegate(string str);
}
