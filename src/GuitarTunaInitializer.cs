/*
 * Sets up the app at launch and starts the tuner once microphone permission is available. Awake
 * keeps the screen awake, turns off full screen and locks the device to portrait. It also
 * subscribes to the permission callback. Start starts the tuner at once if RECORD_AUDIO is already
 * granted. Otherwise PermissionGranted starts it 0.5 seconds after a granted result arrives.
 */
using UnityEngine;
using System.Collections;

public class GuitarTunaInitializer : MonoBehaviour 
{
	void Awake()
	{
		Screen.sleepTimeout					= SleepTimeout.NeverSleep;
		Screen.fullScreen					= false;
		
		//--- For iOS
		
		Screen.autorotateToPortrait			= true;
		Screen.autorotateToPortraitUpsideDown	= false;
		Screen.autorotateToLandscapeLeft	= false;
		Screen.autorotateToLandscapeRight	= false;
		Screen.orientation 					= ScreenOrientation.Portrait;		
		
		//	--- For Android

		NoodlePermissionGranter.RequestCallback	+= PermissionGranted;
	}

	void Start()
	{
		if (NoodlePermissionGranter.CheckPermission(NoodlePermissionGranter.NoodleAndroidPermission.RECORD_AUDIO))
			DrasarenDSP.Instance.StartTuner();
	}
	
	void OnDestroy()
	{
		// Removes the handler added in Awake, so the static event holds no reference to this
		// destroyed object.
		NoodlePermissionGranter.RequestCallback	-= PermissionGranted;
	}
	
	void PermissionGranted(bool permission)
	{
		StartCoroutine(PermissionGrantedCoroutine(permission));
	}

	IEnumerator PermissionGrantedCoroutine(bool permission)
	{
		yield return new WaitForSeconds(0.5f);
		// A denied result does nothing here, so the tuner stays stopped until a later grant.
		if (permission)
		{
			DrasarenDSP.Instance.StartTuner();
		}
	}
}
