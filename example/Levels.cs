// The two levels, as the app's Unity scenes hold them: level 0 loads a design, level 1 shows a room.
using UnityEngine;

/// <summary>
/// Each level is built in code. Install stores the loader name and hands Engine the two builders,
/// so it has to run before Engine.LoadLevel. LoadLevel calls the builder at the level's index and
/// then Awake on what that builder made.
/// </summary>
public static class Levels {
	/// <summary>
	/// Level0 reads this on every load of level 0. Any name other than DataDownLoad or
	/// ZipDataDownLoadForTest falls through to ZipDataDownLoad.
	/// </summary>
	static string loader;

	public static void Install(string loaderName) {
		loader = loaderName;
		Engine.levels = new System.Action[] { Level0, Level1 };
	}

	/// <summary>
	/// The GameObject constructor registers the object in the scene. The parent link set here
	/// builds the slash path that GameObject.Find matches, and x, y, z are local to that parent, or
	/// world coordinates when it is null.
	/// </summary>
	static GameObject Make(string name, Transform parent = null, float x = 0, float y = 0, float z = 0) {
		var g = new GameObject(name);
		g.transform.parent = parent;
		g.transform.localPosition = new Vector3(x, y, z);
		return g;
	}

	static void Level0() {
		var downloadUI = Make("DownLoadUI");
		var slider = Make("Slider", downloadUI.transform).AddComponent<UISlider>();
		var loadingUI = Make("LoadingUI");
		// Both UIs start hidden, so the loader component decides when each one shows; the Slider
		// under DownLoadUI is hidden along with it.
		downloadUI.SetActive(false);
		loadingUI.SetActive(false);
		Make("RoomTexutreLoad").AddComponent<RoomTexutreLoad>();
		var g = Make("Loader");
		if (loader == "DataDownLoad") {
			var d = g.AddComponent<DataDownLoad>();
			(d.downloadUI, d.loadUI, d.progressBar) = (downloadUI, loadingUI, slider);
		} else if (loader == "ZipDataDownLoadForTest") {
			var t = g.AddComponent<ZipDataDownLoadForTest>();
			(t.DownLoadUI, t.loadingUI, t.slider) = (downloadUI, loadingUI, slider);
		} else {
			var z = g.AddComponent<ZipDataDownLoad>();
			(z.DownLoadUI, z.loadingUI, z.slider) = (downloadUI, loadingUI, slider);
		}
	}

	static void Level1() {
		var sphere = Make("Sphere").AddComponent<Renderer>();
		var vr = Make("VRCamera").AddComponent<Camera>();
		vr.gameObject.AddComponent<OpenDiveSensor>();
		Make("LeftEye", vr.transform).AddComponent<Camera>();
		Make("RightEye", vr.transform).AddComponent<Camera>();
		var touchRig = Make("TouchRig");
		var touch = Make("TouchCamera", touchRig.transform).AddComponent<Camera>();
		var drag = touch.gameObject.AddComponent<TouchContoller>();
		(drag.Tilt, drag.Damping) = (0.05f, 0.1f);
		var rooms = Make("RoomChangerManager").AddComponent<RoomChangerManager>();
		(rooms.vrCamera, rooms.touchCamera) = (vr, touch);
		Marker("1", 0, 0, 10);
		Marker("2", -5, 0, 10);

		// The UI sits far below the viewer, out of the room cameras' rays.
		var ui = Make("UI Root", null, 0, -1000, 0);
		ui.AddComponent<UIRoot>();
		ui.AddComponent<UIRootExtend>();
		var uiCamera = Make("Camera", ui.transform);
		uiCamera.AddComponent<Camera>();
		var title = Make("Title", uiCamera.transform, 0, -4, 10).AddComponent<UILabel>();
		// The buttons end up at UI Root/Camera/Menue/TopMenue/Buttons, the path the printer uses.
		// TopMenue starts at (0, 3, 0), the same value as menueOff.
		var topMenue = Make("TopMenue", Make("Menue", uiCamera.transform).transform, 0, 3, 0);
		var tween = topMenue.AddComponent<TweenMenue>();
		(tween.menueOn, tween.menueOff, tween.Damping, tween.timeinteral) = (new Vector3(0, 0, 0), new Vector3(0, 3, 0), 0.2f, 0.3f);
		var buttons = Make("Buttons", topMenue.transform);
		foreach (var (name, x) in new[] { ("ToogleISVR", 6), ("BackButton", -6) }) {
			var button = Make(name, buttons.transform, x, 4, 10);
			button.AddComponent<UILabel>().text = name;
			// The radius-1 collider lets a tap's ray hit the button.
			button.AddComponent<Collider>().radius = 1;
		}
		var events = buttons.AddComponent<ButtonEvents>();
		(events.vrcaemra, events.touchCamera) = (vr.gameObject, touchRig);

		var scene = Make("ScenceManager").AddComponent<ScenceManager>();
		(scene.sphereMat, scene.title) = (sphere.material, title);
		// Level 1 needs its own RoomTexutreLoad because loading a level destroys every object of
		// level 0.
		Make("RoomTexutreLoad").AddComponent<RoomTexutreLoad>();
	}

	// A room marker: its tag is the room it leads to.
	static void Marker(string room, float x, float y, float z) {
		var marker = Make("Marker" + room, null, x, y, z);
		marker.tag = room;
		marker.AddComponent<Collider>().radius = 1;
		marker.AddComponent<Animator>();
		// Icon is created first so that it is child 0, the child whose color the printer reads.
		Make("Icon", marker.transform).AddComponent<SpriteRenderer>();
		Make("Label", marker.transform);
		Make("Ring", marker.transform).AddComponent<Renderer>();
	}
}
