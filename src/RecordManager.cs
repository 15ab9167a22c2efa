using UnityEngine;

public class RecordManager : MonoBehaviour {

	public PlayControl pControl;



	// Use this for initialization
	void Start () {
	}




	public void CallStartRecort(){
		#if UNITY_IOS
		Everyplay.StartRecording ();
		#endif
	}




	public void CallStopRecort(bool plStory){
		#if UNITY_IOS
		//stop
		Everyplay.StopRecording ();
		string noDat = MyLIB._StoriesNames [MyUtils._PlayingStory] + " | " + MyLIB._StoriesQuote [MyUtils._PlayingStory];
		if (!plStory) {
			noDat = MyLIB._LIBNames [MyUtils._PlayingLibSong] + " | " + MyLIB._LIBQuote [MyUtils._PlayingLibSong];
		}
		Everyplay.SetMetadata ("note", noDat);
		#endif
	}



	public void ClickPlayRecordedVideo(){
		#if UNITY_IOS
		Everyplay.PlayLastRecording ();
		#endif
	}


	public void ClickShare(){
		#if UNITY_IOS
		Everyplay.ShowSharingModal ();
		#endif
	}


}
