// SpriteStudio renderer stand-in: a user-data key of one part at one frame.
namespace Library_SpriteStudio.KeyFrame
{
	public class UserData
	{
		public string PartsName = "";
		public int PartsID = 0;
		public int Frame = 0;
		public Library_SpriteStudio.Data.AttributeUserData Value = new Library_SpriteStudio.Data.AttributeUserData();
	}
}
