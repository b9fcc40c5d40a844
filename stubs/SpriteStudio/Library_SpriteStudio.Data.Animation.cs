// SpriteStudio renderer stand-in: one animation's timing, labels and user-data keys (no drawing data).
using System.Collections.Generic;

namespace Library_SpriteStudio.Data
{
	public class Animation
	{
		public string Name = "";
		public int FramePerSecond = Library_SpriteStudio.Utility.BlankAnimation.FramePerSecond;
		public int CountFrame = Library_SpriteStudio.Utility.BlankAnimation.CountFrame;
		public Dictionary<string, int> Label = new Dictionary<string, int>();
		public List<Library_SpriteStudio.KeyFrame.UserData> UserData = new List<Library_SpriteStudio.KeyFrame.UserData>();

		// Frame of a label; "_start" and "_end" are the first and last frames, an unknown or empty
		// name gives the fallback.
		public int FrameGetLabel(string name, int frameDefault)
		{
			if (string.IsNullOrEmpty(name)) return frameDefault;
			if (name == "_start") return 0;
			if (name == "_end") return CountFrame - 1;
			int frame;
			return Label.TryGetValue(name, out frame) ? frame : frameDefault;
		}
	}
}
