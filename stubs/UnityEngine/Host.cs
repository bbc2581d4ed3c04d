// Stand-in for the Unity player loop: the frame clock, scene loading through a registered builder, object lifetime,
// script messages found by reflection, Instantiate's copy and the placeholders for null inspector fields.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class Host
	{
		public const float FrameTime = 1f / 30f;
		// Real milliseconds a frame waits for running WWW requests to end before it goes on (0: no wait).
		public static int requestWait = 10000;
		// Every exception thrown by a script message, coroutine or Invoke (logged, as Unity does, and kept here for tests).
		public static readonly List<Exception> Exceptions = new List<Exception>();

		internal static bool buildingAsset;
		static readonly List<GameObject> objects = new List<GameObject>();
		static List<GameObject> built;
		static bool inFrame, loading;
		static string[] sceneNames = new string[0];
		static Action<int> sceneBuilder;
		static int pendingLoad = -1;
		static readonly List<KeyValuePair<int, AsyncOperation>> pendingAsync = new List<KeyValuePair<int, AsyncOperation>>();
		static readonly List<Timer> timers = new List<Timer>();
		static readonly List<KeyValuePair<Object, float>> toDestroy = new List<KeyValuePair<Object, float>>();
		static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
		static readonly Assembly engine = typeof(Object).Assembly;

		class Timer { public MonoBehaviour owner; public string method; public float at, repeat; }

		// Scenes: names by build index (the index of each is its place in the array); build(index) creates the scene's objects.
		public static void RegisterScenes(string[] names, Action<int> build) { sceneNames = names; sceneBuilder = build; }

		public static void RunFor(float seconds)
		{
			float end = Time.time + seconds - 1e-4f;
			do RunFrame(); while (Time.time < end);
		}

		public static void RunFrame()
		{
			inFrame = true;
			try
			{
				DestroyDue();	// what was destroyed between frames (a host's tap) is gone before this frame's Start
				// Unlike Unity, where a WWW request never holds up a frame, each frame here blocks
				// for up to requestWait real milliseconds.
				if (requestWait > 0) WWW.WaitForRequests(requestWait);
				// The clock moves on by the fixed FrameTime, not by the real time the frame took,
				// unlike Unity, where deltaTime follows the real frame time.
				Time.Advance(FrameTime);
				while (pendingAsync.Count > 0)
				{
					KeyValuePair<int, AsyncOperation> load = pendingAsync[0];
					pendingAsync.RemoveAt(0);
					LoadScene(load.Key);
					load.Value.done = true;
				}
				List<MonoBehaviour> scripts = ActiveScripts();
				foreach (MonoBehaviour b in scripts)
					if (!b.started && Runs(b)) { b.started = true; Call(b, "Start", null); }
				// Exactly one FixedUpdate runs per frame, on the same 1/30 s step as Update,
				// unlike Unity, which runs FixedUpdate on its own fixed timestep, zero or several
				// times in a frame.
				foreach (MonoBehaviour b in scripts) if (b.started && Runs(b)) Call(b, "FixedUpdate", null);
				Coroutine.Resume(Coroutine.FixedPhase);
				foreach (MonoBehaviour b in scripts) if (b.started && Runs(b)) Call(b, "Update", null);
				RunTimers();
				Coroutine.Resume(Coroutine.UpdatePhase);
				foreach (MonoBehaviour b in ActiveScripts())	// made during this frame: started before its end-of-frame coroutines, as in Unity (not if destroyed this frame)
					if (!b.started && Runs(b) && !toDestroy.Exists(d => (d.Key == b || d.Key == b.gameObject) && d.Value <= Time.time + 1e-4f)) { b.started = true; Call(b, "Start", null); }
				foreach (MonoBehaviour b in scripts) if (b.started && Runs(b)) Call(b, "LateUpdate", null);
				GUI.Pass(scripts, b => b.started && Runs(b));
				Coroutine.Resume(Coroutine.EndOfFramePhase);
				DestroyDue();
			}
			finally { inFrame = false; }
			if (pendingLoad >= 0) { int index = pendingLoad; pendingLoad = -1; LoadScene(index); }
		}

		static void DestroyDue()
		{
			for (int i = 0; i < toDestroy.Count; i++)
				if (toDestroy[i].Value <= Time.time + 1e-4f) { Object o = toDestroy[i].Key; toDestroy.RemoveAt(i--); DestroyNow(o); }
		}

		static bool Runs(MonoBehaviour b) { return !b.destroyed && b.enabledValue && b.gameObject.activeInHierarchy; }

		static List<MonoBehaviour> ActiveScripts()
		{
			List<MonoBehaviour> list = new List<MonoBehaviour>();
			foreach (GameObject g in objects.ToArray())
				if (g.activeInHierarchy)
					foreach (Component c in g.components) if (c is MonoBehaviour && c.awoken) list.Add((MonoBehaviour)c);
			return list;
		}

		// ---- scenes ----
		internal static int SceneIndex(string name) { return Array.IndexOf(sceneNames, name); }
		internal static string SceneName(int index) { return index >= 0 && index < sceneNames.Length ? sceneNames[index] : null; }

		internal static AsyncOperation RequestLoad(int index, bool async)
		{
			AsyncOperation op = new AsyncOperation();
			if (SceneName(index) == null) { if (index >= 0) Debug.LogError("Level '" + index + "' couldn't be loaded because it has not been added to the build settings."); op.done = true; return op; }
			if (async) pendingAsync.Add(new KeyValuePair<int, AsyncOperation>(index, op));
			else if (inFrame || loading) pendingLoad = index;
			else { LoadScene(index); op.done = true; }
			return op;
		}

		static void LoadScene(int index)
		{
			loading = true;
			try
			{
				foreach (GameObject g in objects.ToArray())
					if (!g.destroyed && g.transform.parent == null && !g.keep) DestroyNow(g);
				Application.loadedLevel = index;
				Application.loadedLevelName = sceneNames[index];
				built = new List<GameObject>();
				try { if (sceneBuilder != null) sceneBuilder(index); }
				catch (Exception e) { Report(e); }
				foreach (GameObject g in built.ToArray()) if (!g.placeholder) FillFields(g);
				List<GameObject> created = built;
				built = null;
				foreach (GameObject g in created) WakeObject(g);
				foreach (MonoBehaviour b in ActiveScripts()) Call(b, "OnLevelWasLoaded", index);
			}
			finally { loading = false; }
			if (pendingLoad >= 0 && !inFrame) { int next = pendingLoad; pendingLoad = -1; LoadScene(next); }
		}

		// The player quits: OnApplicationQuit to every script, then every object is destroyed (DontDestroyOnLoad ones too)
		// and pending loads, Invokes and destroys are dropped. The host calls it at the end; tests between runs.
		public static void Quit()
		{
			foreach (MonoBehaviour b in ActiveScripts()) Call(b, "OnApplicationQuit", null);
			foreach (GameObject g in objects.ToArray()) if (!g.destroyed && g.transform.parent == null) DestroyNow(g);
			pendingLoad = -1;
			pendingAsync.Clear();
			timers.Clear();
			toDestroy.Clear();
		}

		// ---- objects ----
		internal static void Register(GameObject g)
		{
			if (g.asset) return;
			objects.Add(g);
			if (built != null) built.Add(g);
		}

		internal static IEnumerable<GameObject> SceneObjects()
		{
			foreach (GameObject g in objects.ToArray()) if (!g.destroyed) yield return g;
		}

		internal static IEnumerable<Object> LiveObjects(Type type)
		{
			foreach (GameObject g in SceneObjects())
			{
				if (!g.activeInHierarchy) continue;
				if (type.IsInstanceOfType(g)) yield return g;
				foreach (Component c in g.components.ToArray()) if (type.IsInstanceOfType(c) && !c.destroyed) yield return c;
			}
		}

		static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();
		// A script type by name (full or short), searched in every loaded assembly.
		internal static Type FindType(string name)
		{
			Type found;
			if (types.TryGetValue(name, out found)) return found;
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
			{
				found = a.GetType(name, false);
				if (found != null) break;
				try { found = Array.Find(a.GetTypes(), x => x.Name == name && typeof(Component).IsAssignableFrom(x)); }
				catch (ReflectionTypeLoadException) { }
				if (found != null) break;
			}
			if (found != null) types[name] = found;
			return found;
		}

		internal static Component AddComponent(GameObject g, Type type)
		{
			if (type == null || !typeof(Component).IsAssignableFrom(type) || type.IsAbstract) { Debug.LogError("AddComponent: not a component type: " + type); return null; }
			if (type == typeof(Transform)) return g.transform;
			Component c = (Component)Activator.CreateInstance(type, true);
			c.gameObject = g;
			g.components.Add(c);
			if (!g.asset && (built == null || !built.Contains(g)) && g.activeInHierarchy) Wake(c);
			return c;
		}

		// Missing art asked for a component of the engine's own kind (renderer, particles, sound...): add a blank one.
		internal static Component ArtComponent(GameObject g, Type type)
		{
			if (type.Assembly != engine || type.IsAbstract || typeof(MonoBehaviour).IsAssignableFrom(type) || !typeof(Component).IsAssignableFrom(type) || type == typeof(Component) || type == typeof(Behaviour)) return null;
			return AddComponent(g, type);
		}

		static void Wake(Component c)
		{
			if (c.awoken || c.destroyed) return;
			c.awoken = true;
			Call(c, "Awake", null);
			if (c is Behaviour && ((Behaviour)c).enabledValue && !c.destroyed && c.gameObject.activeInHierarchy) Call(c, "OnEnable", null);
		}

		static void WakeObject(GameObject g)
		{
			if (g.destroyed || g.asset || !g.activeInHierarchy) return;
			foreach (Component c in g.components.ToArray()) Wake(c);
		}

		static void Subtree(Transform t, List<GameObject> list)
		{
			list.Add(t.gameObject);
			foreach (Transform c in t.children) Subtree(c, list);
		}

		internal static void ChangeActive(GameObject g, Action change)
		{
			List<GameObject> tree = new List<GameObject>();
			Subtree(g.transform, tree);
			bool[] before = tree.ConvertAll(x => x.activeInHierarchy).ToArray();
			change();
			if (g.asset || (built != null && built.Contains(g))) return;
			for (int i = 0; i < tree.Count; i++)
			{
				GameObject x = tree[i];
				if (x.destroyed || before[i] == x.activeInHierarchy) continue;
				foreach (Component c in x.components.ToArray())
				{
					if (x.activeInHierarchy != !before[i]) break;
					if (!before[i])
					{
						if (!c.awoken) Wake(c);
						else if (c is Behaviour && ((Behaviour)c).enabledValue) Call(c, "OnEnable", null);
					}
					else if (c.awoken && c is Behaviour)
					{
						if (((Behaviour)c).enabledValue) Call(c, "OnDisable", null);
						if (c is MonoBehaviour) Coroutine.Stop((MonoBehaviour)c, null, null);
					}
				}
			}
		}

		internal static void QueueDestroy(Object o, float delay) { toDestroy.Add(new KeyValuePair<Object, float>(o, Time.time + delay)); }

		internal static void DestroyNow(Object o)
		{
			if (o.destroyed) return;
			if (o is GameObject)
			{
				GameObject g = (GameObject)o;
				bool active = g.activeInHierarchy;
				List<GameObject> tree = new List<GameObject>();
				Subtree(g.transform, tree);
				if (g.transform.parent != null) g.transform.parent.children.Remove(g.transform);
				foreach (GameObject x in tree)
				{
					foreach (Component c in x.components.ToArray()) DestroyComponent(c, active && x.activeSelf);
					x.destroyed = true;
					objects.Remove(x);
				}
			}
			else if (o is Transform) Debug.LogError("Destroying the transform component is not permitted.");
			else if (o is Component)
			{
				Component c = (Component)o;
				DestroyComponent(c, c.gameObject.activeInHierarchy);
				c.gameObject.components.Remove(c);
			}
			else o.destroyed = true;
		}

		static void DestroyComponent(Component c, bool active)
		{
			if (c.destroyed) return;
			if (c.awoken)
			{
				if (active && c is Behaviour && ((Behaviour)c).enabledValue) Call(c, "OnDisable", null);
				Call(c, "OnDestroy", null);
			}
			c.destroyed = true;
			if (c is MonoBehaviour) { Coroutine.Stop((MonoBehaviour)c, null, null); CancelInvoke((MonoBehaviour)c, null); }
		}

		// ---- Instantiate ----
		internal static Object Clone(Object original, Vector3? position, Quaternion? rotation)
		{
			if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject root = original as GameObject ?? (original is Component ? ((Component)original).gameObject : null);
			if (root == null) { Object o = original.CloneObject(); o.name = original.name + "(Clone)"; return o; }
			Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			bool wasAsset = buildingAsset;
			buildingAsset = false;
			GameObject copy;
			try { copy = CopyTree(root, null, map); }
			finally { buildingAsset = wasAsset; }
			foreach (KeyValuePair<Object, Object> pair in map)
				if (pair.Key is Component && !(pair.Key is Transform)) CopyFields(pair.Key, pair.Value, map);
			copy.name = root.name + "(Clone)";
			if (position.HasValue) { copy.transform.position = position.Value; copy.transform.rotation = rotation.Value; }
			if (built == null)
			{
				List<GameObject> tree = new List<GameObject>();
				Subtree(copy.transform, tree);
				foreach (GameObject g in tree) WakeObject(g);
			}
			return map[original];
		}

		static GameObject CopyTree(GameObject src, Transform parent, Dictionary<Object, Object> map)
		{
			GameObject g = new GameObject(src.name);
			g.tag = src.tag;
			g.layer = src.layer;
			g.activeSelfValue = src.activeSelfValue;
			g.placeholder = src.placeholder;
			map[src] = g;
			map[src.transform] = g.transform;
			if (parent != null) g.transform.SetParent(parent, false);
			g.transform.localPosition = src.transform.localPosition;
			g.transform.localRotation = src.transform.localRotation;
			g.transform.localScale = src.transform.localScale;
			foreach (Component c in src.components)
			{
				if (c is Transform || c.destroyed) continue;
				Component n = (Component)Activator.CreateInstance(c.GetType(), true);
				n.gameObject = g;
				if (c is Behaviour) ((Behaviour)n).enabledValue = ((Behaviour)c).enabledValue;
				g.components.Add(n);
				map[c] = n;
			}
			foreach (Transform child in src.transform.children) CopyTree(child.gameObject, g.transform, map);
			return g;
		}

		static void CopyFields(object src, object dst, Dictionary<Object, Object> map)
		{
			for (Type k = src.GetType(); k != typeof(MonoBehaviour) && k != typeof(Behaviour) && k != typeof(Component); k = k.BaseType)
				foreach (FieldInfo f in k.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (k.Assembly == engine || Serialized(f)) f.SetValue(dst, CopyValue(f.GetValue(src), map, 0));
		}

		static bool Serialized(FieldInfo f)
		{
			if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false) || !(f.IsPublic || f.IsDefined(typeof(SerializeField), false))) return false;
			Type t = f.FieldType.IsArray ? f.FieldType.GetElementType() : f.FieldType.IsGenericType && f.FieldType.GetGenericTypeDefinition() == typeof(List<>) ? f.FieldType.GetGenericArguments()[0] : f.FieldType;
			return t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || (t.IsValueType && t.Assembly == engine)
				|| (t.IsDefined(typeof(SerializableAttribute), false) && !t.IsInterface && !typeof(Delegate).IsAssignableFrom(t) && !typeof(IDictionary).IsAssignableFrom(t) && !typeof(IEnumerable).IsAssignableFrom(t));
		}

		static object CopyValue(object v, Dictionary<Object, Object> map, int depth)
		{
			if (v == null || v is string || v.GetType().IsPrimitive || v.GetType().IsEnum || depth > 8) return v;
			if (v is Object) { Object mapped; return map.TryGetValue((Object)v, out mapped) ? mapped : v; }
			if (v is Array)
			{
				Array a = (Array)((Array)v).Clone();
				for (int i = 0; i < a.Length; i++) a.SetValue(CopyValue(a.GetValue(i), map, depth + 1), i);
				return a;
			}
			Type t = v.GetType();
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList list = (IList)Activator.CreateInstance(t);
				foreach (object x in (IList)v) list.Add(CopyValue(x, map, depth + 1));
				return list;
			}
			if (t.IsValueType || !t.IsDefined(typeof(SerializableAttribute), false) || t.Assembly == engine || v is Delegate || v is IEnumerable) return v;
			object copy = System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);
			for (Type k = t; k != null && k != typeof(object); k = k.BaseType)
				foreach (FieldInfo f in k.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					f.SetValue(copy, CopyValue(f.GetValue(v), map, depth + 1));
			return copy;
		}

		// ---- inspector placeholders ----
		// Gives every null public or [SerializeField] field of a UnityEngine.Object type on the scripts of root and its
		// children a blank object of that type, as Unity's loaded scene or prefab would hold (scene loads do it themselves).
		public static void FillInspectorFields(GameObject root)
		{
			List<GameObject> tree = new List<GameObject>();
			Subtree(root.transform, tree);
			foreach (GameObject g in tree) FillFields(g);
		}

		// As Unity's loaded objects have them: null serialized arrays, lists and strings empty, [Serializable] classes made,
		// and null inspector fields of an Object type holding a blank object of that type.
		static void FillFields(GameObject g)
		{
			foreach (Component c in g.components.ToArray())
			{
				if (c.GetType().Assembly == engine) continue;
				for (Type k = c.GetType(); k != typeof(MonoBehaviour) && k != typeof(Behaviour) && k != typeof(Component); k = k.BaseType)
					foreach (FieldInfo f in k.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						if (!Serialized(f) || !ReferenceEquals(f.GetValue(c), null)) continue;
						Type t = f.FieldType;
						if (t.IsArray) f.SetValue(c, Array.CreateInstance(t.GetElementType(), 0));
						else if (t == typeof(string)) f.SetValue(c, "");
						else if (!typeof(Object).IsAssignableFrom(t)) { if (!t.IsAbstract && t.GetConstructor(Type.EmptyTypes) != null) f.SetValue(c, Activator.CreateInstance(t)); }
						else if (!t.IsAbstract && t != typeof(Object) && t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour) && !f.IsDefined(typeof(HideInInspector), false))
							f.SetValue(c, Named(g, t, f.Name) ?? Placeholder(t, f.Name, g.asset));
					}
			}
		}

		// The Inspector's reference: an object of the same prefab, or of the scene being built, named like the field.
		static Object Named(GameObject g, Type t, string name)
		{
			Transform root = g.transform;
			while (root.parent != null) root = root.parent;
			List<GameObject> candidates = new List<GameObject>();
			Subtree(root, candidates);
			if (!g.asset && built != null) candidates.AddRange(built);
			foreach (GameObject o in candidates)
			{
				if (o.placeholder || !string.Equals(o.name, name, StringComparison.OrdinalIgnoreCase)) continue;
				if (t == typeof(GameObject)) return o;
				Component found = t == typeof(Transform) ? o.transform : o.GetComponent(t);
				if (found != null) return found;
			}
			return null;
		}

		internal static Object Placeholder(Type t, string name, bool asset)
		{
			bool was = buildingAsset;
			buildingAsset = asset;
			try
			{
				if (t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t))
				{
					GameObject g = new GameObject(name);
					g.placeholder = true;
					if (t == typeof(GameObject)) return g;
					return g.GetComponent(t) ?? g.AddComponent(t);
				}
				if (typeof(ScriptableObject).IsAssignableFrom(t)) return ScriptableObject.CreateInstance(t);
				Object o = (Object)Activator.CreateInstance(t, true);
				o.name = name;
				return o;
			}
			finally { buildingAsset = was; }
		}

		// ---- messages ----
		static MethodInfo FindMethod(Type type, string name, bool withArgument)
		{
			string key = type.FullName + "/" + name + "/" + withArgument;
			MethodInfo found;
			if (methods.TryGetValue(key, out found)) return found;
			MethodInfo none = null, one = null;
			for (Type k = type; k != null && k.Assembly != engine; k = k.BaseType)
				foreach (MethodInfo m in k.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (m.Name != name || m.IsGenericMethodDefinition) continue;
					int n = m.GetParameters().Length;
					if (n == 0 && none == null) none = m;
					if (n == 1 && one == null) one = m;
				}
			found = withArgument ? one ?? none : none ?? one;
			methods[key] = found;
			return found;
		}

		internal static bool HasMethod(Component c, string name) { return FindMethod(c.GetType(), name, false) != null; }

		// Calls a script's message method by name (private ones too); an IEnumerator it returns runs as a coroutine.
		internal static bool Call(Component c, string name, object argument)
		{
			if (FindMethod(c.GetType(), name, argument != null) == null) return false;
			CallMethod(c, name, argument, false);
			return true;
		}

		internal static object CallMethod(Component c, string name, object argument, bool raw)
		{
			MethodInfo m = FindMethod(c.GetType(), name, argument != null);
			if (m == null) return null;
			ParameterInfo[] ps = m.GetParameters();
			object[] args = ps.Length == 0 ? null : new object[] { argument == null && ps[0].ParameterType.IsValueType ? Activator.CreateInstance(ps[0].ParameterType) : argument };
			try
			{
				object result = m.Invoke(c, args);
				if (!raw && result is IEnumerator && c is MonoBehaviour) Coroutine.Start((MonoBehaviour)c, (IEnumerator)result, name);
				return result;
			}
			catch (TargetInvocationException e) { Report(e.InnerException); }
			catch (ArgumentException e) { Report(e); }
			return null;
		}

		internal static void Report(Exception e)
		{
			Exceptions.Add(e);
			Debug.LogException(e);
		}

		internal static bool SendTo(GameObject g, string name, object argument)
		{
			bool any = false;
			foreach (Component c in g.components.ToArray())
				if (c is MonoBehaviour && !c.destroyed && FindMethod(c.GetType(), name, argument != null) != null)
				{
					any = true;
					CallMethod(c, name, argument, false);
				}
			return any;
		}

		// ---- Invoke ----
		internal static void AddInvoke(MonoBehaviour b, string method, float time, float repeat)
		{
			timers.Add(new Timer { owner = b, method = method, at = Time.time + time, repeat = repeat });
		}

		internal static void CancelInvoke(MonoBehaviour b, string method) { timers.RemoveAll(t => t.owner == (object)b && (method == null || t.method == method)); }
		internal static bool IsInvoking(MonoBehaviour b, string method) { return timers.Exists(t => t.owner == (object)b && (method == null || t.method == method)); }

		static void RunTimers()
		{
			foreach (Timer t in timers.ToArray())
			{
				if (t.at > Time.time + 1e-4f || !timers.Contains(t)) continue;
				if (t.repeat > 0) t.at += t.repeat; else timers.Remove(t);
				if (t.owner.destroyed) { timers.Remove(t); continue; }
				if (!Call(t.owner, t.method, null)) Debug.LogError("Trying to Invoke method: " + t.owner.GetType().Name + "." + t.method + " couldn't be called.");
			}
		}
	}
}
