// Stand-in for the Unity engine's components and assets (UnityEngine, UnityEngine.UI): the map
// camera's projection, audio, colliders and the UI's image, text and button.
using System;
using System.Collections.Generic;

namespace UnityEngine {
	public class Sprite : Object {
	}

	public class AudioClip : Object {
		public float length;
	}

	public class Animator : Component {
	}

	public class Collider : Component {
	}

	public class Camera : Behaviour {
		public float orthographicSize;

		// Orthographic and looking straight down: x from world x, y from world z.
		public Vector3 WorldToViewportPoint (Vector3 p) {
			Vector3 c = transform.position;
			return new Vector3 ((p.x - c.x) / (2 * orthographicSize) + 0.5f, (p.z - c.z) / (2 * orthographicSize) + 0.5f, c.y - p.y);
		}
	}

	public class AudioSource : Behaviour {
		public AudioClip clip;
		public bool loop, mute;
		public float volume = 1, pitch = 1;
		public bool isPlaying { get; private set; }

		public void Play () {
			isPlaying = clip != null;
		}
	}
}

namespace UnityEngine.UI {
	public class Image : Behaviour {
		public Sprite sprite;
		public float fillAmount = 1;
	}

	public class Text : Behaviour {
		public string text;
	}

	public class Button : Behaviour {
		public bool interactable = true;
		public ButtonClickedEvent onClick = new ButtonClickedEvent ();

		public class ButtonClickedEvent {
			List<Action> calls = new List<Action> ();

			public void AddListener (Action call) {
				calls.Add (call);
			}

			public void Invoke () {
				calls.ForEach (call => call ());
			}
		}
	}
}
