/*
 * Plays songs and checks orbs, pause, resume, scoring and where navigation leads. PlayLibrarySong
 * copies the test song to library song 0's path after Start, then opens and plays it. Orbs turns
 * visible ORB screen lines into the positions that "tap" commands take. Some tests set
 * PlayControl's private score fields by reflection and call SongEnd directly.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class PlayTests : SceneTest
{
	/// <summary>The beat-rich test song as library song 0 on disk, played from the library.</summary>
	void PlayLibrarySong (params (string key, int value)[] saved)
	{
		Start (saved);
		// File.Copy without overwrite throws if the target exists, so this relies on the fresh
		// data folder each test gets.
		File.Copy (Path.Combine (AppContext.BaseDirectory, "data", "beats.mp3"), MyUtils.GetPathOfTheFile (0));
		Do ("MainControl.ClickShowLibrary");
		Do ("Music0.TapMe");
		Do ("PlayControl.ClickPlay");
	}

	string[] Orbs () { return screen.Split ('\n').Where (l => l.StartsWith ("PlayLayout/ORB: at ")).ToArray (); }

	[Fact]
	public void TappingEveryOrbOfADownloadedSongGivesThreeStars ()
	{
		PlayLibrarySong ((MyUtils._AmountStarKey, 2));
		int tapped = 0;
		// Taps every visible orb, then advances 0.1 s, until the Percentage line shows that the
		// song has ended.
		while (Line ("Percentage") == null) {
			foreach (string orb in Orbs ()) {
				Do ("tap " + orb.Substring ("PlayLayout/ORB: at ".Length));
				tapped++;
			}
			Do ("wait 0.1");
		}
		Assert.InRange (tapped, 4, 30);
		Assert.NotNull (GameObject.Find ("TapFX"));
		Assert.Equal ("OverGame/Percentage: 100%", Line ("Percentage"));
		Assert.NotNull (Line ("Star3"));
		Assert.Contains ("[Ads] interstitial shown", screen);
		Assert.Equal (3, MyUtils.getSaveInt (MyUtils._KeyLibStar + 0, 0));
		// 2 saved stars plus 3 earned gives 5.
		Assert.Equal (5, MyUtils.StarIHave ());
	}

	[Fact]
	public void PauseFreezesMusicAndOrbsAndResumeMovesTheEnd ()
	{
		PlayLibrarySong ();
		while (Orbs ().Length == 0)
			Do ("wait 0.1");
		// The output of the pause itself is kept, because the interstitial line appears in it.
		string pause = Do ("PlayControl.ClickPause");
		Assert.Contains ("[Ads] interstitial shown", pause);
		Assert.Equal ("PauseDialog/Paused: Paused", Line ("Paused"));
		float progress = Find<BeatManager> ("BeatManager")._ProSlide.value;
		Do ("wait 3");
		Assert.Equal (progress, Find<BeatManager> ("BeatManager")._ProSlide.value);
		Assert.DoesNotContain ("playing lib0", screen);
		Do ("PlayControl.ClickResume");
		Assert.NotEmpty (Orbs ());
		Assert.Contains ("BeatManager: playing lib0", screen);
		Assert.InRange (Find<BeatManager> ("BeatManager")._ProSlide.value, progress, progress + 5);
		// InvariantCulture writes the number with a dot under any culture; for example, progress
		// 50 gives "wait 2".
		Do ("wait " + (4 - progress / 25).ToString (System.Globalization.CultureInfo.InvariantCulture));
		Assert.Null (Line ("Percentage"));
		Do ("wait 1.3");
		Assert.Equal ("OverGame/Percentage: 0%", Line ("Percentage"));
		Assert.Contains ("[Ads] interstitial shown", screen);
	}

	[Fact]
	public void ReplayNextAndQuitGoWhereTheSongCameFrom ()
	{
		// Waiting 7 s lets the song end, so the replay and next buttons are shown.
		PlayLibrarySong ();
		Do ("wait 7");
		Do ("PlayControl.ClickReplay");
		Assert.Equal ("Pregame/Title: Yanghwa BRDG", Line ("Title"));
		Do ("PlayControl.ClickPlay");
		Do ("wait 7");
		Do ("PlayControl.ClickNextStory");
		Assert.NotNull (Line ("Music0"));
		Do ("Music0.TapMe");
		Do ("PlayControl.ClickPlay");
		Do ("PlayControl.ClickPause");
		Do ("PlayControl.ClickQuit");
		Assert.NotNull (Line ("Music0"));
		Assert.Null (Line ("Paused"));
	}

	/// <summary>
	/// Progress 0 locks level 1, so next stays on the 0% result. Progress 1 opens level 1's
	/// pregame, and after the last level, 9, the story list opens.
	/// </summary>
	[Theory]
	[InlineData (0, "Level 0.TapMe", "OverGame/Percentage: 0%")]
	[InlineData (1, "Level 0.TapMe", "Pregame/Title: First drops of rain")]
	[InlineData (9, "Level 9.TapMe", "StoryScroller/Level 0: Intro 0:35 [play]")]
	public void NextStoryOpensOnlyAnOpenStoryAndListsAfterTheLast (int progress, string pick, string shown)
	{
		Start ((MyUtils._KeyStoryProgress, progress));
		Do ("MainControl.ClickShowStories");
		Do (pick);
		Do ("PlayControl.ClickPlay");
		// No orbs are tapped, so the score is 0% with no star, and progress must not change.
		Do ("wait 5");
		Assert.Empty (Orbs ());
		Assert.Equal ("OverGame/Percentage: 0%", Line ("Percentage"));
		Assert.Null (Line ("Star1"));
		Do ("PlayControl.ClickNextStory");
		Assert.Contains (shown, screen);
		Assert.Equal (progress, MyUtils.GetTheStoryProgress ());
	}

	/// <summary>
	/// The percentage is score over orbs: 4/10 gives 40% and 0 stars, 5/10 gives 1, 6/10 gives 2,
	/// 18/20 (90%) gives 2 and 19/20 (95%) gives 3; the wallet starts at 0, so it equals the star
	/// count.
	/// </summary>
	[Theory]
	[InlineData (4, 10, "40%", 0)]
	[InlineData (5, 10, "50%", 1)]
	[InlineData (6, 10, "60%", 2)]
	[InlineData (18, 20, "90%", 2)]
	[InlineData (19, 20, "95%", 3)]
	public void StarsFollowScoreAndPercentage (int score, int orbs, string percent, int stars)
	{
		Start ();
		var play = Find<PlayControl> ("PlayControl");
		// The field names must match PlayControl's private fields, or GetField returns null and
		// SetValue throws.
		typeof(PlayControl).GetField ("theScore", BindingFlags.NonPublic | BindingFlags.Instance).SetValue (play, score);
		typeof(PlayControl).GetField ("_TotalOrb", BindingFlags.NonPublic | BindingFlags.Instance).SetValue (play, orbs);
		play.SongEnd ();
		Do ("wait 1");
		Assert.Equal ("OverGame/Percentage: " + percent, Line ("Percentage"));
		Assert.Equal (stars, play._Stars.Count (s => s.activeSelf));
		Assert.Equal (stars, MyUtils.StarIHave ());
	}

	[Fact]
	public void OnlyABetterScoreIsSavedAndOnlyTheNewestStoryRaisesProgress ()
	{
		Start ((MyUtils._KeyStoryProgress, 1));
		MyUtils._PlayingStory = 1;
		MyUtils.SaveALevelScore (1, true);
		Assert.Equal (1, MyUtils.GetTheStoryProgress ());
		// Score 3 and then 2 leave 3 saved and progress at 2. A score for story 0 below doesn't
		// raise progress.
		MyUtils.SaveALevelScore (3, true);
		MyUtils.SaveALevelScore (2, true);
		Assert.Equal (3, MyUtils.getSaveInt (MyUtils._KeyStoryStar + 1, 0));
		Assert.Equal (2, MyUtils.GetTheStoryProgress ());
		MyUtils._PlayingStory = 0;
		MyUtils.SaveALevelScore (3, true);
		Assert.Equal (2, MyUtils.GetTheStoryProgress ());
	}
}
