// Stand-in for the Unity player loop and its static services (Time, Application and scene loading,
// PlayerPrefs, Debug, Screen). `Engine` holds the host hooks that the example and the tests use; it is
// not Unity API.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		// Builds the objects of the scene that LoadLevel names.
		public static Action<string> sceneBuilder;
		// Build indexes -> scene names, for LoadLevel(int).
		public static string[] levels = new string[0];
		// Exceptions thrown by scripts: logged and kept, as Unity logs them and goes on.
		public static List<Exception> errors = new List<Exception>();

		internal static List<GameObject> objects = new List<GameObject>();
		internal static List<Object> toDestroy = new List<Object>();
		internal static List<Coroutine> coroutines = new List<Coroutine>();
		static List<MonoBehaviour> pending = new List<MonoBehaviour>();
		static List<AsyncOperation> asyncOps = new List<AsyncOperation>();
		static string pendingScene;
		static bool deferring = true;
		static float fixedTime, levelLoadTime;
		static Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();

		// Marks an object (with its children) as an asset such as a prefab: out of the scene until instantiated.
		public static GameObject Prefab(GameObject go)
		{
			go.asset = true;
			return go;
		}

		public static void Reset()
		{
			foreach (GameObject go in objects) { go.destroyed = true; foreach (Component c in go.components) c.destroyed = true; }
			objects.Clear(); toDestroy.Clear(); coroutines.Clear(); pending.Clear(); asyncOps.Clear(); errors.Clear();
			pendingScene = null;
			deferring = true;
			fixedTime = levelLoadTime = 0;
			Time.ResetInternal();
			Random.seed = 0;
			Screen.width = 800; Screen.height = 480;
			Application.ResetInternal();
			PlayerPrefs.ResetInternal();
			Input.ResetInternal();
			GUI.ResetInternal();
			Physics.ResetInternal();
		}

		public static void Frame()
		{
			if (deferring) FlushPending();
			Time.frameCount++;
			// Each Frame counts as exactly 1/30 s, so realtimeSinceStartup counts frames rather
			// than measuring wall-clock time as Unity does.
			Time.realtimeSinceStartup += 1f / 30f;
			// deltaTime is never measured. It is min(1/30, maximumDeltaTime) times timeScale:
			// about 0.0333 with the defaults, 0.0167 at timeScale 0.5 and 0 at timeScale 0.
			Time.deltaTime = Math.Min(1f / 30f, Time.maximumDeltaTime) * Time.timeScale;
			Time.time += Time.deltaTime;
			// Progress is made up rather than read from real loading: it gains 0.3 a frame up to
			// 0.9. A request made during frame N reads 0.3, 0.6 and 0.9 over the next three
			// frames, so with allowSceneActivation set the scene loads at the end of frame N + 3.
			foreach (AsyncOperation op in asyncOps) op.progress = Math.Min(0.9f, op.progress + 0.3f);

			foreach (MonoBehaviour mb in Behaviours()) if (!mb.started && mb.isActiveAndEnabledInternal) { mb.started = true; Call(mb, "Start", null); }

			float frameDelta = Time.deltaTime, frameTime = Time.time;
			while (Time.fixedDeltaTime > 0 && fixedTime + Time.fixedDeltaTime <= frameTime + 1e-5f)
			{
				fixedTime += Time.fixedDeltaTime;
				Time.deltaTime = Time.fixedDeltaTime;
				Time.time = fixedTime;
				CallAll("FixedUpdate");
				Physics.StepInternal(Time.fixedDeltaTime);
			}
			Time.deltaTime = frameDelta;
			Time.time = frameTime;

			CallAll("Update");
			foreach (Coroutine co in coroutines.ToArray())
				if (co.owner.destroyed || !co.owner.go.live || !co.Step()) coroutines.Remove(co);
			foreach (GameObject go in LiveObjects().ToArray())
				foreach (Component c in go.components.ToArray()) if (!c.destroyed) c.TickInternal(Time.deltaTime);
			CallAll("LateUpdate");
			GUI.BeginFrameInternal();
			// OnGUI runs once per frame here, while Unity calls it several times a frame, for
			// layout and for each event.
			CallAll("OnGUI");
			Input.EndFrameInternal();

			foreach (Object o in toDestroy.ToArray()) DestroyNow(o);
			toDestroy.Clear();
			objects.RemoveAll(g => g.destroyed);

			foreach (AsyncOperation op in asyncOps)
				if (pendingScene == null && op.allowSceneActivation && op.progress >= 0.9f) pendingScene = op.scene;
			if (pendingScene != null) LoadScene();
		}

		internal static IEnumerable<GameObject> LiveObjects()
		{
			for (int i = 0; i < objects.Count; i++) if (objects[i].live) yield return objects[i];
		}

		internal static IEnumerable<T> AllComponentsInternal<T>() where T : Component
		{
			foreach (GameObject go in LiveObjects())
				for (int i = 0; i < go.components.Count; i++)
					if (go.components[i] is T && !go.components[i].destroyed) yield return (T)go.components[i];
		}

		static List<MonoBehaviour> Behaviours() { return AllComponentsInternal<MonoBehaviour>().ToList(); }

		static void CallAll(string message)
		{
			foreach (MonoBehaviour mb in Behaviours())
				if (mb.started && mb.isActiveAndEnabledInternal) Call(mb, message, null);
		}

		internal static void SendMessageInternal(GameObject go, string method, object arg)
		{
			go.SendMessage(method, arg, SendMessageOptions.DontRequireReceiver);
		}

		static MethodInfo FindMethod(Type type, string name)
		{
			string key = type.FullName + ":" + name;
			MethodInfo m;
			if (methods.TryGetValue(key, out m)) return m;
			for (Type t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(x => x.Name == name && x.GetParameters().Length <= 1);
			return methods[key] = m;
		}

		// Calls a script's message method by name; false when it has none.
		internal static bool Call(MonoBehaviour mb, string name, object arg)
		{
			MethodInfo m = FindMethod(mb.GetType(), name);
			if (m == null) return false;
			try
			{
				object ret = m.Invoke(mb, m.GetParameters().Length == 0 ? null : new object[] { arg });
				if (ret is IEnumerator) mb.StartCoroutine((IEnumerator)ret);
			}
			catch (TargetInvocationException e) { Report(e.InnerException); }
			catch (ArgumentException e) { Report(e); }
			return true;
		}

		internal static void Report(Exception e)
		{
			errors.Add(e);
			Debug.LogError(e.ToString());
		}

		// Awake and OnEnable for a script added at run time; deferred while a scene is being built.
		internal static void Awaken(Component c)
		{
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb == null) return;
			if (deferring) { pending.Add(mb); return; }
			if (!mb.go.live) return;
			mb.awoken = true;
			Call(mb, "Awake", null);
			if (mb.isActiveAndEnabledInternal) Call(mb, "OnEnable", null);
		}

		static void FlushPending()
		{
			deferring = false;
			List<MonoBehaviour> woken = new List<MonoBehaviour>();
			foreach (MonoBehaviour mb in pending.ToArray())
			{
				if (mb.awoken || mb.destroyed || !mb.go.live) continue;
				mb.awoken = true;
				woken.Add(mb);
				Call(mb, "Awake", null);
			}
			pending.Clear();
			foreach (MonoBehaviour mb in woken) if (mb.isActiveAndEnabledInternal) Call(mb, "OnEnable", null);
		}

		static void Subtree(GameObject go, List<GameObject> into)
		{
			into.Add(go);
			foreach (Transform t in go.transform.children) Subtree(t.gameObject, into);
		}

		// Applies a change of activity or parent and sends Awake/OnEnable/OnDisable to the scripts it switches.
		internal static void ChangeActivation(GameObject go, Action change)
		{
			List<GameObject> tree = new List<GameObject>();
			Subtree(go, tree);
			bool[] before = tree.Select(g => g.live).ToArray();
			change();
			for (int i = 0; i < tree.Count; i++)
			{
				if (before[i] == tree[i].live) continue;
				foreach (Component c in tree[i].components.ToArray())
				{
					MonoBehaviour mb = c as MonoBehaviour;
					if (mb == null || mb.destroyed) continue;
					if (before[i]) { if (mb.awoken && mb.enabledField) Call(mb, "OnDisable", null); }
					else if (!mb.awoken) Awaken(mb);
					else if (mb.enabledField) Call(mb, "OnEnable", null);
				}
			}
		}

		static void DestroyNow(Object o)
		{
			if (!o) return;
			GameObject go = o as GameObject;
			Component comp = o as Component;
			if (go != null)
			{
				if (go.live) ChangeActivation(go, delegate { go.active = false; });
				List<GameObject> tree = new List<GameObject>();
				Subtree(go, tree);
				if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
				foreach (GameObject g in tree)
				{
					g.destroyed = true;
					foreach (Component c in g.components) { c.destroyed = true; c.OnDestroyInternal(); }
				}
			}
			else if (comp != null && !(comp is Transform))
			{
				MonoBehaviour mb = comp as MonoBehaviour;
				if (mb != null && mb.awoken && mb.isActiveAndEnabledInternal) Call(mb, "OnDisable", null);
				comp.destroyed = true;
				comp.go.components.Remove(comp);
				comp.OnDestroyInternal();
			}
			else if (comp == null) o.destroyed = true;
			coroutines.RemoveAll(co => co.owner.destroyed);
		}

		internal static void RequestLoad(string scene) { pendingScene = scene; }

		internal static AsyncOperation RequestLoadAsync(string scene)
		{
			AsyncOperation op = new AsyncOperation();
			op.scene = scene;
			asyncOps.Add(op);
			return op;
		}

		static void LoadScene()
		{
			string scene = pendingScene;
			pendingScene = null;
			foreach (GameObject go in objects.ToArray())
				if (!go.destroyed && go.transform.parent == null && !go.keepOnLoad) DestroyNow(go);
			objects.RemoveAll(g => g.destroyed);
			foreach (AsyncOperation op in asyncOps) if (op.scene == scene) op.isDone = true;
			asyncOps.RemoveAll(op => op.isDone);
			Application.loadedLevelName = scene;
			Application.loadedLevel = Array.IndexOf(levels, scene);
			levelLoadTime = Time.time;
			deferring = true;
			try { if (sceneBuilder != null) sceneBuilder(scene); }
			finally { FlushPending(); }
		}

		internal static float LevelLoadTime { get { return levelLoadTime; } }

		// Instantiate: copies a GameObject (or a component's GameObject) with its children and components,
		// pointing references inside the copy at the copies; other objects are copied member by member.
		internal static Object Clone(Object original, Vector3? position, Quaternion? rotation)
		{
			GameObject src = original is Component ? ((Component)original).gameObject : original as GameObject;
			if (src == null)
			{
				Object copy = (Object)typeof(Object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(original, null);
				copy.id = Object.NewId();
				return copy;
			}
			bool wasDeferring = deferring;
			int first = pending.Count;
			deferring = true;
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			GameObject root = CloneTree(src, map, true);
			foreach (KeyValuePair<Object, Object> pair in map.ToArray())
			{
				Component from = pair.Key as Component;
				if (from == null) continue;
				from.CopyInternal((Component)pair.Value, map);
				if (from is MonoBehaviour) CopySerialized(from, pair.Value, from.GetType(), map);
				else RemapFields(pair.Value, map);
			}
			root.transform.position = position ?? src.transform.position;
			root.transform.rotation = rotation ?? src.transform.rotation;
			deferring = wasDeferring;
			if (!deferring)
			{
				List<MonoBehaviour> woken = pending.GetRange(first, pending.Count - first);
				pending.RemoveRange(first, woken.Count);
				foreach (MonoBehaviour mb in woken) Awaken(mb);
			}
			return map[original];
		}

		static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map, bool isRoot)
		{
			GameObject g = new GameObject(isRoot ? src.name + "(Clone)" : src.name);
			g.tag = src.tag;
			g.layer = src.layer;
			g.active = src.active;
			map[src] = g;
			map[src.transform] = g.transform;
			foreach (Component c in src.components)
			{
				if (c is Transform || c.destroyed) continue;
				Component copy = c is MonoBehaviour ? (Component)Activator.CreateInstance(c.GetType(), true) : c.ShallowCopyInternal();
				copy.id = Object.NewId();
				copy.go = g;
				if (copy is Behaviour) ((Behaviour)copy).enabledField = ((Behaviour)c).enabledField;
				g.components.Add(copy);
				map[c] = copy;
				Awaken(copy);
			}
			foreach (Transform t in src.transform.children) CloneTree(t.gameObject, map, false);
			return g;
		}

		// Copies the fields Unity serializes (public ones), remapping references into the copy.
		static void CopySerialized(object from, object to, Type type, Dictionary<Object, Object> map)
		{
			// Only public fields are copied. Private fields that Unity would copy because they
			// carry SerializeField keep here whatever the constructor gave them.
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly))
					if (!f.IsNotSerialized && !f.IsInitOnly) f.SetValue(to, CopyValue(f.GetValue(from), map));
		}

		static object CopyValue(object v, Dictionary<Object, Object> map)
		{
			if (v == null) return null;
			Object uo = v as Object;
			if (uo != null) { Object m; return map.TryGetValue(uo, out m) ? m : v; }
			Type type = v.GetType();
			if (type.IsArray)
			{
				Array a = (Array)((Array)v).Clone();
				for (int i = 0; i < a.Length; i++) a.SetValue(CopyValue(a.GetValue(i), map), i);
				return a;
			}
			if (v is IList && type.IsGenericType)
			{
				IList l = (IList)Activator.CreateInstance(type);
				foreach (object item in (IList)v) l.Add(CopyValue(item, map));
				return l;
			}
			if (!type.IsValueType && type != typeof(string) && type.IsSerializable)
			{
				object copy = Activator.CreateInstance(type, true);
				CopySerialized(v, copy, type, map);
				return copy;
			}
			return v;
		}

		static void RemapFields(object clone, Dictionary<Object, Object> map)
		{
			for (Type t = clone.GetType(); t != typeof(Object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					Object v = f.GetValue(clone) as Object, m;
					if (v != null && f.Name != "go" && map.TryGetValue(v, out m)) f.SetValue(clone, m);
				}
		}
	}

	public static class Time
	{
		public static float deltaTime { get; internal set; }
		/// <summary>
		/// Time.time is internal here, so scripts cannot read it as they can in Unity.
		/// </summary>
		internal static float time { get; set; }
		public static float fixedDeltaTime { get; set; }
		public static float maximumDeltaTime { get; set; }
		public static float realtimeSinceStartup { get; internal set; }
		public static float timeScale { get; set; }
		public static float timeSinceLevelLoad { get { return time - Engine.LevelLoadTime; } }
		public static int frameCount { get; internal set; }

		internal static void ResetInternal()
		{
			deltaTime = time = realtimeSinceStartup = 0;
			frameCount = 0;
			fixedDeltaTime = 0.02f;
			maximumDeltaTime = 1f / 3f;
			timeScale = 1;
		}
		static Time() { ResetInternal(); }
	}

	public enum ThreadPriority { Low = 0, Normal = 2 }
	public enum SystemLanguage { Chinese, English }
	public enum ScreenOrientation { LandscapeLeft = 3, LandscapeRight = 4 }

	public static class Application
	{
		// Host hooks: what the game asked to open, and whether it asked to quit.
		public static List<string> openedURLs = new List<string>();
		public static bool hasQuit;

		public static string loadedLevelName { get; internal set; }
		public static int loadedLevel { get; internal set; }
		public static int levelCount { get { return Engine.levels.Length; } }
		public static int targetFrameRate { get; set; }
		public static ThreadPriority backgroundLoadingPriority { get; set; }
		/// <summary>
		/// This is always English, while Unity reports the device's language.
		/// </summary>
		public static SystemLanguage systemLanguage { get { return SystemLanguage.English; } }
		// The anti-tamper check: it is available, and this build is not genuine.
		public static bool genuineCheckAvailable { get { return true; } }
		public static bool genuine { get { return false; } }

		public static string persistentDataPath
		{
			get
			{
				// The folder is taken from the GAME_DATA environment variable, or is "data" under
				// the working directory, and is created if missing. Unity instead gives a fixed
				// per-application folder of the platform.
				string path = Environment.GetEnvironmentVariable("GAME_DATA");
				path = Path.GetFullPath(string.IsNullOrEmpty(path) ? "data" : path);
				Directory.CreateDirectory(path);
				return path;
			}
		}

		public static void LoadLevel(string name) { Engine.RequestLoad(name); }
		public static AsyncOperation LoadLevelAsync(string levelName) { return Engine.RequestLoadAsync(levelName); }
		public static AsyncOperation LoadLevelAsync(int index) { return Engine.RequestLoadAsync(Engine.levels[index]); }
		/// <summary>
		/// Neither method does anything beyond the record: no URL is opened and the program keeps
		/// running, unlike Unity.
		/// </summary>
		public static void OpenURL(string url) { openedURLs.Add(url); }
		public static void Quit() { hasQuit = true; }

		internal static void ResetInternal()
		{
			openedURLs.Clear();
			hasQuit = false;
			loadedLevelName = "";
			loadedLevel = -1;
		}
	}

	// Key/value store kept in a file in persistentDataPath, written on every change.
	public static class PlayerPrefs
	{
		static Dictionary<string, object> values;

		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }

		static Dictionary<string, object> Values
		{
			get
			{
				if (values != null) return values;
				values = new Dictionary<string, object>();
				if (File.Exists(FilePath))
					foreach (string line in File.ReadAllLines(FilePath))
					{
						string[] p = line.Split('\t');
						if (p.Length != 3) continue;
						string key = Uri.UnescapeDataString(p[0]);
						if (p[1] == "i") values[key] = int.Parse(p[2]);
						else values[key] = float.Parse(p[2], System.Globalization.CultureInfo.InvariantCulture);
					}
				return values;
			}
		}

		static void Save()
		{
			// Save is private here and runs on every Set and Delete, rewriting the whole file each
			// time. Unity keeps changes in memory until the game quits or a script calls its
			// public PlayerPrefs.Save.
			File.WriteAllLines(FilePath, Values.Select(kv => Uri.EscapeDataString(kv.Key) + "\t" + (kv.Value is int ? "i" : "f") + "\t"
				+ Convert.ToString(kv.Value, System.Globalization.CultureInfo.InvariantCulture)));
		}

		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int defaultValue) { object v; return Values.TryGetValue(key, out v) && v is int ? (int)v : defaultValue; }
		public static float GetFloat(string key, float defaultValue) { object v; return Values.TryGetValue(key, out v) && v is float ? (float)v : defaultValue; }
		public static void SetInt(string key, int value) { Values[key] = value; Save(); }
		public static void SetFloat(string key, float value) { Values[key] = value; Save(); }
		public static void DeleteKey(string key) { Values.Remove(key); Save(); }
		public static void DeleteAll() { Values.Clear(); Save(); }

		// The file lasts across starts, as on a phone: only what is in memory is dropped and read again.
		internal static void ResetInternal() { values = null; }
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
		public static void LogError(object message) { Console.WriteLine("Error: " + message); }
	}

	public static class Screen
	{
		// Set by the host; 800x480 by default.
		public static int width { get; set; }
		/// <summary>
		/// Both width and height have public setters here, while in Unity they are read-only.
		/// </summary>
		public static int height { get; set; }
		public static ScreenOrientation orientation { get; set; }
		public static bool showCursor { get; set; }
		static Screen() { width = 800; height = 480; }
	}
}
