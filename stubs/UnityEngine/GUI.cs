// Stand-in for Unity's immediate-mode GUI (GUI, GUILayout, GUIStyle, GUISkin): nothing drawn; OnGUI runs once a frame and what it
// drew (labels, boxes, buttons, text fields) is kept; the host's click on a button or typing into a field comes on the next pass.
using System;
using System.Collections.Generic;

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
		// What one OnGUI pass drew: kind is "label", "box", "button" or "text field"; a field's label is the label drawn before it.
		public sealed class Drawn { public MonoBehaviour script; public string kind, label, text; }
		static List<Drawn> drawing = new List<Drawn>();
		static MonoBehaviour script;
		static string lastLabel, pressLabel, fieldLabel, typed;
		static int pressIndex, fieldIndex;

		// What the last frame's OnGUI drew, a newline written \n.
		public static List<Drawn> LastFrame { get; private set; } = new List<Drawn>();

		// The host's click on the index-th button of that label, on the next pass; false if the last frame drew none.
		public static bool Press(string label, int index)
		{
			if (LastFrame.FindAll(d => d.kind == "button" && d.label == label).Count <= index) return false;
			pressLabel = label;
			pressIndex = index;
			return true;
		}

		// The host's typing into the index-th text field of that label (of any label if null), on the next pass; false if the last frame drew none.
		public static bool Type(string label, int index, string text)
		{
			if (LastFrame.FindAll(d => d.kind == "text field" && (label == null || d.label == label)).Count <= index) return false;
			fieldLabel = label;
			fieldIndex = index;
			typed = text;
			return true;
		}

		// The frame's OnGUI pass, after LateUpdate: OnGUI of every script that runs.
		internal static void Pass(List<MonoBehaviour> scripts, Predicate<MonoBehaviour> runs)
		{
			drawing = new List<Drawn>();
			foreach (MonoBehaviour b in scripts)
				if (runs(b)) { script = b; lastLabel = ""; Host.Call(b, "OnGUI", null); }
			LastFrame = drawing;
			pressLabel = typed = null;
		}

		static string Draw(string kind, string text)
		{
			text = (text ?? "").Replace("\n", "\\n");
			drawing.Add(new Drawn { script = script, kind = kind, label = kind == "text field" ? lastLabel : text, text = text });
			if (kind == "label") lastLabel = text;
			return text;
		}

		internal static bool Clicked(string text)
		{
			if (Draw("button", text) != pressLabel || pressIndex-- != 0) return false;
			pressLabel = null;
			return true;
		}

		// A text field (a password's text shown as its mask character, '\0' for none); the host's typing is its new text.
		internal static string Field(string text, char mask)
		{
			if (typed != null && (fieldLabel == null || fieldLabel == lastLabel) && fieldIndex-- == 0) { text = typed; typed = null; }
			Draw("text field", mask == '\0' ? text : new string(mask, text.Length));
			return text;
		}

		public static GUISkin skin = new GUISkin();
		public static Color color = Color.white, backgroundColor = Color.white, contentColor = Color.white;
		public static bool enabled = true, changed;
		public static int depth;
		public static void Label(Rect position, string text) { Draw("label", text); }
		public static void Label(Rect position, string text, GUIStyle style) { Draw("label", text); }
		public static void Box(Rect position, string text) { Draw("box", text); }
		public static bool Button(Rect position, string text) { return Clicked(text); }
		public static bool Button(Rect position, string text, GUIStyle style) { return Clicked(text); }
		public static bool Button(Rect position, Texture image) { return false; }
		public static string TextField(Rect position, string text) { return Field(text, '\0'); }
		public static string TextField(Rect position, string text, int maxLength) { return Field(text, '\0'); }
		public static string PasswordField(Rect position, string password, char maskChar) { return Field(password, maskChar); }
		public static string PasswordField(Rect position, string password, char maskChar, int maxLength) { return Field(password, maskChar); }
		public static string TextArea(Rect position, string text) { return Field(text, '\0'); }
		public static string TextArea(Rect position, string text, int maxLength) { return Field(text, '\0'); }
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
		public static void Label(string text, params GUILayoutOption[] options) { GUI.Label(new Rect(), text); }
		public static void Label(string text, GUIStyle style, params GUILayoutOption[] options) { GUI.Label(new Rect(), text); }
		public static void Box(string text, params GUILayoutOption[] options) { GUI.Box(new Rect(), text); }
		public static bool Button(string text, params GUILayoutOption[] options) { return GUI.Clicked(text); }
		public static bool Button(string text, GUIStyle style, params GUILayoutOption[] options) { return GUI.Clicked(text); }
		public static string TextField(string text, params GUILayoutOption[] options) { return GUI.Field(text, '\0'); }
		public static string TextField(string text, int maxLength, params GUILayoutOption[] options) { return GUI.Field(text, '\0'); }
		public static string PasswordField(string password, char maskChar, params GUILayoutOption[] options) { return GUI.PasswordField(new Rect(), password, maskChar); }
		public static string TextArea(string text, params GUILayoutOption[] options) { return GUI.Field(text, '\0'); }
		public static bool Toggle(bool value, string text, params GUILayoutOption[] options) { return value; }
		public static int SelectionGrid(int selected, string[] texts, int xCount, params GUILayoutOption[] options)
		{
			for (int i = 0; i < texts.Length; i++) if (GUI.Clicked(texts[i])) selected = i;
			return selected;
		}
		public static int Toolbar(int selected, string[] texts, params GUILayoutOption[] options) { return selected; }
	}
}
