// The host's part: the backend's stand-in in its own process, the first level, and the typed input
// that the phone, the headset and the Android activity would give.
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using UnityEngine;

public static class Host {
	public static readonly string SampleData = typeof(Host).Assembly.GetCustomAttributes<AssemblyMetadataAttribute>().First(a => a.Key == "ServerData").Value;

	public static Process StartServer(string dataFolder) {
		var listener = new TcpListener(IPAddress.Loopback, 0);
		listener.Start();
		int port = ((IPEndPoint)listener.LocalEndpoint).Port;
		listener.Stop();
		var server = Process.Start(new ProcessStartInfo("dotnet") { ArgumentList = { Path.Combine(AppContext.BaseDirectory, "Server.dll"), dataFolder, "--urls", "http://127.0.0.1:" + port } });
		HttpClient.DefaultProxy = new WebProxy("http://127.0.0.1:" + port);
		for (int i = 0; i < 300; i++) {
			try { new TcpClient("127.0.0.1", port).Dispose(); break; }
			catch (SocketException) { Thread.Sleep(100); }
		}
		return server;
	}

	// As the app starts: level 0 with the named loader, the focus that Android gives, the first frame.
	public static void Start(string loader) {
		Levels.Install(loader);
		Engine.LoadLevel(0);
		Engine.Focus(true);
		Engine.Frame();
	}

	public static void Wait() {
		var clock = Stopwatch.StartNew();
		do {
			Engine.Frame();
			Thread.Sleep(20);
		} while (Engine.Busy && clock.ElapsedMilliseconds < 30000);
		Engine.Frame();
	}

	// One input line; all but frames and wait give one frame.
	public static void Run(string line) {
		var w = line.Split(' ', 4, StringSplitOptions.RemoveEmptyEntries);
		float F(int i) => float.Parse(w[i], CultureInfo.InvariantCulture);
		switch (w[0]) {
			case "send": Engine.SendMessage(w[1], w[2], w.Length > 3 ? w[3] : null); break;
			case "tap": (Input.mouseButtonDown, Input.mousePosition) = (true, new Vector3(F(1), F(2), 0)); break;
			case "click": GameObject.Find(line.Substring(6)).SendMessage("OnClick"); break;
			case "drag": Input.touches.Add(new Touch { phase = TouchPhase.Moved, deltaPosition = new Vector2(F(1), F(2)) }); break;
			case "key": Input.keysDown.Add(Enum.Parse<KeyCode>(w[1])); break;
			case "look": OpenDiveSensor.headPose = new Vector3(F(1), F(2), F(3)); break;
			case "focus": Engine.Focus(bool.Parse(w[1])); break;
			case "screen": (Screen.width, Screen.height) = (int.Parse(w[1]), int.Parse(w[2])); break;
			case "frames": for (int i = int.Parse(w[1]); i > 0; i--) Engine.Frame(); return;
			case "wait": Wait(); return;
			default: Console.WriteLine("unknown command: " + w[0]); return;
		}
		Engine.Frame();
	}
}
