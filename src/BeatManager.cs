using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class BeatManager : MonoBehaviour {
	public PlayControl pControl;
	public AudioSource mPlayer;//Player Object

	public bool wePlaying = false;//to check that we are playing or not
	private float _FullDuration = 0f;//total time of the music
	private float _EndTime = 0f;//time to stop

	public Slider _ProSlide;//percentage of playing

	public void LoadAsong(bool _StoryPlay){
		//first, we need to take audiosource
		if (mPlayer == null) {
			mPlayer = GetComponent<AudioSource> ();
		}

		//play story if is true
		if (_StoryPlay) {
			// Story songs come from Resources, so _PlayingStory 3 loads "Music/song3".
			string strSong = "Music/song" + MyUtils._PlayingStory.ToString();
			mPlayer.clip = Resources.Load(strSong) as AudioClip;
			LoadMusComplete ();
		} //or else, play lib song
		else {
			//lets load the song music from the device
			StartCoroutine(LoadMusFromDevice());
		}
	}

	IEnumerator LoadMusFromDevice(){
		//Use the path where the song was saved
		string thePathOfSong = MyUtils.GetPathOfTheFile(MyUtils._PlayingLibSong);
		WWW _SConnection = new WWW ("file:///" + thePathOfSong);
		yield return _SConnection;
		mPlayer.clip = _SConnection.GetAudioClip(false, false);

		LoadMusComplete ();
	}

	void LoadMusComplete(){
		_ProSlide.value = 0f;
		// This expects a clip to be set, since its length becomes the full duration.
		_FullDuration = mPlayer.clip.length;
		pControl.SongLoadComplete ();
	}

	public void CallToPlay(){
		//Firstly, we have to reset all data
		_ProSlide.value = 0f;
		// Progress and song end follow Time.time, not the audio position. Duration 200 started at
		// t=10 gives an end time of 210.
		_EndTime = Time.time + _FullDuration;

		mPlayer.Play();
		wePlaying = true;
	}

	void Update () {
		if(wePlaying){
			//if audiosource is player and Player time will smaller than End point, then count hte time together
			if(mPlayer.isPlaying){
				if(Time.time < _EndTime){
					// At t=60 with end time 210, timePass is 50, so the slider shows 25 on a 0–100
					// scale.
					float timePass = _FullDuration - (_EndTime - Time.time);
					float perToWait = timePass*100/_FullDuration;
					_ProSlide.value = perToWait;
				}
			}
			else{
				//if the player time is greater than endpoint <> stop this operate
				if(Time.time >= _EndTime){
					mPlayer.Stop ();
					pControl.SongEnd ();
					wePlaying = false;
				}
			}
		}
	}

	public void PauseMusic(){
		wePlaying = false;
		mPlayer.Pause ();
	}

	public void ResumeMusic(float _PauseTime){
		//to resume the music, we have to add the pause time into end time then play
		_EndTime = _EndTime + Time.time - _PauseTime;
		mPlayer.Play ();
		wePlaying = true;
	}
}
