using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows its object on the minimap with a copy of the icon while the object lives.
/// </summary>
public class MapObject : MonoBehaviour {

	public Image icon;

	void Start () {
		MapManager.RegisterMapObject (gameObject, icon);
	}

	void OnDestroy () {
		MapManager.RemoveMapObject (gameObject);
	}
}
