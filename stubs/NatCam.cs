// Stand-in for the NatCam camera device plug-in (NatCamU): the preview is a blank texture, and a
// preview view keeps what it is given.
using UnityEngine;

namespace NatCamU.Core
{
	public enum Orientation { Rotation_0 }
	public enum ScaleMode { FillView }

	public static class NatCam
	{
		public static Texture Preview { get; } = new Texture { name = "blank camera preview" };
	}
}

namespace NatCamU.Core.UI
{
	public class NatCamPreview : MonoBehaviour
	{
		public Texture preview;
		public Orientation orientation;
		public ScaleMode scaleMode;

		public void Apply (Texture preview, Orientation orientation, ScaleMode scaleMode)
		{
			this.preview = preview;
			this.orientation = orientation;
			this.scaleMode = scaleMode;
		}
	}
}
