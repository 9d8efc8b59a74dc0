/*
 * Loads a room's panorama picture from Global.dataPath into Global.Roomtexture and then opens a
 * scene. Callers reach it through Instance(), which finds and caches the scene's single
 * RoomTexutreLoad, or logs an error and returns null if there is none. Both textureload overloads
 * only choose the file. The coroutine waits for the load and sets the texture before the scene
 * change, so the next scene can read it when it starts.
 */
using UnityEngine;
using System.Collections;
using System.IO;
using System.Xml;

public class RoomTexutreLoad : MonoBehaviour {


	private static RoomTexutreLoad instance;//private instance
	bool hasRoom;

	public static RoomTexutreLoad Instance(){
		if (!instance) {
			instance=FindObjectOfType(typeof(RoomTexutreLoad)) as RoomTexutreLoad;
			if( !instance ){
				Debug.LogError("There needs to be one active RoomTextureLoad Object in scence");
			}
		}
		return instance;
	}
	//从本地读取一张图片显示在球上
	public void textureload(int scenceIndex){
		if(File.Exists(Global.dataPath+"/Config.xml")){
			XmlDocument xDocument=new XmlDocument();
			xDocument.Load(Global.dataPath+"/Config.xml");
			XmlNode xParentNode=xDocument.FirstChild;
			XmlNodeList xNodeList=xParentNode.ChildNodes;
			foreach (XmlElement xe in xNodeList) {
				if(int.Parse(xe.GetAttribute("ID"))==Global.RoomID){
					StartCoroutine(RoomTextureLoad(Global.dataPath+"/"+ xe.GetAttribute("Picture"), scenceIndex));
					hasRoom=true;
				}
			}
			// If no element's ID matches, the first element's picture is used and RoomID falls
			// back to 0.
			if(!hasRoom){
				StartCoroutine(RoomTextureLoad(Global.dataPath+"/"+ xNodeList.Item(0).Attributes["Picture"].Value, scenceIndex));
				Global.RoomID=0;
			}
		}
		else{
			Debug.Log("File did not exits");
		}
		
	}
	public void textureload(string filename){
		if(File.Exists(Global.dataPath+"/"+filename)){
			StartCoroutine(RoomTextureLoad(Global.dataPath+"/"+filename, 1));
		}
		else{
			Debug.Log("File did not exits");
		}
		
	}
	IEnumerator RoomTextureLoad(string fileName,int scenceIndex)  
    {  
        WWW www = new WWW("file:///"+fileName);    //加载本地图片  
        yield return www;  
		Global.Roomtexture = www.texture;  
		Application.LoadLevel(scenceIndex);	//loading room img and then load the scence
    }
}
