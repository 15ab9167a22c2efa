// The start program: it does the host's part. It builds the scene's objects in code and wires
// them as the scene would, runs the player loop, takes clicks and taps as typed lines and prints
// what the screen shows.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using NatCamU.Core.UI;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Game
{
	/// <summary>
	/// A click or tap is followed by this many frames before the screen is printed: 5 frames of
	/// 0.02 s each is 0.1 s of game time.
	/// </summary>
	const int framesAfterInput = 5;
	/// <summary>
	/// Printed when a line fits none of the three forms, or when one of its numbers fails to parse.
	/// </summary>
	const string help = "? type Object.Method [n], tap X Y or wait S";
	/// <summary>
	/// Kept so that Screen can turn each orb's world position into screen pixels.
	/// </summary>
	static Camera camera;

	/// <summary>The first argument, if any, is the song host's base address.</summary>
	public static void Main (string[] args)
	{
		// Trailing slashes are trimmed and exactly one is put back, so "a//" and "a" both become
		// "a/".
		if (args.Length > 0)
			MyUtils._SongHost = args [0].TrimEnd ('/') + "/";
		Console.Write (Build ());
		string line;
		// Reading stops at the end of input, or once Application.Quit has set quitRequested during
		// a command's frames.
		while (!Application.quitRequested && (line = Console.ReadLine ()) != null)
			Console.Write (Do (line));
	}

	static GameObject Make (string name, Component parent = null, bool active = true)
	{
		var g = new GameObject (name);
		// With worldPositionStays false, the local position stays zero. A null parent makes the
		// object a root.
		g.transform.SetParent (parent?.transform, false);
		g.SetActive (active);
		return g;
	}

	static Text Label (Component parent, string name, string text = "")
	{
		Text t = Make (name, parent).AddComponent<Text> ();
		t.text = text;
		return t;
	}

	static Button Btn (Component parent, string name, string label)
	{
		Text t = Label (parent, name, label);
		return t.gameObject.AddComponent<Button> ();
	}

	static Image Icon (Component parent, string name, Sprite sprite)
	{
		Image i = Make (name, parent).AddComponent<Image> ();
		i.sprite = sprite;
		return i;
	}

	/// <summary>
	/// The object is named after the type, such as "MainControl", so a typed line can address
	/// "MainControl.SomeMethod".
	/// </summary>
	static T Controller<T> () where T : MonoBehaviour, new() { return Make (typeof(T).Name).AddComponent<T> (); }

	/// <summary>A new scene with every object the game's scripts are given, then its first frame.</summary>
	public static string Build ()
	{
		// Loading resets the player loop, which drops every object, routine and the clock, so all
		// the objects below must be made after this call.
		SceneManager.LoadScene ("Main");
		// Prefabs is inactive, so its templates get no Start or Update, are not found by name and
		// are not printed. Copies from Instantiate become active roots, because each template is
		// itself active.
		Transform prefabs = Make ("Prefabs", null, false).transform;
		// One sprite is shared by the song-item stars and the game-over stars, so each prints as
		// "[star]".
		var star = new Sprite { name = "star" };

		GameObject cam = Make ("Main Camera");
		camera = cam.AddComponent<Camera> ();
		var main = Controller<MainControl> ();
		var stories = Controller<StoryList> ();
		var library = Controller<LibControl> ();
		var play = Controller<PlayControl> ();
		var beats = Controller<BeatManager> ();
		var download = Controller<DownloadManager> ();
		var ads = Controller<AdsManager> ();
		var recorder = Controller<RecordManager> ();
		Transform canvas = Make ("Canvas").transform;

		GameObject item = Make ("SongItem", prefabs);
		((RectTransform)item.transform).sizeDelta = new Vector2 (240, 240);
		// The CanvasGroup makes Screen fold the item's active children onto the item's own line.
		item.AddComponent<CanvasGroup> ();
		SongItem song = item.AddComponent<SongItem> ();
		song.mySongName = Label (item.transform, "Name");
		song.myDura = Label (item.transform, "Duration");
		song.mySinger = Label (item.transform, "Singer");
		song._downIcon = Icon (item.transform, "Download", new Sprite { name = "download" }).gameObject;
		song._playIcon = Icon (item.transform, "Play", new Sprite { name = "play" }).gameObject;
		song.myStars = Enumerable.Range (1, 3).Select (i => Icon (item.transform, "Star" + i, star).gameObject).ToArray ();

		GameObject orb = Make ("ORB", prefabs);
		// With orthographicSize 5 on a 1080-pixel-high screen, one world unit is 108 px, so a tap
		// hits the orb within 54 px of its centre.
		orb.AddComponent<CircleCollider2D> ().radius = 0.5f;
		PlayOrb orbScript = orb.AddComponent<PlayOrb> ();
		orbScript.myDot = Make ("Dot", orb.transform).AddComponent<ParticleSystem> ();
		orbScript.myColor = new[] { new Color (1, 0.4f, 0.7f), new Color (0.4f, 0.8f, 1), new Color (1, 0.9f, 0.3f) };
		orbScript._TapSuccesFX = Make ("TapFX", prefabs);
		orbScript._TapSuccesFX.AddComponent<ParticleSystem> ();

		main.rainControl = cam.AddComponent<RainCameraController> ();
		main._SoundOfRain = Make ("RainSound").AddComponent<AudioSource> ();
		main._SoundOfRain.loop = true;
		main._SoundOfRain.clip = Resources.Load ("Sounds/rain") as AudioClip;
		main.ncPreview = Make ("CameraPreview").AddComponent<NatCamPreview> ();
		main._Loading = Label (canvas, "Loading", "Loading...").gameObject;
		main._MainMenu = Make ("MainMenu", canvas, false);
		Btn (main._MainMenu.transform, "Stories", "Stories");
		main._LibraryBTN = Btn (main._MainMenu.transform, "Library", "Library").gameObject;
		Btn (main._MainMenu.transform, "MyVideos", "My videos");
		main._EDialog = Make ("ErrorDialog", canvas, false);
		main._Etext = Label (main._EDialog.transform, "ErrorText");
		Btn (main._EDialog.transform, "OK", "OK");
		(main.strControl, main.lControl, main.plControl) = (stories, library, play);

		stories.mControl = main;
		stories._ListContainer = Make ("StoryListPanel", canvas, false);
		stories._Scroller = Make ("StoryScroller", stories._ListContainer.transform);
		// Both lists use the same SongItem template.
		stories._ItemPRF = item;

		library.mControl = main;
		library._ListContainer = Make ("LibraryPanel", canvas, false);
		library._Scroller = Make ("LibraryScroller", library._ListContainer.transform);
		library._ItemPRF = item;
		library._txtStar = Label (library._ListContainer.transform, "StarWallet");
		library._AdsWatch = Btn (library._ListContainer.transform, "WatchAd", "Watch an ad for stars").gameObject;
		(library.dManager, library._ADS) = (download, ads);

		download.mControl = main;
		download._DownloadDialog = Make ("DownloadDialog", canvas, false);
		download._ConfirmationBox = Make ("ConfirmationBox", download._DownloadDialog.transform);
		download._CFText = Label (download._ConfirmationBox.transform, "ConfirmText");
		Btn (download._ConfirmationBox.transform, "Yes", "Yes");
		Btn (download._ConfirmationBox.transform, "No", "No");
		download._ProgressBox = Make ("ProgressBox", download._DownloadDialog.transform);
		download._DProgress = Make ("DownloadProgress", download._ProgressBox.transform).AddComponent<Slider> ();
		download._ADS = ads;
		ads.lControl = library;

		play.mControl = main;
		play._Pregame = Make ("Pregame", canvas, false);
		play._PreTitle = Label (play._Pregame.transform, "Title");
		play._PreQuote = Label (play._Pregame.transform, "Quote");
		play.theWindowGlass = Icon (play._Pregame.transform, "WindowGlass", new Sprite { name = "window 0" });
		// These are sprites 1 to 3; the glass starts on sprite 0.
		play._IMGOfWindows = Enumerable.Range (1, 3).Select (i => new Sprite { name = "window " + i }).ToArray ();
		Btn (play._Pregame.transform, "Play", "Play");
		play._BTNRecord = Make ("RecordOption", play._Pregame.transform);
		play._UncheckOBJ = Label (play._BTNRecord.transform, "Unchecked", "[ ] record").gameObject;
		play._CheckedOBJ = Label (play._BTNRecord.transform, "Checked", "[x] record").gameObject;
		play._PlayUI = Make ("PlayUI", canvas, false);
		Btn (play._PlayUI.transform, "Pause", "Pause");
		play._PauseDialog = Make ("PauseDialog", canvas, false);
		Label (play._PauseDialog.transform, "Paused", "Paused");
		Btn (play._PauseDialog.transform, "Resume", "Resume");
		Btn (play._PauseDialog.transform, "Quit", "Quit");
		play._OverGame = Make ("OverGame", canvas, false);
		play._PercentageTxt = Label (play._OverGame.transform, "Percentage");
		play._Stars = Enumerable.Range (1, 3).Select (i => Icon (play._OverGame.transform, "Star" + i, star).gameObject).ToArray ();
		play._VidSaveSuccefully = Label (play._OverGame.transform, "VideoSaved", "video saved").gameObject;
		// Each button is named after its label. "Quit" also exists under PauseDialog, and
		// GameObject.Find returns the first active one in creation order, which is the PauseDialog
		// one when both are shown.
		foreach (string b in new[] { "Replay", "Next", "Quit", "PlayVideo", "Share" })
			Btn (play._OverGame.transform, b, b);
		play._PlayLayout = Make ("PlayLayout", canvas, false);
		play._PrfOrb = orb;
		play._pstForOrb = new[] { new Vector2 (-5, 2.5f), new Vector2 (-1, 3), new Vector2 (4, 2), new Vector2 (5, -2), new Vector2 (0, -3), new Vector2 (-4, -2) };
		(play.bManager, play.rcManager, play._ADS) = (beats, recorder, ads);
		// It is put on the same object as the AudioSource, because it analyses the AudioSource
		// beside it.
		play.mbDetection = beats.gameObject.AddComponent<BeatDetection> ();

		beats.pControl = play;
		beats.mPlayer = beats.gameObject.AddComponent<AudioSource> ();
		beats._ProSlide = Make ("Progress", play._PlayUI.transform).AddComponent<Slider> ();
		recorder.pControl = play;
		// Waiting one frame step rounds to exactly one frame. That frame runs Start and then
		// Update on each active behaviour.
		return Do ("wait " + PlayerLoop.frameStep.ToString (CultureInfo.InvariantCulture));
	}

	/// <summary>One typed line: a click (Object.Method [n]), a tap (tap X Y) or a wait (wait S); then the screen.</summary>
	public static string Do (string line)
	{
		// Console output is captured so that log lines printed during the command come before the
		// screen. The finally block restores it even when parsing throws.
		TextWriter console = Console.Out;
		var output = new StringWriter ();
		Console.SetOut (output);
		try {
			line = line.Trim ();
			string[] w = line.Split (' ');
			// The greedy group takes the name up to the last dot. For example, "A.B.Play -2" gives
			// the name "A.B", the method "Play" and the number -2.
			Match click = Regex.Match (line, @"^(.+)\.(\w+)(?: (-?\d+))?$");
			// A click, a tap, the help line and an unknown name all still run 5 frames; only wait
			// changes the count.
			int frames = framesAfterInput;
			// For example, "wait 1" becomes 1 / 0.02, which is 50 frames.
			if (w [0] == "wait" && w.Length == 2)
				frames = (int)Math.Round (Number (w [1]) / PlayerLoop.frameStep);
			else if (w [0] == "tap" && w.Length == 3)
				Input.Tap (Number (w [1]), Number (w [2]));
			else if (!click.Success)
				Console.WriteLine (help);
			else if (GameObject.Find (click.Groups [1].Value) is GameObject target) {
				// Without a number, n is null and SendMessage passes null to a method that takes a
				// parameter.
				int? n = click.Groups [3].Success ? int.Parse (click.Groups [3].Value) : (int?)null;
				// SetActive belongs to the GameObject, not to a component, so SendMessage could
				// not reach it. A missing number activates the object and 0 hides it. Only objects
				// that are active already can be found by name.
				if (click.Groups [2].Value == "SetActive")
					target.SetActive (n != 0);
				else
					target.SendMessage (click.Groups [2].Value, n);
			} else
				Console.WriteLine ("? nothing named " + click.Groups [1].Value + " is on screen");
			// Frames stop early once quit is requested.
			for (int i = 0; i < frames && !Application.quitRequested; i++)
				PlayerLoop.Frame ();
		} catch (FormatException) {
			Console.WriteLine (help);
		} finally {
			Console.SetOut (console);
		}
		return output + Screen ();
	}

	/// <summary>
	/// The invariant culture makes "0.5" parse with a dot in every locale.
	/// </summary>
	static float Number (string s) { return float.Parse (s, CultureInfo.InvariantCulture); }

	static string Screen ()
	{
		var screen = new StringBuilder (string.Format (CultureInfo.InvariantCulture, "--- screen at {0:0.00} s\n", Time.time));
		// Only objects active in the hierarchy come back, in creation order.
		foreach (GameObject g in GameObject.FindObjectsOfType<GameObject> ()) {
			// An object inside a CanvasGroup is skipped unless it is the group's own object, since
			// its parts appear on the group's line. GetComponentInParent checks the object itself
			// first.
			if (g.GetComponentInParent<CanvasGroup> () is CanvasGroup group && group.gameObject != g)
				continue;
			var parts = new List<string> ();
			Shows (g, parts, false);
			if (parts.Count > 0)
				screen.Append ((g.transform.parent == null ? "" : g.transform.parent.gameObject.name + "/") + g.name + ": " + string.Join (" ", parts) + "\n");
		}
		return screen.ToString ();
	}

	/// <summary>What an object shows; a CanvasGroup shows its children's parts on its own line.</summary>
	static void Shows (GameObject g, List<string> parts, bool folded)
	{
		// Tags are stripped and lines joined, so "<b>Hi</b>\nthere" prints as "Hi there".
		if (g.GetComponent<Text> () is Text t && t.text != "")
			parts.Add (Regex.Replace (t.text, "<[^>]+>", "").Replace ("\n", " "));
		if (g.GetComponent<Image> () is Image i)
			parts.Add ("[" + i.sprite?.name + "]");
		if (g.GetComponent<Slider> () is Slider s)
			parts.Add (s.value.ToString ("0", CultureInfo.InvariantCulture) + "%");
		if (g.GetComponent<Button> () is Button b && !b.interactable)
			parts.Add ("(not interactable)");
		if (g.GetComponent<AudioSource> () is AudioSource a && a.isPlaying)
			parts.Add (string.Format (CultureInfo.InvariantCulture, "playing {0} at volume {1:0.0}", a.clip.name, a.volume));
		if (g.GetComponent<RainCameraController> () is RainCameraController r && r.IsPlaying)
			parts.Add ("rain drops on the window");
		if (g.GetComponent<PlayOrb> () != null) {
			// With the camera at the origin, world (-5, 2.5) maps to (-5·108+960, 2.5·108+540),
			// which is 420 810.
			Vector3 p = camera.WorldToScreenPoint (g.transform.position);
			parts.Add (string.Format (CultureInfo.InvariantCulture, "at {0:0} {1:0}", p.x, p.y));
		}
		CanvasGroup c = g.GetComponent<CanvasGroup> ();
		// A group, and anything below it, recurses into its children that are active themselves,
		// adding their parts after its own.
		if (folded || c != null)
			foreach (Transform child in g.transform)
				if (child.gameObject.activeSelf)
					Shows (child.gameObject, parts, true);
		// The fade mark comes after the children's parts, at the end of the line.
		if (c != null && c.alpha < 1)
			parts.Add ("(faded " + c.alpha.ToString (CultureInfo.InvariantCulture) + ")");
	}
}
