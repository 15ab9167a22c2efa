// Stand-in for the rain-drops camera effect (a renderer): Play only marks it playing.
using UnityEngine;

public class RainCameraController : MonoBehaviour
{
	public bool IsPlaying { get; private set; }

	public void Play () { IsPlaying = true; }
}
