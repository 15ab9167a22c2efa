// Stand-in for Unity's audio, resources and WWW (UnityEngine): clips are decoded from mp3 with
// NLayer, playback follows the player loop's clock, WWW reads files and downloads over HTTP.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using NLayer;

namespace UnityEngine
{
	public class AudioClip : Object
	{
		internal float[] data;
		public int frequency { get; internal set; }
		public int samples { get { return data.Length; } }
		public float length { get { return (float)samples / frequency; } }

		/// <summary>Mono samples from offsetSamples on, as many as fit the array.</summary>
		public bool GetData (float[] buffer, int offsetSamples)
		{
			// Unlike Unity, which interleaves all channels and wraps around to the clip's start
			// when a read runs past its end, this stub gives mono samples and copies only what is
			// left, leaving the rest of the buffer as it was.
			Array.Copy (data, offsetSamples, buffer, 0, Math.Min (buffer.Length, data.Length - offsetSamples));
			return true;
		}

		internal static AudioClip Decode (Stream mp3, string name)
		{
			using (var file = new MpegFile (mp3) { StereoMode = StereoMode.DownmixToMono }) {
				var all = new List<float> ();
				var chunk = new float[4096];
				for (int n; (n = file.ReadSamples (chunk, 0, chunk.Length)) > 0;)
					all.AddRange (new ArraySegment<float> (chunk, 0, n));
				return new AudioClip { name = name, data = all.ToArray (), frequency = file.SampleRate };
			}
		}
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool loop;
		public float volume = 1f;
		public float time;
		public bool isPlaying { get; private set; }
		public int timeSamples { get { return clip == null ? 0 : Math.Min ((int)(time * clip.frequency), clip.samples); } }

		public void Play () { isPlaying = clip != null; }
		public void Pause () { isPlaying = false; }
		public void Stop () { isPlaying = false; time = 0; }

		internal void Advance (float dt)
		{
			if (!isPlaying)
				return;
			time += dt;
			if (time >= clip.length) {
				if (loop)
					time %= clip.length;
				else
					Stop ();
			}
		}
	}

	public static class Resources
	{
		/// <summary>An mp3 under the Resources folder beside the program, as an AudioClip.</summary>
		public static Object Load (string path)
		{
			string file = Path.Combine (AppContext.BaseDirectory, "Resources", path + ".mp3");
			if (!File.Exists (file))
				return null;
			using (var s = File.OpenRead (file))
				return AudioClip.Decode (s, Path.GetFileName (path));
		}
	}

	/// <summary>file:// reads the file at once; http(s) downloads in the background.</summary>
	public class WWW
	{
		static readonly HttpClient http = new HttpClient ();
		readonly string url;
		/// <summary>Downloads under way: while there are any, the game clock keeps to real time.</summary>
		internal static int downloading;
		volatile bool done;
		public bool isDone { get { return done; } }
		public float progress { get; private set; }
		public byte[] bytes { get; private set; }
		public string error { get; private set; }

		public WWW (string url)
		{
			this.url = url;
			if (url.StartsWith ("file://")) {
				Fetch (() => Task.FromResult (File.ReadAllBytes ("/" + url.Substring (7).TrimStart ('/')))).Wait ();
			} else {
				Interlocked.Increment (ref downloading);
				Task.Run (async () => {
					await Fetch (() => Download (url));
					Interlocked.Decrement (ref downloading);
				});
			}
		}

		async Task Fetch (Func<Task<byte[]>> read)
		{
			try {
				bytes = await read ();
				progress = 1f;
			} catch (Exception e) {
				error = e is AggregateException ? e.InnerException.Message : e.Message;
			}
			done = true;
		}

		async Task<byte[]> Download (string url)
		{
			using (var response = await http.GetAsync (url, HttpCompletionOption.ResponseHeadersRead)) {
				response.EnsureSuccessStatusCode ();
				long total = response.Content.Headers.ContentLength ?? -1;
				var body = new MemoryStream ();
				var stream = await response.Content.ReadAsStreamAsync ();
				var buffer = new byte[16384];
				for (int n; (n = await stream.ReadAsync (buffer, 0, buffer.Length)) > 0;) {
					body.Write (buffer, 0, n);
					if (total > 0)
						progress = (float)body.Length / total;
				}
				return body.ToArray ();
			}
		}

		public AudioClip GetAudioClip (bool threeD, bool stream)
		{
			// The threeD and stream arguments are ignored here, unlike Unity, where they choose 3D
			// sound and streamed playback.
			return bytes == null ? null : AudioClip.Decode (new MemoryStream (bytes), Path.GetFileNameWithoutExtension (url));
		}
	}
}
