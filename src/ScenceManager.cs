/*
 * Builds the chosen room's scene. On Awake it puts Global.Roomtexture on the sphere material,
 * shows Global.ApartmentName, and instantiates the models listed under the Config.xml element
 * whose ID equals Global.RoomID.
 */
using UnityEngine;
using System.Xml;
using System.IO;

public class ScenceManager : MonoBehaviour {
	public Material sphereMat;

	public UILabel title;
	// Use this for initialization
	void Awake () {
		// Global.Roomtexture is set by RoomTexutreLoad before it loads this scene.
		sphereMat.mainTexture=Global.Roomtexture;
		title.text=Global.ApartmentName;
		ScenceBuild();
	}
	//读取xml文件，根据场景给的ID号读取文件中的配置，并且根据配置文件去读取资源生成模型
	void ScenceBuild(){
		if(File.Exists(Global.dataPath+"/Config.xml")){
			XmlDocument xDoc=new XmlDocument();
			xDoc.Load(Global.dataPath+"/Config.xml");
			XmlNode xParentNode=xDoc.FirstChild;
			XmlNodeList xNodeList=xParentNode.ChildNodes;
			foreach(XmlElement xe in xNodeList){
				if(int.Parse(xe.GetAttribute("ID"))==Global.RoomID){
					foreach(XmlElement childElement in xe.ChildNodes){
						GameObjectCreate(childElement);
					}					
				}
			}
		}
		else{
			Debug.Log("File did not exits");
		}
		
	}
	void GameObjectCreate(XmlElement xe){
		string res=xe.GetAttribute("Name");
		// Position, rotation and scale are each read as comma-separated x,y,z, e.g. "0,1.5,2". The
		// attribute name positon must match the XML as written, and rotation is in Euler degrees.
		string position=xe.GetAttribute("positon");
		string rotation=xe.GetAttribute("Rotation");
		string scale=xe.GetAttribute("Scale");
		string[] posArray=position.Split(',');
		string[] rotArray=rotation.Split(',');
		string[] scaleArray=scale.Split(',');
		Vector3 pos=new Vector3(float.Parse(posArray[0]),float.Parse(posArray[1]),float.Parse(posArray[2]));
		Vector3 rot=new Vector3(float.Parse(rotArray[0]),float.Parse(rotArray[1]),float.Parse(rotArray[2]));
		Vector3 scal=new Vector3(float.Parse(scaleArray[0]),float.Parse(scaleArray[1]),float.Parse(scaleArray[2]));
		// Name is a path under a Resources folder.
		GameObject model=Instantiate(Resources.Load(res),pos,Quaternion.Euler(rot)) as GameObject;
		model.transform.localScale=scal;
	}
	//重新加载场景以查看其他场景
	void Restart(string newIDs){
		
		Global.SwichIDS=newIDs;
		Application.LoadLevel(0);
	}
}
