/*
 * Lets the user pick a room marker by gaze in VR mode or by click otherwise, as Global.IsVRMode
 * decides. Start enables only the matching camera rig. Update raycasts for a marker, stores its
 * tag as Global.RoomID and sets change. It then zooms in each frame until the field of view drops
 * below 31, when RoomTexutreLoad loads the room picture and scene 1.
 */
using UnityEngine;

public class RoomChangerManager : MonoBehaviour {

	public Camera vrCamera;
	public Camera touchCamera;
	bool change;
	GameObject hitCollider;
	Camera leftEye;
	Camera rightEye;
	Color oriColor;
	float speed;
	// Use this for initialization
	void Start () {
		change=false;
		// The VR rig's first two children must be the left and right eye cameras, which zoom
		// together.
		leftEye=vrCamera.transform.GetChild(0).GetComponent<Camera>();
		rightEye=vrCamera.transform.GetChild(1).GetComponent<Camera>();
		if(Global.IsVRMode){
			vrCamera.gameObject.SetActive(true);
			touchCamera.transform.root.gameObject.SetActive(false);
		}
		else{
			vrCamera.gameObject.SetActive(false);
			touchCamera.transform.root.gameObject.SetActive(true);
		}
	}
	// Update is called once per frame
	void Update () {
		if(Global.IsVRMode){
			Ray ray=vrCamera.ScreenPointToRay(new Vector2(Screen.width/2,Screen.height/2));
			RaycastHit hit;
			if(Physics.Raycast(ray,out hit))
			{
				hitCollider=hit.collider.gameObject;
				hitCollider.transform.GetChild(0).GetComponent<SpriteRenderer>().color=new Color(30/255f,255/255f,124/255f);
				hitCollider.transform.GetChild(2).GetComponent<Renderer>().material.color=new Color(30/255f,255/255f,124/255f);
				
				hitCollider.GetComponent<Animator>().Play("LoadingOn");
				AnimatorStateInfo state =hitCollider.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0);
				// Only once LoadingOn has played through is the gaze taken as a choice; the tag
				// must parse as an integer.
				if(state.normalizedTime>=1.0f&&state.IsName("LoadingOn")){
					Global.RoomID=int.Parse(hitCollider.tag);
					vrCamera.GetComponent<OpenDiveSensor>().enabled=false;
					change=true;
				}
			}
			else if(hitCollider!=null){
				
				hitCollider.transform.GetChild(0).GetComponent<SpriteRenderer>().color=Color.white;
				hitCollider.transform.GetChild(2).GetComponent<Renderer>().material.color=Color.white;
				hitCollider.GetComponent<Animator>().Play("LoadingOff");
			}
			if(change){
				// Each frame closes 10% of the gap to 30 degrees, so from 60 the view drops below
				// 31 after 33 frames.
				leftEye.fieldOfView=Mathf.Lerp(leftEye.fieldOfView,30,0.1f);
				rightEye.fieldOfView=Mathf.Lerp(rightEye.fieldOfView,30,0.1f);
				if(leftEye.fieldOfView<31){
					RoomTexutreLoad.Instance().textureload(1);
				}
			}
		}
		else{
			if(Input.GetMouseButtonDown(0)){
				Ray ray=touchCamera.ScreenPointToRay(Input.mousePosition);
				RaycastHit hit;
				if(Physics.Raycast(ray,out hit))
				{
					touchCamera.GetComponent<TouchContoller>().enabled=false;
					change=true;
					hitCollider=hit.collider.gameObject;
					// Disabling the collider keeps later clicks from hitting this marker again.
					hit.collider.enabled=false;
					hitCollider.transform.GetChild(0).GetComponent<SpriteRenderer>().color=new Color(30/255f,255/255f,124/255f);
					
					Global.RoomID=int.Parse(hitCollider.tag);
				}
			}
			if(change){
				touchCamera.fieldOfView=Mathf.Lerp(touchCamera.fieldOfView,30,0.1f);
				Vector3 targetDir=hitCollider.transform.position-touchCamera.transform.position;
				// Turns at most 5 radians per second toward the marker.
				Vector3 newDir=Vector3.RotateTowards(touchCamera.transform.forward,targetDir,5*Time.deltaTime,0.0f);
				touchCamera.transform.rotation=Quaternion.Lerp(touchCamera.transform.rotation,Quaternion.LookRotation(newDir),0.5f);
				if(touchCamera.fieldOfView<31){
					RoomTexutreLoad.Instance().textureload(1);
				}
			}
		}
		
	}
}
