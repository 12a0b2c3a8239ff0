// The start: does Unity's part. It starts the game server stand-in, builds the scene that its
// argument names (lobby, thinclient, jar, ad), runs the frames in real time and takes typed lines:
//   click NAME [N] | type NAME TEXT | drag NAME DX | wait SECONDS | show
// Text typed into the web view is the page's message.
// The end of input ends the run. A second argument is the folder of the saved account (else a new
// one); SERVER_URL in the environment points at a running game server (else one is started).
// `server [PORT]` starts the game server alone, prints its URL and runs until it is stopped.
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Program
{
	static readonly Stopwatch clock = Stopwatch.StartNew();
	static double last;

	public static void Main(string[] args)
	{
		string scene = args.Length > 0 ? args[0] : "lobby";
		if (scene == "server")
		{
			Console.WriteLine(StartServer(null, args.Length > 1 ? int.Parse(args[1]) : 0));
			Thread.Sleep(Timeout.Infinite);
		}
		PlayerDataStore.ServerURL = Environment.GetEnvironmentVariable("SERVER_URL") ?? StartServer();
		Application.dataPath = AppContext.BaseDirectory.TrimEnd('/');
		Application.persistentDataPath = args.Length > 1 ? args[1] : Directory.CreateTempSubdirectory("slotgame").FullName;
		if (scene == "ad") Application.platform = RuntimePlatform.Android;
		SceneManager.sceneLoaded += (s, mode) => Scenes.Build(s.name);
		string first = scene == "lobby" ? "SlotGame" : scene == "thinclient" ? "ThinClient" : scene == "jar" ? "MyJarTest" : "MoboJoySdkManager";
		SceneManager.LoadSceneAsync(first);
		// The scene is built and started before the first typed line is taken.
		while (SceneManager.GetActiveScene().name != first) Frame();
		Frame();

		var lines = new BlockingCollection<string>();
		new Thread(() => { string l; while ((l = Console.ReadLine()) != null) lines.Add(l); lines.CompleteAdding(); }) { IsBackground = true }.Start();
		while (!lines.IsCompleted)
		{
			if (lines.TryTake(out var line, 10))
				try { Do(line); } catch (Exception e) { Console.Error.WriteLine(e); }
			else Frame();
		}
	}

	// Port 0: a free one.
	public static string StartServer(string version = null, int port = 0)
	{
		var listener = new TcpListener(IPAddress.Loopback, port);
		listener.Start();
		port = ((IPEndPoint)listener.LocalEndpoint).Port;
		listener.Stop();
		new GameServer.Server(port, version ?? Application.version).Start();
		return "http://127.0.0.1:" + port + "/";
	}

	static void Frame()
	{
		double now = clock.Elapsed.TotalSeconds;
		Host.Frame((float)(now - last));
		last = now;
	}

	static void Do(string line)
	{
		var w = line.Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
		if (w.Length == 0) return;
		// NAME may be followed by N: the N-th active object of that name.
		int n = w.Length > 2 && w[0] == "click" ? int.Parse(w[2]) : 1;
		var go = w.Length > 1 ? FindActive<Transform>().Where(t => t.name == w[1]).Skip(n - 1).FirstOrDefault()?.gameObject : null;
		if (w.Length > 1 && w[0] != "wait" && go == null) { Console.WriteLine("no active object " + w[1]); return; }
		switch (w[0])
		{
			case "click":
				var button = go.GetComponent<UIButton>();
				if (button != null) button.OnClick();
				go.GetComponent<UIToggle>()?.OnClick();
				break;
			case "type":
				string text = w.Length > 2 ? w[2] : "";
				if (go.GetComponent<UIInput>() is UIInput input) input.value = text;
				else if (go.GetComponent<WebViewObject>() is WebViewObject page) page.CallFromJS(text);
				else go.GetComponent<UILabel>().text = text;
				break;
			case "drag":
				go.GetComponent<UIScrollView>().Drag(float.Parse(w[2]));
				break;
			case "wait":
				double end = clock.Elapsed.TotalSeconds + double.Parse(w[1]);
				while (clock.Elapsed.TotalSeconds < end) { Frame(); Thread.Sleep(10); }
				break;
			case "show":
				foreach (var label in FindActive<UILabel>())
					Console.WriteLine(label.name + ": " + label.text.Replace("\n", " / "));
				foreach (var page in FindActive<WebViewObject>())
					Console.WriteLine("WebViewObject: " + page.Url + " margins " + page.Margins + " scripts " + page.Scripts.Count + (page.Visible ? " visible" : " hidden"));
				Console.WriteLine("--");
				break;
			default:
				Console.WriteLine("unknown command " + w[0]);
				break;
		}
	}

	static T[] FindActive<T>() where T : Component => ((T[])Resources.FindObjectsOfTypeAll(typeof(T))).Where(c => c.gameObject.activeInHierarchy).ToArray();
}
