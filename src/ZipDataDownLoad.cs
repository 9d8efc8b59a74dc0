/*
 * Fetches a room's asset file for a shop and apartment pair, caches it under the app's persistent
 * data folder and hands it to RoomTexutreLoad. SetID, called from Start when Global.SwichIDS is
 * set, splits the "shop,apartment" string, starts a title request that fills Global.ApartmentName,
 * and posts a JSON query whose reply unJson reads for the file name. unJson decides from the
 * extension whether the asset is a zip or an image, stores that choice and the cache folder in
 * Global, and either loads the cached copy or starts DownLoadZip. DownLoadZip drives the slider,
 * writes the bytes and, for zips, unpacks them with UnZipFile before loading. dataPath is set by
 * unJson and read by the download and unzip steps, so those steps must run after it.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using ICSharpCode.SharpZipLib.Zip;
using UnityEngine;
using LitJson;
using System.Text;
using System.Xml.Serialization;

public class ZipDataDownLoad : MonoBehaviour
{

    public UISlider slider;
    /// <summary>
    /// Shown only while a download runs, and hidden when loadingUI is shown for the texture load.
    /// </summary>
    public GameObject DownLoadUI;
    public GameObject loadingUI;
    string dataID;
    string shopID;
    string dataPath;

    void Start()
    {
       
         if (Global.SwichIDS != null) {
            SetID(Global.SwichIDS);

        }
    }

    /// <summary>
    /// Expects "shop,apartment", so "3,17" gives shopID "3" and dataID "17". Extra parts are
    /// ignored, and a string without a comma throws at IDs[1]. A non-numeric part throws at
    /// int.Parse, after the title request has already started.
    /// </summary>
    public void SetID(string IDS)
    {
        string[] IDs = IDS.Split(',');
        shopID = IDs[0];
        dataID = IDs[1];
        GetTitle (dataID);

        int shopInt=int.Parse(shopID);
        int dataInt=int.Parse(dataID);

        // Builds the body {"shopId":3,"apartmentId":17}, with both ids written as JSON numbers.
        StringBuilder sb = new StringBuilder();
        JsonWriter writer = new JsonWriter(sb);

        writer.WriteObjectStart();

        writer.WritePropertyName("shopId");
        writer.Write(shopInt);
       
        writer.WritePropertyName("apartmentId");
        writer.Write(dataInt);

        writer.WriteObjectEnd();
        StartCoroutine(PostToServer("http://api.example/api/DesignService/getU3dFile", sb.ToString()));
    }
    IEnumerator PostToServer(string url, string data)
    {
        WWWForm form = new WWWForm();
        // The body is encoded with the platform default encoding, and it holds only ASCII
        // characters here.
        byte[] bydata = System.Text.Encoding.Default.GetBytes(data);
        Dictionary<string, string> headers = form.headers;
        headers["Content-Type"] = "application/json;charset=UTF-8";
        // Giving WWW a body makes it send a POST, and the reply goes to unJson once it arrives.
        WWW www = new WWW(url, bydata, headers);
        yield return www;
        // A failed request is logged and its body is not parsed.
        if (www.error != null)
        {
            Debug.Log(www.error);
            yield break;
        }
        unJson(www.text);
    }
    /// <summary>
    /// Non-numeric input throws a FormatException and leaves Global.RoomID unchanged.
    /// </summary>
    public void SetRoomID(string ID)
    {
        Global.RoomID = int.Parse(ID);
    }
    /// <summary>
    /// Reads fileName from the first element of Result only, so an empty Result or a missing key
    /// throws. A name without a dot gives -1 from LastIndexOf and Substring(0), so the whole name
    /// is compared with "zip".
    /// </summary>
    void unJson(string jsonData)
    {
        JsonData jd = JsonMapper.ToObject(jsonData);
        JsonData jdItem = jd["Result"];
        string name = (string)jdItem[0]["fileName"];
        int dirIndex = name.LastIndexOf('.');
        // The extension is what follows the last dot, so "v1.2.zip" gives "zip".
        string type = name.Substring(dirIndex + 1);
        // The comparison is case-sensitive, so "ZIP" is treated as an image.
        if (type.Equals("zip"))
            Global.isZip = true;
        else
            Global.isZip = false;

        name= "http://files.example/images/u3d/" + name;

        // The separator keeps shop 1 with apartment 23 and shop 12 with apartment 3 apart.
        dataPath = Application.persistentDataPath + "/DownLoadFile/" + shopID + "_" + dataID;
        Global.dataPath = dataPath;

        // A cache counts as complete only when the expected file exists: Config.xml for an
        // unpacked zip, or the shopID+dataID+".jpg" image otherwise. If that file is missing in an
        // existing folder, the asset is fetched again.
        if (Directory.Exists(dataPath))
        {
            if (Global.isZip)
            {
                //xml
                if (File.Exists(dataPath + "/Config.xml"))
                {
                    DownLoadUI.SetActive(false);
                    loadingUI.SetActive(true);
                    // The int overload of textureload is used for unpacked zip content, and the
                    // string overload with the image file name is used for a single image.
                    RoomTexutreLoad.Instance().textureload(1);
                }
                else
                {
                    DownLoadUI.SetActive(true);
                    loadingUI.SetActive(false);
                    StartCoroutine(DownLoadZip(name));
                }
            }
            else
            {
                // The image name joins the ids with no separator, so shop 3 and apartment 17 give
                // "317.jpg" inside the folder 3_17.
                if (File.Exists(dataPath + "/" + shopID + dataID + ".jpg"))
                {
                    DownLoadUI.SetActive(false);
                    loadingUI.SetActive(true);
                    RoomTexutreLoad.Instance().textureload(shopID + dataID + ".jpg");
                }
                else
                {
                    DownLoadUI.SetActive(true);
                    loadingUI.SetActive(false);
                    StartCoroutine(DownLoadZip(name));
                }
            }
        }
        else
        {
            DownLoadUI.SetActive(true);
            loadingUI.SetActive(false);
            // The folder is created before the download starts, so File.WriteAllBytes in
            // DownLoadZip has somewhere to write.
            Directory.CreateDirectory(dataPath);

            StartCoroutine(DownLoadZip(name));
        }

        
    }
    
    /// <summary>
    /// Used for both kinds of asset. Global.isZip, set by unJson, decides how the bytes are stored
    /// and which textureload overload runs.
    /// </summary>
    IEnumerator DownLoadZip(string url)
    {
        WWW www = new WWW(url);
        // Polls once per fixed-update step. The yield on www that follows returns at once, because
        // the request is already done.
        while (!www.isDone)
        {
            slider.value = www.progress;
            yield return new WaitForFixedUpdate();
             
        }
        yield return www;
        // A failed download is not written, so a later run does not take it as cached.
        if (www.error != null)
        {
            Debug.LogError(www.error);
            yield break;
        }


        DownLoadUI.SetActive(false);
        loadingUI.SetActive(true);
        if (Global.isZip)
        {
            // The archive is saved as data.zip, unpacked into dataPath and deleted by UnZipFile
            // before the textures load.
            File.WriteAllBytes(dataPath + "/data.zip", www.bytes);
            UnZipFile(dataPath + "/data.zip");
            RoomTexutreLoad.Instance().textureload(1);
        }
        else
        {
            File.WriteAllBytes(dataPath + "/" + shopID + dataID + ".jpg", www.bytes);
            RoomTexutreLoad.Instance().textureload(shopID + dataID + ".jpg");
        }
    }
    /// <summary>
    /// Streams each entry to dataPath plus the entry name, so the archive's folder layout is kept.
    /// An existing file at the same path is overwritten by File.Create.
    /// </summary>
    public void UnZipFile(string zipFilePath)
    {
        try
        {
            Stream str = File.OpenRead(zipFilePath);
            using (ZipInputStream zipstr = new ZipInputStream(str))
            {
                ZipEntry theEntry;//创建Zip对象

                while ((theEntry = zipstr.GetNextEntry()) != null)
                {
                    string directorName = Path.GetDirectoryName(theEntry.Name);
                    string fileName = Path.GetFileName(theEntry.Name);

                    string entryPath = dataPath + "/" + theEntry.Name;

                    // Empty file names are directory entries; a file's folder is created first.
                    if (fileName != string.Empty && IsInsideFolder(dataPath, entryPath))
                    {
                        Directory.CreateDirectory(dataPath + "/" + directorName);
                        using (FileStream streamWriter = File.Create(entryPath))
                        {
                            // Copies in 2048-byte chunks until Read returns 0, which marks the end
                            // of the current entry.
                            int size = 2048;
                            byte[] data = new byte[2048];
                            while (true)
                            {
                                size = zipstr.Read(data, 0, data.Length);
                                if (size > 0)
                                {
                                    streamWriter.Write(data, 0, size);
                                }
                                else
                                {
                                    break;
                                }
                            }

                        }

                    }
                }
            }
        }
        catch (IOException ex)
        {
            // An IOException passes to the caller, so File.Delete below is skipped and data.zip
            // stays on disk.
            throw ex;
        }
        File.Delete(zipFilePath);
    }
    /// <summary>
    /// Makes both paths absolute, gives the base exactly one trailing separator and tests for an
    /// ordinal prefix. For example, base "d/1_2" becomes "d/1_2/", so "d/1_2/a.png" passes, while
    /// "d/1_2x/a.png" and "d/1_2/../b", which resolves to "d/b", fail.
    /// </summary>
    private static bool IsInsideFolder(string baseFolder, string target)
    {
        string basePath = Path.GetFullPath(baseFolder).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
        string fullPath = Path.GetFullPath(target);
        return fullPath.StartsWith(basePath, System.StringComparison.Ordinal);
    }
    /// <summary>
    /// Here the apartmentId is written as a JSON string, for example {"apartmentId":"17"}, unlike
    /// the number sent by SetID.
    /// </summary>
    void GetTitle(string apartmentID)
    {

        StringBuilder sb = new StringBuilder();
        JsonWriter writer = new JsonWriter(sb);
        writer.WriteObjectStart();

        writer.WritePropertyName("apartmentId");
        writer.Write(apartmentID);
        writer.WriteObjectEnd();
        StartCoroutine(GetTitleFormServer("http://api.example/api/CommunityService/getCommunityName", sb.ToString()));
    }
    IEnumerator GetTitleFormServer(string url,string data)
    {
        WWWForm form = new WWWForm();
        byte[] bydata = System.Text.Encoding.Default.GetBytes(data);
        Dictionary<string, string> headers = form.headers;
        headers["Content-Type"] = "application/json;charset=UTF-8";
        WWW www = new WWW(url, bydata, headers);
        yield return www;
        if (www.error != null)
        {
            Debug.Log(www.error);
            yield break;
        }
        // A missing ResultStatus makes the cast throw.
        JsonData jd = JsonMapper.ToObject(www.text);
        string resultStatus = (string)jd["ResultStatus"];
        // On any other status nothing is set, and Global.ApartmentName keeps its previous value.
        if (resultStatus.Equals("Success"))
        {
            JsonData jdItem = jd["Result"];
            Global.ApartmentName = (string)jdItem["communityName"];
        }
    }
}
