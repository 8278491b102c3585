// Stand-in for the Unity player loop: simulated clock, scenes, lifecycle messages, queues, and the host's hooks.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Runtime
	{
		public static Action<string> Print = Console.WriteLine;
		public static bool QuitRequested;
		public static IEnumerable<GameObject> Objects => objects.ToList();
		public static T Find<T>() where T : Component => (T)Object.FindObjectOfType(typeof(T));

		internal const float Step = 0.02f;
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<Object> destroyQueue = new List<Object>();
		internal static readonly List<Coroutine> routines = new List<Coroutine>();
		internal static readonly List<(double due, MonoBehaviour target, string method)> invokes = new List<(double, MonoBehaviour, string)>();
		static readonly List<(int frame, GameObject target, string method, object arg)> physics = new List<(int, GameObject, string, object)>();
		static readonly ConcurrentQueue<(int frame, string target, string method, string arg)> native = new ConcurrentQueue<(int, string, string, string)>();
		static readonly List<MonoBehaviour> toStart = new List<MonoBehaviour>();
		static readonly Dictionary<string, (int index, Action build)> scenes = new Dictionary<string, (int, Action)>();
		static readonly Dictionary<string, int> buildIndex = new Dictionary<string, int> { ["SplashScene"] = 0, ["MenuScene"] = 1, ["TransitionScene"] = 2, ["GameScene"] = 3, ["CountryRoadScene"] = 4 };
		internal static HashSet<string> pressed = new HashSet<string>(), pressing = new HashSet<string>();
		internal static string pendingLevel;
		internal static double clock;
		internal static int frame;
		internal static bool building, mouseDown, clicked, loadedOnce;

		public static void RegisterScene(string name, Action build) =>
			scenes[name] = (buildIndex.TryGetValue(name, out var i) ? i : scenes.Values.Select(s => s.index).Append(4).Max() + 1, build);

		public static void Reset()
		{
			foreach (var l in new IList[] { objects, destroyQueue, routines, invokes, physics, toStart }) l.Clear();
			native.Clear();
			Network.Shutdown();
			scenes.Clear();
			pressed.Clear();
			pressing.Clear();
			GUI.labels.Clear();
			pendingLevel = null;
			clock = frame = 0;
			building = mouseDown = clicked = loadedOnce = QuitRequested = false;
			Application.loadedLevel = -1;
		}

		public static void Click() => clicked = true;
		public static void PressButton(string label) => pressing.Add(label);
		public static void QueueMessage(GameObject target, string method, object arg) => physics.Add((frame, target, method, arg));
		public static void SendNativeMessage(string objectName, string method, string arg) => native.Enqueue((frame, objectName, method, arg));

		public static void Frame()
		{
			frame++;
			// The clock moves by exactly Step each frame, so FixedUpdate runs once per frame,
			// while Unity may run it zero or several times depending on elapsed time.
			clock += Step;
			mouseDown = clicked;
			clicked = false;
			(pressed, pressing) = (pressing, pressed);
			if (pendingLevel != null) Load();
			foreach (var b in toStart.ToList())
				if (b.destroyed) toStart.Remove(b);
				else if (b.live) { toStart.Remove(b); b.started = true; Message(b, "Start"); }
			Each("FixedUpdate");
			foreach (var m in physics.Where(m => m.frame < frame).ToList())
			{
				physics.Remove(m);
				if (m.target) m.target.SendMessage(m.method, m.arg);
			}
			while (native.TryPeek(out var n) && n.frame < frame && native.TryDequeue(out n))
				objects.FirstOrDefault(o => o.live && o.name == n.target)?.SendMessage(n.method, n.arg);
			Network.Deliver();
			Each("Update");
			foreach (var c in routines.ToList())
			{
				if (!c.done && (c.owner.destroyed || !c.owner.go.live)) c.done = true;
				if (!c.done && c.Ready()) c.Step();
			}
			routines.RemoveAll(c => c.done);
			foreach (var i in invokes.Where(i => clock >= i.due - 1e-6).ToList())
			{
				invokes.Remove(i);
				if (i.target) Call(i.target, i.method);
			}
			// No LateUpdate pass is made in this loop, so a LateUpdate method is never called,
			// unlike Unity, which calls it after Update.
			Each("OnGUI");
			pressed.Clear();
			while (destroyQueue.Count > 0)
			{
				var o = destroyQueue[0];
				destroyQueue.RemoveAt(0);
				DestroyNow(o);
			}
		}

		static void Load()
		{
			var name = pendingLevel;
			pendingLevel = null;
			if (!scenes.TryGetValue(name, out var scene)) { Print($"exception: ArgumentException: Level '{name}' is not in the build"); return; }
			foreach (var go in objects.Where(o => o.transform.parent is null && !o.kept).ToList()) DestroyNow(go);
			Application.loadedLevel = scene.index;
			Print("scene " + name);
			building = true;
			try { scene.build?.Invoke(); }
			catch (Exception e) { Report(e); }
			building = false;
			foreach (var go in objects.Where(o => o.transform.parent is null).ToList()) Wake(go);
			if (loadedOnce) Each("OnLevelWasLoaded", true, scene.index);
			loadedOnce = true;
		}

		static void Each(string method, bool awoken = false, params object[] args)
		{
			foreach (var b in objects.Where(o => o.live).SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList())
				if (b.live && (awoken ? b.awoken : b.started)) Message(b, method, args);
		}

		internal static void Wake(GameObject go)
		{
			if (building || !go.live) return;
			foreach (var b in go.GetComponentsInChildren(typeof(MonoBehaviour)).Cast<MonoBehaviour>())
				if (!b.awoken && b.go.live)
				{
					b.awoken = true;
					toStart.Add(b);
					// Only Awake is sent here; Unity follows it with OnEnable on an enabled
					// behaviour, and this loop sends neither OnEnable nor OnDisable.
					Message(b, "Awake");
				}
		}

		static void DestroyNow(Object o)
		{
			if (o.destroyed) return;
			if (o is Component c) { Gone(c); c.go.components.Remove(c); return; }
			var go = (GameObject)o;
			foreach (var t in go.transform.children.ToList()) DestroyNow(t.gameObject);
			foreach (var k in go.components) Gone(k);
			go.destroyed = true;
			go.transform.parent = null;
			objects.Remove(go);
		}

		static void Gone(Component c)
		{
			if (c is MonoBehaviour b && b.awoken) Message(b, "OnDestroy");
			c.destroyed = true;
		}

		/// <summary>Calls a lifecycle or message method; an IEnumerator result is started as a coroutine.</summary>
		internal static void Message(MonoBehaviour b, string method, params object[] args)
		{
			if (Call(b, method, args) is IEnumerator e) b.StartCoroutine(e);
		}

		static readonly Dictionary<(Type, string), MethodInfo[]> methods = new Dictionary<(Type, string), MethodInfo[]>();

		/// <summary>Calls a method by name (private too, base classes too), filling missing arguments with defaults; reports exceptions.</summary>
		public static object Call(object target, string method, params object[] args)
		{
			var type = target.GetType();
			if (!methods.TryGetValue((type, method), out var found))
			{
				var l = new List<MethodInfo>();
				for (var t = type; t != null && t.Assembly != typeof(Runtime).Assembly; t = t.BaseType)
					l.AddRange(t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).Where(m => m.Name == method));
				methods[(type, method)] = found = l.ToArray();
			}
			var mi = found.FirstOrDefault(m => m.GetParameters().Length == args.Length) ?? found.FirstOrDefault();
			if (mi is null) return null;
			var ps = mi.GetParameters();
			var a = ps.Select((p, i) => i < args.Length ? args[i] : p.HasDefaultValue ? p.DefaultValue : Default(p.ParameterType)).ToArray();
			try { return mi.Invoke(target, a); }
			catch (Exception e) { Report(e); return null; }
		}

		static object Default(Type t)
		{
			if (t.IsByRef) t = t.GetElementType();
			return t.IsValueType ? Activator.CreateInstance(t) : null;
		}

		/// <summary>Prints an exception as "exception: Type: message at Method (File:line)".</summary>
		public static void Report(Exception e)
		{
			while (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
			var f = new StackTrace(e, true).GetFrame(0);
			var m = f?.GetMethod();
			var at = m is null ? "?" : $"{m.DeclaringType?.Name}.{m.Name}" + (f.GetFileLineNumber() > 0 ? $" ({Path.GetFileName(f.GetFileName())}:{f.GetFileLineNumber()})" : "");
			Print($"exception: {e.GetType().Name}: {e.Message} at {at}");
		}
	}
}
