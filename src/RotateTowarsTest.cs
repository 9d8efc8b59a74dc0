/*
 * Turns this object toward target each frame, at most speed radians per second, logging and
 * drawing the new facing in red.
 */
using UnityEngine;

public class RotateTowarsTest : MonoBehaviour {
	public Transform target;
	public float speed;
	
	// Update is called once per frame
	void Update () {
	
		
		Vector3 targetDir=target.position-transform.position;
		Vector3 newDir=Vector3.RotateTowards(transform.forward,targetDir,speed*Time.deltaTime,0.0f);
		Debug.Log(newDir);
		 Debug.DrawRay(transform.position, newDir, Color.red);
		transform.rotation=Quaternion.LookRotation(newDir);
	}
}
