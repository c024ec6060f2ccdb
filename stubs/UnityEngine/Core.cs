// Stand-in for UnityEngine's object model: Object, GameObject, Component, Behaviour, MonoBehaviour and
// coroutines. Plain and single-threaded; script messages are found and called by reflection.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }
	public enum Space { World, Self }

	public class Object
	{
		static int nextId = 1;
		internal int id = NewId();
		internal static int NewId() { return nextId++; }
		internal bool destroyed;
		internal string objName = "";

		public string name { get { return this is Component ? ((Component)this).gameObject.objName : objName; } set { if (this is Component) ((Component)this).gameObject.objName = value; else objName = value; } }

		public int GetInstanceID() { return id; }

		public static implicit operator bool(Object exists) { return !ReferenceEquals(exists, null) && !exists.destroyed; }
		public static bool operator ==(Object x, Object y)
		{
			bool xNull = !x, yNull = !y;
			if (xNull || yNull) return xNull && yNull;
			return ReferenceEquals(x, y);
		}
		public static bool operator !=(Object x, Object y) { return !(x == y); }
		public override bool Equals(object other) { return other is Object ? this == (Object)other : ReferenceEquals(other, null) && !this; }
		public override int GetHashCode() { return id; }

		public static Object Instantiate(Object original) { return Engine.Clone(original, null, null); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Engine.Clone(original, position, rotation); }
		public static void Destroy(Object obj) { if (obj) Engine.toDestroy.Add(obj); }
		public static void DontDestroyOnLoad(Object target)
		{
			if (!target) return;
			GameObject go = target is Component ? ((Component)target).gameObject : target as GameObject;
			if (go != null) go.transform.root.gameObject.keepOnLoad = true;
		}
		public static Object[] FindObjectsOfType(Type type)
		{
			List<Object> found = new List<Object>();
			foreach (GameObject go in Engine.LiveObjects())
			{
				if (type.IsAssignableFrom(typeof(GameObject))) found.Add(go);
				foreach (Component c in go.components) if (type.IsInstanceOfType(c)) found.Add(c);
			}
			Array result = Array.CreateInstance(type, found.Count);
			for (int i = 0; i < found.Count; i++) result.SetValue(found[i], i);
			return (Object[])result;
		}
	}

	public sealed class GameObject : Object
	{
		internal List<Component> components = new List<Component>();
		internal bool active = true, keepOnLoad, asset;
		string tagName = "Untagged";
		Transform trans;

		public GameObject(string name)
		{
			objName = name;
			trans = new Transform();
			Attach(trans);
			Engine.objects.Add(this);
		}

		public Transform transform { get { return trans; } }
		public GameObject gameObject { get { return this; } }
		/// <summary>
		/// Any string is accepted as a tag here, and CompareTag and the WithTag searches below
		/// never check it against a tag list. For a tag that is not defined, this stub gives false,
		/// null or an empty array, while Unity reports an error.
		/// </summary>
		public string tag { get { return tagName; } set { tagName = value; } }
		public int layer { get; set; }
		public bool activeSelf { get { return active; } }
		public bool activeInHierarchy { get { return active && (trans.parent == null || trans.parent.gameObject.activeInHierarchy); } }
		internal bool isAsset { get { return trans.root.gameObject.asset; } }
		internal bool live { get { return !destroyed && !isAsset && activeInHierarchy; } }

		public void SetActive(bool value)
		{
			if (active == value) return;
			Engine.ChangeActivation(this, delegate { active = value; });
		}

		public bool CompareTag(string tag) { return tagName == tag; }

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type componentType)
		{
			foreach (RequireComponent req in componentType.GetCustomAttributes(typeof(RequireComponent), true))
				if (GetComponent(req.m_Type0) == null) AddComponent(req.m_Type0);
			Component c = (Component)Activator.CreateInstance(componentType, true);
			Attach(c);
			Engine.Awaken(c);
			return c;
		}
		void Attach(Component c)
		{
			c.go = this;
			components.Add(c);
			c.OnAddedInternal();
		}

		public T GetComponent<T>() where T : Component { return (T)GetComponent(typeof(T)); }
		internal Component GetComponent(Type type)
		{
			foreach (Component c in components) if (type.IsInstanceOfType(c) && !c.destroyed) return c;
			return null;
		}
		public Component GetComponent(string type)
		{
			foreach (Component c in components) if (c.GetType().Name == type && !c.destroyed) return c;
			return null;
		}

		public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
		internal void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			if (!live) return;
			bool received = false;
			foreach (Component c in components.ToArray())
				if (c is MonoBehaviour && !c.destroyed) received |= Engine.Call((MonoBehaviour)c, methodName, value);
			if (!received && options == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		public Animation animation { get { return GetComponent<Animation>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public GUIText guiText { get { return GetComponent<GUIText>(); } }
		public GUITexture guiTexture { get { return GetComponent<GUITexture>(); } }
		public Light light { get { return GetComponent<Light>(); } }
		public ParticleSystem particleSystem { get { return GetComponent<ParticleSystem>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }

		// Finds an active scene object by name, or by path when the name holds '/'.
		public static GameObject Find(string name)
		{
			bool rooted = name.StartsWith("/");
			string[] parts = name.TrimStart('/').Split(new char[] { '/' }, 2);
			foreach (GameObject go in Engine.LiveObjects())
			{
				if (go.objName != parts[0] || (rooted && go.trans.parent != null)) continue;
				if (parts.Length == 1) return go;
				Transform t = go.trans.Find(parts[1]);
				if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
			}
			return null;
		}
		public static GameObject FindWithTag(string tag)
		{
			foreach (GameObject go in Engine.LiveObjects()) if (go.tagName == tag) return go;
			return null;
		}
		public static GameObject FindGameObjectWithTag(string tag) { return FindWithTag(tag); }
		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			List<GameObject> found = new List<GameObject>();
			foreach (GameObject go in Engine.LiveObjects()) if (go.tagName == tag) found.Add(go);
			return found.ToArray();
		}
	}

	public class Component : Object
	{
		internal GameObject go;
		public GameObject gameObject { get { return go; } }
		public Transform transform { get { return go.transform; } }
		public string tag { get { return go.tag; } set { go.tag = value; } }
		public bool CompareTag(string tag) { return go.CompareTag(tag); }
		public T GetComponent<T>() where T : Component { return go.GetComponent<T>(); }
		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) { go.SendMessage(methodName, value, options); }

		public Animation animation { get { return go.animation; } }
		public AudioSource audio { get { return go.audio; } }
		public Camera camera { get { return go.camera; } }
		public Collider collider { get { return go.collider; } }
		public GUIText guiText { get { return go.guiText; } }
		public GUITexture guiTexture { get { return go.guiTexture; } }
		public ParticleSystem particleSystem { get { return go.particleSystem; } }
		public Renderer renderer { get { return go.renderer; } }
		public Rigidbody rigidbody { get { return go.rigidbody; } }

		internal virtual void OnAddedInternal() { }
		internal virtual void TickInternal(float dt) { }
		internal virtual void OnDestroyInternal() { }
		// Fixes up a copy made by Instantiate (the copy starts as a MemberwiseClone); map holds original -> clone.
		internal virtual void CopyInternal(Component clone, Dictionary<Object, Object> map) { }
		internal Component ShallowCopyInternal() { return (Component)MemberwiseClone(); }
	}

	public class Behaviour : Component
	{
		internal bool enabledField = true;
		public bool enabled
		{
			get { return enabledField; }
			set
			{
				if (enabledField == value) return;
				enabledField = value;
				MonoBehaviour mb = this as MonoBehaviour;
				if (mb == null || !go.live || !mb.awoken) return;
				Engine.Call(mb, value ? "OnEnable" : "OnDisable", null);
			}
		}
		internal bool isActiveAndEnabledInternal { get { return enabledField && !destroyed && go.live; } }
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started;
		public bool useGUILayout { get; set; }

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			Coroutine co = new Coroutine(this, routine);
			if (co.Step()) Engine.coroutines.Add(co);
			return co;
		}
		public static void print(object message) { Debug.Log(message); }
	}

	public sealed class Coroutine
	{
		internal MonoBehaviour owner;
		internal Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal object waitFor;
		internal bool done;
		internal int yieldFrame = -1;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine) { this.owner = owner; stack.Push(routine); }

		// Runs the routine to its next yield; false when it has finished.
		internal bool Step()
		{
			if (yieldFrame == Time.frameCount) return true;
			while (stack.Count > 0)
			{
				if (waitFor is AsyncOperation && !((AsyncOperation)waitFor).isDone) return true;
				if (waitFor is Coroutine && !((Coroutine)waitFor).done) return true;
				// Only an unfinished AsyncOperation or Coroutine holds the routine. Any other
				// yielded value, such as a WaitForSeconds, is dropped here and the routine resumes
				// on the next frame, while Unity keeps a WaitForSeconds waiting for its scaled
				// time.
				waitFor = null;
				IEnumerator top = stack.Peek();
				bool more;
				try { more = top.MoveNext(); }
				catch (Exception e) { Engine.Report(e); more = false; stack.Clear(); }
				if (!more) { if (stack.Count > 0) stack.Pop(); continue; }
				if (top.Current is IEnumerator) { stack.Push((IEnumerator)top.Current); continue; }
				waitFor = top.Current;
				yieldFrame = Time.frameCount;
				return true;
			}
			done = true;
			return false;
		}
	}

	public sealed class AsyncOperation
	{
		internal string scene;
		internal bool isDone;
		float prog;
		public float progress { get { return isDone ? 1f : prog; } internal set { prog = value; } }
		public bool allowSceneActivation { get; set; }
		internal AsyncOperation() { allowSceneActivation = true; }
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		internal Type m_Type0;
		public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
	}
}
