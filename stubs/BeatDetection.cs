// Stand-in for an asset-store beat detector (BeatDetection): a small working replacement that
// analyses the samples of the AudioSource beside it which played since the last frame. A block
// whose energy is well above the last second's average is an Energy beat; the same in the low
// band is a Kick. Silence gives no beats.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class BeatDetection : MonoBehaviour
{
	public enum EventType { Energy, HitHat, Kick, Snare }

	public class EventInfo
	{
		public EventType messageInfo;
	}

	public delegate void CallbackEventHandler (EventInfo eventInfo);

	public bool _DetectingBeat;
	public CallbackEventHandler CallBackFunction;

	const int blockSize = 1024;
	const float beatRatio = 1.6f, silence = 1e-4f, lowCutoffHz = 150f;
	AudioSource source;
	int analysed;
	float low;
	readonly Queue<float> energies = new Queue<float> (), lowEnergies = new Queue<float> ();

	void Update ()
	{
		source = source ?? GetComponent<AudioSource> ();
		if (source.timeSamples < analysed)
			analysed = 0;
		if (!_DetectingBeat || !source.isPlaying)
			return;
		AudioClip clip = source.clip;
		var block = new float[blockSize];
		float a = 1f - (float)Math.Exp (-2 * Math.PI * lowCutoffHz / clip.frequency);
		int historySize = clip.frequency / blockSize;
		for (; analysed + blockSize <= source.timeSamples; analysed += blockSize) {
			clip.GetData (block, analysed);
			float energy = 0, lowEnergy = 0;
			foreach (float s in block) {
				low += a * (s - low);
				energy += s * s;
				lowEnergy += low * low;
			}
			if (IsBeat (energies, energy / blockSize, historySize))
				CallBackFunction?.Invoke (new EventInfo { messageInfo = EventType.Energy });
			if (IsBeat (lowEnergies, lowEnergy / blockSize, historySize))
				CallBackFunction?.Invoke (new EventInfo { messageInfo = EventType.Kick });
		}
	}

	static bool IsBeat (Queue<float> history, float energy, int historySize)
	{
		bool beat = energy > silence && energy > beatRatio * (history.Count == 0 ? 0 : history.Average ());
		history.Enqueue (energy);
		if (history.Count > historySize)
			history.Dequeue ();
		return beat;
	}
}
