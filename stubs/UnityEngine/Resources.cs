// Stand-in for Unity's Resources, TextAsset and ScriptableObject: assets read from a Resources folder on disk,
// .prefab text files built into template objects, blank materials (.mat) and textures (.png), blank placeholders for missing art.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		internal byte[] data = new byte[0];
		public string text { get { return Encoding.UTF8.GetString(data).TrimStart('\uFEFF'); } }
		public byte[] bytes { get { return data; } }
		public override string ToString() { return text; }
	}

	public class ScriptableObject : Object
	{
		public static ScriptableObject CreateInstance(Type type) { ScriptableObject o = (ScriptableObject)Activator.CreateInstance(type, true); o.name = ""; return o; }
		public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }
	}

	public static class Resources
	{
		// The Resources folder; the host or a test may set it.
		public static string folder = Path.Combine(AppContext.BaseDirectory, "Resources");
		static readonly string[] textExtensions = { ".xml", ".txt", ".bytes", ".json", ".csv", ".html", ".htm" };
		static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

		public static Object Load(string path) { return Load(path, typeof(Object)); }
		public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
		public static Object Load(string path, Type type)
		{
			string key = folder + "|" + path + "|" + (type == typeof(GameObject) ? typeof(Object) : type).FullName;	// one prefab, asked for either way
			Object o;
			if (loaded.TryGetValue(key, out o) && o != null) return o;
			o = Find(path, type);
			if (o != null) loaded[key] = o;
			return o;
		}

		static Object Find(string path, Type type)
		{
			string file = Path.Combine(folder, path.Replace('/', Path.DirectorySeparatorChar));
			string name = Path.GetFileName(path);
			bool wantsObject = type == typeof(Object) || type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type);
			if (wantsObject && Exists(ref file, ".prefab"))
			{
				GameObject prefab = LoadPrefab(file + ".prefab", name);
				return typeof(Component).IsAssignableFrom(type) ? prefab.GetComponent(type) : prefab;
			}
			if (type == typeof(Object) || type == typeof(TextAsset))
				foreach (string ext in textExtensions)
					if (Exists(ref file, ext))
						return new TextAsset { name = name, data = File.ReadAllBytes(file + ext) };
			if ((type == typeof(Object) || typeof(ScriptableObject).IsAssignableFrom(type)) && Exists(ref file, ".asset"))
				return LoadAsset(file + ".asset", name);
			if (type.IsAssignableFrom(typeof(Material)) && Exists(ref file, ".mat"))	// a blank material: its name only
				return new Material((Shader)null) { name = name };
			if (type.IsAssignableFrom(typeof(Texture2D)) && Exists(ref file, ".png"))	// a blank texture, which knows its file
				return new Texture2D(2, 2) { name = name, file = path };
			if (type == typeof(TextAsset) || type.IsAbstract || typeof(ScriptableObject).IsAssignableFrom(type)) return null;
			// Missing art: a blank object of the kind asked for (a game object where no kind is named).
			return Host.Placeholder(type == typeof(Object) ? typeof(GameObject) : type, name, true);
		}

		// Unity's asset paths ignore case: where the exact file is missing, look for one whose path differs in case only.
		// A ScriptableObject asset in its plainest form: a first line that names its type, then one line per entry of a list
		// field, "<list>: <field>=<value>; <field>=<value>"; its lists start empty, as Unity loads them.
		static ScriptableObject LoadAsset(string file, string name)
		{
			string[] lines = File.ReadAllLines(file);
			ScriptableObject asset = ScriptableObject.CreateInstance(Host.FindType(lines[0].Trim()));
			asset.name = name;
			foreach (System.Reflection.FieldInfo f in asset.GetType().GetFields())
				if (f.GetValue(asset) == null && f.FieldType.IsGenericType && f.FieldType.GetGenericTypeDefinition() == typeof(List<>))
					f.SetValue(asset, Activator.CreateInstance(f.FieldType));
			for (int i = 1; i < lines.Length; i++)
			{
				int colon = lines[i].IndexOf(':');
				if (colon < 0) continue;
				IList list = (IList)asset.GetType().GetField(lines[i].Substring(0, colon).Trim()).GetValue(asset);
				object entry = Activator.CreateInstance(list.GetType().GetGenericArguments()[0]);
				foreach (string pair in lines[i].Substring(colon + 1).Split(';'))
				{
					System.Reflection.FieldInfo f = entry.GetType().GetField(pair.Split('=')[0].Trim());
					f.SetValue(entry, Convert.ChangeType(pair.Substring(pair.IndexOf('=') + 1).Trim(), f.FieldType, System.Globalization.CultureInfo.InvariantCulture));
				}
				list.Add(entry);
			}
			return asset;
		}

		static bool Exists(ref string file, string ext)
		{
			if (File.Exists(file + ext)) return true;
			string found = folder;
			foreach (string part in (file + ext).Substring(folder.Length).Split(new char[] { Path.DirectorySeparatorChar }, StringSplitOptions.RemoveEmptyEntries))
			{
				if (!Directory.Exists(found)) return false;
				found = Array.Find(Directory.GetFileSystemEntries(found), e => string.Equals(Path.GetFileName(e), part, StringComparison.OrdinalIgnoreCase));
				if (found == null) return false;
			}
			if (!File.Exists(found)) return false;
			file = found.Substring(0, found.Length - ext.Length);
			return true;
		}

		// A prefab file: one line per object, "<path in the prefab>: <Script>, <Script>", "." for the root.
		static GameObject LoadPrefab(string file, string name)
		{
			bool was = Host.buildingAsset;
			Host.buildingAsset = true;
			try
			{
				GameObject root = new GameObject(name);
				foreach (string raw in File.ReadAllLines(file))
				{
					string line = raw.Trim();
					if (line.Length == 0 || line.StartsWith("#")) continue;
					int colon = line.IndexOf(':');
					string objectPath = (colon < 0 ? line : line.Substring(0, colon)).Trim();
					Transform t = root.transform;
					if (objectPath != ".")
						foreach (string part in objectPath.Split('/'))
						{
							Transform child = t.Find(part);
							if (child == null) { child = new GameObject(part).transform; child.SetParent(t, false); }
							t = child;
						}
					if (colon < 0) continue;
					foreach (string script in line.Substring(colon + 1).Split(','))
					{
						if (script.Trim().Length == 0) continue;
						Type type = Host.FindType(script.Trim());
						if (type == null) Debug.LogError("Prefab " + file + ": no script " + script.Trim());
						else if (t.gameObject.GetComponent(type) == null || type.Assembly != typeof(Object).Assembly) t.gameObject.AddComponent(type);
					}
				}
				Host.FillInspectorFields(root);
				return root;
			}
			finally { Host.buildingAsset = was; }
		}

		public static Object[] LoadAll(string path) { return LoadAll(path, typeof(Object)); }
		public static Object[] LoadAll(string path, Type type)
		{
			List<Object> list = new List<Object>();
			string dir = Path.Combine(folder, path.Replace('/', Path.DirectorySeparatorChar));
			if (Directory.Exists(dir))
				foreach (string f in Directory.GetFiles(dir))
				{
					string p = path.TrimEnd('/') + "/" + Path.GetFileNameWithoutExtension(f);
					if (f.EndsWith(".prefab") || Array.IndexOf(textExtensions, Path.GetExtension(f)) >= 0)
					{
						Object o = Load(p, type);
						if (o != null && type.IsInstanceOfType(o)) list.Add(o);
					}
				}
			return list.ToArray();
		}

		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { done = true }; }
		public static void UnloadAsset(Object assetToUnload) { }
	}
}
