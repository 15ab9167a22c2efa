using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Drives one play session: pre-game panel, beat-driven orb spawning, tap scoring, pause and
/// resume, recording and the end screen with stars.
/// </summary>
public class PlayControl : MonoBehaviour {

	public MainControl mControl;

	public GameObject _Pregame;
	public GameObject _PlayUI;
	public GameObject _PauseDialog;
	public GameObject _OverGame;
	public GameObject _PlayLayout;
	bool wePlayingStory = true;

	private bool _CheckingTap;

	public Text _PreTitle;
	public Text _PreQuote;
	public Image theWindowGlass;
	public Sprite[] _IMGOfWindows;

	//orb pool
	public GameObject _PrfOrb;
	private string _NameOfOrb = "ORB";
	public GameObject[] _OrbPool;
	public Vector2[] _pstForOrb;
	private Camera theCam;
	private float _TimeOfPause;



	//Beat
	private bool _SpawnOrbAble;
	/// <summary>
	/// Minimum gap in seconds between spawns; beats arriving sooner are dropped.
	/// </summary>
	private float _DelayBetweenBeats = 0.3f;
	public BeatManager bManager;
	public BeatDetection mbDetection;

	//done
	private int theScore;
	private int _TotalOrb;
	public GameObject[] _Stars;
	public Text _PercentageTxt;


	//record and Share
	private bool _RecordThePlay;
	public RecordManager rcManager;
	public GameObject _UncheckOBJ;
	public GameObject _CheckedOBJ;
	public GameObject _VidSaveSuccefully;
	public GameObject _BTNRecord;


	public AdsManager _ADS;






	// Use this for initialization
	void Start () {
		mbDetection._DetectingBeat = false;
		mbDetection.CallBackFunction = new BeatDetection.CallbackEventHandler (CallBackBeatDetected);

		AllMyContainerHided ();

		theCam = mControl.rainControl.gameObject.GetComponent<Camera> ();


	}



	public void CallSetUpOrb(){
		StartCoroutine (RunCreatOrb ());
	}


	private IEnumerator RunCreatOrb(){

		// Waits a frame before building the pool; when it finishes it starts the story list
		// preload, which ends the loading screen.
		yield return new WaitForEndOfFrame ();


		//create 30 orb for now, may hve more in the future?
		_OrbPool = new GameObject[30];

		for (int a = 0; a < _OrbPool.Length; a++) {
			_OrbPool [a] = Instantiate (_PrfOrb) as GameObject;
			_OrbPool [a].name = _NameOfOrb;

			//disable it
			_OrbPool [a].SetActive (false);

			//set parent for our orb
			_OrbPool [a].transform.SetParent (_PlayLayout.transform,false);

			//orb just spawn when beat happen, not need here
		}



		//finally, continue load our list songs, is most heavy task! it can last long?
		mControl.strControl.CallPreload ();
	}


	public void CallPlayStory(bool strPLay){
		wePlayingStory = strPLay;

		bManager.LoadAsong (strPLay);

	}

	public void SongLoadComplete(){

		// State 3 is PrePlay, which also hides the loading overlay.
		mControl.ChangeTheState (3);

		theScore = 0;
		_TotalOrb = 0;


		_RecordThePlay = false;
		ShowRecordState (_RecordThePlay);
		_VidSaveSuccefully.SetActive (false);


		//every orb disable in here
		foreach (GameObject g in _OrbPool) {
			g.SetActive (false);
		}

		//change pre-game info
		ChangeTheWinDowGlass ();
		_Pregame.SetActive (true);
		if (wePlayingStory) {
			_PreTitle.text = MyLIB._StoriesNames [MyUtils._PlayingStory];
			_PreQuote.text = MyLIB._StoriesQuote [MyUtils._PlayingStory];

			// Recording is offered for library songs and for stories from index 2 on.
			if (MyUtils._PlayingStory < 2) {
				_BTNRecord.SetActive (false);
			} else {
				_BTNRecord.SetActive (true);
			}

		} else {
			//pick our current lib
			_PreTitle.text = MyLIB._LIBNames [MyUtils._PlayingLibSong];
			_PreQuote.text = MyLIB._LIBQuote [MyUtils._PlayingLibSong];
			_BTNRecord.SetActive (true);
		}

	}


	public void ChangeRecordState(){

		if (_RecordThePlay) {
			_RecordThePlay = false;
		} else {
			_RecordThePlay = true;
		}
		ShowRecordState (_RecordThePlay);
	}



