/*
 * Checks that a recorded story play logs start, stop and a note made of the title and quote, that
 * the recording can then be played back and shared, and that quitting a paused recorded play stops
 * the recording.
 */
using UnityEngine;
using Xunit;

public class RecordTests : SceneTest
{
	[Fact]
	public void ARecordedPlayIsSavedWithItsNoteAndCanBeWatchedAndShared ()
	{
		// The platform has to be iPhone before the recording flow is run.
		Assert.Equal (RuntimePlatform.IPhonePlayer, Application.platform);
		Start ((MyUtils._KeyStoryProgress, 2));
		Do ("MainControl.ClickShowStories");
		Do ("Level 2.TapMe");
		Do ("PlayControl.ChangeRecordState");
		Assert.Equal ("RecordOption/Checked: [x] record", Line ("Checked"));
		Assert.Contains ("[Everyplay] recording started", Do ("PlayControl.ClickPlay"));
		Do ("wait 5");
		Assert.Contains ("[Everyplay] recording stopped", shown);
		Assert.Contains ("[Everyplay] note: On rainy days | " + MyLIB._StoriesQuote [2], shown);
		Assert.NotNull (Line ("VideoSaved"));
		Assert.Contains ("[Everyplay] playing the last recording: On rainy days |", Do ("RecordManager.ClickPlayRecordedVideo"));
		Assert.Contains ("[Everyplay] sharing the last recording: On rainy days |", Do ("RecordManager.ClickShare"));
		Assert.Contains ("[Everyplay] recorder page opened", Do ("MainControl.ClickToShowEveryPlay"));

		// Replay, then record again and quit from pause.
		Do ("PlayControl.ClickReplay");
		Do ("PlayControl.ChangeRecordState");
		Do ("PlayControl.ClickPlay");
		Do ("PlayControl.ClickPause");
		Assert.Contains ("[Everyplay] recording stopped", Do ("PlayControl.ClickQuit"));
	}
}
