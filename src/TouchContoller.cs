using UnityEngine;

public class TouchContoller : MonoBehaviour {
	public float Tilt;
	public float Damping;
	float SpeedX;
	float SpeedY;
	float RotationSpeedX;
	float RotationSpeedY;
	// Use this for initialization
	void Start () {
	
	}
	
	// For rotating visit perspective, we need to get the screen
	// touch position and get the deltaposition value, which is
	// used to get all the angle we have turned, for easy rotate 
	// we use fixedupdate to update rotation value 
	void FixedUpdate(){
		if(Input.touchCount==1){
			if(Input.GetTouch(0).phase==TouchPhase.Moved){
				Vector2 deltaPosition = Input.GetTouch(0).deltaPosition;
				// Pixels per second. Inside FixedUpdate, Time.deltaTime is the fixed timestep.
				SpeedX =deltaPosition.x/Time.deltaTime;
				SpeedY =deltaPosition.y/Time.deltaTime;
			}
			if(Input.GetTouch(0).phase==TouchPhase.Ended){
				SpeedX =0;
				SpeedY =0;
			}
		}
		//well this part, we need to make rotationSpeed lower down slowly 
		//to make a smooth rotation
		SpeedX=Mathf.Lerp(SpeedX,0,Damping);
		SpeedY=Mathf.Lerp(SpeedY,0,Damping);

		
		// Pitch goes on this transform and yaw on the parent, so yaw stays about the parent's up
		// axis and dragging does not roll the view.
		Quaternion mRotation=Quaternion.Euler(new Vector3(SpeedY*Time.deltaTime*Tilt,0,0));	
		Quaternion mRotationReverse=Quaternion.Euler(new Vector3(0,-SpeedX*Time.deltaTime*Tilt,0));	
		//Here, you know what actually we are doing. we are rotating camera dive sensor 
		//I don't know why we rotate it, it just come to be that way.
		transform.localRotation=transform.localRotation*mRotation;
		transform.parent.localRotation=transform.parent.localRotation*mRotationReverse;
	}
	//detect two finger is enlarge or reduce
	private bool isEnlarge(Vector2 oP1,Vector2 oP2,Vector2 nP1,Vector2 nP2){
		float length1=Mathf.Sqrt((oP1.x-oP2.x)*(oP1.x-oP2.x)+(oP1.y-oP2.y)*(oP1.y-oP2.y));
		float length2=Mathf.Sqrt((nP1.x-nP2.x)*(nP1.x-nP2.x)+(nP1.y-nP2.y)*(nP1.y-nP2.y));
		// Equal distances count as not enlarging.
		if(length1<length2)
			return true;
		else
			return false;
	}
}
