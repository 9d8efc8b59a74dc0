using UnityEngine;
//when you touch the screen, the menue to show
public class TweenMenue : MonoBehaviour {
	public Vector3 menueOn;
	public Vector3 menueOff;
	public float Damping;
	public float timeinteral;
	bool menueState;
	bool menueEnable;
	float menueTime;
	float distanceTime;
	Camera UIcamera;
	void Start () {
		menueState=false;
		menueEnable=false;
		menueTime=Time.time;
		distanceTime=Time.time;
		// The UI camera is expected on this object's grandparent.
		UIcamera =transform.parent.parent.GetComponent<Camera>();
	}
	void Update () {
		//get mouse click and ray cast 2d ray
		if(Input.GetMouseButtonDown(0)){
			if(menueState){
				Ray ray=UIcamera.ScreenPointToRay(Input.mousePosition);
				RaycastHit hit;
				// While the menu is shown, a tap that hits no collider within 50 units hides it.
				if( !Physics.Raycast(ray,out hit,50)){
						menueEnable=false;
				}
			}
			// Two taps less than timeinteral seconds apart count as a double tap.
			if((Time.time-distanceTime)<timeinteral)
				menueEnable=true;
			distanceTime=Time.time;
		}
		//indo tween ani, and initialize the time
		if(menueEnable&&!menueState){
			transform.localPosition=Vector3.Lerp(transform.localPosition,menueOn,Damping);
			// Resetting the timer on each step makes the 2-second timeout start only once the menu
			// is fully on.
			menueTime=Time.time;
			// Vector3 == compares approximately, so the Lerp does reach this.
			if(transform.localPosition==menueOn){
				menueState=true;
				menueTime=Time.time;
			}
		}
		//menue will disappear forever
		if(Time.time-menueTime>2){
			menueEnable=false;
			
		}
		//menue disappear
		if(!menueEnable&&menueState){
			transform.localPosition=Vector3.Lerp(transform.localPosition,menueOff,Damping);
			if(transform.localPosition==menueOff){
				menueState=false;
			}
		}
	}
}
