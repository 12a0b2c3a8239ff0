// The start: does Unity's part. It starts the game server stand-in, builds the scene that its
// argument names (lobby, thinclient, jar, ad), runs the frames in real time and takes typed lines:
//   click NAME | type NAME TEXT | drag NAME DX | wait SECONDS | show
// Text typed into the web view is the page's message.
// The end of input ends the run.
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
		var listener = new TcpListener(IPAddress.Loopback, 0);
		listener.Start();
		int port = ((IPEndPoint)listener.LocalEndpoint).Port;
		listener.Stop();
		new GameServer.Server(port, Environment.GetEnvironmentVariable("SERVER_VERSION") ?? Application.version).Start();
		PlayerDataStore.ServerURL = "http://127.0.0.1:" + port + "/";
		Application.dataPath = AppContext.BaseDirectory.TrimEnd('/');
		Application.persistentDataPath = Directory.CreateTempSubdirectory("slotgame").FullName;
		if (scene == "ad") Application.platform = RuntimePlatform.Android;
		SceneManager.sceneLoaded += (s, mode) => Scenes.Build(s.name);
		SceneManager.LoadSceneAsync(scene == "lobby" ? "SlotGame" : scene == "thinclient" ? "ThinClient" : scene == "jar" ? "MyJarTest" : "MoboJoySdkManager");

		var lines = new BlockingCollection<string>();
		new Thread(() => { string l; while ((l = Console.ReadLine()) != null) lines.Add(l); lines.CompleteAdding(); }) { IsBackground = true }.Start();
		while (!lines.IsCompleted)
		{
			if (lines.TryTake(out var line, 10)) Do(line);
			else Frame();
		}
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
		var go = w.Length > 1 ? GameObject.Find(w[1]) : null;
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
				var labels = (UILabel[])Resources.FindObjectsOfTypeAll(typeof(UILabel));
				foreach (var label in labels.Where(l => l.gameObject.activeInHierarchy))
					Console.WriteLine(label.name + ": " + label.text.Replace("\n", " / "));
				Console.WriteLine("--");
				break;
			default:
				Console.WriteLine("unknown command " + w[0]);
				break;
		}
	}
}
