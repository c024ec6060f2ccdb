// Stands in for Unity 4's animation, audio and particle players (UnityEngine.Animation, AnimationState,
// AudioSource, AudioClip, AudioListener, ParticleSystem and their enums): nothing is shown or heard; named
// states with a placeholder length of 1 s (missing art) play, wrap, stop and queue as Unity's do.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum WrapMode { Default = 0, Once = 1, Loop = 2, PingPong = 4, ClampForever = 8 }
	public enum PlayMode { StopSameLayer = 0, StopAll = 4 }
	public enum QueueMode { CompleteOthers = 0, PlayNow = 2 }
	public enum AnimationCullingType { AlwaysAnimate = 0 }

	public class AnimationState
	{
		internal string nameInternal;
		// playing
		internal bool enabled;

		public WrapMode wrapMode { get; set; }
		public float length { get; } = 1f;
		public float speed { get; set; } = 1f;
		public float time { get; set; }
		public int layer { get; set; }
		public float normalizedTime { get { return time / length; } set { time = value * length; } }
		public float normalizedSpeed { get { return speed / length; } set { speed = value * length; } }

		internal AnimationState CopyInternal() { return (AnimationState)MemberwiseClone(); }
	}

	public class Animation : Behaviour
	{
		List<AnimationState> m_states = new List<AnimationState>();
		List<KeyValuePair<AnimationState, PlayMode>> m_queue = new List<KeyValuePair<AnimationState, PlayMode>>();

		public WrapMode wrapMode { get; set; }
		public AnimationCullingType cullingType { get; set; }
		public bool animatePhysics { get; set; }

		// no clips come with the scene: a state is made on first use
		public AnimationState this[string name]
		{
			get
			{
				// Any name gets a state here, while Unity's indexer returns null for a name that
				// has no clip.
				AnimationState s = m_states.Find(x => x.nameInternal == name);
				if (s == null) m_states.Add(s = new AnimationState { nameInternal = name });
				return s;
			}
		}

		public bool isPlaying { get { return m_states.Exists(x => x.enabled); } }

		public bool IsPlaying(string name) { return m_states.Exists(x => x.nameInternal == name && x.enabled); }

		// the default clip: the first state made
		public bool Play(PlayMode mode = PlayMode.StopSameLayer) { return m_states.Count > 0 && Play(m_states[0].nameInternal, mode); }

		// a state already playing goes on from where it is
		public bool Play(string animation, PlayMode mode = PlayMode.StopSameLayer)
		{
			AnimationState s = this[animation];
			m_queue.RemoveAll(q => mode == PlayMode.StopAll || q.Key.layer == s.layer);
			Start(s, mode);
			// This always returns true, even for a name with no clip; Unity returns false when the
			// animation cannot be played.
			return true;
		}

		// the fade takes no time here
		public void CrossFade(string animation, float fadeLength = 0.3f, PlayMode mode = PlayMode.StopSameLayer) { Play(animation, mode); }

		// CompleteOthers: plays when nothing else plays any more
		public AnimationState CrossFadeQueued(string animation, float fadeLength = 0.3f, QueueMode queue = QueueMode.CompleteOthers, PlayMode mode = PlayMode.StopSameLayer)
		{
			AnimationState s = this[animation];
			if (queue == QueueMode.PlayNow || !isPlaying) Start(s, mode);
			else m_queue.Add(new KeyValuePair<AnimationState, PlayMode>(s, mode));
			return s;
		}

		// plays along with the others
		public void Blend(string animation, float targetWeight = 1f, float fadeLength = 0.3f)
		{
			// targetWeight and fadeLength are ignored and the state simply turns on; Unity fades
			// its weight toward targetWeight over fadeLength.
			AnimationState s = this[animation];
			s.enabled = true;
		}

		public void Stop()
		{
			m_queue.Clear();
			foreach (AnimationState s in m_states) StopState(s);
		}

		void Start(AnimationState s, PlayMode mode)
		{
			foreach (AnimationState o in m_states)
				if (o != s && (mode == PlayMode.StopAll || o.layer == s.layer)) StopState(o);
			s.enabled = true;
		}

		static void StopState(AnimationState s) { s.enabled = false; s.time = 0f; }

		internal override void TickInternal(float dt)
		{
			if (!enabled) return;
			foreach (AnimationState s in m_states)
			{
				if (!s.enabled) continue;
				s.time += dt * s.speed;
				WrapMode w = s.wrapMode != WrapMode.Default ? s.wrapMode : wrapMode;
				if (w == WrapMode.Loop || w == WrapMode.PingPong) s.time = Mathf.Repeat(s.time, s.length);
				else if (w == WrapMode.ClampForever) s.time = Mathf.Clamp(s.time, 0f, s.length);
				else if (s.time >= s.length || s.time < 0f) StopState(s);
			}
			if (m_queue.Count > 0 && !isPlaying)
			{
				KeyValuePair<AnimationState, PlayMode> q = m_queue[0];
				m_queue.RemoveAt(0);
				Start(q.Key, q.Value);
			}
		}

		internal override void CopyInternal(Component clone, Dictionary<Object, Object> map)
		{
			base.CopyInternal(clone, map);
			Animation a = (Animation)clone;
			a.m_states = m_states.ConvertAll(s => s.CopyInternal());
			a.m_queue = m_queue.ConvertAll(q => new KeyValuePair<AnimationState, PlayMode>(a.m_states[m_states.IndexOf(q.Key)], q.Value));
		}
	}

	public class AudioClip : Object
	{
		internal AudioClip() { }
	}

	public class AudioListener : Behaviour
	{
		public static bool pause { get; set; }
	}

	public class AudioSource : Behaviour
	{
		// every clip lasts 1 s (missing art); sound runs in real time, one frame of 1/30 s
		const float ClipLength = 1f, RealFrame = 1f / 30f;

		bool m_playing;
		float m_oneShotLeft;

		public bool ignoreListenerPause { get; set; }
		public bool mute { get; set; }
		public float pitch { get; set; } = 1f;
		public float time { get; set; }
		public float volume { get; set; } = 1f;
		public int priority { get; set; } = 128;

		public bool isPlaying { get { return m_playing || m_oneShotLeft > 0f; } }

		// from the current time
		public void Play(ulong delay = 0) { m_playing = true; }
		public void PlayOneShot(AudioClip clip, float volumeScale = 1f) { m_oneShotLeft = ClipLength; }
		public void Stop() { m_playing = false; m_oneShotLeft = 0f; time = 0f; }

		internal override void TickInternal(float dt)
		{
			if (!enabled || AudioListener.pause && !ignoreListenerPause) return;
			float step = RealFrame * pitch;
			if (m_oneShotLeft > 0f) m_oneShotLeft -= step;
			if (!m_playing) return;
			time += step;
			if (time >= ClipLength) { m_playing = false; time = 0f; }
		}
	}

	public class ParticleSystem : Component
	{
		// a system that does not loop emits for 1 s
		const float Duration = 1f;

		bool m_playing;
		float m_time;

		public bool loop { get; set; } = true;
		public bool isPlaying { get { return m_playing; } }

		public void Play(bool withChildren = true)
		{
			foreach (ParticleSystem p in Systems(withChildren))
				if (!p.m_playing) { p.m_playing = true; p.m_time = 0f; }
		}

		public void Stop(bool withChildren = true)
		{
			// Stopping ends the system at once, so IsAlive turns false; in Unity, Stop only halts
			// emission and IsAlive stays true while emitted particles still live.
			foreach (ParticleSystem p in Systems(withChildren)) p.m_playing = false;
		}

		public bool IsAlive(bool withChildren = true)
		{
			foreach (ParticleSystem p in Systems(withChildren)) if (p.m_playing) return true;
			return false;
		}

		// this one, and with children those of the objects below it
		List<ParticleSystem> Systems(bool withChildren)
		{
			List<ParticleSystem> list = new List<ParticleSystem> { this };
			if (withChildren) AddChildren(transform, list);
			return list;
		}

		static void AddChildren(Transform t, List<ParticleSystem> list)
		{
			foreach (Transform c in t.children)
			{
				ParticleSystem p = c.GetComponent<ParticleSystem>();
				if (p != null) list.Add(p);
				AddChildren(c, list);
			}
		}

		internal override void TickInternal(float dt)
		{
			if (!m_playing || loop) return;
			m_time += dt;
			if (m_time >= Duration) m_playing = false;
		}
	}
}
