/*
 * Gives each test a fresh temp folder as the persistent data path, seeds saved ints, builds the
 * scene and records each screen text. Start must run before Line, because screen is null until
 * Start or Do sets it. Line finds an object's first screen line by matching "/name: ". Test
 * parallelization is off for the assembly because Application, PlayerPrefs and MyUtils statics are
 * shared between tests. MenuTests covers the loading screen, the story and library lists, and back
 * navigation.
 */
using System;
using System.IO;
using System.Linq;
using NatCamU.Core;
using NatCamU.Core.UI;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior (DisableTestParallelization = true)]

/// <summary>A fresh data folder and the start's scene for each test; saved ints are set before the build.</summary>
public abstract class SceneTest : IDisposable
{
	/// <summary>
	/// A field initializer runs before the constructor, so the folder already exists when it
	/// becomes the persistent data path.
	/// </summary>
	protected readonly string data = Directory.CreateTempSubdirectory ().FullName;
	/// <summary>
	/// screen holds the latest output; shown starts empty and collects every output from Do, so the
	/// tests can find lines that have since scrolled past.
	/// </summary>
	protected string screen, shown = "";

	protected SceneTest () { Application.persistentDataPath = data; }

	/// <summary>
	/// Saved values are written and saved before Game.Build so the new scene reads them; the
	/// one-second wait gets past the loading screen.
	/// </summary>
	protected void Start (params (string key, int value)[] saved)
	{
		foreach (var (key, value) in saved)
			PlayerPrefs.SetInt (key, value);
		PlayerPrefs.Save ();
		screen = Game.Build ();
		Do ("wait 1");
	}

	protected string Do (string line)
	{
		// The new output replaces screen and is also appended to shown.
		shown += screen = Game.Do (line);
		return screen;
	}

	/// <summary>The screen line of that object, or null when it is not shown.</summary>
	protected string Line (string name) { return screen.Split ('\n').FirstOrDefault (l => l.Contains ("/" + name + ": ")); }

	protected static T Find<T> (string name) where T : Component { return GameObject.Find (name).GetComponent<T> (); }

	public virtual void Dispose () { Directory.Delete (data, true); }
}

public class MenuTests : SceneTest
{
	[Fact]
	public void StartLoadsThenShowsTheMenuWithRain ()
	{
		// Calls Game.Build directly instead of Start, so the loading screen can be seen before the
		// first wait.
		Assert.Contains ("Loading...", Game.Build ());
		screen = Game.Do ("wait 1");
		Assert.Null (Line ("Loading"));
		Assert.Equal ("MainMenu/Library: Library (not interactable)", Line ("Library"));
		Assert.Contains ("rain drops on the window", screen);
		Assert.Contains ("RainSound: playing rain", screen);
		Assert.Same (NatCam.Preview, Find<NatCamPreview> ("CameraPreview").preview);
		// The orb pool starts with 30 inactive ORB objects.
		Assert.Equal (30, Find<PlayControl> ("PlayControl")._OrbPool.Count (o => o.name == "ORB" && !o.activeSelf));
	}

	[Theory]
	[InlineData (1, false)]
	[InlineData (2, true)]
	public void LibraryButtonOpensAtStoryProgressTwo (int progress, bool open)
	{
		// Progress 1 leaves the library locked; progress 2 opens it.
		Start ((MyUtils._KeyStoryProgress, progress));
		Assert.Equal (!open, Line ("Library").EndsWith ("(not interactable)"));
	}

	[Fact]
	public void StoryListShowsOpenStoriesWithTheirStarsAndFadesTheRest ()
	{
		// Star keys are the base key plus the story index. Story 5 has 3 saved stars but lies past
		// progress 2, so it shows faded with no stars.
		Start ((MyUtils._KeyStoryProgress, 2), (MyUtils._KeyStoryStar + 1, 2), (MyUtils._KeyStoryStar + 5, 3));
		Do ("MainControl.ClickShowStories");
		Assert.Equal (10, screen.Split ('\n').Count (l => l.StartsWith ("StoryScroller/Level ")));
		Assert.Equal ("StoryScroller/Level 1: First drops of rain 0:24 [play] [star] [star]", Line ("Level 1"));
		Assert.Equal ("StoryScroller/Level 2: On rainy days 1:29 [play]", Line ("Level 2"));
		Assert.Equal ("StoryScroller/Level 5: Sing for you 1:31 [play] (faded 0.3)", Line ("Level 5"));
	}

	[Fact]
	public void PickingAStoryOpensItsPregameOrSaysItIsLocked ()
	{
		// With no saved progress, level 5 is locked; the dialog is hidden with SetActive 0 before
		// level 0 is picked.
		Start ();
		Do ("MainControl.ClickShowStories");
		Do ("Level 5.TapMe");
		Assert.Equal ("ErrorDialog/ErrorText: Have at least 1 star in previous level to unlock!", Line ("ErrorText"));
		Do ("ErrorDialog.SetActive 0");
		Do ("Level 0.TapMe");
		Assert.Equal ("Pregame/Title: Intro", Line ("Title"));
		Assert.Equal ("Pregame/Quote: " + MyLIB._StoriesQuote [0], Line ("Quote"));
		Assert.Equal ("Pregame/WindowGlass: [window 0]", Line ("WindowGlass"));
		Assert.Null (Line ("Unchecked"));
		Assert.Null (Line ("Level 0"));
	}

	[Fact]
	public void LibraryListsSongsWithStarsOnlyForDownloadedOnes ()
	{
		Start ((MyUtils._KeyLibStar + 3, 2), (MyUtils._KeyLibStar + 4, 3), (MyUtils._AmountStarKey, 7));
		// A one-byte file is enough for song 3 to count as downloaded. Song 4 has saved stars but
		// no file, so it shows [download] and no stars.
		File.WriteAllBytes (MyUtils.GetPathOfTheFile (3), new byte[] { 1 });
		Do ("MainControl.ClickShowLibrary");
		Assert.Equal (34, screen.Split ('\n').Count (l => l.StartsWith ("LibraryScroller/Music")));
		Assert.Equal ("LibraryScroller/Music3: It's Strange, With You 1:27 Acoustic Collabo [play] [star] [star]", Line ("Music3"));
		Assert.Equal ("LibraryScroller/Music4: I Want To Fall In Love 2:23 Jung Seung Hwan [download]", Line ("Music4"));
		Assert.Equal ("LibraryPanel/StarWallet: 7", Line ("StarWallet"));
		Assert.NotNull (Line ("WatchAd"));
	}

	[Fact]
	public void BackClosesTheListsThenQuitsAtTheMenu ()
	{
		Start ();
		// Each list is opened and closed with back, and the menu must come back without any
		// scroller line; only a third back, at the menu, asks to quit.
		foreach (string list in new[] { "ClickShowStories", "ClickShowLibrary" }) {
			Do ("MainControl." + list);
			Do ("MainControl.ClickBack");
			Assert.NotNull (Line ("Stories"));
			Assert.DoesNotContain ("Scroller/", screen);
		}
		Assert.False (Application.quitRequested);
		Assert.Contains ("[Application] quit", Do ("MainControl.ClickBack"));
		Assert.True (Application.quitRequested);
	}
}
