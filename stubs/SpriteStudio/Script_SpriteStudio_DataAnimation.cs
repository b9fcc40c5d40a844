// SpriteStudio renderer stand-in: the animation list of a prefab; without a list it is blank.
using Library_SpriteStudio.Utility;

public class Script_SpriteStudio_DataAnimation
{
	// Null for a prefab without data: it then answers BlankAnimation.CountAnimation blank animations.
	public Library_SpriteStudio.Data.Animation[] ListDataAnimation = null;

	Library_SpriteStudio.Data.Animation[] mBlank;

	public int CountGetAnimation()
	{
		return ListDataAnimation != null ? ListDataAnimation.Length : BlankAnimation.CountAnimation;
	}

	public Library_SpriteStudio.Data.Animation DataGetAnimation(int index)
	{
		if (index < 0 || index >= CountGetAnimation()) return null;
		if (ListDataAnimation != null) return ListDataAnimation[index];
		if (mBlank == null) mBlank = new Library_SpriteStudio.Data.Animation[BlankAnimation.CountAnimation];
		if (mBlank[index] == null) mBlank[index] = new Library_SpriteStudio.Data.Animation() { Name = "Blank" + index };
		return mBlank[index];
	}

	// Index of the animation with this name, or -1.
	public int IndexGetAnimation(string name)
	{
		int count = CountGetAnimation();
		for (int i = 0; i < count; i++)
		{
			if (DataGetAnimation(i).Name == name) return i;
		}
		return -1;
	}
}
