// SpriteStudio renderer stand-in: the callback signatures a root reports through.
using UnityEngine;

namespace Library_SpriteStudio
{
	// Called when a play ends. Returning false destroys the control object (or the root's object when it has none).
	public delegate bool FunctionCallBackPlayEnd(Script_SpriteStudio_Root InstanceRoot, GameObject ObjectControl);

	// Called for each user-data key the play passes.
	public delegate void FunctionCallBackUserData(Script_SpriteStudio_Root InstanceRoot, string PartsName, int PartsID, int AnimationNo, int FrameNoDecode, int FrameNoKeyData, Library_SpriteStudio.Data.AttributeUserData Data, bool FlagWayBack);
}
