// Stand-in for Unity's engine: immediate-mode GUI (records the texts drawn; the driver clicks buttons by text).
using System.Collections.Generic;

namespace UnityEngine
{
	public class GUIStyleState
	{
		public Color textColor = Color.black;
	}

	public class GUIStyle
	{
		public int fontSize;
		public GUIStyleState normal = new GUIStyleState();
	}

	public sealed class GUISkin : Object
	{
		public GUIStyle label = new GUIStyle(), button = new GUIStyle();
	}

	public sealed class GUILayoutOption { }

	public static class GUI
	{
		internal static List<string> drawn = new List<string>(), lastDrawn = new List<string>();
		internal static string click;
		public static GUISkin skin = new GUISkin();

		internal static void Text(string text) { if (!string.IsNullOrEmpty(text)) drawn.Add(text); }
		/// <summary>
		/// Pressed is true only when Host.ClickGui has set exactly this label's trimmed text, and
		/// it clears that click, so one click makes one call true; Unity returns true on a mouse
		/// click instead.
		/// </summary>
		internal static bool Pressed(string text)
		{
			Text(text);
			if (click == null || click != text.Trim()) return false;
			click = null;
			return true;
		}

		public static void Label(Rect position, string text) { Text(text); }
		public static void Label(Rect position, string text, GUIStyle style) { Text(text); }
		public static void Box(Rect position, string text) { Text(text); }
		public static bool Button(Rect position, string text) { return Pressed(text); }
		public static bool Button(Rect position, string text, GUIStyle style) { return Pressed(text); }
		public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect, bool alwaysShowHorizontal, bool alwaysShowVertical) { return scrollPosition; }
		public static void EndScrollView() { }
	}

	public static class GUILayout
	{
		public static void Label(string text, params GUILayoutOption[] options) { GUI.Text(text); }
		public static void Box(string text, params GUILayoutOption[] options) { GUI.Text(text); }
		public static bool Button(string text, params GUILayoutOption[] options) { return GUI.Pressed(text); }
	}
}
