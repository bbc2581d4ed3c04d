// Stand-in for Unity's UnityEngine.Object: the base of every engine object (identity, lifetime, Instantiate, Destroy, Find).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		static int nextId;
		int id = ++nextId;
		string objName;
		internal bool destroyed;

		public virtual string name { get { return objName; } set { objName = value; } }
		public int GetInstanceID() { return id; }
		public override int GetHashCode() { return id; }
		public override bool Equals(object other) { return ReferenceEquals(this, other) || (other == null && destroyed); }
		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		static bool Dead(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
		public static bool operator ==(Object a, Object b)
		{
			if (ReferenceEquals(a, b)) return true;
			if (ReferenceEquals(a, null)) return b.destroyed;
			if (ReferenceEquals(b, null)) return a.destroyed;
			return false;
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return !Dead(o); }

		public static void Destroy(Object obj) { Destroy(obj, 0f); }
		public static void Destroy(Object obj, float t) { if (!Dead(obj)) Host.QueueDestroy(obj, t); }
		public static void DestroyImmediate(Object obj) { if (!Dead(obj)) Host.DestroyNow(obj); }
		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target is Component ? ((Component)target).gameObject : null);
			// This stub keeps the root game object of whatever object it is given, whereas Unity
			// applies DontDestroyOnLoad only to root game objects or to components on them, and
			// warns otherwise.
			if (go != null) go.transform.root.gameObject.keep = true;
		}

		public static Object Instantiate(Object original) { return Host.Clone(original, null, null); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Host.Clone(original, position, rotation); }
		public static T Instantiate<T>(T original) where T : Object { return (T)Host.Clone(original, null, null); }

		public static Object FindObjectOfType(Type type)
		{
			foreach (Object o in Host.LiveObjects(type)) return o;
			return null;
		}
		public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
		public static Object[] FindObjectsOfType(Type type) { return new List<Object>(Host.LiveObjects(type)).ToArray(); }
		public static T[] FindObjectsOfType<T>() where T : Object { return new List<Object>(Host.LiveObjects(typeof(T))).ConvertAll(o => (T)o).ToArray(); }

		// A copy with a new identity (used by Instantiate for objects other than GameObjects and components).
		internal Object CloneObject()
		{
			Object o = (Object)MemberwiseClone();
			o.id = ++nextId;
			o.destroyed = false;
			return o;
		}
	}

	[AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
}
