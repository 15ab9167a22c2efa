/*
 * Shows the library songs as a four-column grid of SongItem clones. The grid is built once, on
 * first display, from the MyLIB arrays, and each later display refreshes it with download state
 * and saved best stars. A tapped item's index comes back to PickALevel. That method either starts
 * a download, or stores the index in MyUtils._PlayingLibSong and asks MainControl for a non-story
 * play.
 */
using UnityEngine;
using UnityEngine.UI;

public class LibControl : MonoBehaviour {


	public MainControl mControl;
	public GameObject _ListContainer;
	public GameObject _Scroller;
	public GameObject _ItemPRF;
	private GameObject[] _AllItems;


	public DownloadManager dManager;
	public Text _txtStar;
	public GameObject _AdsWatch;
	public AdsManager _ADS;



	/// <summary>
	/// Reached by name from SongItem.TapMe; a song is playable only once its mp3 exists locally.
	/// </summary>
	public void PickALevel(int lID){
		bool itDown = MyUtils.ItNeedDownloaded (lID);

		if (itDown) {
			dManager.CallDownload (true, lID);
		} else {
			MyUtils._PlayingLibSong = lID;
			_ListContainer.SetActive (false);
			mControl.PlayALevel (false);
		}

	}



	public void CallToShowList(){
		if (_AllItems == null) {
			GenerateTheList ();
		}


		for (int a = _AllItems.Length-1; a >= 0;a--){
			// Songs not on disk show 0 stars.
			int mStA = 0;
			bool itNeedDown = MyUtils.ItNeedDownloaded (a);
			if (!itNeedDown) {
				string readStarKEY = MyUtils._KeyLibStar + a.ToString ();
				mStA = MyUtils.getSaveInt (readStarKEY, 0);
			}

			_AllItems [a].GetComponent<SongItem> ().SetMeUp (a,
				MyLIB._LIBNames [a], MyLIB._LIBDura [a], itNeedDown, mStA);
			_AllItems [a].GetComponent<SongItem> ().mySinger.text = MyLIB._LIBQuote [a];
		}

		_Scroller.GetComponent<RectTransform> ().anchoredPosition = new Vector2 (0,0);
		_ListContainer.SetActive (true);

		_txtStar.text = MyUtils.StarIHave ().ToString ();

		_AdsWatch.SetActive (false);
		_AdsWatch.SetActive (_ADS.TheRewardIsReady ());


		mControl.ChangeTheState (7);

	}

	private void GenerateTheList(){
		//create amount item same as out list songs
		_AllItems = new GameObject[MyLIB._LIBNames.Length];

		float ItH = _ItemPRF.GetComponent<RectTransform> ().rect.height;
		float offH = ItH * 1.25f;

		// With 34 songs, 34 / 4 = 8 before flooring, so the height is 9 rows of 1.25 item heights
		// plus 15.
		float scrH = offH * (1+Mathf.FloorToInt(_AllItems.Length / 4)) + 15f;


		_Scroller.GetComponent<RectTransform> ().sizeDelta = new Vector2 
			(_Scroller.GetComponent<RectTransform> ().sizeDelta.x, scrH);




		float[] _TheAnchorX = { -480f, -160f, 160f, 480f };

		int theCount = 0;
		// Counting down puts the last song in the first cell: index 33 gets (-480, -20), and index
		// 29 gets (-480, -20 - offH).
		for (int a = _AllItems.Length-1; a >= 0; a--) {
			//clone item prefab to our scroller
			_AllItems [a] = Instantiate (_ItemPRF) as GameObject;
			_AllItems [a].name = "Music" + a.ToString ();
			//this is important to set parent for all item added
			_AllItems [a].transform.SetParent (_Scroller.transform,false);

			//pos for all of item added!
			float xPos = _TheAnchorX [theCount % 4];

			if (theCount < 4) {
				xPos = _TheAnchorX [theCount];
			}

			float yPos = -20f - (theCount / 4) * offH;

			_AllItems [a].GetComponent<RectTransform> ().anchoredPosition
			= new Vector2 (xPos, yPos);
			
			//then...
			_AllItems [a].GetComponent<SongItem> ()._ListOBJ = this.gameObject;

			theCount++;
		}

	}



	public void ClickReward(){

		_ADS.ClickShowRewardAd ();

		_AdsWatch.SetActive (false);
	}


	/// <summary>
	/// Only hides the grid; MainControl.ClickBack resets the state.
	/// </summary>
	public void ClickQuit(){
		_ListContainer.SetActive (false);
	}




}
