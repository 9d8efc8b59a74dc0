using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts the app afresh, in folders of its own, with the engine's and Global's state reset.
public abstract class Play {
	protected readonly string dir = Directory.CreateTempSubdirectory().FullName;

	protected Play() {
		Directory.SetCurrentDirectory(dir);
		Application.persistentDataPath = dir + "/persistent";
		Application.dataPath = dir + "/Assets";
		(Global.IsVRMode, Global.RoomID, Global.SwichIDS, Global.ApartmentName) = (false, 0, null, null);
		(Screen.width, Screen.height) = (1280, 720);
		OpenDiveSensor.headPose = default;
		AndroidJavaObject.calls.Clear();
	}

	// A design of the test's own: three rooms, a model in room 1, and a photo for each.
	protected void ShowRoom() {
		Host.Start("ZipDataDownLoad");
		Global.dataPath = Directory.CreateDirectory(dir + "/design").FullName;
		File.WriteAllText(Global.dataPath + "/Config.xml", "<Rooms><Room ID=\"0\" Picture=\"a.jpg\" /><Room ID=\"1\" Picture=\"b.jpg\"><Model Name=\"Bed\" positon=\"0,0,3\" Rotation=\"0,90,0\" Scale=\"2,1,2\" /></Room><Room ID=\"2\" Picture=\"c.jpg\" /></Rooms>");
		foreach (var photo in new[] { "a.jpg", "b.jpg", "c.jpg" }) File.WriteAllText(Global.dataPath + "/" + photo, "photo " + photo);
		RoomTexutreLoad.Instance().textureload(1);
		Host.Wait();
	}

	protected static GameObject Object(string name) => Engine.objects.First(g => g.name == name);
	protected static T Find<T>() where T : Component => UnityEngine.Object.FindObjectOfType(typeof(T)) as T;
	protected static string Photo => Find<ScenceManager>().sphereMat.mainTexture.name;
}

// One backend stand-in for a test class, on the sample data.
public class Backend : IDisposable {
	readonly Process server = Host.StartServer(Host.SampleData);
	public void Dispose() => server.Kill();
}
