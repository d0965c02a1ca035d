/*
 * Singleton that counts sessions with and without internet, reports usage and settings to
 * analytics, and forwards tuning events. Start folds three older PlayerPrefs keys into one
 * "sent,yes,no" string and loads the counters. Init then records this session and, when online,
 * initialises FlurryStuff and FacebookStuff and sends the startup metrics. TunerHistory string
 * events are subscribed in Awake and removed in OnDestroy. NewTuningFlurry and NewTuningFacebook
 * are public entry points for reporting a chosen tuning.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using Drasaren.WelEvaluator;
using UnityEngine;


public class MetricsManager : SingletonBehaviour<MetricsManager>{

	/// <summary>
	/// Number of sessions that started with a connection. It is stored in the "Internet" string
	/// together with internetNo and internetSended.
	/// </summary>
	public int internetYes{get;set;}
	public int internetNo{get;set;}
	/// <summary>
	/// Total session count at the last time the online ratio was reported. It gates the reporting
	/// bands so each band fires at most once.
	/// </summary>
	public int internetSended{get;set;}
	
	/// <summary>
	/// Set in Awake and read again in Init. The NewTuning methods and Init's service start-up act
	/// only while it is true.
	/// </summary>
	bool thereIsConnection;


	void Awake () {
		RegisterSingleton ();
		TunerHistory.OnOnceOneStringTuned += OnceOneStringTuned;
		TunerHistory.OnAllStringsTuned += AllStringsTuned;
		if (Application.internetReachability != NetworkReachability.NotReachable) 
			thereIsConnection = true;
		else
			thereIsConnection = false;
	}

	void OnDestroy () {
		TunerHistory.OnOnceOneStringTuned -= OnceOneStringTuned;
		TunerHistory.OnAllStringsTuned -= AllStringsTuned;
		UnregisterSingleton ();
	}

	// Use this for initialization
	void Start () {
		
		internetYes = PlayerPrefs.GetInt("InternetYes", 0);
		internetNo = PlayerPrefs.GetInt("InternetNo", 0);
		internetSended = PlayerPrefs.GetInt("InternetSended", 0);

		// Older separate keys are merged into the combined "sent,yes,no" string when either is
		// non-zero, then deleted.
		if(internetYes != 0 || internetNo != 0)
			PlayerPrefs.SetString("Internet", internetSended + "," + internetYes + "," + internetNo);

		// The old keys are removed whether or not they held data, so later sessions read zeros and
		// leave the combined string untouched.
		PlayerPrefs.DeleteKey("InternetYes");
		PlayerPrefs.DeleteKey("InternetNo");
		PlayerPrefs.DeleteKey("InternetSended");
		
		PlayerPrefs.Save();

		int[] internet = new int[3];
		// A missing key yields "0,0,0". The loop reads three comma-separated fields, and a field
		// that fails to parse leaves its counter at 0.
		string[] stats = PlayerPrefs.GetString("Internet","0,0,0").Split(",".ToCharArray());
		
		for(int i = 0; i < internet.Length; i++)
			int.TryParse(stats[i], out internet[i]);
		
		// Field order is sent, yes, no. For example, "12,9,3" gives internetSended 12, internetYes
		// 9 and internetNo 3.
		internetSended = internet[0];
		internetYes = internet[1];
		internetNo = internet[2];
		
		StartCoroutine ( Init() );
	}
	
	private IEnumerator Init(){

		if (Application.internetReachability != NetworkReachability.NotReachable) 
			thereIsConnection = true;
		else
			thereIsConnection = false;

		// The session is counted after a one-second wait, using the connection state read before
		// the wait.
		yield return new WaitForSeconds (1f);

		// This session's count is saved in the combined string, so an offline session is kept too.
		try{
			// Exactly one of the two counters goes up for this session, then the string is
			// rewritten.
			if(thereIsConnection){
				internetYes++;
			}else{
				internetNo++;
			}
			PlayerPrefs.SetString("Internet", internetSended + "," + internetYes + "," + internetNo);
		}catch(Exception e){
			Debug.Log (string.Empty + e);
		}

		if(thereIsConnection){
			try{
				// Each service starts in its own try block, so an exception in one is logged
				// without skipping the other.
				FlurryStuff.GetInstance().Init();
				FlurryMetrics();
			}catch(Exception e){
				Debug.Log (string.Empty + e);
			}
			
			try{
				FacebookStuff.GetInstance().Init();
			}catch(Exception e){
				Debug.Log (string.Empty + e);
			}
		}

	}

	private void FlurryMetrics(){

		if(GuitarTunaSettings.Instance.rightHand)
			FlurryStuff.Instance.SendToFlurry("Hand", "Hand", "Right");
		else
			FlurryStuff.Instance.SendToFlurry("Hand", "Hand", "Left");

		FlurryStuff.Instance.SendToFlurry("Session start");


		// The online percentage is reported once per band of total sessions: 10–29, 30–99 and 100
		// or more. internetSended holds the total at the last report, which closes the bands
		// already reported. For example, 9 yes and 3 no with internetSended 0 give a total of 12.
		// That stores 12 and sends "75" for Internet_10. Once the total reaches 30, 12 < 30 lets
		// the Internet_30 report fire.
		if(internetSended == 0 && thereIsConnection && internetNo + internetYes >= 10 && internetNo + internetYes < 30){
			internetSended = internetYes + internetNo;
			FlurryStuff.Instance.SendToFlurry("Internet_Sended", "Internet_10", (internetYes/(internetSended*1f)*100).ToString("F0"));
		}else if(internetSended < 30 && thereIsConnection && internetNo + internetYes >= 30 && internetNo + internetYes < 100){
			internetSended = internetYes + internetNo;
			FlurryStuff.Instance.SendToFlurry("Internet_Sended", "Internet_30", (internetYes/(internetSended*1f)*100).ToString("F0"));
		}else if(internetSended < 100 && thereIsConnection && internetNo + internetYes >= 100){
			internetSended = internetYes + internetNo;
			FlurryStuff.Instance.SendToFlurry("Internet_Sended", "Internet_100", (internetYes/(internetSended*1f)*100).ToString("F0"));
		}
		
		// The string is rewritten even when nothing was sent, keeping this session's counters
		// saved.
		PlayerPrefs.SetString("Internet", internetSended + "," + internetYes + "," + internetNo);
	
		FlurryStuff.Instance.SendToFlurry("NoteConvention","NoteConvention", GuitarTunaSettings.Instance.conventionLanguage.ToString());



		FlurryStuff.Instance.SendToFlurry("ProAccuracy","ProAccuracy", GuitarTunaSettings.Instance.proAccuracy.ToString());
		FlurryStuff.Instance.SendToFlurry("Headstock","Acoustic", GuitarTunaSettings.Instance.acousticHeadstock.ToString());

	}

	public void NewTuningFlurry(TuningsAndInstruments.Instrument instrument, int [] tunings)
	{
		if (thereIsConnection) {
			// The tuning name is sent without its first four characters. A default guitar tuning
			// is reported only when sessionCount is above 1, while any other non-custom tuning is
			// always reported.
			if(TuningsAndInstruments.Instance.choosedTuning == TuningsAndInstruments.DefaultGuitarTuning && GuitarTunaSettings.Instance.sessionCount > 1){
				FlurryStuff.Instance.SendToFlurry("Alternative Tuning", instrument.ToString(), TuningsAndInstruments.Instance.choosedTuning.Substring(4));
				FlurryStuff.Instance.SendToFlurry("Alternative Tuning", "Tuning", instrument.ToString());
			}else if (TuningsAndInstruments.Instance.choosedTuning != TuningsAndInstruments.DefaultGuitarTuning && !TuningsAndInstruments.CustomGuitarTuning) {
				FlurryStuff.Instance.SendToFlurry("Alternative Tuning", instrument.ToString(), TuningsAndInstruments.Instance.choosedTuning.Substring(4));
				FlurryStuff.Instance.SendToFlurry("Alternative Tuning", "Tuning", instrument.ToString());
			}else if (TuningsAndInstruments.CustomGuitarTuning) {
				FlurryStuff.Instance.SendToFlurry("Alternative Tuning", "Custom",
				                                  Tuner.getNoteNameForNoteIdx (tunings [0], GuitarTunaSettings.Instance.conventionLanguage, GuitarTunaSettings.Instance.ConventionSharp) + "" + Tuner.getOctave4ForNoteIdx (tunings [0]) + " " +
				                                  Tuner.getNoteNameForNoteIdx (tunings [1], GuitarTunaSettings.Instance.conventionLanguage, GuitarTunaSettings.Instance.ConventionSharp) + "" + Tuner.getOctave4ForNoteIdx (tunings [1]) + " " +
				                                  Tuner.getNoteNameForNoteIdx (tunings [2], GuitarTunaSettings.Instance.conventionLanguage, GuitarTunaSettings.Instance.ConventionSharp) + "" + Tuner.getOctave4ForNoteIdx (tunings [2]) + " " +
				                                  Tuner.getNoteNameForNoteIdx (tunings [3], GuitarTunaSettings.Instance.conventionLanguage, GuitarTunaSettings.Instance.ConventionSharp) + "" + Tuner.getOctave4ForNoteIdx (tunings [3]) + " " +
				                                  Tuner.getNoteNameForNoteIdx (tunings [4], GuitarTunaSettings.Instance.conventionLanguage, GuitarTunaSettings.Instance.ConventionSharp) + "" + Tuner.getOctave4ForNoteIdx (tunings [4]) + " " +
				                                  Tuner.getNoteNameForNoteIdx (tunings [5], GuitarTunaSettings.Instance.conventionLanguage, GuitarTunaSettings.Instance.ConventionSharp) + "" + Tuner.getOctave4ForNoteIdx (tunings [5]));
				
				FlurryStuff.Instance.SendToFlurry("Alternative Tuning", "Tuning", "Custom "+instrument.ToString());
			}
		}
	}

	public void NewTuningFacebook(TuningsAndInstruments.Instrument instrument)
	{
		if (thereIsConnection) {
			// Reports default, alternative and custom tunings under separate event names, with no
			// session-count check.
			if (TuningsAndInstruments.Instance.choosedTuning == TuningsAndInstruments.DefaultGuitarTuning) {
				FacebookStuff.Instance.SendEvent("Default tuning selected", 
			                                 "Instrument", instrument.ToString(), 
			                                 "Tuning", TuningsAndInstruments.Instance.choosedTuning.Substring(4));
			} else if (!TuningsAndInstruments.CustomGuitarTuning) {
				FacebookStuff.Instance.SendEvent("Alt. tuning selected", 
			                                 "Instrument", instrument.ToString(), 
			                                 "Tuning", TuningsAndInstruments.Instance.choosedTuning.Substring(4));
			} else if (TuningsAndInstruments.CustomGuitarTuning) {
				FacebookStuff.Instance.SendEvent("Custom Tuning Guitar", "Instrument", instrument.ToString());
			}
		}
	}

	/// <summary>
	/// Sends the event regardless of thereIsConnection, and drops the first four characters of
	/// tuningName as the tuning events do.
	/// </summary>
	void OnceOneStringTuned(){
		FlurryStuff.Instance.SendToFlurry("TunedOneString");
		FacebookStuff.Instance.SendEvent("TunedOneString", "Instrument", GuitarTunaSettings.Instance.tunerInstrument.ToString(), "Tuning" ,GuitarTunaSettings.Instance.tuningName.Substring(4));
	}

	void AllStringsTuned(){
		FlurryStuff.Instance.SendToFlurry("TunedSuccess","Instrument", GuitarTunaSettings.Instance.tunerInstrument.ToString());
		FacebookStuff.Instance.SendEvent("TunedSuccess","Instrument", GuitarTunaSettings.Instance.tunerInstrument.ToString(), "Tuning" ,GuitarTunaSettings.Instance.tuningName.Substring(4));
	}
}
