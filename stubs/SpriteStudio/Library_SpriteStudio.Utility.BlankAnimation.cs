// SpriteStudio renderer stand-in: the sizes a prefab without animation data plays with, and blank prefabs.
namespace Library_SpriteStudio.Utility
{
	public static class BlankAnimation
	{
		// A blank animation runs 30 frames at 30 fps and carries no user data.
		public const int CountFrame = 30;
		public const int FramePerSecond = 30;

		// Animation numbers a blank data set answers to.
		public const int CountAnimation = 32;

		// Textures in a blank material table; each has four entries (one per blend kind).
		public const int CountTexture = 16;

		// Makes a prefab a SpriteStudio one of blank animations that report these texts ("UserData" part) by frame.
		public static Script_SpriteStudio_Root Attach(UnityEngine.GameObject prefab, System.Collections.Generic.IDictionary<string, string> userData)
		{
			Library_SpriteStudio.Data.Animation[] list = new Library_SpriteStudio.Data.Animation[CountAnimation];
			for (int i = 0; i < list.Length; i++)
			{
				list[i] = new Library_SpriteStudio.Data.Animation() { Name = "Blank" + i };
				foreach (System.Collections.Generic.KeyValuePair<string, string> key in userData)
				{
					int frame;
					if (!int.TryParse(key.Key, out frame)) continue;
					Library_SpriteStudio.KeyFrame.UserData data = new Library_SpriteStudio.KeyFrame.UserData() { PartsName = "UserData", Frame = frame };
					data.Value.Flags = Library_SpriteStudio.Data.AttributeUserData.FlagBit.TEXT;
					data.Value.Text = key.Value;
					list[i].UserData.Add(data);
				}
			}
			Script_SpriteStudio_Root root = prefab.AddComponent<Script_SpriteStudio_Root>();
			root.DataAnimation = new Script_SpriteStudio_DataAnimation() { ListDataAnimation = list };
			return root;
		}
	}
}
