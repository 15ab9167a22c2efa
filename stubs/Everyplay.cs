// Stand-in for the Everyplay recording and sharing service: no video; it keeps whether it
// records and the last recording with its metadata, and says what it does.
using System.Collections.Generic;
using UnityEngine;

public static class Everyplay
{
	static bool recording;
	static Dictionary<string, object> lastRecording;

	public static void StartRecording ()
	{
		recording = true;
		lastRecording = new Dictionary<string, object> ();
		Debug.Log ("[Everyplay] recording started");
	}

	public static void StopRecording ()
	{
		if (!recording)
			return;
		recording = false;
		Debug.Log ("[Everyplay] recording stopped");
	}

	public static void SetMetadata (string key, object val)
	{
		if (lastRecording == null)
			return;
		lastRecording [key] = val;
		Debug.Log ("[Everyplay] " + key + ": " + val);
	}

	public static void PlayLastRecording () { Act ("playing the last recording"); }
	public static void ShowSharingModal () { Act ("sharing the last recording"); }
	public static void Show () { Debug.Log ("[Everyplay] recorder page opened"); }

	static void Act (string what)
	{
		if (lastRecording == null)
			Debug.Log ("[Everyplay] no recording");
		else
			Debug.Log ("[Everyplay] " + what + (lastRecording.TryGetValue ("note", out object note) ? ": " + note : ""));
	}
}
