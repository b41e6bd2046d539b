// Stand-in for Unity's immediate-mode GUI: each call in OnGUI is recorded in order, and the host acts on the N-th one in the next frame.
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine
{
	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleCenter }
	public enum FontStyle { Normal }

	public class GUIStyleState
	{
		public Color textColor = Color.white;
	}

	public class GUIStyle
	{
		public TextAnchor alignment;
		public GUIStyleState normal = new GUIStyleState();
		public int fontSize;
		public FontStyle fontStyle;
		public float fixedHeight;
	}

	public class GUISkin : Object
	{
		public GUIStyle label = new GUIStyle();
		public GUIStyle verticalScrollbarThumb = new GUIStyle();
	}

	public class GUIControl
	{
		public string kind, text, value;
		public override string ToString() => kind + ": " + text + (value == null ? "" : " [" + value + "]");
	}

	public static class GUI
	{
		public static List<GUIControl> controls = new List<GUIControl>();
		public static int act = -1;
		public static string actValue;
		public static Matrix4x4 matrix;
		private static GUISkin current;
		private static readonly GUISkin defaultSkin = new GUISkin { name = "default" };

		public static GUISkin skin { get => current ?? defaultSkin; set => current = value; }

		// Records the call; true when the host acts on it in this frame.
		private static bool Record(string kind, string text, Texture picture, object value)
		{
			string shown = !string.IsNullOrEmpty(text) ? text : picture != null ? picture.name : skin.name;
			controls.Add(new GUIControl { kind = kind, text = shown, value = value == null ? null : string.Format(CultureInfo.InvariantCulture, "{0}", value) });
			return controls.Count - 1 == act;
		}

		/// <summary>
		/// Returns true only when the host has picked this control's index, not on a mouse click as
		/// in Unity.
		/// </summary>
		public static bool Button(Rect position, string text) => Record("Button", text, null, null);
		public static void Label(Rect position, string text) => Record("Label", text, null, null);
		public static void Label(Rect position, Texture image) => Record("Label", null, image, null);
		public static void Box(Rect position, Texture image) => Record("Box", null, image, null);
		/// <summary>
		/// The style argument is ignored here, unlike Unity, which draws the box with that named
		/// style.
		/// </summary>
		public static void Box(Rect position, Texture image, string style) => Record("Box", null, image, null);
		public static bool Toggle(Rect position, bool value, string text) => Record("Toggle", text, null, value) ? !value : value;

		public static int SelectionGrid(Rect position, int selected, string[] texts, int xCount)
		{
			bool hit = Record("SelectionGrid", string.Join(" | ", texts), null, selected >= 0 && selected < texts.Length ? "selected" : null);
			return hit ? (int.TryParse(actValue, out int item) ? item : 0) : selected;
		}

		public static float HorizontalSlider(Rect position, float value, float leftValue, float rightValue)
		{
			float chosen = value;
			if (Record("Slider", null, null, value))
				float.TryParse(actValue, CultureInfo.InvariantCulture, out chosen);
			return System.Math.Clamp(chosen, leftValue, rightValue);
		}

		public static string TextField(Rect position, string text) => Record("TextField", null, null, text) ? actValue ?? "" : text;

		/// <summary>
		/// Returns the given scroll position unchanged, unlike Unity, which returns it moved by the
		/// user's scrolling.
		/// </summary>
		public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect)
		{
			Record("ScrollView", null, null, scrollPosition.y);
			return scrollPosition;
		}

		public static void EndScrollView() { }
	}
}
