// A stand-in for the Unity engine, not Unity: preferences, log, audio, renderer and animator holders,
// and a Social platform where nobody is signed in. Nothing is drawn, heard or sent.
using System;
using System.Collections.Generic;

namespace UnityEngine {

	// kept in memory for this run
	public static class PlayerPrefs {
		static readonly Dictionary<string, object> values = new Dictionary<string, object> ();

		public static bool HasKey (string key) {
			return values.ContainsKey (key);
		}

		public static void SetString (string key, string value) {
			values [key] = value;
		}

		public static string GetString (string key) {
			return values.TryGetValue (key, out object value) && value is string text ? text : "";
		}

		// a string value gives 0, as in Unity
		public static int GetInt (string key) {
			return values.TryGetValue (key, out object value) && value is int number ? number : 0;
		}

		public static void DeleteAll () {
			values.Clear ();
		}
	}

	public static class Debug {
		public static void Log (object message) {
			Console.Error.WriteLine (message);
		}

		public static void DrawRay (Vector3 start, Vector3 dir, Color color) {
		}
	}

	public static class Application {
		// ends the host's loop
		public static void Quit () {
			Engine.quitRequested = true;
		}
	}

	public class AudioClip : Object {
	}

	public class AudioSource : Behaviour {
		public bool loop;
		public float volume = 1;
		AudioClip playing;

		// a new clip stops the one playing
		public AudioClip clip {
			get { return playing; }
			set {
				if (value != playing) {
					isPlaying = false;
				}
				playing = value;
			}
		}

		public bool isPlaying { get; private set; }

		// the last clip played once, in place of a sound device
		public AudioClip lastOneShot { get; private set; }

		public void Play () {
			isPlaying = clip != null;
		}

		public void PlayOneShot (AudioClip clip, float volumeScale) {
			lastOneShot = clip;
		}
	}

	public class Material {
		public Color color;
	}

	public class MeshRenderer : Component {
		public Material material = new Material ();
	}

	public class Animator : Behaviour {
	}

	public class LocalUser {
		public bool authenticated { get { return false; } }
	}

	// nobody is signed in here: every report calls back false
	public static class Social {
		public static LocalUser localUser { get; } = new LocalUser ();

		public static void ReportProgress (string achievementID, double progress, Action<bool> callback) {
			Debug.Log ("Social: achievement " + achievementID + " not reported, nobody is signed in");
			callback (false);
		}

		public static void ReportScore (long score, string board, Action<bool> callback) {
			Debug.Log ("Social: score " + score + " for " + board + " not reported, nobody is signed in");
			callback (false);
		}
	}
}
