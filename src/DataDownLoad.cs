/*
 * Downloads a set of images and one XML file into a per-set folder under persistentDataPath, shows
 * progress on a slider, then loads level 1. If the folder already exists, it skips the download
 * and loads level 1 at once. JData parses the JSON and rejects names that resolve outside the
 * folder. It then starts one coroutine per file. Each coroutine increments progressCont, and the
 * one that brings it to roomCount starts ScenceLoad. Losing focus mid-download deletes the partial
 * folder.
 */
using UnityEngine;
using System.Collections;
using LitJson;
using System.IO;

public class DataDownLoad : MonoBehaviour {
	public GameObject downloadUI;
	public GameObject loadUI;

	public UISlider progressBar;
	
	private string fileName;
	private string filePath;
	private float roomCount;
	private float progressCont;
	private float progress;
	private bool isFocus;
	private bool isFirstTime=true;

	// Use this for initialization
	void Start () {
		progressCont =0;

		roomCount = 1;

		Global.RoomID = 0;

		string testdata = "{\"File\":\"00\",\"FileName\":\"00.jpg,01.jpg,02.jpg,Config.XML\",\"URL\":\"http://media.example:8080/picture/tour/3d\"}";
		JData (testdata);
	}

	//取得影像資料
	public void JData (string jsonData) {
		JsonData data = JsonMapper.ToObject (jsonData);

		fileName = (string)data ["File"];
		string baseDir = Application.persistentDataPath + "/DownLoadData/";
		if (!IsInside (baseDir, baseDir + fileName)) {
			return;
		}
		if(!Directory.Exists(Application.persistentDataPath + "/DownLoadData/"+fileName)){
				string FileName = (string)data ["FileName"];
				string[] FileAry = FileName.Split (',');
				string dataDir = baseDir + fileName;
				// The last name is skipped here because it is the XML, which DownloadXML always
				// saves as Config.xml whatever its name.
				for (int n = 0; n < FileAry.Length - 1; n++) {
					if (!IsInside (dataDir, dataDir + "/" + FileAry [n])) {
						return;
					}
				}

				downloadUI.SetActive(true);
				loadUI.SetActive(false);
				Directory.CreateDirectory (Application.persistentDataPath + "/DownLoadData/"+fileName);
				filePath = Application.persistentDataPath + "/DownLoadData/"+fileName;

				Global.dataPath = filePath;

				string url = (string)data ["URL"];
				// roomCount counts every file, XML included: four names give 4, and the level
				// loads once progressCont reaches 4.
				roomCount = FileAry.Length;
				Debug.Log(roomCount);
				for (int k = 0; k < FileAry.Length; k++) {
					if(k < FileAry.Length-1){
						StartCoroutine (DownloadTexture (url, FileAry [k]));
					}else{
						StartCoroutine (DownloadXML (url, FileAry [k]));	
					}
				}
		}else{
			downloadUI.SetActive(false);
			loadUI.SetActive(true);
			filePath = Application.persistentDataPath + "/DownLoadData/"+fileName;
			Debug.Log(filePath);
			Global.dataPath = filePath;
			// Nothing is left to download, so losing focus before the level loads keeps the cache.
			roomCount = 0;
			StartCoroutine("ScenceLoad");
		}
	}

	/// <summary>
	/// Both paths are made absolute, which resolves "..", and the base gets one trailing separator
	/// so a sibling such as DownLoadData2 fails the prefix test against DownLoadData.
	/// </summary>
	private static bool IsInside(string baseDir, string path){
		string fullBase = Path.GetFullPath (baseDir).TrimEnd (Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
		string fullPath = Path.GetFullPath (path);
		return fullPath.StartsWith (fullBase, System.StringComparison.Ordinal);
	}

	void Update(){
		progressBar.value = progress;
		Debug.Log (progress);
	}

	IEnumerator DownloadTexture(string path,string name){
		path = path+"/"+fileName+"/"+name;
		WWW www = new WWW (path);
		float k = 0f;
		while(!www.isDone)
		{
			if(k!=www.progress)
			{
				// Each image adds its progress change divided by the image count. With four names,
				// roomCount - 1 is 3, so three finished images add 1.0 in total.
				progress += (www.progress-k)/(roomCount-1);
				k = www.progress;
			}
			
			yield return new WaitForFixedUpdate();
		}
		yield return www;

		progressCont ++;
		byte[] jpgData =www.texture.EncodeToJPG();
		string savePath = filePath +"/"+ name;
		File.WriteAllBytes (savePath, jpgData);

		if (progressCont == roomCount) {
			StartCoroutine("ScenceLoad");
		}
	}

	IEnumerator DownloadXML(string path,string name){
		path = path+"/"+fileName+"/"+name;
		WWW www = new WWW (path);
		float k = 0f;
		while(!www.isDone)
		{
			if(k!=www.progress)
			{
				// The XML adds only a tenth of its own progress, on top of the images' share.
				progress += (www.progress-k)*0.1f;
				k = www.progress;
			}

			yield return new WaitForFixedUpdate();
		}
		yield return www;
		
		progressCont ++;
		
		byte[] xmlData =www.bytes;
		File.WriteAllBytes (filePath + "/Config.xml", xmlData);
		
		if (progressCont == roomCount) {
			StartCoroutine("ScenceLoad");
		}
	}

	IEnumerator ScenceLoad(){
		var async = Application.LoadLevelAsync(1);
		yield return async;
	}

	/// <summary>
	/// isFocus flips on every call. If focus is lost before every file is saved, progress resets
	/// and the folder is deleted, so the next JData downloads again. Regaining focus, except the
	/// first time at startup, reloads the current level, which runs Start again.
	/// </summary>
	void OnApplicationFocus(){
		if (isFocus) {
			isFocus=false;
			if(progressCont < roomCount){
				progress = 0;
				Directory.Delete(filePath,true);
			}
		} else {
			isFocus=true;
			if(isFirstTime){
				isFirstTime=false;
			}else{
				Application.LoadLevel(Application.loadedLevel);
			}
		}
	}

}
