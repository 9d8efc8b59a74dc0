/*
 * Downloads a fixed local zip through WWW, unpacks it into a "test" folder under
 * Application.dataPath and then starts texture loading. Start sets dataPath and Global.dataPath
 * before it starts DownLoadZip. DownLoadZip updates the slider, writes data.zip and calls
 * UnZipFile, which extracts the files, deletes the archive and then calls RoomTexutreLoad itself.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using ICSharpCode.SharpZipLib.Zip;
using UnityEngine;
using System.Xml.Serialization;

public class ZipDataDownLoadForTest : MonoBehaviour
{

    public UISlider slider;
    public GameObject DownLoadUI;
    public GameObject loadingUI;
    string dataID;
    string dataPath;

    void Start()
    {
        
         // No folder is created here, so File.WriteAllBytes in DownLoadZip needs the test folder
         // to exist already.
         dataPath = Application.dataPath+"/test";
         Global.dataPath = dataPath;
         StartCoroutine(DownLoadZip("file:///C:/Users/Administrator/Desktop/DownLoadTest/DD10.zip", dataPath));
    }
    
    
    IEnumerator DownLoadZip(string url, string path)
    {
        WWW www = new WWW(url);
        while (!www.isDone)
        {
            // Moves from 0 to 1 as the file is read, and is checked once per fixed-update step.
            slider.value = www.progress;
            yield return new WaitForFixedUpdate();

        }
        // A failed download is logged and nothing is written or unpacked.
        if (www.error != null)
        {
            Debug.LogError(www.error);
            yield break;
        }
        // Returns at once, because the polling loop has already waited for the request to finish.
        yield return www;

        DownLoadUI.SetActive(false);
        loadingUI.SetActive(true);
        File.WriteAllBytes(dataPath + "/data.zip", www.bytes);
        UnZipFile(dataPath + "/data.zip");
    }
    /// <summary>
    /// Works like the downloader's extraction, except that texture loading starts here, only after
    /// every entry is written and the archive is deleted.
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

                    // Directory entries are skipped and entries that resolve outside dataPath are
                    // dropped; a file's folder is created first.
                    if (fileName != string.Empty && IsInsideFolder(dataPath, entryPath))
                    {
                        Directory.CreateDirectory(dataPath + "/" + directorName);
                        using (FileStream streamWriter = File.Create(entryPath))
                        {
                            // Entry data is copied in 2048-byte chunks until Read returns 0 at the
                            // end of the entry.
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
            // An IOException reaches the caller, so the archive is not deleted and textureload is
            // not called.
            throw ex;
        }
        File.Delete(zipFilePath);
        RoomTexutreLoad.Instance().textureload(1);

    }
    /// <summary>
    /// Makes both paths absolute and tests for an ordinal prefix against the base plus one
    /// separator. For example, "test/../x.png" resolves outside the test folder and is rejected.
    /// </summary>
    private static bool IsInsideFolder(string baseFolder, string target)
    {
        string basePath = Path.GetFullPath(baseFolder).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
        string fullPath = Path.GetFullPath(target);
        return fullPath.StartsWith(basePath, System.StringComparison.Ordinal);
    }
  
}