	private void ShowRecordState(bool rNeed){
		if (rNeed) {
			_UncheckOBJ.SetActive (false);
			_CheckedOBJ.SetActive (true);
		} else {
			_UncheckOBJ.SetActive (true);
			_CheckedOBJ.SetActive (false);

		}

	}

		


	public void ClickPlay(){

		//hide this dialog and show ui
		_Pregame.SetActive (false);
		_PlayUI.SetActive (true);



		//change state and run start game
		mControl.ChangeTheState (4);
		// State 4 fades out the rain sound while the song is started.
		StartCoroutine (RunTheStart ());

	}



	private IEnumerator RunTheStart(){

		//start analyze and get beats
		mbDetection._DetectingBeat = true;


		//show our orbs playing layout
		_PlayLayout.SetActive (true);

		//can spawn orb
		_SpawnOrbAble = true;


		if (_RecordThePlay) {
			//start record
			rcManager.CallStartRecort();
		}


		// One second of lead time before the music starts, after detection and spawning are
		// already enabled.
		yield return new WaitForSeconds (1f);

		//okay, set the song playing!
		bManager.CallToPlay ();


	}


	public void ClickPause(){

		mControl.ChangeTheState (5);

		//pause beat detect and game
		mbDetection._DetectingBeat = false;
		// Pause time is kept so the music and each active orb can shift their timing by the paused
		// duration.
		_TimeOfPause = Time.time;
		bManager.PauseMusic();


		//our show dialog
		_PauseDialog.SetActive(true);

		//hide ui
		_PlayUI.SetActive (false);


		//every orb need to pause in here
		CallAllOrbsMove (false);

		// The interstitial is requested on every pause as well as at song end.
		_ADS.CallToShowInter();


	}




	public void ClickResume(){

		mControl.ChangeTheState (4);

		//resume beat detect and game
		mbDetection._DetectingBeat = true;
		bManager.ResumeMusic(_TimeOfPause);


		//hide our dialog
		_PauseDialog.SetActive(false);

		//show ui
		_PlayUI.SetActive (true);

		//every orb need to restore in here
		CallAllOrbsMove (true);

	}



	private void CallAllOrbsMove(bool yes){
		foreach(GameObject g in _OrbPool){
			if (g.activeSelf) {
				if (yes) {
					g.GetComponent<PlayOrb> ().CallFromResume (_TimeOfPause);
				} else {
					g.GetComponent<PlayOrb> ().CallToPause ();
				}
			}
		}
	}





	//when song end, call this
	public void SongEnd(){
		StartCoroutine (RunEndPlay ());
	}


	private IEnumerator RunEndPlay(){

		//pause beat detect and game
		mbDetection._DetectingBeat = false;
		_SpawnOrbAble = false;

		// Lets the last orbs finish before recording stops and the result screen shows.
		yield return new WaitForSeconds (1f);


		if (_RecordThePlay) {
			//end record
			rcManager.CallStopRecort(wePlayingStory);

			_VidSaveSuccefully.SetActive (true);
		}



		//change state
		mControl.ChangeTheState (6);

		//hide all containers
		AllMyContainerHided();


		//calcualte score
		int theStar = 0;


		//sc1 = 5
		if (theScore >= 5) {
			theStar = 1;
		}


		//calc percent
		int percentSucces = _TotalOrb > 0 ? Mathf.FloorToInt ((theScore * 100) / _TotalOrb) : 0;
		_PercentageTxt.text = percentSucces.ToString () + "%";

		//star2
		if (percentSucces >= 60) {
			theStar = 2;
		}

		//star3
		if (percentSucces >= 95) {
			theStar = 3;
		}




		//update star
		for (int a = 0; a < _Stars.Length; a++) {
			_Stars [a].SetActive (false);
			if (a < theStar) {
				_Stars [a].SetActive (true);
			}
		}


		//show game over
		_OverGame.SetActive( true );



		//save mScore
		MyUtils.SaveALevelScore(theStar, wePlayingStory);
		//plus reward
		MyUtils.ChangeStarAmount(theStar);


		//ads
		_ADS.CallToShowInter();
	}




	//Beat here
	public void CallBackBeatDetected(BeatDetection.EventInfo eventInfo) {
		// check beat and pick something to do on it
		if (_SpawnOrbAble) {
			// Energy beats spawn one to three orbs, kicks spawn one; hi-hat and snare are ignored.
			switch (eventInfo.messageInfo) {
			case BeatDetection.EventType.Energy:
				SpawnSomeOrbs ();
				break;
			case BeatDetection.EventType.HitHat:
				break;
			case BeatDetection.EventType.Kick:
				SpawnAnOrb();
				break;
			case BeatDetection.EventType.Snare:
				break;
			default:    
				break;
			}
		}


	}


