// SpriteStudio renderer stand-in: the sizes a prefab without animation data plays with.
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
	}
}
