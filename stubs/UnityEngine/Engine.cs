// A stand-in for the Unity engine, not Unity: the frame loop, scenes, time, input, motion and sphere physics.
// The host registers a builder for each scene, loads one and calls Engine.Step once a frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine {

	public static class Engine {
		internal static readonly List<GameObject> objects = new List<GameObject> ();
		internal static string sceneName = "";
		static readonly Dictionary<string, Action> builders = new Dictionary<string, Action> ();
		static readonly List<KeyValuePair<GameObject, float>> doomed = new List<KeyValuePair<GameObject, float>> ();
		static readonly List<Routine> routines = new List<Routine> ();
		static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo> ();
		static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)> ();
		static int frame;

		class Routine {
			public MonoBehaviour owner;
			public IEnumerator steps;
			public int frame;
			public float until;
		}

		public static IReadOnlyList<GameObject> Objects { get { return objects; } }
		public static bool quitRequested { get; internal set; }

		public static void RegisterScene (string name, Action builder) {
			builders [name] = builder;
		}

		// forgets every object, the time, the input and the saved preferences
		public static void Reset () {
			foreach (GameObject go in objects.ToList ()) {
				Kill (go);
			}
			doomed.Clear ();
			routines.Clear ();
			touching.Clear ();
			sceneName = "";
			quitRequested = false;
			Time.time = Time.deltaTime = Time.timeSinceLevelLoad = 0;
			Time.timeScale = 1;
			Input.acceleration = Vector3.zero;
			PlayerPrefs.DeleteAll ();
		}

		// one frame of the given seconds, scaled by Time.timeScale
		public static void Step (float seconds) {
			frame++;
			Time.deltaTime = seconds * Time.timeScale;
			Time.time += Time.deltaTime;
			Time.timeSinceLevelLoad += Time.deltaTime;
			Wake ();
			foreach (MonoBehaviour b in Live (false)) {
				b.started = true;
				Send (b, "Start");
			}
			if (Time.timeScale > 0) {
				foreach (MonoBehaviour b in Live (true)) {
					// FixedUpdate runs once per frame on the frame's own delta while time runs.
					// Unity runs it zero or more times a frame at a fixed step.
					Send (b, "FixedUpdate");
				}
			}
			Move ();
			Touch ();
			foreach (MonoBehaviour b in Live (true)) {
				Send (b, "Update");
			}
			foreach (Routine r in routines.ToList ()) {
				if (r.owner.destroyed || !r.owner.gameObject.activeInHierarchy) {
					routines.Remove (r);
				} else if (r.frame < frame && r.until <= Time.time && !Advance (r)) {
					routines.Remove (r);
				}
			}
			foreach (var d in doomed.Where (d => d.Value <= Time.time).ToList ()) {
				doomed.Remove (d);
				Kill (d.Key);
			}
			Input.down.Clear ();
		}

		internal static void LoadScene (string name) {
			foreach (GameObject go in objects.Where (o => o.transform.parent == null && !o.kept).ToList ()) {
				Kill (go);
			}
			sceneName = name;
			Time.timeSinceLevelLoad = 0;
			builders [name] ();
			Wake ();
			foreach (MonoBehaviour b in Behaviours ().Where (b => b.awoken && b.gameObject.activeInHierarchy)) {
				Send (b, "OnLevelWasLoaded", 0);
			}
		}

		// copies the object with its children and its components' public fields; references into the copy point at the copy
		internal static GameObject Instantiate (GameObject original, Vector3 position, Quaternion rotation) {
			var copies = new Dictionary<Object, Object> ();
			GameObject copy = CopyTree (original, copies);
			foreach (var pair in copies.Where (p => p.Key is Component)) {
				// Only public fields are copied. Unity's Instantiate also copies private fields
				// marked SerializeField.
				foreach (FieldInfo field in pair.Key.GetType ().GetFields (BindingFlags.Instance | BindingFlags.Public)) {
					field.SetValue (pair.Value, Remap (field.GetValue (pair.Key), copies));
				}
			}
			// The copy is always active. Unity's Instantiate keeps the original's state, so an
			// inactive original gives an inactive clone.
			copy.active = true;
			copy.transform.position = position;
			copy.transform.rotation = rotation;
			Wake ();
			return copy;
		}

		static GameObject CopyTree (GameObject original, Dictionary<Object, Object> copies) {
			var copy = new GameObject (original.name, original.components.Select (c => c.GetType ()).ToArray ()) { tag = original.tag, active = original.active };
			copies [original] = copy;
			for (int i = 0; i < copy.components.Count; i++) {
				copies [original.components [i]] = copy.components [i];
			}
			foreach (Transform child in original.transform.children) {
				CopyTree (child.gameObject, copies).transform.parent = copy.transform;
			}
			return copy;
		}

		static object Remap (object value, Dictionary<Object, Object> copies) {
			if (value is Object o) {
				return copies.TryGetValue (o, out Object copy) ? copy : o;
			}
			if (value is Material m) {
				return new Material { color = m.color };
			}
			if (value is Object[] list) {
				Array result = Array.CreateInstance (list.GetType ().GetElementType (), list.Length);
				for (int i = 0; i < list.Length; i++) {
					result.SetValue (Remap (list [i], copies), i);
				}
				return result;
			}
			return value;
		}

		internal static void Destroy (GameObject go, float t) {
			doomed.Add (new KeyValuePair<GameObject, float> (go, Time.time + t));
		}

		static void Kill (GameObject go) {
			if (go == null) {
				return;
			}
			go.destroyed = true;
			foreach (Component c in go.components) {
				c.destroyed = true;
			}
			foreach (Transform child in go.transform.children.ToList ()) {
				Kill (child.gameObject);
			}
			go.transform.parent = null;
			objects.Remove (go);
		}

		internal static void StartCoroutine (MonoBehaviour owner, IEnumerator steps) {
			var routine = new Routine { owner = owner, steps = steps };
			if (Advance (routine)) {
				routines.Add (routine);
			}
		}

		// runs to the next yield: null resumes next frame, WaitForSeconds after that much game time
		static bool Advance (Routine r) {
			if (!r.steps.MoveNext ()) {
				return false;
			}
			r.frame = frame;
			r.until = r.steps.Current is WaitForSeconds wait ? Time.time + wait.seconds : 0;
			return true;
		}

		static IEnumerable<MonoBehaviour> Behaviours () {
			return objects.SelectMany (o => o.components).OfType<MonoBehaviour> ().ToList ();
		}

		// Awake, the first time a behaviour is seen active
		static void Wake () {
			foreach (MonoBehaviour b in Behaviours ().Where (b => !b.awoken && !b.destroyed && b.gameObject.activeInHierarchy)) {
				b.awoken = true;
				Send (b, "Awake");
			}
		}

		static IEnumerable<MonoBehaviour> Live (bool started) {
			foreach (MonoBehaviour b in Behaviours ()) {
				if (b.started == started && b.awoken && !b.destroyed && b.enabled && b.gameObject.activeInHierarchy) {
					yield return b;
				}
			}
		}

		// a message is found by name, whatever its access, as Unity does
		internal static void Send (Component target, string message, object argument = null) {
			Type type = target.GetType ();
			if (!messages.TryGetValue ((type, message), out MethodInfo method)) {
				messages [(type, message)] = method = type.GetMethod (message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			}
			try {
				method?.Invoke (target, method.GetParameters ().Length == 0 ? null : new [] { argument });
			} catch (TargetInvocationException e) {
				ExceptionDispatchInfo.Capture (e.InnerException).Throw ();
			}
		}

		static void Move () {
			foreach (GameObject go in objects.Where (o => o.activeInHierarchy).ToList ()) {
				Rigidbody body = go.GetComponent<Rigidbody> ();
				if (body != null) {
					// Velocity alone moves a body, with no gravity and no push-back on contact. A
					// Unity Rigidbody uses gravity by default.
					go.transform.position += body.velocity * Time.deltaTime;
				}
				NavMeshAgent agent = go.GetComponent<NavMeshAgent> ();
				if (agent != null && agent.enabled && agent.hasDestination) {
					// An agent slides straight toward its destination at its speed, with no path,
					// obstacles or acceleration. Unity's agent follows a path on the navmesh.
					go.transform.position = Vector3.MoveTowards (go.transform.position, agent.destination, agent.speed * Time.deltaTime);
				}
			}
		}

		internal static List<Collider> Colliders () {
			return objects.Where (o => o.activeInHierarchy).SelectMany (o => o.components.OfType<Collider> ()).ToList ();
		}

		// two spheres that start to overlap: OnTriggerEnter to both if either is a trigger, else OnCollisionEnter
		static void Touch () {
			List<Collider> colliders = Colliders ();
			var now = new HashSet<(Collider, Collider)> ();
			for (int i = 0; i < colliders.Count; i++) {
				for (int j = i + 1; j < colliders.Count; j++) {
					Collider a = colliders [i], b = colliders [j];
					Vector3 pa = a.transform.position, pb = b.transform.position;
					if (Vector3.Distance (pa, pb) >= a.radius + b.radius) {
						continue;
					}
					now.Add ((a, b));
					if (touching.Contains ((a, b))) {
						continue;
					}
					// Any overlapping pair is told, with no Rigidbody needed and no Stay or Exit
					// messages. Unity sends these only when one of the two has a Rigidbody.
					if (a.isTrigger || b.isTrigger) {
						Tell (a, "OnTriggerEnter", b);
						Tell (b, "OnTriggerEnter", a);
					} else {
						Vector3 point = pa + (pb - pa) * (a.radius / (a.radius + b.radius));
						Tell (a, "OnCollisionEnter", new Collision (b, point));
						Tell (b, "OnCollisionEnter", new Collision (a, point));
					}
				}
			}
			touching = now;
		}

		static void Tell (Collider receiver, string message, object argument) {
			foreach (MonoBehaviour b in receiver.gameObject.GetComponents<MonoBehaviour> ()) {
				Send (b, message, argument);
			}
		}
	}

	public static class Time {
		public static float time { get; internal set; }
		public static float deltaTime { get; internal set; }
		public static float timeSinceLevelLoad { get; internal set; }
		public static float timeScale { get; set; } = 1;
	}

	public enum KeyCode { Space = 32, Mouse0 = 323 }

	// set by the host for the next frame
	public static class Input {
		internal static readonly HashSet<KeyCode> down = new HashSet<KeyCode> ();

		/// <summary>
		/// Set by the host. In Unity this property is read-only and comes from the device.
		/// </summary>
		public static Vector3 acceleration { get; set; }

		public static void Press (KeyCode key) {
			down.Add (key);
		}

		public static bool GetKeyDown (KeyCode key) {
			return down.Contains (key);
		}

		public static bool GetMouseButtonDown (int button) {
			return down.Contains (KeyCode.Mouse0 + button);
		}
	}

	public class WaitForSeconds {
		internal readonly float seconds;

		public WaitForSeconds (float seconds) {
			this.seconds = seconds;
		}
	}

	public class Collider : Component {
		/// <summary>
		/// Every collider here is a sphere. In Unity, Collider is abstract and radius belongs to
		/// SphereCollider.
		/// </summary>
		public float radius = 0.5f;
		public bool isTrigger;
	}

	public class Rigidbody : Component {
		public Vector3 velocity;
	}

	public class NavMeshAgent : Behaviour {
		public float speed = 3.5f;
		internal bool hasDestination;

		public Vector3 destination { get; private set; }

		public bool SetDestination (Vector3 target) {
			destination = target;
			hasDestination = true;
			// Always accepts. Unity's SetDestination returns false when the request cannot be
			// made.
			return true;
		}
	}

	public struct ContactPoint {
		public Vector3 point;
	}

	public class Collision {
		internal Collision (Collider other, Vector3 point) {
			gameObject = other.gameObject;
			transform = other.transform;
			contacts = new [] { new ContactPoint { point = point } };
		}

		public GameObject gameObject { get; }
		public Transform transform { get; }
		public ContactPoint[] contacts { get; }
	}

	public struct RaycastHit {
		public Collider collider;
	}

	public static class Physics {
		// the nearest sphere along the ray, leaving out any that holds the origin; a zero direction hits nothing
		public static bool Raycast (Vector3 origin, Vector3 direction, out RaycastHit hitInfo) {
			hitInfo = new RaycastHit ();
			Vector3 d = direction.normalized;
			if (d.magnitude == 0) {
				return false;
			}
			float nearest = float.MaxValue;
			foreach (Collider c in Engine.Colliders ()) {
				Vector3 toCenter = c.transform.position - origin;
				float along = Vector3.Dot (toCenter, d);
				float halfChord = c.radius * c.radius - (Vector3.Dot (toCenter, toCenter) - along * along);
				float distance = along - (float)Math.Sqrt (Math.Max (halfChord, 0));
				if (toCenter.magnitude > c.radius && halfChord >= 0 && distance >= 0 && distance < nearest) {
					nearest = distance;
					hitInfo.collider = c;
				}
			}
			return hitInfo.collider != null;
		}
	}
}

namespace UnityEngine.SceneManagement {

	public struct Scene {
		public Scene (string name) {
			this.name = name;
		}

		public string name { get; }
	}

	public static class SceneManager {
		// unloads every object not kept, builds the scene, wakes it, then sends OnLevelWasLoaded
		public static void LoadScene (string sceneName) {
			// The scene is built within this call. Unity's LoadScene finishes loading in the next
			// frame.
			Engine.LoadScene (sceneName);
		}

		public static Scene GetActiveScene () {
			return new Scene (Engine.sceneName);
		}
	}
}
