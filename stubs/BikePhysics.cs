// Stand-in for the bike physics package: the inputs that the game sets and what the physics
// reports. The physics itself is not rebuilt; the example sets what it would report.
using UnityEngine;

public class controlHub : MonoBehaviour {
	public float Vertical, Horizontal;
	public bool rearBrakeOn;
	public float bikeSpeed;
	public bool crashed, inStunt;
}

public class keyboardControls : MonoBehaviour {
}
