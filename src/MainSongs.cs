/*
 * Drives the main screen's four song slots: three syllabus songs with titles, level icons and star
 * ratings, plus a skill-test slot at index 3. On start it asks SongDataManager to refresh from the
 * server and polls until the refresh ends. It then fills the slots and star displays from
 * PlayerPrefs. A press waits a short delay and logs an analytics event. It then either plays the
 * tutorial video on the first press or raises OnSongPressed with the slot index.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;

public class MainSongs : MonoBehaviour {

	public Text[] songsTitle;
	public LevelIcon[] levelIcon;
	public GameObject[] songsLoadingIcon;
	/// <summary>
	/// Holds three star objects per song in a row, so song i uses entries i*3 to i*3+2.
	/// </summary>
	public GameObject[] songsStars;
	public Text[] skillTestText;
	public Image skillTestLevelIcon;
	public Text skillTestLevelText;

	public delegate void MainSongs_Callback<T>(T parameter);
	/// <summary>
	/// Raised with the slot index (0–2 for songs, 3 for the skill test), but only once the tutorial
	/// video has already been shown.
	/// </summary>
	public static event MainSongs_Callback<int> OnSongPressed;

	private SongDataManager songDataManager;

	private bool videoShown = false;
	private int pressedSong;

	void Start () {
		songDataManager = SongDataManager.Instance;
		RefreshSongs ();

		if(gameObject.activeSelf)
			StartCoroutine(CheckInternet());

		// A stored 1 means the tutorial video was already played in an earlier session.
		if(PlayerPrefs.GetInt("ShowTutorialVideo",0) == 1)
			videoShown = true;
		else
			videoShown = false;

		gameObject.AddComponent<LatencyUpdater>();		
	}

	void OnEnable () {
		// Returns early if OnEnable runs before Start has set songDataManager, or before the list
		// holds all four slots that CheckStars reads.
		if(songDataManager == null || songDataManager.SyllabusSongs == null)
			return;

		if(songDataManager.SyllabusSongs.Count < 4 || songDataManager.SyllabusSongs[0] == null)
			return;

		CheckStars();
	}

	IEnumerator CheckInternet(){
		// Checks connectivity only after eight seconds, and only if the screen is still active
		// then.
		yield return new WaitForSeconds (8f);
		if(gameObject.activeSelf && !InternetChecker.isConnection){
			WarningPopup.ShowWarningWindow(true, "offlineTitle", "offlineTextAndroid");
		}
	}

	public void SongPressed(int index){
		if(gameObject.activeSelf)
			StartCoroutine(SongPressedCoroutine(index));
	}

	private IEnumerator SongPressedCoroutine(int index){
		yield return new WaitForSeconds (Constants.BUTTON_WAIT_TIME);
		
		if(songDataManager == null)
			yield break;
		
		// Skips the press if the list does not yet reach the pressed slot. For example, index 3
		// needs at least four songs.
		if(songDataManager.SyllabusSongs.Count < index+1 || songDataManager.SyllabusSongs[index] == null)
			yield break;

		if(index != 3)
			FlurryStuff.Instance.SendToFlurry("SongClicked", "Song", (index+1).ToString());
		else
			FlurryStuff.Instance.SendToFlurry("SongClicked", "Song", "SkillTest");

		pressedSong = index;
		
		// The first press plays the tutorial video instead of opening the song, and OnSongPressed
		// is not raised for that press.
		if(!videoShown){
			ShowVideo();
		}else if(OnSongPressed != null){
			OnSongPressed(pressedSong);
		}
		
	}

	public void YSPressed(){
		StartCoroutine (YSPressedCoroutine()); 
	}

	private IEnumerator YSPressedCoroutine () {
		yield return new WaitForSeconds (Constants.BUTTON_WAIT_TIME);
		FlurryStuff.Instance.SendToFlurry("SongsButtonClicked"); 
		Analytics analytics = new Analytics ();
		if (DeviceTypeUtils.isAndroid()) {
			analytics.SendTrackingInfo(this, "market://details?id=com.example.songsapp", AnalyticsName.SONGS.ToString());
		}else {
			analytics.SendTrackingInfo(this, "http://www.songsapp.example", AnalyticsName.SONGS.ToString());  
		}
	} 

	private void RefreshSongs(){
		// When offline, shows the warning and returns without refreshing or polling, so SetSongs
		// is never reached and the loading icons stay visible.
		if (Application.internetReachability == NetworkReachability.NotReachable)  {
			WarningPopup.ShowWarningWindow(true, "offlineTitle", "offlineTextAndroid");
			return ;
		}
		
		if(songDataManager == null)
			return;
		
		// Starts a server refresh only if one is not already running. The poll below then waits on
		// whichever refresh is active.
		if( !songDataManager.RefreshingSongsFromServer )
			songDataManager.RefreshSongListFromServer ();	
		
		if(gameObject.activeSelf)
			StartCoroutine(CheckSongs());
	}
	
	/// <summary>
	/// Polls every quarter second by starting a new copy of itself while the refresh flag stays
	/// set. If the object is deactivated the chain stops and SetSongs is not called.
	/// </summary>
	private IEnumerator CheckSongs(){
		yield return new WaitForSeconds(0.25f);

		if(songDataManager.RefreshingSongsFromServer){
			if(gameObject.activeSelf)
				StartCoroutine(CheckSongs());
		}else{
			SetSongs();
		}
	}
	
	private void SetSongs(){
		
		if(songDataManager == null)
			return;
		
		List<Song> songList = songDataManager.SyllabusSongs;
		
		// Only slots 0–2 get titles and level icons. The skill-test slot only has its loading icon
		// hidden.
		for(int i = 0; i < 3; i++){
			songsLoadingIcon[i].SetActive(false);
			songsTitle[i].text = songList[i].Title;
			levelIcon[i].SetLevel(songList[i].Level);			
		}

		songsLoadingIcon[3].SetActive(false);

		CheckStars();
	}

	private void CheckStars(){
		List<Song> songList = songDataManager.SyllabusSongs;
		
		int stars;
		for(int i = 0; i < 3; i++){
			// Stars are read per song id from PlayerPrefs, defaulting to 0. A value outside 0–3
			// matches no case and leaves that song's star objects as they were.
			stars = PlayerPrefs.GetInt("song_" + songList[i].SongId, 0);
			
			switch(stars){
			case 0:	songsStars[i*3].SetActive(false);
					songsStars[i*3 + 1].SetActive(false);
					songsStars[i*3 + 2].SetActive(false);
			break;
			case 1:	songsStars[i*3].SetActive(true);
					songsStars[i*3 + 1].SetActive(false);
					songsStars[i*3 + 2].SetActive(false);
			break;
			case 2:	songsStars[i*3].SetActive(true);
					songsStars[i*3 + 1].SetActive(true);
					songsStars[i*3 + 2].SetActive(false);
			break;
			case 3:	songsStars[i*3].SetActive(true);
					songsStars[i*3 + 1].SetActive(true);
					songsStars[i*3 + 2].SetActive(true);
			break;
			}
		}

		// -2 is the default for a skill test that has never been taken, and is shown as an empty
		// icon with "?".
		int skillTestLevel = PlayerPrefs.GetInt("skill_" + songList[3].SongId, -2);

		if(skillTestLevel == -2){
			skillTestLevelIcon.fillAmount = 0;
			skillTestLevelText.text = "?";
		}else{
			// The level fills the icon as a fraction of 15. For example, level 6 gives a fill of
			// 0.4.
			skillTestLevelIcon.fillAmount = skillTestLevel/15f;
			skillTestLevelText.text = skillTestLevel.ToString();
		}

	}

	private void ShowVideo(){
		// The flag is saved before playing, so later sessions start with videoShown true and skip
		// the video.
		videoShown = true;
		PlayerPrefs.SetInt("ShowTutorialVideo",1);
		PlayerPrefs.Save();

		VideoPlayer.Instance.Play("https://videos.tunerapp.example/GuitarTunaVideos/GT+How+to+Read+Tab+Real+Final.mp4", "https://www.youtube.com/embed/9reC_7RZDlw?rel=0&autoplay=1&playsinline=0");
	}

}
