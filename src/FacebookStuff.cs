/*
 * Wraps Facebook SDK setup and event logging behind a singleton. Init must be called from outside,
 * and it only starts FB.Init when some network is reachable. The completion callback sets
 * initCompleted and, one second later, calls FB.ActivateApp. PublishPurchase and SendEvent do
 * nothing until that flag is set, and every SDK call swallows its exceptions.
 */
using UnityEngine;
using System.Collections;
using Facebook;
using System.Collections.Generic;
using System;

public class FacebookStuff : SingletonBehaviour<FacebookStuff> {	

	bool initCompleted = false;


	void Awake()
	{
		RegisterSingleton();
	}
	public void Init(){
		Debug.Log ("F Start");
		if(Application.internetReachability != NetworkReachability.NotReachable)
			CallFBInit();
		else
			Debug.Log ("No internet - F");
	}
	
	
	void CallFBInit(){
		Debug.Log ("F Init");
		#pragma warning disable 168
		try{
		FB.Init(OnInitComplete, OnHideUnity);
		}catch(Exception e){}
		#pragma warning restore 168
	}
	
	void OnInitComplete(){
		Debug.Log ("F Init Completed");
		initCompleted = true;
		
		StartCoroutine(Publish());
	}
	
	void OnHideUnity(bool isGameShown){

	}

	IEnumerator Publish(){
		yield return new WaitForSeconds(1f);
		CallFBPublishInstall();
	}
	
	void CallFBPublishInstall(){
		Debug.Log ("F Pu");
		#pragma warning disable 168
		try{
		FB.ActivateApp();
		}catch(Exception e){}
		#pragma warning restore 168
		Debug.Log ("PuD");
		
	}
	
	private void PublishComplete(FBResult result)
	{
		Debug.Log("response: " + result.Text);
	}

	
	public void PublishPurchase(float price, string code, string game, string id){
		// A purchase sent before initialization completes is dropped, not queued.
		if(initCompleted){
			#pragma warning disable 168
			try{
				Dictionary<string, object> param = new Dictionary<string, object>();
				// The purchase carries one parameter, named by game, with id as its value.
				param.Add(game, id);
				FB.AppEvents.LogPurchase(price, code, param);
			}catch(Exception e){}
			#pragma warning restore 168
		}
	}	

	public void SendEvent(string ev, string key1, string value1, string key2, string value2){
		Dictionary<string, object> param = new Dictionary<string, object>();
		// If key1 and key2 are equal, Add throws here, outside any try block.
		param.Add(key1, value1);
		param.Add(key2, value2);
		SendEvent(ev, param);
	}

	public void SendEvent(string ev, string key, string value){
		Dictionary<string, object> param = new Dictionary<string, object>();
		param.Add(key, value);
		SendEvent(ev, param);
	}

	void SendEvent(string ev, Dictionary<string, object> param){
		if(initCompleted){
			#pragma warning disable 168
			try{
				FB.AppEvents.LogEvent(ev, null, param);
			}catch(Exception e){}
			#pragma warning restore 168
		}
	}
}
