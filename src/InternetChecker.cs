/*
 * Sets the shared static isConnection flag from a connectivity check at startup. When the device
 * reports no network, the flag stays false. Otherwise, after a three-second wait, a page request
 * decides it: no error means true.
 */
using UnityEngine;
using System.Collections;

public class InternetChecker : MonoBehaviour
{
	/// <summary>
	/// Starts false, so readers see no connection until the check finishes.
	/// </summary>
	public static bool isConnection = false;
	void Start ()
	{
		if(Application.internetReachability == NetworkReachability.NotReachable) //when there is clearly no internet
			isConnection = false;
		else
			StartCoroutine(TestConnectionAndroid());

	}

	IEnumerator TestConnection()
	{
		yield return new WaitForSeconds(3f);
		float timeTaken = 0;
		float maxTime = 5;
		Ping testPing = new Ping("74.125.228.238");
		while(!testPing.isDone)
		{
			timeTaken += Time.deltaTime;
			if(timeTaken > maxTime)
			{
				// no connection
				isConnection = false;
				break;
			}
		}

		if(timeTaken <= maxTime)
		{
			isConnection = true;
		}
		else if(!isConnection)
		{
			StartCoroutine(TestConnectionAndroid());
		}

		yield return null;
	}

	IEnumerator TestConnectionAndroid()
	{
		yield return new WaitForSeconds(3f);
		WWW internet = new WWW("http://www.google.com");
		yield return internet;
		if (string.IsNullOrEmpty(internet.error))
		{
			isConnection = true;
		}
		else
		{
			isConnection = false;
		}
	}

}
