// Stand-in for Unity's immediate-mode GUI (GUI, GUILayout, GUIStyle, GUISkin): nothing drawn, no button ever pressed, text fields keep their text.
namespace UnityEngine
{
	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

	public class GUIStyle
	{
		public int fontSize;
		public bool wordWrap, richText;
		public TextAnchor alignment;
		public Font font;
		public GUIStyle() { }
		public GUIStyle(GUIStyle other) { fontSize = other.fontSize; wordWrap = other.wordWrap; alignment = other.alignment; font = other.font; }
	}

	public sealed class GUISkin : ScriptableObject
	{
		public GUIStyle button = new GUIStyle(), label = new GUIStyle(), textField = new GUIStyle(), textArea = new GUIStyle(), box = new GUIStyle(), toggle = new GUIStyle(), window = new GUIStyle();
		public Font font;
	}

	public sealed class GUIContent
	{
		public string text;
		public Texture image;
		public GUIContent(string text) { this.text = text; }
		public GUIContent(Texture image) { this.image = image; }
	}

	public sealed class GUILayoutOption { }

	public static class GUI
	{
		public static GUISkin skin = new GUISkin();
		public static Color color = Color.white, backgroundColor = Color.white, contentColor = Color.white;
		public static bool enabled = true, changed;
		public static int depth;
		public static void Label(Rect position, string text) { }
		public static void Label(Rect position, string text, GUIStyle style) { }
		public static void Box(Rect position, string text) { }
		public static bool Button(Rect position, string text) { return false; }
		public static bool Button(Rect position, string text, GUIStyle style) { return false; }
		public static bool Button(Rect position, Texture image) { return false; }
		public static string TextField(Rect position, string text) { return text; }
		public static string TextField(Rect position, string text, int maxLength) { return text; }
		public static string PasswordField(Rect position, string password, char maskChar) { return password; }
		public static string PasswordField(Rect position, string password, char maskChar, int maxLength) { return password; }
		public static string TextArea(Rect position, string text) { return text; }
		public static string TextArea(Rect position, string text, int maxLength) { return text; }
		public static bool Toggle(Rect position, bool value, string text) { return value; }
		public static void DrawTexture(Rect position, Texture image) { }
	}

	public static class GUILayout
	{
		public static GUILayoutOption Width(float width) { return new GUILayoutOption(); }
		public static GUILayoutOption Height(float height) { return new GUILayoutOption(); }
		public static GUILayoutOption MinWidth(float width) { return new GUILayoutOption(); }
		public static GUILayoutOption MinHeight(float height) { return new GUILayoutOption(); }
		public static GUILayoutOption MaxWidth(float width) { return new GUILayoutOption(); }
		public static GUILayoutOption MaxHeight(float height) { return new GUILayoutOption(); }
		public static GUILayoutOption ExpandWidth(bool expand) { return new GUILayoutOption(); }
		public static GUILayoutOption ExpandHeight(bool expand) { return new GUILayoutOption(); }
		public static void BeginArea(Rect screenRect) { }
		public static void EndArea() { }
		public static void BeginHorizontal(params GUILayoutOption[] options) { }
		public static void EndHorizontal() { }
		public static void BeginVertical(params GUILayoutOption[] options) { }
		public static void EndVertical() { }
		public static Vector2 BeginScrollView(Vector2 scrollPosition, params GUILayoutOption[] options) { return scrollPosition; }
		public static void EndScrollView() { }
		public static void Space(float pixels) { }
		public static void FlexibleSpace() { }
		public static void Label(string text, params GUILayoutOption[] options) { }
		public static void Label(string text, GUIStyle style, params GUILayoutOption[] options) { }
		public static void Box(string text, params GUILayoutOption[] options) { }
		public static bool Button(string text, params GUILayoutOption[] options) { return false; }
		public static bool Button(string text, GUIStyle style, params GUILayoutOption[] options) { return false; }
		public static string TextField(string text, params GUILayoutOption[] options) { return text; }
		public static string TextField(string text, int maxLength, params GUILayoutOption[] options) { return text; }
		public static string PasswordField(string password, char maskChar, params GUILayoutOption[] options) { return password; }
		public static string TextArea(string text, params GUILayoutOption[] options) { return text; }
		public static bool Toggle(bool value, string text, params GUILayoutOption[] options) { return value; }
		public static int SelectionGrid(int selected, string[] texts, int xCount, params GUILayoutOption[] options) { return selected; }
		public static int Toolbar(int selected, string[] texts, params GUILayoutOption[] options) { return selected; }
	}
}
