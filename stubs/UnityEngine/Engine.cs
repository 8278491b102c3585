using System.Collections;
namespace UnityEngine {
  public class Object { public string name; public static implicit operator bool(Object o){return !ReferenceEquals(o,null);}
    public static Object Instantiate(Object o){return o;} public static Object Instantiate(Object o, Vector3 p, Quaternion r){return o;}
    public static void Destroy(Object o){} public static void DontDestroyOnLoad(Object o){}
    public static Object FindObjectOfType(System.Type t){return null;} }
  public class Component : Object { public GameObject gameObject; public Transform transform; public string tag; public Renderer renderer; public Rigidbody rigidbody; public Camera camera; public NetworkView networkView; public Collider collider;
     public Component GetComponent(System.Type t){return null;} public Component GetComponent(string n){return null;} public T GetComponent<T>() where T:Component {return null;}
     public Component[] GetComponentsInChildren(System.Type t){return null;} public Component[] GetComponentsInChildren(System.Type t, bool b){return null;} public T[] GetComponentsInChildren<T>() where T:Component{return null;} public T GetComponentInChildren<T>() where T:Component{return null;} public Component GetComponentInChildren(System.Type t){return null;}}
  public class Behaviour : Component { public bool enabled; }
  public class MonoBehaviour : Behaviour { public Coroutine StartCoroutine(string s){return null;} public Coroutine StartCoroutine(string s, object a){return null;} public Coroutine StartCoroutine(IEnumerator e){return null;} public void StopCoroutine(string s){} public void StopAllCoroutines(){} public void Invoke(string s, float t){} }
  public class Coroutine {}
  public class NetworkView : Behaviour { public void RPC(string n, RPCMode m, params object[] a){} public void RPC(string n, NetworkPlayer p, params object[] a){} }
  public class GameObject : Object { public GameObject(){} public GameObject(string n){} public GameObject gameObject; public Transform transform; public bool active; public Renderer renderer; public Camera camera; public Collider collider; public string tag; public int layer;
     public Component GetComponent(System.Type t){return null;} public T GetComponent<T>() where T:Component {return null;}
     public Component[] GetComponentsInChildren(System.Type t){return null;} public Component[] GetComponentsInChildren(System.Type t, bool b){return null;} public T GetComponentInChildren<T>() where T:Component{return null;} public Component GetComponentInChildren(System.Type t){return null;}
     public void SetActiveRecursively(bool b){} public Component AddComponent(System.Type t){return null;} public Component GetComponent(string n){return null;} }
  public class Transform : Component, IEnumerable { public Vector3 position, localPosition, localScale, eulerAngles, forward, up, right; public Quaternion rotation, localRotation; public Transform parent; public void Rotate(float x,float y,float z){} public void Rotate(Vector3 a, float d){}
     public Transform Find(string s){return null;} public Transform FindChild(string s){return null;} public IEnumerator GetEnumerator(){return null;} }
  public class Rigidbody : Component { public bool isKinematic, freezeRotation; public Vector3 velocity; }
  public class Collider : Component { public bool enabled; }
  public class Renderer : Component { public bool enabled; public Material material, sharedMaterial; }
  public class Collision { public GameObject gameObject; }
  public class Camera : Behaviour { public static Camera main, mainCamera; public Rect rect; }
  public class AudioClip : Object {}
  public class AudioSource : Behaviour { public AudioClip clip; public bool loop; public float volume; public void Play(){} public void Stop(){} public void PlayOneShot(AudioClip c){} public void PlayOneShot(AudioClip c, float v){} }
  public class Material : Object { public Texture mainTexture; public Color color; public void SetColor(string n, Color c){} public void SetFloat(string n, float f){} public void SetTexture(string n, Texture t){} }
  public class MeshRenderer : Renderer {}
  public class Texture : Object {}
  public class Texture2D : Texture { public Texture2D(int w,int h){} public Texture2D(int w,int h,TextureFormat f,bool m){} public bool LoadImage(byte[] b){return true;} }
  public class TextAsset : Object { public string text; }
  public class WWW : System.IDisposable { public WWW(string u){} public WWW(string u, byte[] d, Hashtable h){} public string error, text; public void Dispose(){} }
  public class WaitForSeconds { public WaitForSeconds(float f){} }
  public struct Vector2 { public float x,y; public Vector2(float a,float b){x=a;y=b;} public static Vector2 operator*(Vector2 a,float f){return a;} public static Vector2 operator/(Vector2 a,float f){return a;} }
  public struct Vector3 { public float x,y,z; public Vector3(float a,float b,float c){x=a;y=b;z=c;} public static Vector3 zero, up, down, forward; public float magnitude; public Vector3 normalized{get{return this;}}
     public static float Angle(Vector3 a, Vector3 b){return 0;} public static Vector3 Cross(Vector3 a, Vector3 b){return a;} public static float Distance(Vector3 a, Vector3 b){return 0;} public static float Dot(Vector3 a, Vector3 b){return 0;} public static Vector3 Lerp(Vector3 a, Vector3 b, float t){return a;}
     public static Vector3 operator*(Vector3 a,float f){return a;} public static Vector3 operator*(float f,Vector3 a){return a;} public static Vector3 operator+(Vector3 a,Vector3 b){return a;} public static Vector3 operator-(Vector3 a,Vector3 b){return a;} public static bool operator==(Vector3 a,Vector3 b){return true;} public static bool operator!=(Vector3 a,Vector3 b){return true;} public override bool Equals(object o){return true;} public override int GetHashCode(){return 0;} }
  public struct Quaternion { public float x,y,z,w; public Quaternion(float a,float b,float c,float d){x=a;y=b;z=c;w=d;} public static Quaternion identity; public static Quaternion Euler(Vector3 v){return identity;} public static Quaternion Euler(float a,float b,float c){return identity;} public static Quaternion Lerp(Quaternion a, Quaternion b, float t){return a;} public Vector3 eulerAngles; }
  public struct Color { public float r,g,b,a; public Color(float r,float g,float b,float a){this.r=r;this.g=g;this.b=b;this.a=a;} public static Color cyan, green, white; public static Color operator*(Color c,float f){return c;} }
  public struct Rect { public Rect(float a,float b,float c,float d){} }
  public struct RaycastHit { public Vector3 point; }
  public struct NetworkPlayer { public string ipAddress; public int port; }
  public enum NetworkConnectionError { NoError }
  public enum NetworkDisconnection { LostConnection }
  public enum iPhoneKeyboardType { Default }
  public class RPCAttribute : System.Attribute {}
  public class AddComponentMenuAttribute : System.Attribute { public AddComponentMenuAttribute(string s){} }
  public class ExecuteInEditModeAttribute : System.Attribute {}
  public static class Screen { public static bool fullScreen; public static int width, height, sleepTimeout; }
  public static class Time { public static float time, deltaTime; }
  public static class Application { public static void LoadLevel(string s){} public static void OpenURL(string s){} public static void Quit(){} public static NetworkReachability internetReachability; public static bool isPlaying; public static int loadedLevel; }
  public static class Network { public static void CloseConnection(NetworkPlayer p, bool b){} public static NetworkConnectionError Connect(string ip,int port){return 0;} public static void Disconnect(){} public static NetworkConnectionError InitializeServer(int c,int p,bool n){return 0;} public static void RemoveRPCs(NetworkPlayer p){} public static bool isServer; public static NetworkPeerType peerType; public static NetworkPlayer player; }
  public static class Input { public static bool GetMouseButtonDown(int b){return false;} public static bool multiTouchEnabled; }
  public static class Physics { public static bool Raycast(Vector3 o, Vector3 d, out RaycastHit h, float dist, int mask){h=default;return false;} }
  public static class Gizmos { public static Color color; public static void DrawCube(Vector3 a, Vector3 b){} public static void DrawIcon(Vector3 a, string s){} public static void DrawLine(Vector3 a, Vector3 b){} public static void DrawWireCube(Vector3 a, Vector3 b){} public static void DrawWireSphere(Vector3 a, float r){} }
  public static class GUI { public static bool Button(Rect r, string s){return false;} public static void Label(Rect r, string s){} }
  public static class Mathf { public static float Clamp(float a,float b,float c){return a;} public static float Sin(float a){return a;} public static float Sqrt(float a){return a;} }
  public static class Random { public static int Range(int a,int b){return a;} public static float Range(float a,float b){return a;} }
  public static class Resources { public static Object Load(string s){return null;} }
  public static class LayerMask { public static int NameToLayer(string s){return 0;} }
  public static class iPhoneUtils { public static void Vibrate(){} }
  public static class SleepTimeout { public static int NeverSleep; }
  public enum RPCMode { Server, Others } public enum TextureFormat { ETC_RGB4 } public enum NetworkPeerType { Server } public enum NetworkReachability { NotReachable }
  public class AndroidJavaObject { public AndroidJavaObject(string s){} public void Call(string m, params object[] a){} public T Call<T>(string m, params object[] a){return default(T);} }
}
