// Part of the Unity engine stand-in: immediate-mode GUI that records each drawn control's text; the host presses controls by text.
using System.Collections.Generic;

namespace UnityEngine
{
	public class RectOffset
	{
		public int left;
		public int right;
		public int top;
		public int bottom;

		public RectOffset() { }
		public RectOffset(int left, int right, int top, int bottom) { this.left = left; this.right = right; this.top = top; this.bottom = bottom; }

		public int horizontal { get { return left + right; } }
		public int vertical { get { return top + bottom; } }
	}

	public class GUIStyleState
	{
		public Color textColor = Color.black;
		public Texture2D background;
	}

	public enum FontStyle
	{
		Normal,
		Bold,
		Italic,
		BoldAndItalic
	}

	public enum TextAnchor
	{
		UpperLeft,
		UpperCenter,
		UpperRight,
		MiddleLeft,
		MiddleCenter,
		MiddleRight,
		LowerLeft,
		LowerCenter,
		LowerRight
	}

	public class GUIStyle
	{
		public string name = "";
		public RectOffset padding = new RectOffset();
		public RectOffset margin = new RectOffset();
		public RectOffset border = new RectOffset();
		public GUIStyleState normal = new GUIStyleState();
		public int fontSize;
		public FontStyle fontStyle;
		public TextAnchor alignment;
		public bool wordWrap;
		public bool richText = true;
		public float fixedWidth;
		public float fixedHeight;

		public GUIStyle() { }

		public GUIStyle(GUIStyle other)
		{
			if (other == null) return;
			name = other.name;
			padding = new RectOffset(other.padding.left, other.padding.right, other.padding.top, other.padding.bottom);
			margin = new RectOffset(other.margin.left, other.margin.right, other.margin.top, other.margin.bottom);
			border = new RectOffset(other.border.left, other.border.right, other.border.top, other.border.bottom);
			normal = new GUIStyleState { textColor = other.normal.textColor, background = other.normal.background };
			fontSize = other.fontSize;
			fontStyle = other.fontStyle;
			alignment = other.alignment;
			wordWrap = other.wordWrap;
			richText = other.richText;
			fixedWidth = other.fixedWidth;
			fixedHeight = other.fixedHeight;
		}

		/// <summary>
		/// A string converts to a new, blank style that carries only the name, unlike Unity, which
		/// looks the name up in the current GUI.skin and returns that skin's style.
		/// </summary>
		public static implicit operator GUIStyle(string styleName) { return new GUIStyle { name = styleName }; }
	}

	public class GUISkin : Object
	{
		public GUIStyle label = new GUIStyle { name = "label" };
		public GUIStyle button = new GUIStyle { name = "button" };
		public GUIStyle box = new GUIStyle { name = "box" };
		public GUIStyle textField = new GUIStyle { name = "textfield" };
		public GUIStyle textArea = new GUIStyle { name = "textarea" };
		public GUIStyle toggle = new GUIStyle { name = "toggle" };
		public GUIStyle window = new GUIStyle { name = "window" };
	}

	public class GUIContent
	{
		public string text = "";
		public Texture image;
		public string tooltip = "";

		public GUIContent() { }
		public GUIContent(string text) { this.text = text; }
		public GUIContent(string text, string tooltip) { this.text = text; this.tooltip = tooltip; }

		public static GUIContent none { get { return new GUIContent(); } }
	}

	public sealed class GUILayoutOption
	{
		internal string mKind;
		internal float mValue;
		internal GUILayoutOption(string kind, float value) { mKind = kind; mValue = value; }
	}

	public class GUI
	{
		static GUISkin sDefaultSkin;
		static GUISkin sSkin;
		static HashSet<string> sPressed = new HashSet<string>();
		static HashSet<string> sPressing = new HashSet<string>();

		// Text of every control drawn in the last OnGUI pass, in order.
		public static List<string> Drawn = new List<string>();
		// Text of the buttons and toggles among them, which Press can press.
		public static List<string> Buttons = new List<string>();

		public static Color color = Color.white;
		public static Color backgroundColor = Color.white;
		public static Color contentColor = Color.white;
		public static bool enabled = true;
		public static int depth;

		public static GUISkin skin
		{
			get
			{
				if (sSkin != null) return sSkin;
				if (sDefaultSkin == null) sDefaultSkin = new GUISkin();
				return sDefaultSkin;
			}
			set { sSkin = value; }
		}

		// The host presses the control showing this text; Button/RepeatButton/Toggle with it answer true in the next OnGUI pass.
		public static void Press(string text) { sPressed.Add(text); }

		internal static void BeginFrame()
		{
			Drawn.Clear();
			Buttons.Clear();
			sPressing = sPressed;
			sPressed = new HashSet<string>();
		}

		internal static void EndFrame() { sPressing.Clear(); }

		internal static void ResetState()
		{
			Drawn.Clear();
			Buttons.Clear();
			sPressed.Clear();
			sPressing.Clear();
			sSkin = null;
		}

		internal static void Record(string kind, string text) { Drawn.Add(text ?? ""); }

		internal static bool Pressed(string kind, string text)
		{
			Record(kind, text);
			Buttons.Add(text ?? "");
			// "text#n" presses the n-th control drawn with that text.
			return enabled && text != null && (sPressing.Contains(text) || sPressing.Contains(text + "#" + Buttons.FindAll(b => b == text).Count));
		}

