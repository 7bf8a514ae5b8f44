// The player's commands, one a line (see README): what the player's touches and the bike physics
// would do, and "show" to print the screen.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public static class Commands {

	/// <summary>
	/// Splits the line once, so the argument keeps its own spaces. The target is the first active
	/// object whose name is the whole argument, and the hub is the first active controlHub. Both
	/// are looked up before the verb is checked. A verb whose guard fails, such as "move" with no
	/// active controlHub, falls through to the unknown-command message.
	/// </summary>
	public static void Run (string line) {
		string[] words = line.Trim ().Split (' ', 2);
		string arg = words.Length > 1 ? words[1] : "";
		GameObject target = GameObject.Find (arg);
		controlHub hub = UnityEngine.Object.FindObjectOfType<controlHub> ();
		switch (words[0]) {
		case "tap":
			Button button = target?.GetComponent<Button> ();
			// A button that is not interactable ignores the tap, and so does a name that matches
			// no active object.
			if (button != null && button.interactable)
				button.onClick.Invoke ();
			break;
		case "hold":
			target?.GetComponent<HoldButton> ()?.down ();
			break;
		case "release":
			target?.GetComponent<HoldButton> ()?.up ();
			break;
		case "wait":
			// Time runs in frames of 1/30 s: "wait 1.1" gives 33 frames, and "wait 0.04" rounds
			// 1.2 down to 1 frame.
			for (int i = 0; i < Math.Round (Number (arg) * 30); i++)
				Engine.Frame (1 / 30f);
			break;
		case "key":
			Engine.Press (Enum.Parse<KeyCode> (arg));
			break;
		case "hub" when hub != null:
			string[] value = arg.Split (' ');
			// The name must be a public field of controlHub: "hub inStunt true" converts "true" to
			// the field's bool with the invariant culture.
			FieldInfo field = typeof (controlHub).GetField (value[0]);
			field.SetValue (hub, Convert.ChangeType (value[1], field.FieldType, CultureInfo.InvariantCulture));
			break;
		case "move" when hub != null:
			float[] xyz = arg.Split (' ').Select (Number).ToArray ();
			hub.transform.position = new Vector3 (xyz[0], xyz[1], xyz[2]);
			break;
		case "enter" when target != null:
			// The bike's "Boy 1" collider is what enters the target's trigger.
			Engine.Trigger (target, GameObject.Find ("Boy 1").GetComponent<Collider> ());
			break;
		case "show":
			Show (null, "");
			break;
		default:
			Console.WriteLine ("Unknown command: " + line);
			break;
		}
	}

	static float Number (string text) {
		return float.Parse (text, CultureInfo.InvariantCulture);
	}

	// Each active object indented under its parent, with what it shows.
	static void Show (Transform parent, string indent) {
		// Each call scans every object for children of parent, so an inactive object hides its
		// whole subtree.
		foreach (GameObject o in Engine.Objects.ToList ()) {
			if (o.transform.parent != parent || !o.activeInHierarchy)
				continue;
			string shown = indent + o.name;
			Text text = o.GetComponent<Text> ();
			Image image = o.GetComponent<Image> ();
			Button button = o.GetComponent<Button> ();
			AudioSource source = o.GetComponent<AudioSource> ();
			if (text != null)
				shown += " \"" + text.text + "\"";
			if (image != null && image.sprite != null)
				shown += " sprite " + image.sprite.name;
			if (image != null && image.fillAmount < 1)
				shown += string.Format (CultureInfo.InvariantCulture, " fill {0:0.00}", image.fillAmount);
			if (button != null && !button.interactable)
				shown += " (not interactable)";
			if (source != null && source.isPlaying)
				shown += " playing " + source.clip.name + (source.mute ? " (muted)" : "");
			// Only the icons on the map canvas get positions, printed to one decimal.
			if (parent != null && parent.GetComponent<MapManager> () != null)
				shown += string.Format (CultureInfo.InvariantCulture, " at {0:0.#}, {1:0.#}", o.transform.position.x, o.transform.position.y);
			Console.WriteLine (shown);
			Show (o.transform, indent + "  ");
		}
	}
}

// A button held down and let go, as the driving buttons' pointer events.
public class HoldButton : Component {
	public Action down, up;
}
