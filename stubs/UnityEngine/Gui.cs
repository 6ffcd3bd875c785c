// A stand-in for Unity's immediate-mode GUI (UnityEngine.GUI, GUILayout), not Unity itself. Nothing is
// drawn: each frame's calls are recorded as "the screen", and a pending click or slider value
// answers the matching control in the next pass.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	/// <summary>One recorded GUI call: its kind, its text (or texture name) and its style name.</summary>
	public sealed class GuiCall
	{
		public string kind;
		public string text;
		public string style;

		public override string ToString()
		{
			return kind + " \"" + text + "\"" + (string.IsNullOrEmpty(style) ? string.Empty : " [" + style + "]");
		}
	}

	public class GUIStyle
	{
		public string name = string.Empty;
		public float fixedWidth;
		public float fixedHeight;
		public Vector2 contentOffset;

		public GUIStyle()
		{
		}

		public GUIStyle(string name)
		{
			this.name = name;
		}

		/// <summary>As in Unity, a style name is looked up in the current skin.</summary>
		public static implicit operator GUIStyle(string styleName)
		{
			return GUI.skin.GetStyle(styleName);
		}
	}

	public class GUISkin : Object
	{
		private readonly Dictionary<string, GUIStyle> styles = new Dictionary<string, GUIStyle>();
		public GUIStyle[] customStyles = Enumerable.Range(0, 86).Select(i => new GUIStyle("customStyles[" + i + "]")).ToArray();
		public GUIStyle verticalScrollbar = new GUIStyle("verticalScrollbar");
		public GUIStyle verticalSliderThumb = new GUIStyle("verticalSliderThumb");

		/// <summary>A blank default skin holds every named style as a placeholder.</summary>
		public GUIStyle GetStyle(string styleName)
		{
			GUIStyle style = customStyles.FirstOrDefault(s => s.name == styleName);
			if (style != null) return style;
			if (!styles.TryGetValue(styleName, out style)) styles[styleName] = style = new GUIStyle(styleName);
			return style;
		}
	}

	public sealed class GUILayoutOption
	{
	}

	public static class GUI
	{
		private static GUISkin _skin;
		private static List<GuiCall> frame = new List<GuiCall>();
		private static string pendingClick;
		private static int pendingClickIndex;
		private static int pendingClickSeen;
		private static float? pendingSlider;

		/// <summary>The calls recorded in the last whole frame.</summary>
		public static List<GuiCall> screen = new List<GuiCall>();
		/// <summary>Whether a button took the last click.</summary>
		public static bool clickTaken;
		/// <summary>How many OnGUI calls ended with a layout group or area left open, or closed one too many.</summary>
		public static int unbalancedLayouts;
		public static Color color = Color.white;
		public static int depth;

		public static GUISkin skin
		{
			get { return _skin ?? (_skin = new GUISkin { name = "default" }); }
			set { _skin = value; }
		}

		internal static void Reset()
		{
			_skin = null;
			screen = new List<GuiCall>();
			pendingClick = null;
			pendingSlider = null;
			unbalancedLayouts = 0;
		}

		/// <summary>As Unity does when an OnGUI ends, logs an error if its Begin and End layout calls do not match.</summary>
		internal static void EndOnGUI()
		{
			if (GUILayout.openGroups == 0) return;
			Debug.Log("GUI Error: layout groups are not balanced (" + GUILayout.openGroups + " more begun than ended).");
			unbalancedLayouts++;
			GUILayout.openGroups = 0;
		}

		internal static void BeginFrame()
		{
			frame = new List<GuiCall>();
			pendingClickSeen = 0;
		}

		internal static void EndFrame()
		{
			screen = frame;
			pendingClick = null;
		}

		/// <summary>Clicks, in the next frame, the n-th button (from 0) whose text, or for a blank button whose style name, is this.</summary>
		public static void Click(string text, int index = 0)
		{
			pendingClick = text;
			pendingClickIndex = index;
			clickTaken = false;
		}

		/// <summary>The next vertical slider returns this value.</summary>
		public static void Slide(float value)
		{
			pendingSlider = value;
		}

		internal static void Record(string kind, string text, GUIStyle style)
		{
			frame.Add(new GuiCall { kind = kind, text = text ?? string.Empty, style = style == null ? string.Empty : style.name });
		}

		internal static bool Pressed(string kind, string text, GUIStyle style)
		{
			Record(kind, text, style);
			string styleName = style == null ? "button" : style.name;
			if (pendingClick == null || (text == string.Empty ? styleName : text) != pendingClick) return false;
			if (pendingClickSeen++ != pendingClickIndex) return false;
			pendingClick = null;
			clickTaken = true;
			return true;
		}

		internal static float Slider(float value)
		{
			Record("Slider", value.ToString(), null);
			if (pendingSlider == null) return value;
			value = pendingSlider.Value;
			pendingSlider = null;
			return value;
		}

		public static void Label(Rect position, string text)
		{
			Record("Label", text, null);
		}

		public static void Label(Rect position, string text, GUIStyle style)
		{
			Record("Label", text, style);
		}

		public static void Label(Rect position, Texture image, GUIStyle style)
		{
			Record("Label", image == null ? string.Empty : image.name, style);
		}

		public static bool Button(Rect position, string text)
		{
			return Pressed("Button", text, null);
		}

		public static bool Button(Rect position, string text, GUIStyle style)
		{
			return Pressed("Button", text, style);
		}

		public static bool Button(Rect position, Texture image, GUIStyle style)
		{
			return Pressed("Button", image == null ? string.Empty : image.name, style);
		}

		/// <summary>As in Unity, a null texture only logs.</summary>
		public static void DrawTexture(Rect position, Texture image)
		{
			if (image == null)
			{
				Debug.Log("GUI.DrawTexture: texture is null");
				return;
			}
			Record("Texture", image.name, null);
		}

		public static void SetNextControlName(string name)
		{
		}

		public static void FocusControl(string name)
		{
		}

		public delegate void WindowFunction(int id);

		/// <summary>The window's function is called in the same pass.</summary>
		public static Rect Window(int id, Rect clientRect, WindowFunction func, string text)
		{
			Record("Window", text, null);
			func(id);
			return clientRect;
		}
	}

	public static class GUILayout
	{
		public static GUILayoutOption Width(float width) { return new GUILayoutOption(); }
		public static GUILayoutOption Height(float height) { return new GUILayoutOption(); }
		public static GUILayoutOption ExpandWidth(bool expand) { return new GUILayoutOption(); }
		public static GUILayoutOption ExpandHeight(bool expand) { return new GUILayoutOption(); }

		public static void Label(string text, params GUILayoutOption[] options)
		{
			GUI.Record("Label", text, null);
		}

		public static void Label(string text, GUIStyle style, params GUILayoutOption[] options)
		{
			GUI.Record("Label", text, style);
		}

		public static void Label(Texture image, params GUILayoutOption[] options)
		{
			GUI.Record("Label", image == null ? string.Empty : image.name, null);
		}

		public static void Label(Texture image, GUIStyle style, params GUILayoutOption[] options)
		{
			GUI.Record("Label", image == null ? string.Empty : image.name, style);
		}

		public static bool Button(string text, params GUILayoutOption[] options)
		{
			return GUI.Pressed("Button", text, null);
		}

		public static bool Button(string text, GUIStyle style, params GUILayoutOption[] options)
		{
			return GUI.Pressed("Button", text, style);
		}

		public static bool Button(Texture image, GUIStyle style, params GUILayoutOption[] options)
		{
			return GUI.Pressed("Button", image == null ? string.Empty : image.name, style);
		}

		public static float VerticalSlider(float value, float topValue, float bottomValue, params GUILayoutOption[] options)
		{
			return GUI.Slider(value);
		}

		public static float VerticalSlider(float value, float topValue, float bottomValue, GUIStyle slider, GUIStyle thumb, params GUILayoutOption[] options)
		{
			return GUI.Slider(value);
		}

		public static Rect Window(int id, Rect screenRect, GUI.WindowFunction func, string text, params GUILayoutOption[] options)
		{
			return GUI.Window(id, screenRect, func, text);
		}

		/// <summary>Areas, groups and scroll views begun and not yet ended in this OnGUI.</summary>
		internal static int openGroups;

		public static void BeginArea(Rect screenRect) { openGroups++; }
		public static void EndArea() { openGroups--; }
		public static void BeginHorizontal(params GUILayoutOption[] options) { openGroups++; }
		public static void EndHorizontal() { openGroups--; }
		public static void BeginVertical(params GUILayoutOption[] options) { openGroups++; }
		public static void EndVertical() { openGroups--; }
		public static void FlexibleSpace() { }

		public static Vector2 BeginScrollView(Vector2 scrollPosition, params GUILayoutOption[] options)
		{
			openGroups++;
			return scrollPosition;
		}

		public static void EndScrollView() { openGroups--; }
	}
}
