// Stand-in for the Unity engine's object model (UnityEngine): objects, components, behaviours and
// transforms, with only the members that the game, the example and the tests call.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
	public class Object {
		public string name;

		// Only objects are destroyed here: the object is dropped with its children.
		public static void Destroy (Object o) {
			// Destruction is immediate and works only on GameObjects in this stub, where Unity
			// destroys at the end of the frame and also accepts components.
			Engine.Drop ((GameObject)o);
		}

		public static T Instantiate<T> (T source) where T : Object {
			Component original = source as Component;
			GameObject src = original.gameObject;
			GameObject copy = new GameObject (src.name + "(Clone)");
			copy.comps.Clear ();
			foreach (Component c in src.comps) {
				Component k = (Component)c.MemberwiseClone ();
				k.gameObject = copy;
				copy.comps.Add (k);
			}
			copy.transform = copy.GetComponent<Transform> ();
			copy.transform.parent = null;
			return copy.comps[src.comps.IndexOf (original)] as T;
		}

		public static T FindObjectOfType<T> () {
			return Engine.Objects.Where (o => o.activeInHierarchy).SelectMany (o => o.comps).OfType<T> ().FirstOrDefault ();
		}
	}

	public class GameObject : Object {
		internal List<Component> comps = new List<Component> ();
		internal bool destroyed;
		public bool activeSelf { get; private set; } = true;
		public Transform transform;
		public string tag = "Untagged";

		public GameObject (string name) {
			this.name = name;
			Engine.Objects.Add (this);
			AddComponent<Transform> ();
		}

		public bool activeInHierarchy {
			get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		public void SetActive (bool value) {
			// Only the flag changes in this stub, and Awake waits for the next wake pass; Unity
			// runs Awake inside SetActive on first activation.
			activeSelf = value;
		}

		public T AddComponent<T> () where T : Component, new() {
			T c = new T ();
			c.gameObject = this;
			if (c is Transform t) {
				comps.Remove (transform);
				transform = t;
			}
			comps.Add (c);
			return c;
		}

		public T GetComponent<T> () {
			return comps.OfType<T> ().FirstOrDefault ();
		}

		public T GetComponentInChildren<T> () {
			T found = GetComponent<T> ();
			for (int i = 0; found == null && i < transform.childCount; i++)
				found = transform.GetChild (i).gameObject.GetComponentInChildren<T> ();
			return found;
		}

		public static GameObject Find (string name) {
			return Engine.Objects.FirstOrDefault (o => o.name == name && o.activeInHierarchy);
		}

		public static GameObject FindGameObjectWithTag (string tag) {
			return Engine.Objects.FirstOrDefault (o => o.tag == tag && o.activeInHierarchy);
		}
	}

	public class Component : Object {
		public GameObject gameObject;
		public Transform transform { get { return gameObject.transform; } }

		public T GetComponent<T> () {
			return gameObject.GetComponent<T> ();
		}
	}

	public class Behaviour : Component {
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour {
		internal bool awoken, started;

		public void StartCoroutine (System.Collections.IEnumerator routine) {
			Engine.Step (new Engine.Routine { owner = this, body = routine });
		}
	}

	public class Transform : Component {
		public Vector3 position;
		public Quaternion rotation;
		public Transform parent;

		List<GameObject> Children () {
			return Engine.Objects.Where (o => o.transform.parent == this).ToList ();
		}

		public int childCount { get { return Children ().Count; } }

		public Transform GetChild (int index) {
			return Children ()[index].transform;
		}

		public void SetParent (Transform p) {
			parent = p;
		}
	}

	public class RectTransform : Transform {
		public Rect rect;

		// Bottom-left, top-left, top-right, bottom-right around the position.
		public void GetWorldCorners (Vector3[] corners) {
			float w = rect.width / 2, h = rect.height / 2;
			corners[0] = new Vector3 (position.x - w, position.y - h, position.z);
			corners[1] = new Vector3 (position.x - w, position.y + h, position.z);
			corners[2] = new Vector3 (position.x + w, position.y + h, position.z);
			corners[3] = new Vector3 (position.x + w, position.y - h, position.z);
		}
	}
}
