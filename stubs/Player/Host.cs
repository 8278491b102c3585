// Stand-in for the Unity player's host side: registers the scene builders, runs frames and the typed commands.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine;

public class Host
{
	static readonly string[] BuildScenes = { "SplashScene", "MenuScene", "TransitionScene", "GameScene", "CountryRoadScene" };
	readonly bool _paced;
	readonly Stopwatch _clock = Stopwatch.StartNew();
	long _frames;
	bool _quit;
	/// <summary>Vehicles driving to the trigger they entered, with the frames left, so the peers' copies follow them.</summary>
	readonly Dictionary<Transform, (Vector3 to, int left)> _drives = new Dictionary<Transform, (Vector3, int)>();

	public List<string> Lines { get; } = new List<string>();
	public bool Quit => _quit || Runtime.QuitRequested;

	public Host(string startScene = "SplashScene", bool paced = false)
	{
		_paced = paced;
		Runtime.Reset();
		Runtime.Print = line => { Lines.Add(line); if (paced) Console.WriteLine(line); };
		var builders = typeof(Host).Assembly.GetTypes().Where(t => t.Name.EndsWith("Builder") && t.GetMethod("Build", BindingFlags.Public | BindingFlags.Static) != null)
			.ToDictionary(t => t.Name.Substring(0, t.Name.Length - "Builder".Length), t => (Action)t.GetMethod("Build").CreateDelegate(typeof(Action)));
		foreach (var name in BuildScenes.Concat(builders.Keys).Append(startScene).Distinct())
			Runtime.RegisterScene(name, builders.GetValueOrDefault(name));
		Application.LoadLevel(startScene);
		Frame();
	}

	public void Execute(string line)
	{
		var parts = line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
		if (parts.Length == 0) return;
		var arg = parts.Length > 1 ? parts[1] : null;
		switch (parts[0])
		{
			case "wait": Wait(float.Parse(arg, System.Globalization.CultureInfo.InvariantCulture)); return;
			case "tap": Tap(arg); break;
			case "set": Set(arg, parts.Length > 2 ? parts[2] : ""); break;
			case "click": Runtime.Click(); break;
			case "trigger": Touch(arg, parts.Length > 2 ? parts[2] : null, "OnTriggerEnter"); break;
			case "collide": Touch(arg, parts.Length > 2 ? parts[2] : null, "OnCollisionEnter"); break;
			case "button": Runtime.PressButton(line.Trim().Substring("button".Length).Trim()); break;
			case "quit": _quit = true; return;
			default: Runtime.Print("unknown command: " + line); return;
		}
		Frame();
	}

	public void Wait(float seconds)
	{
		for (int i = (int)Math.Round(seconds / Time.deltaTime); i > 0 && !Quit; i--) Frame();
	}

	void Frame()
	{
		foreach (var (t, (to, left)) in _drives.ToList())
			if (left == 0 || !t) _drives.Remove(t);
			else { t.position = Vector3.Lerp(t.position, to, 1f / left); _drives[t] = (to, left - 1); }
		Runtime.Frame();
		_frames++;
		if (!_paced) return;
		// Unpaced hosts run frames as fast as they can, unlike the Unity player's real-time loop;
		// paced ones sleep so that frame n ends no earlier than n × 20 ms after start, e.g. frame
		// 10 at 200 ms.
		var ahead = _frames * 20 - _clock.ElapsedMilliseconds;
		if (ahead > 0) Thread.Sleep((int)ahead);
	}

	static Component Active(string typeName)
	{
		var type = typeof(GameController).Assembly.GetType(typeName) ?? throw new ArgumentException("no component type " + typeName);
		return (Component)UnityEngine.Object.FindObjectOfType(type) ?? throw new InvalidOperationException("no active " + typeName);
	}

	static (Component, string) Member(string path)
	{
		var dot = path.IndexOf('.');
		return (Active(path.Substring(0, dot)), path.Substring(dot + 1));
	}

	void Tap(string path)
	{
		try
		{
			var (c, method) = Member(path);
			// A disabled button invokes nothing.
			if (Runtime.Objects.Select(o => o.GetComponent<UIButton>()).Any(b => b != null && b.scriptWithMethodToInvoke == c && b.methodToInvoke == method && !b.controlIsEnabled)) return;
			Runtime.Call(c, method);
		}
		catch (Exception e) { Runtime.Report(e); }
	}

	void Set(string path, string value)
	{
		try
		{
			var (c, field) = Member(path);
			object control = null;
			for (var t = c.GetType(); control is null && t != null; t = t.BaseType)
				control = t.GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)?.GetValue(c);
			switch (control)
			{
				case UITextField text: text.Text = value; break;
				case UISlider slider: slider.Value = float.Parse(value, System.Globalization.CultureInfo.InvariantCulture); break;
				case UIStateToggleBtn toggle: toggle.SetToggleState(int.Parse(value)); break;
				case UIRadioBtn radio: radio.Value = bool.Parse(value); break;
				case UIScrollList list: Runtime.Call(list, "SelectItem", int.Parse(value)); break;
				default: throw new InvalidOperationException($"{path} holds no EZ GUI control");
			}
		}
		catch (Exception e) { Runtime.Report(e); }
	}

	void Touch(string objectName, string vehicleName, string message)
	{
		var other = Named(objectName);
		var vehicle = vehicleName is null ? PlayerVehicle() : Named(vehicleName);
		if (!other || !vehicle) { Runtime.Print($"exception: ArgumentException: no object {(other ? vehicleName ?? "player vehicle" : objectName)}"); return; }
		// In Unity the physics engine sends OnTriggerEnter or OnCollisionEnter to both objects
		// when their colliders meet; here both messages are queued directly without any overlap
		// test, and for a trigger the vehicle is moved onto the other object over 25 frames.
		if (message == "OnTriggerEnter") _drives[vehicle.transform] = (other.transform.position, 25);
		Runtime.QueueMessage(vehicle, message, Contact(other, message));
		Runtime.QueueMessage(other, message, Contact(vehicle, message));
	}

	static object Contact(GameObject go, string message) =>
		message == "OnTriggerEnter" ? (object)(go.collider ?? (Collider)go.AddComponent(typeof(Collider))) : new Collision { gameObject = go };

	static GameObject Named(string name) => Runtime.Objects.OrderBy(o => !o.live).FirstOrDefault(o => o.name == name);

	static GameObject PlayerVehicle()
	{
		var game = Runtime.Find<GameController>();
		var player = game ? (VehicleController)typeof(GameController).GetField("_playerVehicleController", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(game) : null;
		return player ? player.gameObject : Runtime.Objects.FirstOrDefault(o => o.live && o.tag == "Player")
			?? Runtime.Objects.Where(o => o.live).Select(o => o.GetComponent<VehicleController>()).FirstOrDefault(v => v)?.gameObject;
	}
}
