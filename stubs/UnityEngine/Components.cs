// Stand-in for the engine's built-in components and assets: plain data holders, Transform hierarchy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject go;
		public GameObject gameObject => go;
		public Transform transform => go.transform;
		public override string name { get => go.name; set => go.name = value; }
		public string tag { get => go.tag; set => go.tag = value; }
		public Renderer renderer => go.renderer;
		public Rigidbody rigidbody => go.rigidbody;
		public Collider collider => go.collider;
		public Camera camera => go.camera;
		public NetworkView networkView => go.networkView;
		public Component GetComponent(Type type) => go.GetComponent(type);
		public Component GetComponent(string type) => go.GetComponent(type);
		public T GetComponent<T>() where T : Component => go.GetComponent<T>();
		public Component[] GetComponentsInChildren(Type type, bool includeInactive = false) => go.GetComponentsInChildren(type, includeInactive);
		public T[] GetComponentsInChildren<T>() where T : Component => go.GetComponentsInChildren<T>();
		public Component GetComponentInChildren(Type type) => go.GetComponentInChildren(type);
		public T GetComponentInChildren<T>() where T : Component => go.GetComponentInChildren<T>();
	}

	public class Behaviour : Component { public bool enabled = true; }

	public class Transform : Component, IEnumerable
	{
		Transform _parent;
		internal readonly List<Transform> children = new List<Transform>();
		/// <summary>
		/// position and localPosition, like rotation and localRotation, are separate fields, so
		/// setting one or re-parenting never changes the other, unlike Unity, which keeps them
		/// linked through the parent.
		/// </summary>
		public Vector3 position, localPosition, localScale = Vector3.one;
		public Quaternion rotation = Quaternion.identity, localRotation = Quaternion.identity;

		public Transform parent
		{
			get => _parent;
			set { _parent?.children.Remove(this); _parent = value; value?.children.Add(this); }
		}
		public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
		public Vector3 forward => rotation * Vector3.forward;
		public Vector3 up => rotation * Vector3.up;
		public Vector3 right => rotation * new Vector3(1, 0, 0);
		public void Rotate(float x, float y, float z) => rotation = rotation * Quaternion.Euler(x, y, z);
		public void Rotate(Vector3 axis, float angle) => rotation = rotation * Quaternion.AngleAxis(angle, axis);
		public Transform Find(string path) => path.Split('/').Aggregate(this, (t, n) => t?.children.FirstOrDefault(c => c.name == n));
		public Transform FindChild(string path) => Find(path);
		public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();
	}

	public class Rigidbody : Component { public bool isKinematic, freezeRotation; public Vector3 velocity; }
	public class Collider : Component { public bool enabled = true; }
	public class Collision { public GameObject gameObject; }
	public struct RaycastHit { public Vector3 point; }

	public class Renderer : Component
	{
		Material _material;
		public bool enabled = true;
		public Material sharedMaterial = new Material();
		public Material material { get => _material ??= sharedMaterial.Clone(); set => _material = sharedMaterial = value; }
	}
	public class MeshRenderer : Renderer { }

	public class Camera : Behaviour
	{
		public Rect rect = new Rect(0, 0, 1, 1);
		/// <summary>
		/// When no live camera is tagged MainCamera, this returns some other live camera, unlike
		/// Unity, which returns null.
		/// </summary>
		public static Camera main => Runtime.objects.Where(o => o.live).SelectMany(o => o.components.OfType<Camera>()).OrderBy(c => c.tag != "MainCamera").FirstOrDefault();
		public static Camera mainCamera => main;
	}

	public class AudioClip : Object { }
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool loop;
		public float volume = 1;
		public void Play() { }
		public void Stop() { }
		public void PlayOneShot(AudioClip clip, float volumeScale = 1) { }
	}

	public class Material : Object
	{
		public Texture mainTexture;
		public Color color = Color.white;
		internal Material Clone() => (Material)MemberwiseClone();
		public void SetColor(string property, Color value) { }
		public void SetFloat(string property, float value) { }
		public void SetTexture(string property, Texture value) { }
	}

	public class Texture : Object { }
	public class Texture2D : Texture
	{
		public Texture2D(int width, int height) { }
		public Texture2D(int width, int height, TextureFormat format, bool mipmap) { }
		/// <summary>
		/// Never decodes the data and always returns true, unlike Unity, which loads the image and
		/// returns false on failure.
		/// </summary>
		public bool LoadImage(byte[] data) => true;
	}
	public enum TextureFormat { ETC_RGB4 }

	public class TextAsset : Object { public string text; }

	public class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }
	public class ExecuteInEditMode : Attribute { }
}
