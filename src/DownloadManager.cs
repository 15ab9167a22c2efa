using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using System.IO;

public class DownloadManager : MonoBehaviour {
	public MainControl mControl;

	public GameObject _DownloadDialog;
	public GameObject _ConfirmationBox;
	public GameObject _ProgressBox;

	public Slider _DProgress;

	private int _CurrentFileID = 0;
	private bool _PlayingStory = true;
	private string _CurrentURL = string.Empty;

	public Text _CFText;

	public AdsManager _ADS;

	public void CallDownload(bool strPlay, int libID){
		_PlayingStory = strPlay;
		_CurrentFileID = libID;
		// The URL is fixed when the dialog opens and reused when the download is confirmed.
		_CurrentURL = MyUtils.GetURLDownload (_CurrentFileID);
		// Hide both panels so the dialog opens showing only the confirmation box.
		MyChildToHided ();

		_DownloadDialog.SetActive (true);
		_CFText.text = "Spend <b><color=yellow>" + MyUtils._PriceForASong.ToString () + " stars</color></b>\nto download this song?";
		_ConfirmationBox.SetActive (true);
	}

	public void ClickConfirm(){
		// Stars are only checked here. They are deducted after the file is written, so a failed
		// download costs nothing.
		if (MyUtils.StarIHave () >= MyUtils._PriceForASong) {
			//start the Download music from online
			StartCoroutine(RunTheDownload());
		} else {
			_DownloadDialog.SetActive (false);
			mControl.ShowTheErrorInform("You don't have enough star!\nPlay a song or watch ad to gain more");
		}
	}

	public void BackToTheList(){
		_DownloadDialog.SetActive (false);
		mControl.lControl.CallToShowList ();
	}

	IEnumerator RunTheDownload(){
		_DProgress.value = 0;
		_ProgressBox.SetActive (true);
		// Wait one frame so the progress box is drawn before the request starts.
		yield return new WaitForEndOfFrame ();
		WWW _TheSongConnection = new WWW (_CurrentURL);
		//when the download process still run
		while (!_TheSongConnection.isDone) {
			// WWW progress runs from 0 to 1 and is scaled to the slider's 0–100 range.
			_DProgress.value = _TheSongConnection.progress*100;
			yield return null;
		}

		//the download process is finished
		if (_TheSongConnection.error != null) {
			//if it has any error, show up the error then close this clicked-dialog
			ThereIsConnectionError ();
		} else {
			//if everything is OK
			//get the path of the file stored in mobile
			string sPath = MyUtils.GetPathOfTheFile (_CurrentFileID);
			//write that file into device
			File.WriteAllBytes(sPath, _TheSongConnection.bytes);
			//calculate the star
			MyUtils.ChangeStarAmount(-MyUtils._PriceForASong);
			//show inter ad
			//wait for 1 frame
			yield return new WaitForEndOfFrame();
			// The interstitial appears only after a successful download, and only if one is
			// loaded.
			_ADS.CallToShowInter ();
			//back to the library list
			BackToTheList ();
		}
	}

	void ThereIsConnectionError(){
		_DownloadDialog.SetActive (false);
		mControl.ShowTheErrorInform ("Cannot connect to server. Please check your internet connection...");
	}

	void MyChildToHided(){
		_ConfirmationBox.SetActive (false);
		_ProgressBox.SetActive (false);
	}
}
