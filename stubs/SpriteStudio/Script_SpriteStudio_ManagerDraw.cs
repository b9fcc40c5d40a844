// SpriteStudio renderer stand-in: the draw manager; there is nothing to draw.
using UnityEngine;

public class Script_SpriteStudio_ManagerDraw : MonoBehaviour
{
	public void ResetDrawObject() { }
}
