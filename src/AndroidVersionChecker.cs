/*
 * Reports whether the Android SDK level is 17 or higher, reading Build.VERSION.SDK_INT through JNI
 * on the first call and reusing the cached value afterwards.
 */
using System;
using UnityEngine;

public class AndroidVersionChecker : MonoBehaviour {
	static int sdkLevel;
	static bool once=false;

	public static bool IsItHigherThen4_1()
	{
		if(!once)
		{
			once=true;
			sdkLevel = GetSDKLevel();
		}

		if(sdkLevel >= 17)
			return true;
		else
			return false;
	}
	private static int GetSDKLevel()
	{
		#pragma warning disable 618
		IntPtr clsVersion = AndroidJNI.FindClass("android.os.Build$VERSION");
		IntPtr fidSDK = AndroidJNI.GetStaticFieldID(clsVersion, "SDK_INT", "I");
		int sdkLevel = AndroidJNI.GetStaticIntField(clsVersion, fidSDK);
		#pragma warning restore 618
		return sdkLevel;
	}
}
