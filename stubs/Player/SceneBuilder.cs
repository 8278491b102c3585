// Stand-in for the Unity editor's scene files: helpers the scene builders use to create and wire scene objects in code.
using System;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Object = UnityEngine.Object;

public static class SceneBuilder
{
	public static T Add<T>(string objectName = null) where T : Component =>
		new GameObject(objectName ?? typeof(T).Name).AddComponent<T>();

	public static GameObject Child(GameObject parent, string name)
	{
		var child = new GameObject(name);
		child.transform.parent = parent.transform;
		return child;
	}

	/// <summary>
	/// Fills every null public field of an object type on the game's components in the current scene:
	/// a scene-wide controller/manager/helper is shared (found or created), anything else gets a placeholder
	/// named after the field. Inside an inactive template the placeholder is a child, so clones get their own.
	/// </summary>
	public static void Wire()
	{
		for (int done = 0; done < Runtime.objects.Count; done++)
		{
			var go = Runtime.objects[done];
			var root = go.transform;
			while (root.parent) root = root.parent;
			if (root.gameObject.kept) continue;
			foreach (var c in go.components.Where(c => c.GetType().Assembly == typeof(GameController).Assembly).ToList())
				foreach (var f in Object.Fields(c.GetType()).Where(f => typeof(Object).IsAssignableFrom(f.FieldType) && f.GetValue(c) is null))
					f.SetValue(c, Value(f.FieldType, f.Name, go.live ? null : root.gameObject));
		}
	}

	static object Value(Type type, string name, GameObject template)
	{
		if (type.IsAbstract) return null;
		if (typeof(Component).IsAssignableFrom(type) && type.Assembly != typeof(Component).Assembly && Regex.IsMatch(type.Name, "(Controll+er|Manager|Helper)$"))
			return (template ? template.GetComponentsInChildren(type, true).FirstOrDefault() : Object.FindObjectOfType(type))
				?? Placeholder(type.Name, template).AddComponent(type);
		if (type == typeof(GameObject)) return Placeholder(name, template);
		if (type == typeof(Transform)) return Placeholder(name, template).transform;
		if (typeof(Component).IsAssignableFrom(type)) return Placeholder(name, template).AddComponent(type);
		return type.GetConstructor(Type.EmptyTypes) is null ? null : Activator.CreateInstance(type);
	}

	static GameObject Placeholder(string name, GameObject template) => template ? Child(template, name) : new GameObject(name);
}
