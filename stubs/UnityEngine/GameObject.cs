// Stand-in for UnityEngine.GameObject: name, tag, layer, Unity 3 active flag, components and children.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool activeSelf = true, kept;
		public string tag = "Untagged";
		public int layer;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name)
		{
			this.name = name;
			Attach(new Transform());
			Runtime.objects.Add(this);
		}

		internal Component Attach(Component c)
		{
			c.go = this;
			components.Add(c);
			return c;
		}

		internal bool live => !destroyed && activeSelf && (transform.parent is null || transform.parent.gameObject.live);

		public GameObject gameObject => this;
		public Transform transform => (Transform)components[0];
		public Renderer renderer => GetComponent<Renderer>();
		public Camera camera => GetComponent<Camera>();
		public Collider collider => GetComponent<Collider>();
		public Rigidbody rigidbody => GetComponent<Rigidbody>();
		public NetworkView networkView => GetComponent<NetworkView>();

		public bool active
		{
			get => activeSelf;
			set { activeSelf = value; if (value) Runtime.Wake(this); }
		}

		public void SetActiveRecursively(bool state)
		{
			foreach (var t in Tree()) t.activeSelf = state;
			if (state) Runtime.Wake(this);
		}

		internal IEnumerable<GameObject> Tree() => new[] { this }.Concat(transform.children.ToList().SelectMany(c => c.gameObject.Tree()));

		public Component AddComponent(Type type)
		{
			var c = Attach((Component)Activator.CreateInstance(type, true));
			foreach (var f in Fields(type))
				if (f.GetValue(c) is null && (f.FieldType.IsArray || f.FieldType.IsGenericType && f.FieldType.GetGenericTypeDefinition() == typeof(List<>)))
					f.SetValue(c, f.FieldType.IsArray ? Array.CreateInstance(f.FieldType.GetElementType(), 0) : Activator.CreateInstance(f.FieldType));
			Runtime.Wake(this);
			return c;
		}
		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

		public Component GetComponent(Type type) => components.FirstOrDefault(type.IsInstanceOfType);
		public Component GetComponent(string type) => components.FirstOrDefault(c => c.GetType().Name == type);
		public T GetComponent<T>() where T : Component => (T)GetComponent(typeof(T));
		public Component[] GetComponentsInChildren(Type type, bool includeInactive = false) =>
			Tree().Where(g => includeInactive || g.live).SelectMany(g => g.components).Where(type.IsInstanceOfType).ToArray();
		public Component GetComponentInChildren(Type type) => GetComponentsInChildren(type).FirstOrDefault();
		public T GetComponentInChildren<T>() where T : Component => (T)GetComponentInChildren(typeof(T));
		public T[] GetComponentsInChildren<T>() where T : Component => GetComponentsInChildren(typeof(T)).Cast<T>().ToArray();

		public void SendMessage(string methodName) => SendMessage(methodName, null);
		/// <summary>
		/// The options argument is ignored in this stub, so a message that no component handles
		/// passes silently, unlike Unity, where RequireReceiver logs an error.
		/// </summary>
		public void SendMessage(string methodName, object value, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			foreach (var b in components.OfType<MonoBehaviour>().ToList()) Runtime.Message(b, methodName, value);
		}
	}

	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }
}
