// Stand-in for UnityEngine.Object: Unity null semantics, Instantiate (deep copy with remapping), Destroy, DontDestroyOnLoad, FindObjectOfType.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		internal bool destroyed;
		public virtual string name { get; set; }

		public static implicit operator bool(Object o) => !(o is null) && !o.destroyed;
		public static bool operator ==(Object a, Object b) => (a is null || a.destroyed) ? (b is null || b.destroyed) : ReferenceEquals(a, b);
		public static bool operator !=(Object a, Object b) => !(a == b);
		public override bool Equals(object o) => o is Object u ? this == u : o is null && destroyed;
		public override int GetHashCode() => base.GetHashCode();

		public static Object Instantiate(Object original) => Instantiate(original, null);
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => Instantiate(original, t => { t.position = position; t.rotation = rotation; });

		static Object Instantiate(Object original, Action<Transform> place)
		{
			var src = original as GameObject ?? ((Component)original).gameObject;
			var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			var copy = CloneTree(src, map);
			foreach (var pair in map) if (pair.Key is Component c) CopyFields(c, (Component)pair.Value, map);
			// The root copy is always made active in this stub, unlike Unity, where a clone of an
			// inactive object stays inactive.
			copy.activeSelf = true;
			place?.Invoke(copy.transform);
			Runtime.Wake(copy);
			return map[original];
		}

		static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map)
		{
			var go = new GameObject(map.Count == 0 ? src.name + "(Clone)" : src.name) { tag = src.tag, layer = src.layer, activeSelf = src.activeSelf };
			map[src] = go;
			map[src.transform] = go.transform;
			foreach (var c in src.components.Skip(1)) map[c] = go.Attach((Component)Activator.CreateInstance(c.GetType(), true));
			foreach (Transform child in src.transform) CloneTree(child.gameObject, map).transform.parent = go.transform;
			return go;
		}

		static readonly Dictionary<Type, FieldInfo[]> fields = new Dictionary<Type, FieldInfo[]>();
		internal static FieldInfo[] Fields(Type t)
		{
			if (!fields.TryGetValue(t, out var f))
				fields[t] = f = t.GetFields(BindingFlags.Public | BindingFlags.Instance).Where(x => !x.IsInitOnly && !x.IsNotSerialized && !typeof(Delegate).IsAssignableFrom(x.FieldType)).ToArray();
			return f;
		}

		static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
		{
			foreach (var f in Fields(from.GetType())) f.SetValue(to, Remap(f.GetValue(from), map));
		}

		static object Remap(object v, Dictionary<Object, Object> map)
		{
			switch (v)
			{
				case Object o: return map.TryGetValue(o, out var n) ? n : o;
				case Array a:
					var r = (Array)a.Clone();
					for (int i = 0; i < r.Length; i++) r.SetValue(Remap(a.GetValue(i), map), i);
					return r;
				case IList l when v.GetType().IsGenericType:
					var nl = (IList)Activator.CreateInstance(v.GetType());
					foreach (var x in l) nl.Add(Remap(x, map));
					return nl;
				default: return v;
			}
		}

		public static void Destroy(Object o)
		{
			if (o) Runtime.destroyQueue.Add(o);
		}

		public static void DontDestroyOnLoad(Object o)
		{
			var t = (o as GameObject ?? ((Component)o).gameObject).transform;
			while (!(t.parent is null)) t = t.parent;
			t.gameObject.kept = true;
		}

		public static Object FindObjectOfType(Type type) => Runtime.objects.Where(o => o.live).SelectMany(o => o.components).FirstOrDefault(type.IsInstanceOfType);
	}
}
