/*
 * Wires two NGUI buttons, found by their hierarchy paths, to actions. The toggle button flips
 * Global.IsVRMode, switches which of the two cameras is active, and recolours its own label. The
 * back button and the Android Escape key both call UnityExit on the current Android activity.
 */
using UnityEngine;

public class ButtonEvents : MonoBehaviour {
	public GameObject vrcaemra;
	public GameObject touchCamera;
	void Start () {
		GameObject tooglebutton = GameObject.Find ("UI Root/Camera/Menue/TopMenue/Buttons/ToogleISVR");
		GameObject backbutton = GameObject.Find ("UI Root/Camera/Menue/TopMenue/Buttons/BackButton");
	
		// Start only sets the label colour to match the starting mode; the cameras are switched
		// only in ModeChange.
		if (Global.IsVRMode == true) {
			tooglebutton.GetComponent<UILabel> ().color = new Color(0.101960786f,0.5921569f,1.0f);
		}

		UIEventListener.Get (tooglebutton).onClick = ModeChange;
		UIEventListener.Get (backbutton).onClick = ExitUnity;
		
	}
	void Update () {
		if (Application.platform == RuntimePlatform.Android) {
			if(Input.GetKeyDown(KeyCode.Escape)){
				// On Android, Escape ends the app through the host activity's UnityExit method,
				// the same call the back button makes.
				AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
				AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
				jo.Call("UnityExit","nodata");
			}
		}
	}
	void ModeChange(GameObject button){
		if (Global.IsVRMode == true) {
			Global.IsVRMode = false;
			button.GetComponent<UILabel>().color = Color.white;
			vrcaemra.SetActive(false);
			touchCamera.SetActive(true);
		}else{
			Global.IsVRMode = true;
			button.GetComponent<UILabel>().color = new Color(0.101960786f,0.5921569f,1.0f);
			vrcaemra.SetActive(true);
			touchCamera.SetActive(false);
		}
	}
	void ExitUnity(GameObject button){
		AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
		jo.Call("UnityExit","nodata");
	}
}
