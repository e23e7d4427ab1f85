// Stand-in for Unity's engine (UnityEngine): immediate-mode GUI that records what each pass drew and answers the host's clicks, typing and sliders.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine
{
	public enum TextAnchor
	{
		UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight
	}

	public static class GUI
	{
		internal static readonly List<string> s_lines = new List<string>();
		internal static string s_click;
		internal static string s_typed;
		internal static readonly Dictionary<int, float> s_sliders = new Dictionary<int, float>();
		internal static string s_focus;
		private static bool s_focusSeen;
		private static bool s_fieldSeen;
		private static int s_sliderIndex;
		private static string s_nextName;
		private static string s_lastLabel;
		private static GUISkin s_skin;
		private static GUISkin s_defaultSkin;
		internal static Rect s_lastRect;

		public static GUISkin skin { get { return s_skin ?? (s_skin = s_defaultSkin ?? (s_defaultSkin = GUISkin.MakeDefault())); } set { s_skin = value; } }
		public static Color color { get; set; } = Color.white;
		public static Color contentColor { get; set; } = Color.white;
		public static Color backgroundColor { get; set; } = Color.white;
		public static bool enabled { get; set; } = true;
		public static bool changed { get; set; }
		/// <summary>
		/// depth is stored but never orders anything, unlike Unity, where lower depth draws on top.
		/// </summary>
		public static int depth { get; set; }
		/// <summary>
		/// matrix is stored but not applied to recorded rects, whereas Unity transforms all GUI
		/// drawing by it.
		/// </summary>
		public static Matrix4x4 matrix { get; set; } = Matrix4x4.identity;

		// One OnGUI pass over the given scripts; the host's click, typing and slider values apply to this pass only.
		internal static void Pass(List<MonoBehaviour> scripts, KeyCode key)
		{
			s_lines.Clear();
			s_focusSeen = s_fieldSeen = false;
			s_sliderIndex = 0;
			s_lastLabel = null;
			// Each pass is one event, KeyDown for the frame's key or else Repaint; Unity calls
			// OnGUI for Layout and Repaint every frame and again per input event.
			Event.current = new Event { type = key != KeyCode.None ? EventType.KeyDown : EventType.Repaint, keyCode = key };
			foreach (MonoBehaviour script in scripts)
			{
				if (script.Running)
				{
					s_skin = null;
					color = contentColor = backgroundColor = Color.white;
					enabled = true;
					changed = false;
					matrix = Matrix4x4.identity;
					MonoBehaviour.Call(script, "OnGUI", null, false);
				}
			}
			if (s_click != null)
			{
				Debug.LogWarning("Click: no enabled button '" + s_click + "' was drawn");
			}
			if (s_typed != null && s_focus != null && !s_focusSeen)
			{
				s_focus = null;
			}
			else
			{
				s_typed = null;
			}
			s_click = null;
			s_sliders.Clear();
			Event.current = new Event();
		}

		internal static void Reset()
		{
			s_lines.Clear();
			s_sliders.Clear();
			s_click = s_typed = s_focus = null;
			s_skin = s_defaultSkin = null;
		}

		internal static string Show(string text) { return (text ?? "").Replace("\r", "").Replace("\n", " / ").Trim(); }

		internal static void Record(string kind, string text, Rect rect)
		{
			s_lastRect = rect;
			if (kind != "label" || Show(text).Length > 0)
			{
				s_lines.Add(kind + ": " + Show(text));
			}
			if (kind == "label")
			{
				s_lastLabel = text;
			}
		}

		internal static bool Clicked(string kind, string text, Rect rect)
		{
			Record(enabled ? kind : kind + " (disabled)", text, rect);
			// A button fires when its shown text equals the host's click text, not when the mouse
			// is released over its rect as in Unity.
			if (enabled && s_click != null && s_click == Show(text))
			{
				s_click = null;
				return true;
			}
			return false;
		}

		internal static bool DoToggle(bool value, string text, Rect rect)
		{
			string name = string.IsNullOrEmpty(text) ? s_lastLabel : text;
			if (enabled && s_click != null && s_click == Show(name))
			{
				s_click = null;
				value = !value;
				changed = true;
			}
			Record(value ? "toggle[x]" : "toggle[ ]", name, rect);
			return value;
		}

		internal static string DoTextField(string text, Rect rect)
		{
			string name = s_nextName;
			s_nextName = null;
			// With no focus set, the first text field drawn takes the typing; in Unity a field
			// gets keys only while it has keyboard control.
			bool focused = s_focus != null ? name == s_focus : !s_fieldSeen;
			s_fieldSeen = true;
			s_focusSeen |= s_focus != null && name == s_focus;
			text = text ?? "";
			if (focused && s_typed != null && enabled)
			{
				foreach (char ch in s_typed)
				{
					if (ch == '\b')
					{
						text = text.Length > 0 ? text.Substring(0, text.Length - 1) : text;
					}
					else if (ch != '\n' && ch != '\r')
					{
						text += ch;
					}
				}
				s_typed = null;
				changed = true;
			}
			Record("textfield", text, rect);
			return text;
		}

		internal static float DoSlider(float value, float left, float right, Rect rect)
		{
			// Sliders are addressed by drawing order in the pass, 0 for the first, not by mouse
			// dragging as in Unity.
			int index = s_sliderIndex++;
			float set;
			if (enabled && s_sliders.TryGetValue(index, out set))
			{
				value = Mathf.Clamp(set, Mathf.Min(left, right), Mathf.Max(left, right));
				changed = true;
			}
			Record("slider " + index, value.ToString("0.###", CultureInfo.InvariantCulture), rect);
			return value;
		}

		public static void Label(Rect position, string text) { Record("label", text, position); }
		public static void Label(Rect position, string text, GUIStyle style) { Record("label", text, position); }
		public static bool Button(Rect position, string text) { return Clicked("button", text, position); }
		public static bool Button(Rect position, string text, GUIStyle style) { return Clicked("button", text, position); }
		/// <summary>
		/// Fires once per click like Button, whereas Unity's RepeatButton returns true on every
		/// frame it is held down.
		/// </summary>
		public static bool RepeatButton(Rect position, string text, GUIStyle style) { return Clicked("button", text, position); }
		/// <summary>
		/// Groups do nothing here; Unity offsets and clips the controls inside by the group's rect.
		/// </summary>
		public static void BeginGroup(Rect position) { }
		public static void EndGroup() { }
		public static void SetNextControlName(string name) { s_nextName = name; }
		public static void FocusControl(string name) { s_focus = name; }
	}

	public sealed class GUILayoutOption
	{
		internal readonly string m_kind;
		internal readonly float m_value;

		internal GUILayoutOption(string kind, float value)
		{
			m_kind = kind;
			m_value = value;
		}
	}

	public static class GUILayout
	{
		private static float s_y;

		private static Rect Next(GUIStyle style, string text, GUILayoutOption[] options)
		{
			Vector2 size = (style ?? GUI.skin.label).CalcSize(new GUIContent(text));
			foreach (GUILayoutOption o in options ?? new GUILayoutOption[0])
			{
				if (o.m_kind == "w" || (o.m_kind == "minw" && size.x < o.m_value))
				{
					size.x = o.m_value;
				}
				else if (o.m_kind == "h")
				{
					size.y = o.m_value;
				}
			}
			// Every control stacks below the previous one at x 0, so horizontal groups, area x,
			// FlexibleSpace and ExpandWidth have no effect, unlike Unity's layout.
			Rect r = new Rect(0f, s_y, size.x, size.y);
			s_y += size.y;
			return r;
		}

		public static GUILayoutOption Width(float width) { return new GUILayoutOption("w", width); }
		public static GUILayoutOption Height(float height) { return new GUILayoutOption("h", height); }
		public static GUILayoutOption MinWidth(float minWidth) { return new GUILayoutOption("minw", minWidth); }
		public static GUILayoutOption ExpandWidth(bool expand) { return new GUILayoutOption("expandw", expand ? 1f : 0f); }
		public static void Label(string text, params GUILayoutOption[] options) { GUI.Record("label", text, Next(null, text, options)); }
		public static void Label(string text, GUIStyle style, params GUILayoutOption[] options) { GUI.Record("label", text, Next(style, text, options)); }
		public static void Label(Texture image, params GUILayoutOption[] options) { GUI.Record("image", image ? image.name : "", Next(null, "", options)); }
		public static void Box(string text, params GUILayoutOption[] options) { GUI.Record("box", text, Next(GUI.skin.box, text, options)); }
		public static bool Button(string text, params GUILayoutOption[] options) { return GUI.Clicked("button", text, Next(GUI.skin.button, text, options)); }
		public static bool Button(string text, GUIStyle style, params GUILayoutOption[] options) { return GUI.Clicked("button", text, Next(style, text, options)); }
		public static bool Toggle(bool value, string text, params GUILayoutOption[] options) { return GUI.DoToggle(value, text, Next(null, text, options)); }
		public static string TextField(string text, params GUILayoutOption[] options) { return GUI.DoTextField(text, Next(GUI.skin.textField, text, options)); }
		public static string TextField(string text, GUIStyle style, params GUILayoutOption[] options) { return GUI.DoTextField(text, Next(style, text, options)); }

		public static float HorizontalSlider(float value, float leftValue, float rightValue, params GUILayoutOption[] options)
		{
			return GUI.DoSlider(value, leftValue, rightValue, Next(null, "", options));
		}

		public static void FlexibleSpace() { }
		public static void Space(float pixels) { s_y += pixels; }
		public static void BeginArea(Rect screenRect) { s_y = screenRect.y; }
		public static void BeginArea(Rect screenRect, GUIStyle style) { s_y = screenRect.y; }
		public static void EndArea() { }
		public static void BeginHorizontal(params GUILayoutOption[] options) { }
		public static void BeginHorizontal(GUIStyle style, params GUILayoutOption[] options) { }
		public static void EndHorizontal() { }
		public static void BeginVertical(params GUILayoutOption[] options) { }
		public static void BeginVertical(GUIStyle style, params GUILayoutOption[] options) { }
		public static void EndVertical() { }
		/// <summary>
		/// Returns the position unchanged and nothing scrolls; Unity's scroll view lets the user
		/// scroll and returns the new position.
		/// </summary>
		public static Vector2 BeginScrollView(Vector2 scrollPosition, params GUILayoutOption[] options) { return scrollPosition; }
		public static void EndScrollView() { }
	}

	public static class GUILayoutUtility
	{
		public static Rect GetLastRect() { return GUI.s_lastRect; }
	}

	public class GUIContent
	{
		public GUIContent(string text) { this.text = text; }
		public string text { get; set; }
	}

	[Serializable]
	public class RectOffset
	{
		public RectOffset() { }

		public RectOffset(int left, int right, int top, int bottom)
		{
			this.left = left;
			this.right = right;
			this.top = top;
			this.bottom = bottom;
		}

		public int left { get; set; }
		public int right { get; set; }
		public int top { get; set; }
		public int bottom { get; set; }
	}

	[Serializable]
	public class GUIStyleState
	{
		public Color textColor { get; set; } = Color.black;
	}

	[Serializable]
	public class GUIStyle
	{
		public GUIStyle() { }

		public GUIStyle(GUIStyle other)
		{
			if (other != null)
			{
				name = other.name;
				font = other.font;
				normal = new GUIStyleState { textColor = other.normal.textColor };
				padding = new RectOffset(other.padding.left, other.padding.right, other.padding.top, other.padding.bottom);
				alignment = other.alignment;
				wordWrap = other.wordWrap;
				fontSize = other.fontSize;
			}
		}

		public string name { get; set; } = "";
		public Font font { get; set; }
		public GUIStyleState normal { get; set; } = new GUIStyleState();
		public RectOffset padding { get; set; } = new RectOffset();
		public TextAnchor alignment { get; set; }
		public bool wordWrap { get; set; }
		public int fontSize { get; set; }
		public static implicit operator GUIStyle(string str) { return GUI.skin.GetStyle(str); }

		// An approximation: 8 px a character (scaled by fontSize against 16), one 20 px line for each text line.
		public Vector2 CalcSize(GUIContent content)
		{
			string[] lines = (content.text ?? "").Split('\n');
			int longest = 0;
			foreach (string line in lines)
			{
				longest = Math.Max(longest, line.Length);
			}
			float scale = fontSize > 0 ? fontSize / 16f : 1f;
			return new Vector2(longest * 8f * scale + padding.left + padding.right, lines.Length * 20f * scale + padding.top + padding.bottom);
		}
	}

	public class GUISkin : ScriptableObject
	{
		public Font font { get; set; }
		public GUIStyle box { get; set; } = new GUIStyle { name = "box" };
		public GUIStyle button { get; set; } = new GUIStyle { name = "button" };
		public GUIStyle label { get; set; } = new GUIStyle { name = "label" };
		public GUIStyle textField { get; set; } = new GUIStyle { name = "textfield" };
		public GUIStyle[] customStyles { get; set; } = new GUIStyle[0];

		internal static GUISkin MakeDefault()
		{
			GUISkin skin = CreateInstance<GUISkin>();
			skin.name = "GameSkin";
			return skin;
		}

		public GUIStyle GetStyle(string styleName)
		{
			foreach (GUIStyle s in new[] { box, button, label, textField })
			{
				if (s != null && string.Equals(s.name, styleName, StringComparison.OrdinalIgnoreCase))
				{
					return s;
				}
			}
			foreach (GUIStyle s in customStyles ?? new GUIStyle[0])
			{
				if (s != null && string.Equals(s.name, styleName, StringComparison.OrdinalIgnoreCase))
				{
					return s;
				}
			}
			// An unknown name gives a fresh empty style of that name; Unity's GetStyle logs a
			// warning and gives a fallback style.
			return new GUIStyle { name = styleName };
		}
	}
}
