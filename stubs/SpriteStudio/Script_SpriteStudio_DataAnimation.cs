// SpriteStudio renderer stand-in: the animation list of a prefab; without a list it is blank.
using System.Collections.Generic;
using System.Text;
using System.Text.Json;
using Library_SpriteStudio.Utility;

/// <summary>
/// Serves animation count, index lookup and name search from ListDataAnimation, which Load fills
/// from JSON, or else from blank animations built on first request and cached in mBlank, so
/// repeated calls return the same object.
/// </summary>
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

	// The timing data kept beside a blank prefab as "<resources path>.ssae.json" (no drawing data):
	// {"animations":[{"name","frames","fps","labels":{name:frame},"userData":[{"part","frame","text","number","x","y"}]}]}.
	// A prefab without such a file is blank.
	internal static Script_SpriteStudio_DataAnimation Load(string resourcePath)
	{
		Script_SpriteStudio_DataAnimation data = new Script_SpriteStudio_DataAnimation();
		byte[] bytes = resourcePath != null ? UnityEngine.Resources.ReadData(resourcePath + ".ssae.json") : null;
		if (bytes == null) return data;
		using (JsonDocument doc = JsonDocument.Parse(Encoding.UTF8.GetString(bytes)))
		{
			List<Library_SpriteStudio.Data.Animation> list = new List<Library_SpriteStudio.Data.Animation>();
			foreach (JsonElement a in doc.RootElement.GetProperty("animations").EnumerateArray())
			{
				Library_SpriteStudio.Data.Animation anim = new Library_SpriteStudio.Data.Animation();
				anim.Name = a.GetProperty("name").GetString();
				JsonElement v;
				if (a.TryGetProperty("frames", out v)) anim.CountFrame = v.GetInt32();
				if (a.TryGetProperty("fps", out v)) anim.FramePerSecond = v.GetInt32();
				if (a.TryGetProperty("labels", out v))
				{
					foreach (JsonProperty p in v.EnumerateObject()) anim.Label[p.Name] = p.Value.GetInt32();
				}
				if (a.TryGetProperty("userData", out v))
				{
					foreach (JsonElement k in v.EnumerateArray()) anim.UserData.Add(Key(k));
				}
				list.Add(anim);
			}
			data.ListDataAnimation = list.ToArray();
		}
		return data;
	}

	static Library_SpriteStudio.KeyFrame.UserData Key(JsonElement k)
	{
		Library_SpriteStudio.KeyFrame.UserData key = new Library_SpriteStudio.KeyFrame.UserData();
		Library_SpriteStudio.Data.AttributeUserData value = key.Value;
		JsonElement v;
		if (k.TryGetProperty("part", out v)) key.PartsName = v.GetString();
		if (k.TryGetProperty("frame", out v)) key.Frame = v.GetInt32();
		if (k.TryGetProperty("text", out v))
		{
			value.Text = v.GetString();
			value.Flags |= Library_SpriteStudio.Data.AttributeUserData.FlagBit.TEXT;
		}
		if (k.TryGetProperty("number", out v))
		{
			value.NumberInt = v.GetInt32();
			value.Flags |= Library_SpriteStudio.Data.AttributeUserData.FlagBit.NUMBER;
		}
		if (k.TryGetProperty("x", out v))
		{
			// A key with "x" must also have "y", or GetProperty throws; rectangle data is never
			// read.
			value.Coordinate = new UnityEngine.Vector2(v.GetSingle(), k.GetProperty("y").GetSingle());
			value.Flags |= Library_SpriteStudio.Data.AttributeUserData.FlagBit.COORDINATE;
		}
		return key;
	}
}
