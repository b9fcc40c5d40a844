// Part of the NGUI stand-in: the older name of a sliced sprite.
public class UISlicedSprite : UISprite
{
	public override Type type { get { return Type.Sliced; } set { } }
}
