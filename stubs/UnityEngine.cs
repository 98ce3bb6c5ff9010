// Stand-in for the Unity engine: only the members that src/, host/ and tests/ call. Engine.Step runs one
// frame as the engine would: Start and Update, coroutines, rigidbodies, tweens.
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine {

	public class Object {
		public string name;

		/// <summary>
		/// This only checks for a null reference. Unity also gives false for a destroyed object.
		/// </summary>
		public static implicit operator bool (Object o){
			return !ReferenceEquals (o, null);
		}

		public static T[] FindObjectsOfType<T> (){
			var found = new List<T> ();
			foreach (GameObject go in Engine.objects)
				if (go.activeInHierarchy)
					foreach (Component c in go.components)
						if (c is T t) found.Add (t);
			return found.ToArray ();
		}
	}

	public class GameObject : Object {
		public string tag = "Untagged";
		public int layer;
		public Transform transform;
		internal List<Component> components = new List<Component> ();

		public GameObject (string name){
			this.name = name;
			transform = AddComponent<Transform> ();
			Engine.objects.Add (this);
		}

		public bool activeSelf { get; private set; } = true;

		public bool activeInHierarchy {
			get { return activeSelf && (!transform.parent || transform.parent.gameObject.activeInHierarchy); }
		}

		public void SetActive (bool on){
			// No OnEnable or OnDisable is called here, unlike Unity.
			activeSelf = on;
		}

		public T AddComponent<T> () where T : Component, new (){
			T c = new T ();
			c.gameObject = this;
			components.Add (c);
			// Awake runs at once even on an inactive object. Unity waits until the object is first
			// active.
			Engine.Call (c, "Awake");
			return c;
		}

		public T GetComponent<T> (){
			foreach (Component c in components)
				if (c is T t) return t;
			return default (T);
		}

		public void SendMessage (string method, object arg){
			foreach (Component c in components.ToArray ())
				Engine.Call (c, method, arg);
		}
	}

	public class Component : Object {
		public GameObject gameObject;

		public Transform transform {
			get { return gameObject.transform; }
		}

		public T GetComponent<T> (){
			return gameObject.GetComponent<T> ();
		}

		public T GetComponentInChildren<T> (){
			T[] found = GetComponentsInChildren<T> ();
			return found.Length > 0 ? found[0] : default (T);
		}

		/// <summary>
		/// This object's components, then those of its active descendants.
		/// </summary>
		public T[] GetComponentsInChildren<T> (){
			var found = new List<T> ();
			Collect (transform, found);
			return found.ToArray ();
		}

		static void Collect<T> (Transform tf, List<T> found){
			foreach (Component c in tf.gameObject.components)
				if (c is T t) found.Add (t);
			foreach (Transform child in tf)
				if (child.gameObject.activeSelf) Collect (child, found);
		}
	}

	public class Transform : Component, IEnumerable {
		public Vector3 localPosition, localScale = Vector3.one;
		List<Transform> children = new List<Transform> ();

		public Transform parent { get; private set; }

		public Vector3 position {
			// Parents only add their offset. Unlike Unity, their scale and rotation are not
			// applied.
			get { return parent ? parent.position + localPosition : localPosition; }
			set { localPosition = parent ? value - parent.position : value; }
		}

		public void SetParent (Transform p){
			Vector3 world = position;
			if (parent) parent.children.Remove (this);
			parent = p;
			if (p) p.children.Add (this);
			position = world;
		}

		public IEnumerator GetEnumerator (){
			return children.ToArray ().GetEnumerator ();
		}
	}

	public class Behaviour : Component {
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour {
		public static void print (object message){
			Debug.Log (message);
		}

		public void StartCoroutine (string method){
			Engine.Advance ((IEnumerator) Engine.Call (this, method));
		}
	}

	/// <summary>
	/// The engine's frame loop, for host/ and tests/.
	/// </summary>
	public static class Engine {
		internal static List<GameObject> objects = new List<GameObject> ();
		static HashSet<MonoBehaviour> started = new HashSet<MonoBehaviour> ();
		static Dictionary<IEnumerator, float> routines = new Dictionary<IEnumerator, float> ();

		internal static object Call (object target, string method, params object[] args){
			MethodInfo m = target.GetType ().GetMethod (method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if (m == null || m.GetParameters ().Length != args.Length) return null;
			try {
				return m.Invoke (target, args);
			} catch (TargetInvocationException e) {
				System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture (e.InnerException).Throw ();
				return null;
			}
		}

		internal static void Advance (IEnumerator routine){
			if (routine.MoveNext ())
				routines[routine] = routine.Current is WaitForSeconds w ? w.seconds : 0f;
			else routines.Remove (routine);
		}

		public static void Step (float dt){
			Time.deltaTime = dt;
			foreach (GameObject go in objects.ToArray ())
				foreach (Component c in go.components.ToArray ())
					if (c is MonoBehaviour mb && mb.enabled && go.activeInHierarchy){
						if (started.Add (mb)) Call (mb, "Start");
						Call (mb, "Update");
					}
			foreach (IEnumerator routine in new List<IEnumerator> (routines.Keys))
				if ((routines[routine] -= dt) <= 0f) Advance (routine);
			// Bodies only move by their velocity. Unlike a dynamic Rigidbody2D in Unity, there is
			// no gravity, collision or trigger call, and isKinematic is not read.
			foreach (Rigidbody2D body in Object.FindObjectsOfType<Rigidbody2D> ())
				body.transform.position += new Vector3 (body.velocity.x, body.velocity.y, 0f) * dt;
			DG.Tweening.DOTween.Update (dt);
		}

		public static void Clear (){
			objects.Clear ();
			started.Clear ();
			routines.Clear ();
		}
	}

	public class WaitForSeconds {
		public float seconds;

		public WaitForSeconds (float seconds){
			this.seconds = seconds;
		}
	}

	public struct Vector2 {
		public float x, y;
		public static Vector2 one = new Vector2 (1f, 1f);

		public Vector2 (float x, float y){
			this.x = x;
			this.y = y;
		}
	}

	public struct Vector3 {
		public float x, y, z;
		public static Vector3 zero = new Vector3 (), one = new Vector3 (1f, 1f, 1f), up = new Vector3 (0f, 1f, 0f);

		public Vector3 (float x, float y, float z){
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static Vector3 operator + (Vector3 a, Vector3 b){ return new Vector3 (a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator - (Vector3 a, Vector3 b){ return new Vector3 (a.x - b.x, a.y - b.y, a.z - b.z); }
		public static Vector3 operator * (Vector3 a, float k){ return new Vector3 (a.x * k, a.y * k, a.z * k); }
		public static implicit operator Vector2 (Vector3 v){ return new Vector2 (v.x, v.y); }

		public static Vector3 Lerp (Vector3 a, Vector3 b, float t){
			t = t < 0f ? 0f : t > 1f ? 1f : t;
			return a + (b - a) * t;
		}
	}

	public struct Color {
		public float r, g, b, a;
		public static Color white = new Color (1f, 1f, 1f, 1f), cyan = new Color (0f, 1f, 1f, 1f), red = new Color (1f, 0f, 0f, 1f),
			yellow = new Color (1f, 0.92f, 0.016f, 1f), green = new Color (0f, 1f, 0f, 1f);

		public Color (float r, float g, float b, float a){
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}
	}

	public static class Mathf {
		public static float Abs (float f){ return f < 0f ? -f : f; }
	}

	public static class Random {
		static System.Random random = new System.Random ();

		public static void InitState (int seed){ random = new System.Random (seed); }
		/// <summary>Both ends included.</summary>
		public static float Range (float min, float max){ return min + (float) random.NextDouble () * (max - min); }
		/// <summary>max excluded.</summary>
		public static int Range (int min, int max){ return max > min ? random.Next (min, max) : min; }
	}

	public static class Time {
		public static float deltaTime;
	}

	public enum KeyCode { UpArrow, DownArrow, RightArrow, LeftArrow }

	/// <summary>
	/// The host sets the tilt and the held keys.
	/// </summary>
	public static class Input {
		public static Vector3 acceleration;
		public static HashSet<KeyCode> held = new HashSet<KeyCode> ();

		public static bool GetKey (KeyCode key){ return held.Contains (key); }
	}

	public static class Debug {
		public static void Log (object message){ System.Console.WriteLine (message); }
		/// <summary>An editor gizmo: nothing is drawn here.</summary>
		public static void DrawLine (Vector3 start, Vector3 end, Color color){ }
	}

	/// <summary>
	/// Kept as key=value lines in PlayerPrefs.txt in the working folder.
	/// </summary>
	public static class PlayerPrefs {
		const string file = "PlayerPrefs.txt";
		static Dictionary<string, int> prefs;

		static Dictionary<string, int> Prefs (){
			if (prefs == null){
				prefs = new Dictionary<string, int> ();
				if (File.Exists (file))
					foreach (string line in File.ReadAllLines (file)){
						string[] pair = line.Split ('=');
						prefs[pair[0]] = int.Parse (pair[1]);
					}
			}
			return prefs;
		}

		static void Save (){
			var lines = new List<string> ();
			foreach (var pair in Prefs ()) lines.Add (pair.Key + "=" + pair.Value);
			File.WriteAllLines (file, lines);
		}

		public static int GetInt (string key){ return Prefs ().TryGetValue (key, out int value) ? value : 0; }
		/// <summary>
		/// Each change writes the file at once. Unity keeps changes in memory until
		/// PlayerPrefs.Save or quit.
		/// </summary>
		public static void SetInt (string key, int value){ Prefs ()[key] = value; Save (); }
		public static void DeleteAll (){ Prefs ().Clear (); Save (); }
	}

	public class Rigidbody2D : Component {
		public Vector2 velocity;
		public bool isKinematic;
	}

	public class Collider2D : Behaviour { }

	public class BoxCollider2D : Collider2D {
		public Vector2 size = Vector2.one, offset;
	}

	public class Collision2D { }

	public struct RaycastHit2D {
		public Collider2D collider;

		public static implicit operator bool (RaycastHit2D hit){ return hit.collider; }
	}

	public static class Physics2D {
		/// <summary>
		/// The first enabled box on an active object of a layer in the mask that the segment a-b crosses.
		/// </summary>
		public static RaycastHit2D Linecast (Vector2 a, Vector2 b, int layerMask){
			// Returns the first box in object order, not the one nearest to a as Unity does. Box
			// size ignores the transform's scale.
			foreach (BoxCollider2D box in Object.FindObjectsOfType<BoxCollider2D> ())
				if (box.enabled && (layerMask & 1 << box.gameObject.layer) != 0 && Crosses (box, a, b))
					return new RaycastHit2D { collider = box };
			return new RaycastHit2D ();
		}

		static bool Crosses (BoxCollider2D box, Vector2 a, Vector2 b){
			Vector3 c = box.transform.position;
			float[] from = { a.x, a.y }, to = { b.x, b.y };
			float[] min = { c.x + box.offset.x - box.size.x / 2, c.y + box.offset.y - box.size.y / 2 };
			float[] size = { box.size.x, box.size.y };
			float enter = 0f, exit = 1f;
			for (int i = 0; i < 2; i++){
				float d = to[i] - from[i];
				if (d == 0f){
					if (from[i] < min[i] || from[i] > min[i] + size[i]) return false;
					continue;
				}
				float t0 = (min[i] - from[i]) / d, t1 = (min[i] + size[i] - from[i]) / d;
				enter = System.Math.Max (enter, System.Math.Min (t0, t1));
				exit = System.Math.Min (exit, System.Math.Max (t0, t1));
			}
			return enter <= exit;
		}
	}

	public static class LayerMask {
		static Dictionary<string, int> layers = new Dictionary<string, int> { { "Default", 0 } };

		public static int NameToLayer (string name){
			// An unknown name gets the next number, 8 for the first. Unity returns -1 for a layer
			// that is not defined.
			if (!layers.ContainsKey (name)) layers[name] = 7 + layers.Count;
			return layers[name];
		}
	}

	public class SpriteRenderer : Component {
		public Color color = Color.white;
	}

	public class Animator : Behaviour {
		public float speed = 1f;
	}

	public class AudioClip : Object { }

	public class AudioSource : Behaviour {
		public AudioClip clip;
		public bool loop;

		public static void PlayClipAtPoint (AudioClip clip, Vector3 position){ Debug.Log ("sound " + clip.name); }

		public void Play (){ Debug.Log ("music " + clip.name); }

		/// <summary>Nothing sounds here, so there is nothing to stop.</summary>
		public void Stop (){ }
	}
}

namespace UnityEngine.UI {
	public class Text : Component {
		public string text = "";
	}
}
