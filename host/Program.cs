// The start: plays the part of the Unity player. It loads scene 0, runs frames and reads the user's taps on standard input.
using System;
using System.IO;
using UnityEngine;

namespace Extraordinaries.Host
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			int i = Array.IndexOf(args, "--data");
			if (i >= 0 && i + 1 < args.Length)
				Application.persistentDataPath = Path.GetFullPath(args[i + 1]);
			int port = Array.IndexOf(args, "--port");	// the game server stand-in's port, instead of config.xml's
			if (port >= 0 && port + 1 < args.Length)
				Config.PortOverride = int.Parse(args[port + 1]);
			int tool = Array.IndexOf(args, "--tool");	// a developer tool: its script is put in every scene
			if (tool >= 0 && tool + 1 < args.Length)
				Scenes.Tool = args[tool + 1];
			int width = Array.IndexOf(args, "-screen-width"), height = Array.IndexOf(args, "-screen-height");	// the Unity player's screen size options
			if (width >= 0 && width + 1 < args.Length)
				Screen.width = int.Parse(args[width + 1]);
			if (height >= 0 && height + 1 < args.Length)
				Screen.height = int.Parse(args[height + 1]);
			Scenes.Start();
			Console.WriteLine("ready");
			string line;
			while ((line = Console.ReadLine()) != null && Run(line.Trim()))
				Console.WriteLine("ok");
			UnityEngine.Host.Quit();
			return 0;
		}

		// One user command; false on quit.
		public static bool Run(string line)
		{
			string[] words = line.Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0)
				return true;
			string arg = line.Substring(words[0].Length).Trim();
			switch (words[0])
			{
			case "quit":
				return false;
			case "wait":
				UnityEngine.Host.RunFor(float.Parse(arg, System.Globalization.CultureInfo.InvariantCulture));
				return true;
			case "trigger":
				SM_EVENTS e;
				if (!Enum.TryParse(arg, out e))
				{
					Console.WriteLine("no SM_EVENTS value " + arg);
					return true;
				}
				StateMachine.Trigger(e);
				break;
			case "tap":
				AutoSpriteControlBase control = Control<AutoSpriteControlBase>(arg);
				if (control != null && !control.Press())
					Console.WriteLine("takes no input now: " + arg);
				break;
			case "type":
				int space = arg.IndexOf(' ');
				UITextField field = Control<UITextField>(space < 0 ? arg : arg.Substring(0, space));
				if (field != null)
					field.Type(space < 0 ? "" : arg.Substring(space + 1));
				break;
			case "press":	// an OnGUI button, by its label ("Label[1]": the second of that label)
				int n;
				if (!GUI.Press(Scenes.Indexed(arg, out n), n))
					Console.WriteLine("no OnGUI button " + arg);
				break;
			case "enter":	// into an OnGUI text field, by its label or its number: "<label or number>=<text>"
				int eq = arg.IndexOf('=');
				string key = Scenes.Indexed(eq < 0 ? arg : arg.Substring(0, eq).Trim(), out n);
				int order;
				bool byOrder = int.TryParse(key, out order);
				if (!GUI.Type(byOrder ? null : key, byOrder ? order : n, eq < 0 ? "" : arg.Substring(eq + 1).Trim()))
					Console.WriteLine("no OnGUI text field " + key);
				break;
			case "texts":
				foreach (SpriteText text in UnityEngine.Object.FindObjectsOfType(typeof(SpriteText)))
					Console.WriteLine(Scenes.PathOf(text.transform) + ": " + text.Text);
				foreach (UITextField text in UnityEngine.Object.FindObjectsOfType(typeof(UITextField)))
					Console.WriteLine(Scenes.PathOf(text.transform) + ": " + text.Text);
				int fields = 0;	// what OnGUI drew in the last frame
				foreach (GUI.Drawn d in GUI.LastFrame)
					if (d.kind == "text field")
						Console.WriteLine(Scenes.PathOf(d.script.transform) + " text field " + fields++ + (d.label.Length > 0 ? " " + d.label : "") + ": " + d.text);
					else if (d.kind != "button")
						Console.WriteLine(Scenes.PathOf(d.script.transform) + " " + d.kind + ": " + d.text);
				return true;
			default:
				Console.WriteLine("commands: trigger <SM_EVENTS value>, tap <object path>, type <object path> <text>, press <label>, enter <label or number>=<text>, wait <seconds>, texts, quit");
				return true;
			}
			UnityEngine.Host.RunFor(0.1f);
			return true;
		}

		static T Control<T>(string path) where T : Component
		{
			Transform t = Scenes.Find(path);
			T control = t == null ? null : t.GetComponent<T>();
			if (control == null)
				Console.WriteLine("no " + typeof(T).Name + " at " + path);
			return control;
		}
	}
}
