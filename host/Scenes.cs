// The scenes of the game as the player builds them: no scene files exist, so each scene is a list of the objects that
// its scripts look up by name, tag or type, one line each: "<path>[#<tag>]: <Script>, <Script>(<field>=<object path>)[ > <object path>.<method>]".
// As the Inspector did: "(field=path)" sets a script's reference (one named like the field is found by the stand-in itself;
// an array field gets the children of the object at the path; a number or enum field the value written),
// and the part after ">" wires an EZ GUI control's methodToInvoke to the script of that object that has the method
// (a method that takes the control is added as its value-changed delegate).
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace Extraordinaries.Host
{
	public static partial class Scenes
	{
		// Every scene holds a StateMachineUnityHook first (its Awake hands the scene to the state machine), a camera and the menu buttons' controller.
		static readonly string[] common = { "StateMachineUnityHook: StateMachineUnityHook", "Main Camera#MainCamera: Camera, iPadCameraAdjust",
			"GlobalUIController#GlobalUIController: GlobalUIController" };

		static readonly Dictionary<STATES, string[]> scenes = new Dictionary<STATES, string[]>
		{
			{ STATES.Splash, new[] { "Splash: ScriptSplash" } },
			{ STATES.LoginScreen, new[] {
				"LoginMenu: LoginMenu, LoginHandler", "LoginMenu/TextFieldAccountName: UITextField", "LoginMenu/TextFieldPassword: UITextField",
				"LoginMenu/ToggleRememberMe: UIStateToggleBtn", "LoginMenu/LoginRegisterButton: UIButton > LoginMenu.LoginPressed",
				"LoginMenu/FacebookLoginButton: UIButton", "LoginMenu/PlayOfflineGameButton: UIButton" } },
			{ STATES.MainGame, mainGame },
			{ STATES.LoadingScreen, new string[0] },
		};

		// Registers the scenes in STATES order and loads scene 0, as the player does at launch.
		public static void Start()
		{
			foreach (KeyValuePair<STATES, string[]> menu in menus)
				scenes[menu.Key] = menu.Value;
			string[] names = new string[scenes.Count];
			foreach (STATES s in scenes.Keys)
				names[(int)s] = s.ToString();
			UnityEngine.Host.RegisterScenes(names, Build);
			LinkXPManager();
			LinkAudioManager();
			LinkAccountPrefabs();
			Application.LoadLevel(0);
		}

		static void Build(int index)
		{
			wires.Clear();
			fields.Clear();
			foreach (string line in common)
				Add(line);
			foreach (string line in scenes[(STATES)index])
				Add(line);
			if (Tool != null)
				Add(Tool.Split('(')[0] + ": " + Tool);
			foreach (KeyValuePair<Component, string> field in fields)
			{
				string[] set = field.Value.Split('=');
				FieldInfo f = field.Key.GetType().GetField(set[0].Trim(), BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
				string value = set[1].Trim();
				if (f.FieldType.IsValueType || f.FieldType == typeof(string))	// a number, flag, enum value or text
					f.SetValue(field.Key, f.FieldType.IsEnum ? Enum.Parse(f.FieldType, value) : Convert.ChangeType(value, f.FieldType, System.Globalization.CultureInfo.InvariantCulture));
				else if (f.FieldType.IsArray)	// an array: the children of the object at the path, in order
				{
					Transform parent = Find(value);
					Array items = Array.CreateInstance(f.FieldType.GetElementType(), parent.childCount);
					for (int i = 0; i < items.Length; i++)
						items.SetValue(Reference(parent.GetChild(i), f.FieldType.GetElementType()), i);
					f.SetValue(field.Key, items);
				}
				else
					f.SetValue(field.Key, Reference(Find(value), f.FieldType));
			}
			foreach (KeyValuePair<Component, string> wire in wires)
			{
				int dot = wire.Value.LastIndexOf('.');
				Transform target = Find(wire.Value.Substring(0, dot));
				AutoSpriteControlBase control = (AutoSpriteControlBase)wire.Key;
				control.methodToInvoke = wire.Value.Substring(dot + 1);
				foreach (MonoBehaviour script in target.GetComponents<MonoBehaviour>())
				{
					MethodInfo m = script.GetType().GetMethod(control.methodToInvoke, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
					EZValueChangedDelegate handler = m == null ? null : (EZValueChangedDelegate)Delegate.CreateDelegate(typeof(EZValueChangedDelegate), script, m, false);
					if (handler != null)	// a method that takes the control: its value-changed delegate, as the code adds to list items
						control.AddValueChangedDelegate(handler);
					else if (m != null)
						control.scriptWithMethodToInvoke = script;
				}
			}
			AfterBuild((STATES)index);
		}

		// The host's --tool option: a developer tool's script, held by an object of its name in every scene; "Script(field=value;...)" sets its Inspector fields.
		public static string Tool;

		static object Reference(Transform target, Type type)
		{
			return type == typeof(GameObject) ? (object)target.gameObject : target.GetComponent(type);
		}

		static readonly List<KeyValuePair<Component, string>> wires = new List<KeyValuePair<Component, string>>();
		static readonly List<KeyValuePair<Component, string>> fields = new List<KeyValuePair<Component, string>>();

		static void Add(string line)
		{
			string[] parts = line.Split(':');
			string[] wire = (parts.Length > 1 ? parts[1] : "").Split('>');
			string[] name = parts[0].Trim().Split('#');
			Transform t = Make(name[0]);
			if (name.Length > 1)
				t.gameObject.tag = name[1];
			foreach (string entry in wire[0].Split(','))
				if (entry.Trim().Length > 0)
				{
					string[] script = entry.Split('(', ')');
					string type = script[0].Trim();
					Component c = t.gameObject.AddComponent(Type.GetType(type + ", Extraordinaries") ?? Type.GetType("Extraordinaries.Host." + type)
						?? Type.GetType("UnityEngine." + type + ", UnityEngine", true));
					if (c is AutoSpriteControlBase && wire.Length > 1)
						wires.Add(new KeyValuePair<Component, string>(c, wire[1].Trim()));
					if (script.Length > 1)
						foreach (string field in script[1].Split(';'))
							fields.Add(new KeyValuePair<Component, string>(c, field));
				}
		}

		static Transform Make(string path)
		{
			Transform t = Find(path);
			if (t != null)
				return t;
			int slash = path.LastIndexOf('/');
			t = new GameObject(path.Substring(slash + 1)).transform;
			if (slash > 0)
				t.parent = Make(path.Substring(0, slash));
			return t;
		}

		// An object by its path from the scene's root: "Root/Child/Child"; "Child[2]" is the third child of that name (a list's items).
		public static Transform Find(string path)
		{
			string[] steps = path.Split('/');
			GameObject root = GameObject.Find(steps[0]);
			Transform t = root == null ? null : root.transform;
			for (int i = 1; i < steps.Length && t != null; i++)
			{
				int n;
				string name = Indexed(steps[i], out n);
				Transform parent = t;
				t = null;
				foreach (Transform child in parent)
					if (child.name == name && n-- == 0)
					{
						t = child;
						break;
					}
			}
			return t;
		}

		// "Name[2]": the name, and in n the index among same-named ones (0 without brackets).
		public static string Indexed(string name, out int n)
		{
			int open = name.LastIndexOf('[');
			bool indexed = open > 0 && name.EndsWith("]");
			n = indexed ? int.Parse(name.Substring(open + 1, name.Length - open - 2)) : 0;
			return indexed ? name.Substring(0, open) : name;
		}

		public static string PathOf(Transform t)
		{
			if (t.parent == null)
				return t.name;
			int same = 0, index = 0;
			foreach (Transform sibling in t.parent)
				if (sibling.name == t.name)
				{
					if (sibling == t)
						index = same;
					same++;
				}
			return PathOf(t.parent) + "/" + t.name + (same > 1 ? "[" + index + "]" : "");
		}
	}
}
