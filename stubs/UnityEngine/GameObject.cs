// Stand-in for Unity's UnityEngine.GameObject: named, tagged object holding components, active or not, found by name or tag.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool activeSelfValue = true;
		internal bool keep;	// DontDestroyOnLoad (set on the root)
		internal bool asset;	// a prefab template or an asset-like placeholder: not in the scene
		internal bool placeholder;	// stands in for missing art
		Transform t;

		/// <summary>
		/// Any string can be set here, unlike Unity, whose tag property throws for a tag that is
		/// not defined in the Tag Manager, so this stub accepts tags Unity would reject.
		/// </summary>
		public string tag = "Untagged";
		public int layer;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name, params Type[] components)
		{
			this.name = name;
			asset = Host.buildingAsset;
			t = new Transform();
			t.gameObject = this;
			this.components.Add(t);
			Host.Register(this);
			foreach (Type c in components) AddComponent(c);
		}

		public Transform transform { get { return t; } }
		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return activeSelfValue; } }
		public bool activeInHierarchy { get { return activeSelfValue && (t.parent == null || t.parent.gameObject.activeInHierarchy); } }
		public bool active { get { return activeInHierarchy; } set { SetActive(value); } }
		public bool isStatic { get; set; }
		public void SetActive(bool value) { Host.ChangeActive(this, () => activeSelfValue = value); }
		public void SetActiveRecursively(bool state) { Host.ChangeActive(this, () => SetAll(t, state)); }
		public void SetActiveRecursively(bool state, bool ignore) { SetActiveRecursively(state); }
		static void SetAll(Transform tr, bool state)
		{
			tr.gameObject.activeSelfValue = state;
			foreach (Transform c in tr.children) SetAll(c, state);
		}
		public bool CompareTag(string tag) { return this.tag == tag; }

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type componentType) { return Host.AddComponent(this, componentType); }
		public Component AddComponent(string className) { return AddComponent(Host.FindType(className)); }

		public T GetComponent<T>() where T : class { return GetComponent(typeof(T)) as T; }
		public Component GetComponent(Type type)
		{
			foreach (Component c in components) if (type.IsInstanceOfType(c) && !c.destroyed) return c;
			// Unlike Unity, whose GetComponent only looks and never adds a component, a
			// placeholder object that lacks the asked engine component gets a blank one added
			// through Host.ArtComponent, so later lookups find that same component.
			return placeholder ? Host.ArtComponent(this, type) : null;
		}
		public Component GetComponent(string type)
		{
			foreach (Component c in components) if (c.GetType().Name == type && !c.destroyed) return c;
			return null;
		}
		public T[] GetComponents<T>() where T : class { return Array.ConvertAll(GetComponents(typeof(T)), c => c as T); }
		public Component[] GetComponents(Type type) { return components.FindAll(c => type.IsInstanceOfType(c) && !c.destroyed).ToArray(); }
		public T GetComponentInChildren<T>() where T : class { return GetComponentInChildren(typeof(T)) as T; }
		public Component GetComponentInChildren(Type type)
		{
			if (!activeInHierarchy && !placeholder) return null;
			Component own = GetComponent(type);
			if (own != null) return own;
			foreach (Transform c in t.children)
			{
				Component found = c.gameObject.GetComponentInChildren(type);
				if (found != null) return found;
			}
			return null;
		}
		public T[] GetComponentsInChildren<T>() where T : class { return GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) where T : class { return Array.ConvertAll(GetComponentsInChildren(typeof(T), includeInactive), c => c as T); }
		public Component[] GetComponentsInChildren(Type type) { return GetComponentsInChildren(type, false); }
		public Component[] GetComponentsInChildren(Type type, bool includeInactive)
		{
			List<Component> list = new List<Component>();
			Collect(t, type, includeInactive, list);
			return list.ToArray();
		}
		static void Collect(Transform tr, Type type, bool includeInactive, List<Component> list)
		{
			if (!includeInactive && !tr.gameObject.activeSelfValue) return;
			list.AddRange(tr.gameObject.GetComponents(type));
			foreach (Transform c in tr.children) Collect(c, type, includeInactive, list);
		}

		public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			if (!(activeInHierarchy && Host.SendTo(this, methodName, value)) && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}
		public void BroadcastMessage(string methodName) { BroadcastMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void BroadcastMessage(string methodName, object parameter) { BroadcastMessage(methodName, parameter, SendMessageOptions.RequireReceiver); }
		public void BroadcastMessage(string methodName, SendMessageOptions options) { BroadcastMessage(methodName, null, options); }
		public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options)
		{
			if (!Broadcast(t, methodName, parameter) && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
		}
		static bool Broadcast(Transform tr, string methodName, object parameter)
		{
			if (!tr.gameObject.activeInHierarchy) return false;
			bool any = Host.SendTo(tr.gameObject, methodName, parameter);
			foreach (Transform c in tr.children.ToArray()) any |= Broadcast(c, methodName, parameter);
			return any;
		}
		public void SendMessageUpwards(string methodName, object value, SendMessageOptions options)
		{
			bool any = false;
			for (Transform p = t; p != null; p = p.parent) any |= Host.SendTo(p.gameObject, methodName, value);
			if (!any && options == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessageUpwards " + methodName + " has no receiver!");
		}

		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }
		public ParticleSystem particleSystem { get { return GetComponent<ParticleSystem>(); } }

		public static GameObject Find(string name)
		{
			if (name.Contains("/"))
			{
				string[] parts = name.TrimStart('/').Split(new char[] { '/' }, 2);
				foreach (GameObject g in Host.SceneObjects())
					if (g.t.parent == null && g.name == parts[0] && g.activeInHierarchy)
					{
						if (parts.Length == 1) return g;
						Transform c = g.t.Find(parts[1]);
						if (c != null && c.gameObject.activeInHierarchy) return c.gameObject;
					}
				return null;
			}
			foreach (GameObject g in Host.SceneObjects()) if (g.name == name && g.activeInHierarchy) return g;
			return null;
		}
		public static GameObject FindWithTag(string tag) { return FindGameObjectWithTag(tag); }
		public static GameObject FindGameObjectWithTag(string tag)
		{
			foreach (GameObject g in Host.SceneObjects()) if (g.tag == tag && g.activeInHierarchy) return g;
			return null;
		}
		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			List<GameObject> list = new List<GameObject>();
			foreach (GameObject g in Host.SceneObjects()) if (g.tag == tag && g.activeInHierarchy) list.Add(g);
			return list.ToArray();
		}
	}
}
