// Starts the app as its Android host would and prints what the screen shows after each typed command.
using System;
using System.IO;
using System.Linq;
using UnityEngine;

// The data folder is the first argument, or the sample data named in the assembly metadata. The
// server listens on a free local port and becomes the HTTP proxy.
var server = Host.StartServer(Path.GetFullPath(args.Length > 0 ? args[0] : Host.SampleData));
// The server process is killed on exit so it does not outlive the host.
AppDomain.CurrentDomain.ProcessExit += (_, _) => server.Kill();
Application.persistentDataPath = Path.GetFullPath("persistent");
Application.dataPath = Path.GetFullPath("Assets");
// The second argument picks level 0's loader component, with ZipDataDownLoad when none is given.
Host.Start(args.Length > 1 ? args[1] : "ZipDataDownLoad");
Print();
for (string line; (line = Console.ReadLine()) != null;) {
	// Blank lines are skipped with no frame and no print; every other line runs trimmed, as one
	// command.
	if (line.Trim().Length == 0) continue;
	Console.WriteLine("> " + line);
	Host.Run(line.Trim());
	Print();
}

static void Print() {
	string Active(string path) => GameObject.Find(path) ? "on" : "off";
	if (Application.loadedLevel == 0) {
		// The Slider is looked up in Engine.objects because GameObject.Find only matches active
		// objects by full path, and the Slider sits under DownLoadUI, which starts hidden.
		var slider = Engine.objects.First(g => g.name == "Slider").GetComponent<UISlider>();
		Console.WriteLine($"level 0 | download UI {Active("DownLoadUI")}, slider {slider.value:0.00} | loading UI {Active("LoadingUI")}");
	} else {
		var scene = UnityEngine.Object.FindObjectOfType(typeof(ScenceManager)) as ScenceManager;
		var buttons = "UI Root/Camera/Menue/TopMenue/Buttons/";
		Console.WriteLine($"level 1 | RoomID {Global.RoomID} | {(Global.IsVRMode ? "headset" : "touch")} mode | photo {scene.sphereMat.mainTexture?.name} | title {scene.title.text}");
		foreach (var model in Engine.objects.Where(g => g.name.EndsWith("(Clone)")))
			Console.WriteLine($"  model {model.name} at {model.transform.position}, facing {model.transform.forward}, scale {model.transform.localScale}");
		foreach (var name in new[] { "VRCamera", "VRCamera/LeftEye", "TouchRig/TouchCamera" }) {
			var camera = GameObject.Find(name)?.GetComponent<Camera>();
			if (camera) Console.WriteLine($"  camera {name} facing {camera.transform.forward}, field of view {camera.fieldOfView:0.#}");
		}
		foreach (var marker in Engine.objects.Where(g => g.name.StartsWith("Marker"))) {
			var state = marker.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0);
			var color = marker.transform.GetChild(0).GetComponent<SpriteRenderer>().color == Color.white ? "white" : "green";
			Console.WriteLine($"  marker to room {marker.tag}: {color}, collider {(marker.GetComponent<Collider>().enabled ? "on" : "off")}, {(state.IsName("LoadingOn") ? "LoadingOn" : state.IsName("LoadingOff") ? "LoadingOff" : "idle")}");
		}
		var toggle = GameObject.Find(buttons + "ToogleISVR");
		// The toggle's parent.parent is TopMenue, which carries TweenMenue, so the printed menu
		// position is TopMenue's local position.
		Console.WriteLine($"  toggle {(toggle.GetComponent<UILabel>().color == Color.white ? "white" : "blue")} | menu at {toggle.transform.parent.parent.localPosition} | UIRoot height {GameObject.Find("UI Root").GetComponent<UIRoot>().manualHeight}");
	}
	// Nothing here clears this list, so each print repeats every host call made so far.
	if (AndroidJavaObject.calls.Count > 0) Console.WriteLine("host calls: " + string.Join(", ", AndroidJavaObject.calls));
}
