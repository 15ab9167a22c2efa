using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using NatCamU;
using NatCamU.Core;
using NatCamU.Core.UI;

public class MainControl : MonoBehaviour {

	private enum AppState{
		Starting,
		AtMainMenu,
		ShowingStories,
		LoadingPlay,
		PrePlay,
		SongPlaying,
		SongPausing,
		SongOver,
		ShowingLib
	};

	private AppState _CurrentState;

	public GameObject _MainMenu;
	public GameObject _Loading;
	public GameObject _LibraryBTN;
	public RainCameraController rainControl;
	public AudioSource _SoundOfRain;
	public StoryList strControl;
	public LibControl lControl;
	public PlayControl plControl;

	public NatCamPreview ncPreview;
	public GameObject _EDialog;
	public Text _Etext;


	// Use this for initialization
	void Start () {
		_Loading.SetActive (true);


		// Apply preview to display and do aspect fill (cropping)
		ncPreview.Apply (NatCam.Preview, Orientation.Rotation_0, NatCamU.Core.ScaleMode.FillView);

		plControl.CallSetUpOrb ();

	}


	public void PreloadComplete(){
		_Loading.SetActive (false);
		ChangeTheState (0);
		rainControl.Play ();
		_SoundOfRain.Play ();
	}



	public void ClickShowStories(){
		_MainMenu.SetActive (false);
		strControl.CallToShowList ();
	}



	public void PlayALevel(bool stPlay){

		_Loading.SetActive (true);
		ChangeTheState (2);
		plControl.CallPlayStory (stPlay);

	}



	public void ClickShowLibrary(){
		_MainMenu.SetActive (false);
		lControl.CallToShowList ();
	}



	public void ShowTheErrorInform(string ifo){
		_Etext.text = ifo;
		_EDialog.SetActive (true);
	}



	public void ClickBack(){
		if (_CurrentState == AppState.AtMainMenu) {
			Application.Quit ();
		} else if (_CurrentState == AppState.ShowingStories || _CurrentState == AppState.ShowingLib) {
			strControl.ClickQuit ();
			lControl.ClickQuit ();
			ChangeTheState (0);
		}
	}




	//func to change the app state
	public void ChangeTheState(int sCode){
		//0.AtMainMenu,1.ShowingStories,2.LoadingPlay,3.PrePlay,4.SongPlaying
		//5.SongPausing,6.SongOver, 7. ShowingLib
		if (sCode == 0) {
			_CurrentState = AppState.AtMainMenu;
			_MainMenu.SetActive (true);
			_LibraryBTN.GetComponent<Button> ().interactable = MyUtils.AllFeatureUnlocked ();

			MakeRainStart ();
		} else if (sCode == 1) {
			_CurrentState = AppState.ShowingStories;
			MakeRainStart ();
		} else if (sCode == 2) {
			_CurrentState = AppState.LoadingPlay;
		} else if (sCode == 3) {
			_CurrentState = AppState.PrePlay;
			_Loading.SetActive (false);
		} else if (sCode == 4) {
			_CurrentState = AppState.SongPlaying;

			//pause rain
			if (_SoundOfRain.isPlaying) {
				StartCoroutine( MakeRainPause ());
			}
		} else if (sCode == 5) {
			_CurrentState = AppState.SongPausing;
		} else if (sCode == 6) {
			_CurrentState = AppState.SongOver;
		} else if (sCode == 7) {
			_CurrentState = AppState.ShowingLib;
		}

	}


	private IEnumerator MakeRainPause(){

		_SoundOfRain.DOFade (0f, 1.2f);

		yield return new WaitForSeconds (1.2f);


		_SoundOfRain.Pause ();

	}

	private void MakeRainStart(){

		if (!_SoundOfRain.isPlaying) {
			_SoundOfRain.Play ();
			_SoundOfRain.DOFade (1f, 0.5f);
		}


	}




	public void ClickToShowEveryPlay() {

		#if UNITY_IOS
		Everyplay.Show ();
		#endif

	}





}
