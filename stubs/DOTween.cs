// Stand-in for the DOTween tweening library (DG.Tweening): an AudioSource volume fade that runs
// frame by frame on the player loop.
using System.Collections;
using UnityEngine;

namespace DG.Tweening
{
	public static class ShortcutExtensions
	{
		public static void DOFade (this AudioSource target, float endValue, float duration)
		{
			PlayerLoop.Resume (Fade (target, endValue, duration));
		}

		static IEnumerator Fade (AudioSource target, float endValue, float duration)
		{
			float from = target.volume, start = Time.time;
			while (Time.time - start < duration) {
				target.volume = from + (endValue - from) * (Time.time - start) / duration;
				yield return null;
			}
			target.volume = endValue;
		}
	}
}
