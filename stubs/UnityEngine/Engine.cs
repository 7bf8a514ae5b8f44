// Stand-in for the Unity engine's player loop (UnityEngine, UnityEngine.SceneManagement): Engine is
// the host's side that Unity does internally, a table of scene builders by name, one frame at a
// time and a key press; the rest are Unity's own names for time, input, coroutines and scene loads.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
	public static class Engine {
		public static readonly Dictionary<string, Action> Scenes = new Dictionary<string, Action> ();
		public static readonly List<GameObject> Objects = new List<GameObject> ();
		static List<Routine> routines = new List<Routine> ();
		static AsyncOperation loading;
		static int frame;

		internal class Routine {
			public MonoBehaviour owner;
			public IEnumerator body;
			public float wait;
			public int frame;
		}

		public static void Press (KeyCode key) {
			Input.pressed.Add (key);
		}

		public static void Frame (float seconds) {
			frame++;
			Time.deltaTime = seconds * Time.timeScale;
			Input.down = Input.pressed;
			Input.pressed = new HashSet<KeyCode> ();
			if (loading != null) {
				// Progress rises a fixed 0.3 per frame in this stub, where Unity's follows the
				// real load; both hold at 0.9 until allowSceneActivation is set.
				if (loading.allowSceneActivation && loading.progress >= 0.9f) {
					loading.progress = 1;
					Open (loading.scene);
				} else {
					loading.progress = Math.Min (0.9f, loading.progress + 0.3f);
				}
			}
			Wake ();
			foreach (MonoBehaviour b in Live ()) {
				if (!b.started && Running (b)) {
					b.started = true;
					Send (b, "Start");
				}
			}
			foreach (MonoBehaviour b in Live ()) {
				if (b.started && Running (b))
					Send (b, "Update");
			}
			foreach (Routine r in routines.ToList ()) {
				if (r.frame == frame)
					continue;
				if (r.owner.gameObject.destroyed || !r.owner.gameObject.activeInHierarchy) {
					routines.Remove (r);
					continue;
				}
				r.wait -= Time.deltaTime;
				if (r.wait <= 0) {
					routines.Remove (r);
					Step (r);
				}
			}
			Input.down.Clear ();
		}

		// Runs a coroutine to its next yield and keeps it while it has more to do.
		internal static void Step (Routine r) {
			if (!r.body.MoveNext ())
				return;
			r.wait = r.body.Current is WaitForSeconds w ? w.seconds : 0;
			r.frame = frame;
			routines.Add (r);
		}

		// What the physics does when a collider enters another object's trigger.
		public static void Trigger (GameObject target, Collider other) {
			foreach (MonoBehaviour b in target.comps.OfType<MonoBehaviour> ().ToList ())
				Send (b, "OnTriggerEnter", other);
		}

		internal static void Open (string scene) {
			foreach (GameObject o in Objects.Where (o => o.transform.parent == null).ToList ())
				Drop (o);
			routines.Clear ();
			loading = null;
			Scenes[scene] ();
			Wake ();
		}

		internal static AsyncOperation Load (string scene) {
			return loading = new AsyncOperation { scene = scene };
		}

		internal static void Drop (GameObject o) {
			foreach (GameObject child in Objects.Where (c => c.transform.parent == o.transform).ToList ())
				Drop (child);
			foreach (MonoBehaviour b in o.comps.OfType<MonoBehaviour> ().Where (b => b.awoken).ToList ())
				Send (b, "OnDestroy");
			o.destroyed = true;
			Objects.Remove (o);
		}

		static List<MonoBehaviour> Live () {
			return Objects.SelectMany (o => o.comps.OfType<MonoBehaviour> ()).ToList ();
		}

		static bool Running (MonoBehaviour b) {
			return !b.gameObject.destroyed && b.gameObject.activeInHierarchy && b.enabled;
		}

		static void Wake () {
			foreach (MonoBehaviour b in Live ()) {
				if (!b.awoken && !b.gameObject.destroyed && b.gameObject.activeInHierarchy) {
					b.awoken = true;
					Send (b, "Awake");
				}
			}
		}

		static void Send (MonoBehaviour b, string message, params object[] args) {
			MethodInfo m = b.GetType ().GetMethod (message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			m?.Invoke (b, args);
		}
	}

	public class WaitForSeconds {
		internal float seconds;

		public WaitForSeconds (float seconds) {
			this.seconds = seconds;
		}
	}

	public class AsyncOperation {
		internal string scene;
		public float progress { get; internal set; }
		public bool allowSceneActivation;
	}

	public static class Time {
		public static float timeScale = 1;
		public static float deltaTime { get; internal set; }
	}

	/// <summary>
	/// Only Escape is declared in this stub, unlike Unity's full KeyCode enum.
	/// </summary>
	public enum KeyCode { Escape }

	public static class Input {
		internal static HashSet<KeyCode> pressed = new HashSet<KeyCode> (), down = new HashSet<KeyCode> ();

		public static bool GetKeyDown (KeyCode key) {
			return down.Contains (key);
		}
	}
}

namespace UnityEngine.SceneManagement {
	public static class SceneManager {
		/// <summary>
		/// The scene opens at once in this stub, where Unity finishes a LoadScene on the next
		/// frame.
		/// </summary>
		public static void LoadScene (string name) {
			Engine.Open (name);
		}

		public static AsyncOperation LoadSceneAsync (string name) {
			return Engine.Load (name);
		}
	}
}
