// Stand-in for the Unity engine's player loop (Unity can't be had here). The host (example/ or tests/)
// registers the code that builds each scene, runs the frames and plays the mouse and touch screen:
// Engine.AddLevel, Engine.Frame, Engine.Run, Engine.Reset, Engine.Click, Engine.Press, Engine.Broadcast,
// Engine.SetLayerName.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		private static List<GameObject> objects = new List<GameObject>();
		private static List<Component> components = new List<Component>();
		private static Dictionary<string, Action> levels = new Dictionary<string, Action>();
		private static Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
		private static string pendingLevel;
		private static bool inFrame;
		private static double fixedTime;
		internal static bool building;

		public static void AddLevel(string name, Action build)
		{
			levels[name] = build;
		}

		public static void SetLayerName(int layer, string name)
		{
			LayerMask.names[layer] = name;
		}

		// One frame: the fixed steps for the scaled time gone by, then Update, OnGUI (layout, repaint) and a pending level load
		public static void Frame(float seconds)
		{
			inFrame = true;
			Input.NextFrame();
			fixedTime += seconds * Time.timeScale;
			while(fixedTime >= Time.fixedDeltaTime - 1e-6)
			{
				fixedTime -= Time.fixedDeltaTime;
				Time.deltaTime = Time.fixedDeltaTime;
				RunStarts();
				Each("FixedUpdate");
				Physics.Step(Time.fixedDeltaTime);
			}
			Time.deltaTime = seconds * Time.timeScale;
			RunStarts();
			Each("Update");
			foreach(EventType type in new EventType[] { EventType.Layout, EventType.Repaint })
			{
				Event.current = new Event { type = type };
				Each("OnGUI");
			}
			inFrame = false;
			if(pendingLevel != null)
			{
				string level = pendingLevel;
				pendingLevel = null;
				Load(level);
			}
			Compact();

			// What became live in this frame starts now, before the host's next input
			RunStarts();
		}

		public static void Run(float seconds)
		{
			int frames = (int)Math.Round(seconds * 60.0);
			for(int i = 0; i < frames; i++)
			{
				Frame(1.0f / 60.0f);
			}
		}

		// A fresh start: no objects, no pending load, time scale 1, no input, preferences read again
		public static void Reset()
		{
			foreach(GameObject go in objects) go.destroyed = true;
			foreach(Component c in components) c.destroyed = true;
			objects.Clear();
			components.Clear();
			pendingLevel = null;
			fixedTime = 0.0;
			Time.timeScale = 1.0f;
			Input.Clear();
			PlayerPrefs.Forget();
			Physics.Clear();
			Application.loadedLevelName = string.Empty;
		}

		// The mouse or the touch screen on an object: it takes it when live and its collider, if any, is on
		public static void Click(GameObject go)
		{
			if(Takes(go)) Send(go, "OnClick", new object[0]);
		}

		public static void Press(GameObject go, bool pressed)
		{
			if(Takes(go)) Send(go, "OnPress", new object[] { pressed });
		}

		private static bool Takes(GameObject go)
		{
			return go != null && go.Live && (go.collider == null || go.collider.enabled);
		}

		// A message to every live script, as the player sends OnApplicationPause and OnApplicationQuit
		public static void Broadcast(string message, params object[] args)
		{
			foreach(Component c in Components())
			{
				if(c.gameObject.Live) Call(c, message, args);
			}
		}

		internal static void LoadLevel(string name)
		{
			if(!levels.ContainsKey(name))
			{
				Debug.LogError("Level '" + name + "' couldn't be loaded because it has not been added to the build settings.");
				return;
			}
			if(inFrame)
			{
				pendingLevel = name;
			}
			else
			{
				Load(name);
			}
		}

		private static void Load(string name)
		{
			foreach(GameObject go in objects.ToArray())
			{
				if(go.transform.parent == null && !go.keptOnLoad) Drop(go);
			}
			Compact();
			Application.loadedLevelName = name;
			int first = components.Count;
			building = true;
			try
			{
				levels[name]();
			}
			finally
			{
				building = false;
			}
			// As a loaded scene does, every object wakes once all of them hold their fields
			for(int i = first; i < components.Count; i++)
			{
				Sync(components[i]);
			}
		}

		internal static void Register(GameObject go)
		{
			objects.Add(go);
		}

		internal static void Register(Component c)
		{
			components.Add(c);
			Sync(c);
		}

		internal static List<Component> Components()
		{
			List<Component> list = new List<Component>(components.Count);
			foreach(Component c in components)
			{
				if(!c.destroyed) list.Add(c);
			}
			return list;
		}

		internal static List<GameObject> Objects()
		{
			return objects.FindAll(go => !go.destroyed);
		}

		internal static void Drop(GameObject go)
		{
			go.destroyed = true;
			foreach(Component c in go.components) c.destroyed = true;
			foreach(Transform child in go.transform) Drop(child.gameObject);
		}

		private static void Compact()
		{
			objects.RemoveAll(go => go.destroyed);
			components.RemoveAll(c => c.destroyed);
		}

		// Brings an object and all below it up to date: Awake once live, OnEnable / OnDisable as they start or stop running
		internal static void Sync(GameObject go)
		{
			foreach(Component c in go.components.ToArray()) Sync(c);
			foreach(Transform child in go.transform) Sync(child.gameObject);
		}

		internal static void Sync(Component c)
		{
			if(building || c.destroyed || !(c is MonoBehaviour)) return;
			if(!c.awoken && c.gameObject.Live)
			{
				c.awoken = true;
				Call(c, "Awake");
			}
			bool running = c.Running;
			if(running && !c.enabledSeen)
			{
				c.enabledSeen = true;
				Call(c, "OnEnable");
			}
			else if(!running && c.enabledSeen)
			{
				c.enabledSeen = false;
				Call(c, "OnDisable");
			}
		}

		// Start once, before the first FixedUpdate or Update, in the order the components were created
		private static void RunStarts()
		{
			for(int i = 0; i < components.Count; i++)
			{
				Component c = components[i];
				if(!c.started && c is MonoBehaviour && c.Running)
				{
					c.started = true;
					Call(c, "Start");
				}
			}
		}

		private static void Each(string message)
		{
			int count = components.Count;
			for(int i = 0; i < count; i++)
			{
				Component c = components[i];
				if(c.started && c.Running) Call(c, message);
			}
		}

		internal static void Send(GameObject go, string message, object[] args)
		{
			foreach(Component c in go.components.ToArray())
			{
				if(!c.destroyed) Call(c, message, args);
			}
		}

		// Calls a message on a script: a method of that name, public or private, the most derived first
		internal static void Call(Component c, string message, params object[] args)
		{
			if(!(c is MonoBehaviour)) return;
			Type type = c.GetType();
			string key = type.FullName + "." + message + "/" + args.Length;
			MethodInfo method;
			if(!methods.TryGetValue(key, out method))
			{
				for(Type t = type; method == null && t != typeof(MonoBehaviour); t = t.BaseType)
				{
					foreach(MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						if(m.Name == message && m.GetParameters().Length == args.Length) method = m;
					}
				}
				methods[key] = method;
			}
			if(method == null) return;
			try
			{
				method.Invoke(c, args);
			}
			catch(TargetInvocationException e)
			{
				// As the player does, a script's exception is logged and the frame goes on
				Debug.LogError(e.InnerException.ToString());
			}
		}
	}
}