		public static void Label(Rect position, string text) { Record("Label", text); }
		/// <summary>
		/// The style is ignored here, and only the text is recorded.
		/// </summary>
		public static void Label(Rect position, string text, GUIStyle style) { Record("Label", text); }
		public static void Label(Rect position, GUIContent content) { Record("Label", content.text); }
		public static void Box(Rect position, string text) { Record("Box", text); }
		public static void Box(Rect position, string text, GUIStyle style) { Record("Box", text); }
		/// <summary>
		/// Nothing is drawn or recorded for a texture.
		/// </summary>
		public static void DrawTexture(Rect position, Texture image) { }
		public static bool Button(Rect position, string text) { return Pressed("Button", text); }
		public static bool Button(Rect position, string text, GUIStyle style) { return Pressed("Button", text); }
		public static bool Button(Rect position, GUIContent content) { return Pressed("Button", content.text); }
		/// <summary>
		/// RepeatButton answers true only in the one pass after Press, the same as Button, unlike
		/// Unity, where it stays true on every frame while it is held down.
		/// </summary>
		public static bool RepeatButton(Rect position, string text) { return Pressed("RepeatButton", text); }
		public static bool Toggle(Rect position, bool value, string text) { return Pressed("Toggle", text) ? !value : value; }
		/// <summary>
		/// The given text is returned unchanged, so the field can never be edited, unlike Unity,
		/// which returns the edited text; maxLength is ignored.
		/// </summary>
		public static string TextField(Rect position, string text) { Record("TextField", text); return text; }
		public static string TextField(Rect position, string text, int maxLength) { Record("TextField", text); return text; }
		public static string TextArea(Rect position, string text) { Record("TextArea", text); return text; }
		public static void BeginGroup(Rect position) { }
		public static void EndGroup() { }
	}

	public class GUILayout
	{
		/// <summary>
		/// Nothing in this stub reads these layout options, so width, height and expand settings
		/// have no effect.
		/// </summary>
		public static GUILayoutOption Width(float width) { return new GUILayoutOption("Width", width); }
		public static GUILayoutOption Height(float height) { return new GUILayoutOption("Height", height); }
		public static GUILayoutOption MinWidth(float width) { return new GUILayoutOption("MinWidth", width); }
		public static GUILayoutOption MaxWidth(float width) { return new GUILayoutOption("MaxWidth", width); }
		public static GUILayoutOption MinHeight(float height) { return new GUILayoutOption("MinHeight", height); }
		public static GUILayoutOption MaxHeight(float height) { return new GUILayoutOption("MaxHeight", height); }
		public static GUILayoutOption ExpandWidth(bool expand) { return new GUILayoutOption("ExpandWidth", expand ? 1f : 0f); }
		public static GUILayoutOption ExpandHeight(bool expand) { return new GUILayoutOption("ExpandHeight", expand ? 1f : 0f); }

		public static void Label(string text, params GUILayoutOption[] options) { GUI.Record("Label", text); }
		public static void Label(string text, GUIStyle style, params GUILayoutOption[] options) { GUI.Record("Label", text); }
		public static void Label(GUIContent content, params GUILayoutOption[] options) { GUI.Record("Label", content.text); }
		public static void Label(Texture image, params GUILayoutOption[] options) { }
		public static void Box(string text, params GUILayoutOption[] options) { GUI.Record("Box", text); }
		public static void Box(string text, GUIStyle style, params GUILayoutOption[] options) { GUI.Record("Box", text); }
		public static bool Button(string text, params GUILayoutOption[] options) { return GUI.Pressed("Button", text); }
		public static bool Button(string text, GUIStyle style, params GUILayoutOption[] options) { return GUI.Pressed("Button", text); }
		public static bool Button(GUIContent content, params GUILayoutOption[] options) { return GUI.Pressed("Button", content.text); }
		public static bool RepeatButton(string text, params GUILayoutOption[] options) { return GUI.Pressed("RepeatButton", text); }
		public static bool Toggle(bool value, string text, params GUILayoutOption[] options) { return GUI.Pressed("Toggle", text) ? !value : value; }
		public static string TextField(string text, params GUILayoutOption[] options) { GUI.Record("TextField", text); return text; }
		public static string TextField(string text, int maxLength, params GUILayoutOption[] options) { GUI.Record("TextField", text); return text; }
		public static string TextArea(string text, params GUILayoutOption[] options) { GUI.Record("TextArea", text); return text; }
		/// <summary>
		/// The given value is returned whatever the range, so the slider never moves, unlike Unity,
		/// which returns the value after the user drags it.
		/// </summary>
		public static float HorizontalSlider(float value, float leftValue, float rightValue, params GUILayoutOption[] options) { return value; }

		public static void Space(float pixels) { }
		public static void FlexibleSpace() { }
		public static void BeginHorizontal(params GUILayoutOption[] options) { }
		public static void BeginHorizontal(GUIStyle style, params GUILayoutOption[] options) { }
		public static void EndHorizontal() { }
		public static void BeginVertical(params GUILayoutOption[] options) { }
		public static void BeginVertical(GUIStyle style, params GUILayoutOption[] options) { }
		public static void EndVertical() { }
		public static void BeginArea(Rect screenRect) { }
		public static void EndArea() { }
		/// <summary>
		/// The scroll position is returned unchanged, unlike Unity, which returns the position
		/// after the user scrolls; the Begin and End layout calls here do no layout.
		/// </summary>
		public static Vector2 BeginScrollView(Vector2 scrollPosition, params GUILayoutOption[] options) { return scrollPosition; }
		public static Vector2 BeginScrollView(Vector2 scrollPosition, GUIStyle style, params GUILayoutOption[] options) { return scrollPosition; }
		public static void EndScrollView() { }
	}
}