	/// <summary>
	/// Chance of amount: 10% three, 20% two, 70% one.
	/// </summary>
	private void SpawnSomeOrbs(){
		//spawn 1 orb at lease
		int theAmount = 1;

		//random anythings 1-3
		int theRan = UnityEngine.Random.Range (0, 100);
		//10% spawn 3 orbs
		if (theRan < 10) {
			theAmount = 3;
			//20% spawn 2 orbs
		} else if (theRan >= 10 && theRan < 30) {
			theAmount = 2;
		}



		for (int a = 0; a < theAmount; a++) {
			SpawnAnOrb ();
		}
	}


	private void SpawnAnOrb(){

		//find next able object
		for (int a = 0; a < _OrbPool.Length; a++) {
			// If all 30 pooled orbs are active the beat is skipped without counting an orb.
			if (!_OrbPool [a].activeSelf) {
				//mix move path
				Vector2[] myPath = MyUtils.AShuffleVTArray (_pstForOrb);

				//spawn
				_OrbPool [a].SetActive (true);
				_OrbPool [a].GetComponent<PlayOrb> ().SetMyPath (myPath);

				// Spawning is closed after one orb until RestoreSpawnAble runs, so when one of
				// several queued orbs spawns the rest find the flag off inside the beat callback
				// only via this loop; each call still places one orb.
				_SpawnOrbAble = false;
				_TotalOrb++;

				StartCoroutine (RestoreSpawnAble ());
				break;
			}
		}
			
	}

	private IEnumerator RestoreSpawnAble(){
		yield return new WaitForSeconds (_DelayBetweenBeats);
		_SpawnOrbAble = true;
	}



	void Update () {
	
		//Can play this?
		if (bManager.wePlaying) {
			//Tap
			if (Input.GetMouseButtonDown(0))
			{   
				// construct a ray from the current mouse coords
				Vector2 startPos = theCam.ScreenToWorldPoint(Input.mousePosition);

				// create an origin point the ray for 2D
				RaycastHit2D hit = Physics2D.Raycast(startPos, Vector2.zero);

				// check if the ray hit any collider
				if (hit.collider != null) {
					// get object hit by ray
					GameObject hittedOBJ = hit.collider.gameObject;
					// is it an orb?
					if (hittedOBJ.name == _NameOfOrb) {
						//tap this!
						hittedOBJ.GetComponent<PlayOrb>().ImGetDisable();
						theScore++;
					}

				}
			}

		}


	}





	public void ClickQuit(){
		bManager.mPlayer.Stop ();

		//without save video
		if (_RecordThePlay) {
			rcManager.CallStopRecort(wePlayingStory);
		}


		if (wePlayingStory) {
			mControl.ChangeTheState (0);
		} else {
			mControl.ClickShowLibrary ();
		}


		AllMyContainerHided();
	}




	//replay
	public void ClickReplay(){
		bManager.mPlayer.Stop ();
		bManager._ProSlide.value = 0f;

		AllMyContainerHided ();

		// Replay reruns the pre-game setup, which resets the score and orb count.
		SongLoadComplete ();
	}




	//next level
	public void ClickNextStory(){

		AllMyContainerHided();

		//back to last menu after song done
		if (wePlayingStory) {
			int nextS = MyUtils._PlayingStory + 1;
			if (nextS < MyLIB._StoriesNames.Length) {
				int pSt = MyUtils.GetTheStoryProgress ();
				// The next story opens only if progress has already unlocked it; otherwise the
				// result screen stays.
				if (pSt >= nextS) {
					mControl.strControl.PickALevel (nextS);
				} else {
					_OverGame.SetActive (true);
				}
			} else {
				mControl.ClickShowStories ();
			}

			

		} else {
			mControl.ClickShowLibrary ();
		}

	}





	private void AllMyContainerHided(){

		_Pregame.SetActive (false);
		_PlayUI.SetActive (false);
		_PauseDialog.SetActive (false);
		_OverGame.SetActive (false);
		_PlayLayout.SetActive (false);
	}




	private void ChangeTheWinDowGlass(){
		// Story 0 keeps the window sprite set in the scene; everything else picks one at random.
		if (!wePlayingStory || MyUtils._PlayingStory > 0) {
			theWindowGlass.sprite = _IMGOfWindows [UnityEngine.Random.Range(0, _IMGOfWindows.Length)];
		}
	}



}
