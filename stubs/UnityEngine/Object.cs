// A stand-in for the Unity engine, not Unity: objects, components and transforms, written from the game's calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

#pragma warning disable 660, 661

namespace UnityEngine {

	/// <summary>
	/// Mimics Unity objects: a destroyed object equals null, a new GameObject builds its Transform
	/// and components and joins the Engine's list, and transforms compute world poses through their
	/// parents.
	/// </summary>
	public class Object {
		internal bool destroyed;
		string objectName;

		public virtual string name { get { return objectName; } set { objectName = value; } }

		// a destroyed object equals null, as in Unity
		public static bool operator == (Object a, Object b) {
			bool aGone = (object)a == null || a.destroyed;
			bool bGone = (object)b == null || b.destroyed;
			return aGone || bGone ? aGone && bGone : ReferenceEquals (a, b);
		}

		public static bool operator != (Object a, Object b) {
			return !(a == b);
		}

		/// <summary>
		/// Unlike Unity, which also clones from a component, this stub casts the original to
		/// GameObject, so a component throws.
		/// </summary>
		public static T Instantiate<T> (T original, Vector3 position, Quaternion rotation) where T : Object {
			return (T)(Object)Engine.Instantiate ((GameObject)(Object)original, position, rotation);
		}

		/// <summary>
		/// Unlike Unity, where destroying a component removes only that component, this stub casts
		/// to GameObject, so a component throws.
		/// </summary>
		public static void Destroy (Object obj) {
			Engine.Destroy ((GameObject)obj, 0);
		}

		public static void Destroy (Object obj, float t) {
			Engine.Destroy ((GameObject)obj, t);
		}

		public static void DontDestroyOnLoad (Object target) {
			(target as GameObject ?? ((Component)target).gameObject).Root ().kept = true;
		}
	}

	public class GameObject : Object {
		public string tag = "Untagged";
		internal bool active = true, kept;
		internal readonly List<Component> components = new List<Component> ();

		// a new object joins the active scene; a RectTransform among the types replaces its Transform
		public GameObject (string name, params Type[] types) {
			this.name = name;
			Type transformType = types.FirstOrDefault (t => typeof (Transform).IsAssignableFrom (t)) ?? typeof (Transform);
			transform = (Transform)Attach (transformType);
			foreach (Type t in types.Where (t => t != transformType)) {
				Attach (t);
			}
			Engine.objects.Add (this);
		}

		public Transform transform { get; private set; }
		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return active; } }
		public bool activeInHierarchy { get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }
		public Scene scene { get { return new Scene (Root ().kept ? "DontDestroyOnLoad" : Engine.sceneName); } }

		internal GameObject Root () {
			return transform.parent == null ? this : transform.parent.gameObject.Root ();
		}

		internal Component Attach (Type type) {
			Component component = (Component)Activator.CreateInstance (type);
			component.go = this;
			components.Add (component);
			return component;
		}

		public void SetActive (bool value) {
			active = value;
		}

		public T AddComponent<T> () where T : Component {
			return (T)Attach (typeof (T));
		}

		public T GetComponent<T> () where T : class {
			return components.OfType<T> ().FirstOrDefault ();
		}

		public T[] GetComponents<T> () where T : class {
			return components.OfType<T> ().ToArray ();
		}

		public T GetComponentInChildren<T> () where T : class {
			if (!activeInHierarchy) {
				return null;
			}
			return GetComponent<T> () ?? transform.children.Select (c => c.gameObject.GetComponentInChildren<T> ()).FirstOrDefault (c => c != null);
		}

		/// <summary>
		/// An undefined tag gives an empty array here, while Unity throws.
		/// </summary>
		public static GameObject[] FindGameObjectsWithTag (string tag) {
			return Engine.objects.Where (o => o.activeInHierarchy && o.tag == tag).ToArray ();
		}
	}

	public class Component : Object {
		internal GameObject go;

		public GameObject gameObject { get { return go; } }
		public Transform transform { get { return go.transform; } }
		public string tag { get { return go.tag; } }
		public override string name { get { return go.name; } set { go.name = value; } }

		public T GetComponent<T> () where T : class {
			return go.GetComponent<T> ();
		}
	}

	public class Behaviour : Component {
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour {
		internal bool awoken, started;

		public void StartCoroutine (IEnumerator routine) {
			Engine.StartCoroutine (this, routine);
		}
	}

	public class Transform : Component {
		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = new Vector3 (1, 1, 1);
		Transform parentTransform;
		internal readonly List<Transform> children = new List<Transform> ();

		// setting the parent keeps the local position and rotation
		public Transform parent {
			get { return parentTransform; }
			// Unlike Unity, whose parent setter keeps the world position.
			set {
				parentTransform?.children.Remove (this);
				parentTransform = value;
				value?.children.Add (this);
			}
		}

		public Vector3 position {
			get { return parent == null ? localPosition : parent.position + parent.rotation * localPosition; }
			set { localPosition = parent == null ? value : Quaternion.Inverse (parent.rotation) * (value - parent.position); }
		}

		public Quaternion rotation {
			get { return parent == null ? localRotation : parent.rotation * localRotation; }
			set { localRotation = parent == null ? value : Quaternion.Inverse (parent.rotation) * value; }
		}

		public Vector3 forward { get { return rotation * new Vector3 (0, 0, 1); } }

		public void Rotate (Vector3 axis, float angle) {
			localRotation = localRotation * Quaternion.AngleAxis (angle, axis);
		}

		public void Rotate (float xAngle, float yAngle, float zAngle) {
			localRotation = localRotation * Quaternion.Euler (xAngle, yAngle, zAngle);
		}

		public void Translate (float x, float y, float z) {
			position += rotation * new Vector3 (x, y, z);
		}

		public void LookAt (Transform target) {
			LookAt (target.position);
		}

		public void LookAt (Vector3 worldPosition) {
			rotation = Quaternion.LookRotation (worldPosition - position);
		}

		public void RotateAround (Vector3 point, Vector3 axis, float angle) {
			Quaternion turn = Quaternion.AngleAxis (angle, axis);
			position = point + turn * (position - point);
			rotation = turn * rotation;
		}
	}

	public class RectTransform : Transform {
		public Vector2 sizeDelta;
	}
}
