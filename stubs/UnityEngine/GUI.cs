// Stands in for Unity 4's immediate-mode and element GUI (UnityEngine.GUI, GUILayout, GUISkin, GUIStyle,
// GUIStyleState, ScaleMode, GUIElement, GUIText, GUITexture): nothing is drawn; the GUI calls of a frame
// are kept in GUI.items for the host, buttons answer the host's touches, HitTest tests the element's box.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum ScaleMode { StretchToFill }

	public class GUIStyleState
	{
		public Color textColor { get; set; }
	}

	public class GUIStyle
	{
		public GUIStyle() { normal = new GUIStyleState(); }

		public Font font { get; set; }
		public GUIStyleState normal { get; set; }
		public bool wordWrap { get; set; }
		public int fontSize { get; set; }
	}

	public class GUISkin : Object
	{
		public GUIStyle label { get; set; }
		public GUIStyle textField { get; set; }

		internal GUISkin() { label = new GUIStyle(); textField = new GUIStyle(); }
	}

	public static class GUI
	{
		// host hook: what the GUI calls of this frame left (kind "Box", "Button", "DrawTexture", "Label",
		// "TextField"; rect in screen pixels, origin top-left; text, or the texture's name)
		public class Item
		{
			public string kind;
			public Rect rect;
			public string text;
		}

		public static readonly List<Item> items = new List<Item>();

		static GUISkin s_skin, s_defaultSkin = new GUISkin();
		static readonly List<Vector2> s_areas = new List<Vector2>();

		public static Color color { get; set; } = Color.white;

		// null gives back the default skin, as in Unity
		public static GUISkin skin { get { return s_skin != null ? s_skin : s_defaultSkin; } set { s_skin = value; } }

		// a click lands on release: a touch that ended inside the rect (GUI y runs down from the top)
		public static bool Button(Rect position, string text)
		{
			Rect r = Add("Button", position, text);
			foreach (Touch t in Input.touches)
				if (t.phase == TouchPhase.Ended && r.Contains(new Vector2(t.position.x, Screen.height - t.position.y))) return true;
			return false;
		}

		public static string TextField(Rect position, string text) { Add("TextField", position, text); return text; }
		public static void Box(Rect position, string text) { Add("Box", position, text); }
		public static void Label(Rect position, string text) { Add("Label", position, text); }
		public static void Label(Rect position, string text, GUIStyle style) { Add("Label", position, text); }
		public static void DrawTexture(Rect position, Texture image) { Add("DrawTexture", position, image != null ? image.name : null); }
		public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode) { DrawTexture(position, image); }
		public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode, bool alphaBlend, float imageAspect) { DrawTexture(position, image); }

		// rects inside GUILayout areas are relative to the area
		static Rect Add(string kind, Rect position, string text)
		{
			if (s_areas.Count > 0)
			{
				Vector2 o = s_areas[s_areas.Count - 1];
				position = new Rect(position.x + o.x, position.y + o.y, position.width, position.height);
			}
			items.Add(new Item { kind = kind, rect = position, text = text });
			return position;
		}

		internal static void BeginAreaInternal(Rect r)
		{
			Vector2 o = s_areas.Count > 0 ? s_areas[s_areas.Count - 1] : Vector2.zero;
			s_areas.Add(new Vector2(o.x + r.x, o.y + r.y));
		}

		internal static void EndAreaInternal() { if (s_areas.Count > 0) s_areas.RemoveAt(s_areas.Count - 1); }

		internal static void BeginFrameInternal() { items.Clear(); s_areas.Clear(); }

		internal static void ResetInternal()
		{
			BeginFrameInternal();
			color = Color.white;
			s_skin = null;
			s_defaultSkin = new GUISkin();
			// the listener's pause is presentation state too; Engine.Reset reaches it through here
			AudioListener.pause = false;
		}
	}

	public static class GUILayout
	{
		public static void BeginArea(Rect screenRect) { GUI.BeginAreaInternal(screenRect); }
		public static void EndArea() { GUI.EndAreaInternal(); }
	}

	public class GUIElement : Behaviour
	{
		// screenPosition in pixels, origin bottom-left
		public bool HitTest(Vector3 screenPosition)
		{
			return ScreenRectInternal().Contains(screenPosition);
		}

		// origin bottom-left
		public Rect GetScreenRect() { return ScreenRectInternal(); }
		internal virtual Rect ScreenRectInternal() { return new Rect(0, 0, 0, 0); }
	}

	public class GUIText : GUIElement
	{
		public string text { get; set; } = "";
		public int fontSize { get; set; }
		public Color color { get; set; } = Color.white;
		public Font font { get; set; }

		// anchored at its upper left corner; about half the font size a letter wide
		internal override Rect ScreenRectInternal()
		{
			float size = fontSize == 0 ? 16 : fontSize, w = (text ?? "").Length * size * 0.5f;
			Vector3 p = transform.position;
			return new Rect(p.x * Screen.width, p.y * Screen.height - size, w, size);
		}
	}

	public class GUITexture : GUIElement
	{
		public Color color { get; set; } = new Color(0.5f, 0.5f, 0.5f, 0.5f);
		public Texture texture { get; set; }

		// as Unity places it: the scale part (a fraction of the screen) is centred on the position
		internal override Rect ScreenRectInternal()
		{
			Vector3 p = transform.position, s = transform.localScale;
			float w = s.x * Screen.width, h = s.y * Screen.height;
			return new Rect(p.x * Screen.width - w / 2, p.y * Screen.height - h / 2, w, h);
		}
	}
}
