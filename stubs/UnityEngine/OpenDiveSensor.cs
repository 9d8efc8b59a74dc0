// Stand-in for OpenDiveSensor, the headset's head-tracking device: while enabled it turns its
// camera to the head pose (Euler degrees) that the host sets, as the phone's sensors would.
using UnityEngine;

public class OpenDiveSensor : MonoBehaviour {
	public static Vector3 headPose;
	void Update() => transform.localRotation = Quaternion.Euler(headPose);
}
