// Stand-in for the Unity engine's value types, attributes and services (UnityEngine): vectors,
// maths, randomness, PlayerPrefs kept in PlayerPrefs.txt, and console output for Debug.Log and
// Application.OpenURL.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine {
	public struct Vector3 {
		public float x, y, z;

		public Vector3 (float x, float y, float z) {
			this.x = x;
			this.y = y;
			this.z = z;
		}
	}

	public struct Quaternion {
	}

	public struct Rect {
		public float width, height;
	}

	public class SerializeField : Attribute {
	}

	public class HideInInspector : Attribute {
	}

	public static class Mathf {
		public static float Clamp (float value, float min, float max) {
			return Math.Clamp (value, min, max);
		}

		public static float Round (float f) {
			return (float)Math.Round (f);
		}
	}

	public static class Random {
		static System.Random random = new System.Random ();

		public static int Range (int min, int max) {
			return random.Next (min, max);
		}
	}

	public static class Debug {
		public static void Log (object message) {
			Console.WriteLine (message);
		}
	}

	public static class Application {
		public static void OpenURL (string url) {
			Console.WriteLine ("OpenURL " + url);
		}
	}

	/// <summary>
	/// Only int values exist in this stub, unlike Unity's PlayerPrefs, which also store floats and
	/// strings.
	/// </summary>
	public static class PlayerPrefs {
		const string FileName = "PlayerPrefs.txt";
		static Dictionary<string, int> prefs;

		static Dictionary<string, int> Prefs {
			get {
				if (prefs == null)
					prefs = File.Exists (FileName) ? File.ReadAllLines (FileName).Select (l => l.Split ('=')).ToDictionary (p => p[0], p => int.Parse (p[1])) : new Dictionary<string, int> ();
				return prefs;
			}
		}

		public static int GetInt (string key, int defaultValue = 0) {
			return Prefs.TryGetValue (key, out int value) ? value : defaultValue;
		}

		public static void SetInt (string key, int value) {
			Prefs[key] = value;
		}

		public static void Save () {
			File.WriteAllLines (FileName, Prefs.Select (p => p.Key + "=" + p.Value));
		}

		public static void DeleteAll () {
			prefs = new Dictionary<string, int> ();
		}
	}
}
