/*
 * Tests buying library songs from a local HTTP server, checking the star cost, the saved file, the
 * error dialogs and the rewarded ad. Each test instance gets its own SongHost, which picks a free
 * loopback port and answers requests on a background task. Download drives the scene from the menu
 * to the confirmation box and then waits for the download to finish. Dispose closes the host
 * before the base class deletes the data folder.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;

/// <summary>A song host on 127.0.0.1 that serves lib3.mp3 and answers 404 to the rest.</summary>
sealed class SongHost : IDisposable
{
	readonly HttpListener listener = new HttpListener ();
	public readonly byte[] song = File.ReadAllBytes (Path.Combine (AppContext.BaseDirectory, "data", "beats.mp3"));
	public readonly string url;

	public SongHost ()
	{
		// Binding port 0 makes the system pick a free port; the probe is stopped so that the
		// HttpListener can take that port.
		var probe = new TcpListener (IPAddress.Loopback, 0);
		probe.Start ();
		url = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/";
		probe.Stop ();
		listener.Prefixes.Add (url);
		listener.Start ();
		// The loop answers one request at a time and ends once Close stops the listener.
		Task.Run (async () => {
			while (listener.IsListening) {
				HttpListenerContext c = await listener.GetContextAsync ();
				// Only the exact path /lib3.mp3 gets 200 and the song bytes; any other path gets
				// an empty 404, which is what song 4 runs into.
				c.Response.StatusCode = c.Request.Url.AbsolutePath == "/lib3.mp3" ? 200 : 404;
				if (c.Response.StatusCode == 200)
					await c.Response.OutputStream.WriteAsync (song);
				c.Response.Close ();
			}
		});
	}

	public void Dispose () { listener.Close (); }
}

public class LibraryTests : SceneTest
{
	readonly SongHost host = new SongHost ();

	void Download (int song, int stars, string hostUrl)
	{
		// Set before Start, which builds the scene.
		MyUtils._SongHost = hostUrl;
		Start ((MyUtils._AmountStarKey, stars));
		Do ("MainControl.ClickShowLibrary");
		Do ("Music" + song + ".TapMe");
		Assert.Equal ("ConfirmationBox/ConfirmText: Spend 5 stars to download this song?", Line ("ConfirmText"));
		Do ("DownloadManager.ClickConfirm");
		// Polls in 0.1 s steps until the DownloadProgress line is gone, capped at 100 steps, so a
		// stalled download cannot hang the test; the asserts run either way.
		for (int frames = 0; Line ("DownloadProgress") != null && frames < 100; frames++)
			Do ("wait 0.1");
	}

	[Fact]
	public void ADownloadCostsFiveStarsAndTheSongPlaysFromItsFile ()
	{
		// 6 stars minus the cost of 5 leaves the 1 checked below.
		Download (3, 6, host.url);
		Assert.Contains ("[Ads] interstitial shown", shown);
		Assert.Equal (host.song, File.ReadAllBytes (Path.Combine (data, "DownloadedSongs", "lib3.mp3")));
		Assert.Equal ("LibraryPanel/StarWallet: 1", Line ("StarWallet"));
		Assert.EndsWith ("Acoustic Collabo [play]", Line ("Music3"));
		Assert.Null (Line ("ConfirmText"));
		Do ("Music3.TapMe");
		Assert.Equal ("Pregame/Title: It's Strange, With You", Line ("Title"));
		Do ("PlayControl.ClickPlay");
		Do ("wait 1");
		Assert.Contains ("BeatManager: playing lib3", screen);
	}

	[Theory]
	[InlineData (3, "http://127.0.0.1:1/")]
	[InlineData (4, null)]
	public void AHostThatIsDownOrLacksTheSongCostsNothing (int song, string hostUrl)
	{
		// Port 1 on loopback has no server, and a null URL uses the live host, which has no file
		// for song 4. Five stars exactly covers the cost, so the error comes from the host and not
		// from the wallet.
		Download (song, 5, hostUrl ?? host.url);
		Assert.Equal ("ErrorDialog/ErrorText: Cannot connect to server. Please check your internet connection...", Line ("ErrorText"));
		Assert.Equal (5, MyUtils.StarIHave ());
		Assert.False (File.Exists (MyUtils.GetPathOfTheFile (song)));
	}

	[Fact]
	public void TooFewStarsShowAnErrorAndTakeNothing ()
	{
		// One star short of the cost of 5.
		Download (3, 4, host.url);
		Assert.Equal ("ErrorDialog/ErrorText: You don't have enough star! Play a song or watch ad to gain more", Line ("ErrorText"));
		Assert.Equal (4, MyUtils.StarIHave ());
		Assert.False (File.Exists (MyUtils.GetPathOfTheFile (3)));
	}

	[Fact]
	public void ARewardedAdGivesEightStarsAndIsLoadedAgain ()
	{
		// 1 saved star plus the 8 from the ad gives 9; the ad button hides after use and shows
		// again when the library is reopened.
		Start ((MyUtils._AmountStarKey, 1));
		Do ("MainControl.ClickShowLibrary");
		Do ("LibControl.ClickReward");
		Assert.Contains ("[Ads] rewarded video shown", screen);
		Assert.Equal ("LibraryPanel/StarWallet: 9", Line ("StarWallet"));
		Assert.Null (Line ("WatchAd"));
		Do ("MainControl.ClickShowLibrary");
		Assert.NotNull (Line ("WatchAd"));
	}

	public override void Dispose ()
	{
		host.Dispose ();
		base.Dispose ();
	}
}
