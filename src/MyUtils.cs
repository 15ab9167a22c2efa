using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Static helpers around PlayerPrefs persistence and downloaded song files, plus which song is
/// currently playing.
/// </summary>
public class MyUtils
{
	public static string _KeyStoryProgress = "KpopStoryProgress";
	public static string _KeyStoryStar = "KpopStoryStar";
	public static string _KeyLibStar = "KpopLibraryStar";
	public static string _LibSongPrefix = "lib";

	public static string _AmountStarKey = "AlLStarIHave";
	public static int _PriceForASong = 5;
	public static int _RewardOfAds = 8;
	public static string _SongHost = "https://s3-ap-southeast-1.amazonaws.com/syromex/KpopFeeling/";


	public static int _PlayingStory;
	public static int _PlayingLibSong;



    public static int GetTheStoryProgress()
    {
		return getSaveInt(_KeyStoryProgress, 0);
    }

	public static bool AllFeatureUnlocked(){

		int sLevel = GetTheStoryProgress ();

		// The library unlocks once story progress reaches 2, i.e. after story 1 is passed with at
		// least two stars.
		if (sLevel < 2) {
			return false;
		}

		return true;
	}



	/// <summary>
	/// Only a better star count overwrites the stored best; zero stars saves nothing.
	/// </summary>
	public static void SaveALevelScore(int starGet, bool strPLaying){
		//check if the new score better than what we know before
		string myStar = _KeyStoryStar + _PlayingStory;
		if (!strPLaying) {
			myStar = _KeyLibStar + _PlayingLibSong;
		}
		if (starGet > 0) {
			int StarBested = getSaveInt (myStar, 0);
			if (starGet > StarBested) {
				updateSaveInt (myStar, starGet);
			}


			// Progress advances by one only when the highest unlocked story is passed with two or
			// more stars; replaying older stories never raises it.
			if (strPLaying && starGet >= 2) {
				//also update our story progress if need
				int ourStoryProg = GetTheStoryProgress();
				if (_PlayingStory >= ourStoryProg) {
					ourStoryProg++;
					updateSaveInt (_KeyStoryProgress, ourStoryProg);
				}
			}

		}

	}



	public static int StarIHave(){
		return getSaveInt (_AmountStarKey, 0);
	}

	/// <summary>
	/// Negative values spend stars; there is no lower bound check here.
	/// </summary>
	public static void ChangeStarAmount(int theVal){
		int mStart = getSaveInt (_AmountStarKey, 0);
		int theRe = mStart + theVal;

		updateSaveInt (_AmountStarKey, theRe);

	}


	public static bool ItNeedDownloaded(int theID){
		bool itNeed = true;

		//path to search song with same name like our ID
		string mPath = GetPathOfTheFile (theID);
		if (File.Exists (mPath)) {
			itNeed = false;
		}

		return itNeed;
	}





	/// <summary>
	/// Creates the download folder as a side effect so a later write to this path has a directory.
	/// </summary>
	public static string GetPathOfTheFile(int theID){
		//prefix but is String!
		string thePF = MyUtils._LibSongPrefix + theID.ToString ();

		string ourDir = Application.persistentDataPath + "/DownloadedSongs/";
		//search direct in our dir
		if (!Directory.Exists (ourDir)) {
			Directory.CreateDirectory (ourDir);
		}


		//path to search song with same name like our ID
		string theFu = ourDir + thePF + ".mp3";


		return theFu;
	}




	public static string GetURLDownload(int theID){
		//prefix but is String!
		string thePF = MyUtils._LibSongPrefix + theID.ToString ();

		return _SongHost + thePF + ".mp3";
	}



    public static int getSaveInt(string theKey, int defValue) {

        if (PlayerPrefs.HasKey(theKey)){
            return PlayerPrefs.GetInt(theKey);
        }


        return defValue;
    }

    public static void updateSaveInt(string theKey, int theVal) {
        PlayerPrefs.SetInt(theKey, theVal);
        PlayerPrefs.Save();
    }


    public static void toAScene(string scn) {
        SceneManager.LoadScene(scn);
    }

	public static void toURL(string theURL){
		Application.OpenURL (theURL);
	}


	/// <summary>
	/// Shuffles in place: the returned array is the same instance as the input, so the caller's
	/// array is reordered too.
	/// </summary>
	public static Vector2[] AShuffleVTArray(Vector2[] _Origin){

		Vector2[] _New = _Origin;
		for (int i = _New.Length - 1; i > 0; i--) {
			// Randomize a number between 0 and i (so that the range decreases each time)
			int rnd = UnityEngine.Random.Range (0, i + 1);

			// Save the value of the current i, otherwise it'll overright when we swap the values
			Vector2 currentValue = _New [i];

			// Now swap the values between the current i, and the random one
			_New [i] = _New [rnd];
			_New [rnd] = currentValue;
		}

		return _New;
	}


}
