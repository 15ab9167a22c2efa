using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class StoryList : MonoBehaviour {

	public MainControl mControl;
	public GameObject _ListContainer;
	public GameObject _Scroller;
	public GameObject _ItemPRF;
	private GameObject[] _ListItems;



	public void PickALevel(int lID){
		int prgLevel = MyUtils.GetTheStoryProgress ();
		// A story opens when its index is at most the saved progress, so story 0 is always open.
		if (prgLevel >= lID) {
			MyUtils._PlayingStory = lID;
			_ListContainer.SetActive (false);
			mControl.PlayALevel (true);
		} else {
			
			mControl.ShowTheErrorInform ("Have at least 1 star in previous level to unlock!");
		}

	}



	public void CallPreload(){
		StartCoroutine (RunThePreload ());
	}

	private IEnumerator RunThePreload(){

		//create amount item same as out list stories
		_ListItems = new GameObject[MyLIB._StoriesNames.Length];


		RectTransform _RectOfItem = _ItemPRF.GetComponent<RectTransform> ();


		// Width fits every story side by side at 1.25 item widths each, plus 15 padding.
		float scrW = _RectOfItem.rect.width * 1.25f * MyLIB._StoriesNames.Length + 15f;

		_Scroller.GetComponent<RectTransform> ().sizeDelta = new Vector2 
			(scrW, _Scroller.GetComponent<RectTransform> ().sizeDelta.y);



		for (int a = 0; a < MyLIB._StoriesNames.Length; a++) {
			//clone item prefab to our scroller
			_ListItems [a] = Instantiate (_ItemPRF) as GameObject;
			_ListItems [a].name = "Level " + a.ToString ();
			//this is important to set parent for all item added
			_ListItems [a].transform.SetParent (_Scroller.transform,false);


			//pos for all of item added!
			float xPos = 40f + a * _RectOfItem.rect.width * 1.25f;

			_ListItems [a].GetComponent<RectTransform> ().anchoredPosition
			= new Vector2 (xPos, 0f);
			
			//then...
			_ListItems [a].GetComponent<SongItem> ()._ListOBJ = this.gameObject;


		}


		//wait frame so all of our item can running pre-activity
		//and quick check to know if its at right position...
		yield return new WaitForEndOfFrame(); 


		//call back to main contril
		mControl.PreloadComplete ();

	}






	public void CallToShowList(){

		_ListContainer.SetActive (true);


		//story progress
		int pLevel = MyUtils.GetTheStoryProgress();

		//every level we have!
		for (int a = 0; a < MyLIB._StoriesNames.Length; a++) {
			//best star progress, bydefault we dont have any
			int starBest = 0;

			//if this story is not finished
			if (a > pLevel) {
				//fade
				_ListItems [a].GetComponent<CanvasGroup> ().alpha = 0.3f;

			} else {
				//you can play this
				_ListItems [a].GetComponent<CanvasGroup> ().alpha = 1f;

				//get our highest star
				string readStarKEY = MyUtils._KeyStoryStar + a.ToString ();
				starBest = MyUtils.getSaveInt (readStarKEY, 0);


			}



			_ListItems [a].GetComponent<SongItem> ().SetMeUp (a, MyLIB._StoriesNames [a], MyLIB._StoriesDura [a], false,
				starBest );
		}



		//also back to first item
		_Scroller.GetComponent<RectTransform> ().anchoredPosition = new Vector2 (0,0);


		//change into state
		mControl.ChangeTheState (1);


	}



	public void ClickQuit(){
		_ListContainer.SetActive (false);
	}






}
