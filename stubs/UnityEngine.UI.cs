// Stand-in for Unity's UI and scene management (UnityEngine.UI, UnityEngine.SceneManagement):
// plain components holding what the screen shows.
using UnityEngine;

namespace UnityEngine.UI
{
	public class Text : Behaviour
	{
		public string text = "";
	}

	public class Slider : Behaviour
	{
		public float value;
	}

	public class Image : Behaviour
	{
		public Sprite sprite;
	}

	public class Button : Behaviour
	{
		public bool interactable = true;
	}
}

namespace UnityEngine.SceneManagement
{
	public static class SceneManager
	{
		/// <summary>Leaves the current scene; the host builds the next one.</summary>
		public static void LoadScene (string sceneName)
		{
			PlayerLoop.Reset ();
			Debug.Log ("[SceneManager] load " + sceneName);
		}
	}
}
