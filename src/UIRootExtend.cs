using UnityEngine;
//UIroot not adapted to the device screen, so we need to adapt it
public class UIRootExtend : MonoBehaviour {
	private UIRoot _UIRoot;	
	public int ManualWidth=1280;
	public int ManualHeigh=720;
	void Awake(){
		_UIRoot=GetComponent<UIRoot>();
	}
	//detect the screen and calculate the height
	void FixedUpdate(){
		//compare the screen wight and height and adapt it 
		if(System.Convert.ToSingle(Screen.height)/Screen.width>System.Convert.ToSingle(ManualHeigh)/ManualWidth){
			_UIRoot.manualHeight=Mathf.RoundToInt(System.Convert.ToSingle(ManualWidth)/Screen.width*Screen.height);
		}
		else{
			_UIRoot.manualHeight=ManualHeigh;
		}
		
	}
}
