// Stand-in for the Unity engine, the host that is not rebuilt: objects and components, the frame
// loop, coroutines, levels, messages, input, raycasts, WWW and the Android host activity, with only
// the members the scripts call. Engine is the host's side: it builds levels and runs frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine {
	public static class Engine {
		public static Action[] levels;
		public static List<GameObject> objects = new();
		internal static List<(MonoBehaviour owner, IEnumerator routine)> routines = new();
		internal static List<WWW> downloads = new();
		internal static int pendingLevel = -1;
		internal static AsyncOperation loading;

		public static bool Busy => pendingLevel >= 0 || downloads.Count > 0 || routines.Any(r => r.owner && r.routine.Current is WWW or AsyncOperation);

		internal static List<Component> Components() => objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components).ToList();
		static List<MonoBehaviour> Behaviours() => Components().OfType<MonoBehaviour>().Where(b => b.enabled).ToList();

		public static void LoadLevel(int index) {
			foreach (var g in objects) { g.destroyed = true; g.components.ForEach(c => c.destroyed = true); }
			objects.Clear();
			routines.RemoveAll(r => !r.owner);
			Application.loadedLevel = index;
			levels[index]();
			Behaviours().ForEach(b => b.Call("Awake", null));
		}

		public static void Frame() {
			foreach (var b in Behaviours().Where(b => !b.started)) { b.started = true; b.Call("Start", null); }
			// FixedUpdate runs exactly once per frame here, whereas Unity's fixed time step can
			// run it zero or several times in a frame.
			Behaviours().ForEach(b => b.Call("FixedUpdate", null));
			Behaviours().ForEach(b => b.Call("Update", null));
			downloads.ForEach(w => w.Step());
			downloads.RemoveAll(w => w.isDone);
			foreach (var a in Components().OfType<Animator>()) a.time += Time.deltaTime;
			foreach (var r in routines.ToList())
				if (r.owner && !(r.routine.Current is WWW { isDone: false } || r.routine.Current is AsyncOperation { isDone: false })) Advance(r);
			Time.time += Time.deltaTime;
			if (pendingLevel >= 0) {
				var index = pendingLevel;
				pendingLevel = -1;
				LoadLevel(index);
				if (loading != null) loading.isDone = true;
				loading = null;
			}
			Input.Clear();
		}

		internal static void Advance((MonoBehaviour owner, IEnumerator routine) r) {
			try { if (!r.routine.MoveNext()) routines.Remove(r); }
			catch (Exception e) { Debug.LogError(e); routines.Remove(r); }
		}

		public static void Focus(bool focus) => Behaviours().ForEach(b => b.Call("OnApplicationFocus", focus));

		public static void SendMessage(string objectName, string method, object value) => GameObject.Find(objectName)?.SendMessage(method, value);
	}

	public class Object {
		public string name;
		internal bool destroyed;
		public static implicit operator bool(Object o) => !(o is null) && !o.destroyed;
		public static bool operator ==(Object a, Object b) => a ? ReferenceEquals(a, b) : !b;
		public static bool operator !=(Object a, Object b) => !(a == b);
		/// <summary>
		/// Unity copies the original's components and children; the clone here is a bare object
		/// with only a transform, named after the original plus (Clone).
		/// </summary>
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) {
			var clone = new GameObject(original.name + "(Clone)");
			clone.transform.position = position;
			clone.transform.rotation = rotation;
			return clone;
		}
		public static Object FindObjectOfType(Type type) => Engine.Components().FirstOrDefault(type.IsInstanceOfType);
	}

	public class GameObject : Object {
		public string tag = "Untagged";
		public bool activeSelf = true;
		public Transform transform;
		internal List<Component> components = new();
		public GameObject(string name) {
			this.name = name;
			transform = AddComponent<Transform>();
			Engine.objects.Add(this);
		}
		public bool activeInHierarchy => activeSelf && (!transform.parent || transform.parent.gameObject.activeInHierarchy);
		public void SetActive(bool value) => activeSelf = value;
		public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
		public T AddComponent<T>() where T : Component, new() {
			var component = new T { gameObject = this };
			components.Add(component);
			return component;
		}
		public void SendMessage(string methodName, object value = null) => components.OfType<MonoBehaviour>().ToList().ForEach(b => b.Call(methodName, value));
		/// <summary>
		/// This matches the whole slash path from a root, so a bare name finds only a root object,
		/// whereas Unity's Find also finds a child by its name.
		/// </summary>
		public static GameObject Find(string path) => Engine.objects.FirstOrDefault(g => g.activeInHierarchy && g.transform.path == path);
	}

	public class Component : Object {
		public GameObject gameObject;
		public Transform transform => gameObject.transform;
		public string tag => gameObject.tag;
		public T GetComponent<T>() => gameObject.GetComponent<T>();
	}

	public class Behaviour : Component {
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour {
		internal bool started;
		public void StartCoroutine(IEnumerator routine) {
			var r = (this, routine);
			Engine.routines.Add(r);
			Engine.Advance(r);
		}
		public void StartCoroutine(string methodName) => StartCoroutine((IEnumerator)Call(methodName, null));
		internal object Call(string method, object value) {
			var m = GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			try { return m?.Invoke(this, m.GetParameters().Length == 0 ? null : new[] { value }); }
			catch (TargetInvocationException e) { Debug.LogError(e.InnerException); return null; }
		}
	}

	public class Transform : Component {
		public Vector3 localPosition;
		public Vector3 localScale = new(1, 1, 1);
		public Quaternion localRotation = Quaternion.identity;
		Transform parentTransform;
		readonly List<Transform> children = new();
		public Transform parent {
			get => parentTransform;
			set { parentTransform?.children.Remove(this); parentTransform = value; value?.children.Add(this); }
		}
		public Transform root => parent ? parent.root : this;
		public Transform GetChild(int index) => children[index];
		public Vector3 position {
			// Parent scale is ignored here, whereas Unity's world position is also scaled by the
			// parents' localScale.
			get => parent ? parent.position + parent.rotation * localPosition : localPosition;
			set => localPosition = parent ? Quaternion.Inverse(parent.rotation) * (value - parent.position) : value;
		}
		public Quaternion rotation {
			get => parent ? parent.rotation * localRotation : localRotation;
			set => localRotation = parent ? Quaternion.Inverse(parent.rotation) * value : value;
		}
		public Vector3 forward => rotation * Vector3.forward;
		internal string path => parent ? parent.path + "/" + gameObject.name : gameObject.name;
	}

	public static class Resources {
		/// <summary>
		/// Any path yields a new named object kept out of the scene, whereas Unity returns null
		/// when no asset lies at the path.
		/// </summary>
		public static Object Load(string path) {
			var placeholder = new GameObject(path);
			Engine.objects.Remove(placeholder);
			return placeholder;
		}
	}

	public enum RuntimePlatform { Android }

	public static class Application {
		public static string persistentDataPath;
		public static string dataPath;
		public static RuntimePlatform platform = RuntimePlatform.Android;
		public static int loadedLevel;
		public static void LoadLevel(int index) => Engine.pendingLevel = index;
		public static AsyncOperation LoadLevelAsync(int index) {
			LoadLevel(index);
			return Engine.loading = new AsyncOperation();
		}
	}

	public class AsyncOperation {
		public bool isDone;
	}

	public class WaitForFixedUpdate { }

	public static class Time {
		public static float deltaTime = 0.02f;
		public static float time;
	}

	public static class Debug {
		public static void Log(object message) => Console.Error.WriteLine(message);
		public static void LogError(object message) => Console.Error.WriteLine("Error: " + message);
		public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
	}

	public static class Screen {
		public static int width = 1280;
		public static int height = 720;
	}

	public enum KeyCode { Escape }
	public enum TouchPhase { Moved, Ended }

	public struct Touch {
		public TouchPhase phase;
		public Vector2 deltaPosition;
	}

	public static class Input {
		public static bool mouseButtonDown;
		public static Vector3 mousePosition;
		public static List<Touch> touches = new();
		public static HashSet<KeyCode> keysDown = new();
		public static int touchCount => touches.Count;
		public static Touch GetTouch(int index) => touches[index];
		public static bool GetMouseButtonDown(int button) => button == 0 && mouseButtonDown;
		public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key);
		internal static void Clear() {
			mouseButtonDown = false;
			touches.Clear();
			keysDown.Clear();
		}
	}

	public class Camera : Behaviour {
		public float fieldOfView = 60;
		public Ray ScreenPointToRay(Vector3 point) {
			float k = MathF.Tan(fieldOfView * MathF.PI / 360) / (Screen.height / 2f);
			return new Ray(transform.position, transform.rotation * new Vector3((point.x - Screen.width / 2f) * k, (point.y - Screen.height / 2f) * k, 1));
		}
	}

	public struct Ray {
		public Vector3 origin;
		public Vector3 direction;
		public Ray(Vector3 origin, Vector3 direction) {
			this.origin = origin;
			this.direction = direction.normalized;
		}
	}

	public struct RaycastHit {
		public Collider collider;
	}

	public class Collider : Behaviour {
		public float radius = 0.5f;
	}

	public static class Physics {
		public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance = float.PositiveInfinity) {
			hit = default;
			foreach (var c in Engine.Components().OfType<Collider>().Where(c => c.enabled)) {
				var to = c.transform.position - ray.origin;
				float along = Vector3.Dot(to, ray.direction), miss = Vector3.Dot(to, to) - along * along;
				float distance = along - MathF.Sqrt(MathF.Max(0, c.radius * c.radius - miss));
				if (miss <= c.radius * c.radius && distance >= 0 && distance <= maxDistance) {
					hit.collider = c;
					maxDistance = distance;
				}
			}
			return hit.collider;
		}
	}

	public class Texture2D : Object {
		internal byte[] data;
		public byte[] EncodeToJPG() => data;
	}

	public class Material : Object {
		public Color color = Color.white;
		public Texture2D mainTexture;
	}

	public class Renderer : Component {
		public Material material = new();
	}

	public class SpriteRenderer : Renderer {
		public Color color = Color.white;
	}

	public struct AnimatorStateInfo {
		internal string state;
		public float normalizedTime;
		public bool IsName(string name) => name == state;
	}

	public class Animator : Behaviour {
		internal string state;
		/// <summary>
		/// This counts seconds since Play, advanced by deltaTime each frame; Unity's normalizedTime
		/// is instead a fraction of the clip's length.
		/// </summary>
		internal float time;
		public void Play(string stateName) {
			if (stateName == state) return;
			state = stateName;
			time = 0;
		}
		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new() { state = state, normalizedTime = time };
	}

	public class WWWForm {
		public Dictionary<string, string> headers => new();
	}

	public class WWW {
		static readonly HttpClient client = new();
		readonly string url;
		readonly MemoryStream received = new();
		readonly Task<Stream> body;
		long length = -1;
		public bool isDone;
		public string error;
		public float progress => isDone ? 1 : length > 0 ? (float)received.Length / length : 0;
		public byte[] bytes => received.ToArray();
		public string text => Encoding.UTF8.GetString(bytes);
		/// <summary>
		/// The texture keeps the raw downloaded bytes and the URL's file name, and EncodeToJPG
		/// returns those same bytes, whereas Unity decodes the image and re-encodes it.
		/// </summary>
		public Texture2D texture => new() { name = Path.GetFileName(url), data = bytes };

		public WWW(string url, byte[] postData = null, Dictionary<string, string> headers = null) {
			this.url = url;
			if (url.StartsWith("file:///")) {
				try { received.Write(File.ReadAllBytes(url.Substring(8))); }
				catch (Exception e) { error = e.Message; }
				isDone = true;
				return;
			}
			var request = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, url);
			if (postData != null) request.Content = new ByteArrayContent(postData);
			foreach (var h in headers ?? new())
				if (!request.Headers.TryAddWithoutValidation(h.Key, h.Value)) request.Content?.Headers.TryAddWithoutValidation(h.Key, h.Value);
			body = Send(request);
			Engine.downloads.Add(this);
		}

		async Task<Stream> Send(HttpRequestMessage request) {
			var response = await client.SendAsync(request, HttpCompletionOption.ResponseHeadersRead);
			if (!response.IsSuccessStatusCode) error = (int)response.StatusCode + " " + response.ReasonPhrase;
			length = response.Content.Headers.ContentLength ?? -1;
			return await response.Content.ReadAsStreamAsync();
		}

		// Takes what one frame of the download brings: up to 4 KB of the body.
		internal void Step() {
			if (!body.IsCompleted) return;
			if (body.IsFaulted) {
				error = body.Exception.InnerException.Message;
				isDone = true;
				return;
			}
			var chunk = new byte[4096];
			int read = body.Result.Read(chunk);
			received.Write(chunk, 0, read);
			isDone = read == 0;
		}
	}

	/// <summary>
	/// Calls are only recorded and logged, never made on Java, and GetStatic returns a new object
	/// whatever field is asked for.
	/// </summary>
	public class AndroidJavaObject {
		public static List<string> calls = new();
		public T GetStatic<T>(string fieldName) => (T)(object)new AndroidJavaObject();
		public void Call(string methodName, params object[] args) {
			calls.Add(methodName + "(" + string.Join(",", args) + ")");
			Debug.Log("host activity: " + calls.Last());
		}
	}

	public class AndroidJavaClass : AndroidJavaObject {
		public AndroidJavaClass(string className) { }
	}
}
