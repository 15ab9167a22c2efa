using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One list entry for a story or library song; the same prefab type is used by both lists.
/// </summary>
public class SongItem : MonoBehaviour {
	private int myID;
	public Text mySongName;
	public Text myDura;
	//for lib
	public Text mySinger;

	public GameObject _downIcon;
	public GameObject _playIcon;



	public GameObject _ListOBJ;



	//right side only with story
	//stars ~ bestStar. can be 0
	public GameObject[] myStars;


	public void SetMeUp(int theID, string theName, string theDura, bool downRequired, int myBestStar){
		myID = theID;
		mySongName.text = theName;
		myDura.text = theDura;

		if (downRequired) {
			_downIcon.SetActive (true);
			// The play icon is optional on the prefab, so it is null-checked.
			if (_playIcon != null) {
				_playIcon.SetActive (false);
			}
		} else {
			_downIcon.SetActive (false);
			if (_playIcon != null) {
				_playIcon.SetActive (true);
			}
		}

		//example my best star = 1. only show star[0]
		if (myStars != null && myStars.Length > 0) {
			for (int a = 0; a < myStars.Length; a++){
				myStars [a].SetActive (false);
				// Shows the first myBestStar stars, e.g. 2 turns on stars 0 and 1.
				if (a < myBestStar) {
					myStars [a].SetActive (true);
				}
			}
		}


	}


	/// <summary>
	/// SendMessage lets either StoryList or LibControl receive the tap, as both define
	/// PickALevel(int).
	/// </summary>
	public void TapMe(){
		//send action on tap to parent
		_ListOBJ.SendMessage("PickALevel", myID);
	}


}
