/*
 * A destination trigger that marks the current level's destination reached when an object named
 * "Boy 1" enters it.
 */
using UnityEngine;

public class LevelFinisher : MonoBehaviour {

	private Gameplay gameplay;
	// Use this for initialization
	void Start () {
		gameplay = FindObjectOfType<Gameplay> ();
	}

	void OnTriggerEnter(Collider other)
	{
		if (other.gameObject.name == "Boy 1") 
		{
			gameplay.levels [gameplay.currentLevel].reachedDestination = true;
		}
	}
}
