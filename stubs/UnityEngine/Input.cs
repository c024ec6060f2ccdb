// Stands in for Unity 4's input (UnityEngine.Input, Touch, TouchPhase, KeyCode, TouchScreenKeyboard): the state
// is set by the host through the public Set* hooks; nothing is read from a device.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	// Unity's key numbers, only the keys the scripts and the host use
	public enum KeyCode
	{
		Return = 13, Space = 32, A = 97, D = 100, S = 115,
		UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276, LeftControl = 306
	}

	public struct Touch
	{
		int m_fingerId;
		Vector2 m_position;
		TouchPhase m_phase;

		// host hook: a touch at a screen point (pixels, origin bottom-left)
		public Touch(int fingerId, Vector2 position, TouchPhase phase) { m_fingerId = fingerId; m_position = position; m_phase = phase; }

		public int fingerId { get { return m_fingerId; } }
		public Vector2 position { get { return m_position; } }
		public TouchPhase phase { get { return m_phase; } }
	}

	// the on-screen keyboard: a type the scripts only declare
	public class TouchScreenKeyboard
	{
		internal TouchScreenKeyboard() { }
	}

	public static class Input
	{
		static Touch[] s_touches = new Touch[0];
		static readonly HashSet<KeyCode> s_keys = new HashSet<KeyCode>();
		static readonly HashSet<string> s_buttons = new HashSet<string>();
		static readonly HashSet<string> s_buttonsLastFrame = new HashSet<string>();
		static readonly Dictionary<string, float> s_axes = new Dictionary<string, float>();

		public static Touch[] touches { get { return (Touch[])s_touches.Clone(); } }
		public static int touchCount { get { return s_touches.Length; } }
		public static Touch GetTouch(int index) { return s_touches[index]; }

		public static bool GetKey(KeyCode key) { return s_keys.Contains(key); }

		// the frame the button went down: held now, not held at the end of the last frame
		public static bool GetButtonDown(string buttonName)
		{
			return ButtonHeld(buttonName) && !s_buttonsLastFrame.Contains(buttonName);
		}

		// as Unity's default input manager maps the keys; an override set by SetAxis wins
		public static float GetAxis(string axisName)
		{
			float v;
			if (s_axes.TryGetValue(axisName, out v)) return v;
			if (axisName == "Horizontal") return Key(KeyCode.RightArrow, KeyCode.D) - Key(KeyCode.LeftArrow, KeyCode.A);
			if (axisName == "Vertical") return Key(KeyCode.UpArrow, KeyCode.UpArrow /* no W in KeyCode */) - Key(KeyCode.DownArrow, KeyCode.S);
			return 0f;
		}

		// host hooks: the touches stay until set again
		public static void SetTouches(params Touch[] touches) { s_touches = touches == null ? new Touch[0] : (Touch[])touches.Clone(); }
		public static void SetKey(KeyCode key, bool down) { if (down) s_keys.Add(key); else s_keys.Remove(key); }
		// float.NaN clears the override
		public static void SetAxis(string axis, float value) { if (float.IsNaN(value)) s_axes.Remove(axis); else s_axes[axis] = value; }
		public static void SetButton(string button, bool down) { if (down) s_buttons.Add(button); else s_buttons.Remove(button); }

		static float Key(KeyCode a, KeyCode b) { return GetKey(a) || GetKey(b) ? 1f : 0f; }

		static bool ButtonHeld(string name) { return s_buttons.Contains(name) || name == "Jump" && GetKey(KeyCode.Space); }

		internal static void EndFrameInternal()
		{
			s_buttonsLastFrame.Clear();
			s_buttonsLastFrame.UnionWith(s_buttons);
			if (ButtonHeld("Jump")) s_buttonsLastFrame.Add("Jump");
		}

		internal static void ResetInternal()
		{
			s_touches = new Touch[0];
			s_keys.Clear();
			s_buttons.Clear();
			s_buttonsLastFrame.Clear();
			s_axes.Clear();
		}
	}
}
