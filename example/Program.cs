// The host example: does the Unity player's part for the main scene and no more. It sets the stand-in's
// settings, builds the main scene (MainScene), runs the player loop in real time and reads typed lines as
// the device's input: "back" (the back key for one frame), "click NAME" (NGUI's OnClick on the object
// named NAME, with a tap), "quit". End of input quits.
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Threading;
using UnityEngine;

public static class Program
{
	public static void Main(string[] args)
	{
		PlayerPrefs.FilePath = Environment.GetEnvironmentVariable("GAME_PREFS") ?? Path.Combine(Directory.GetCurrentDirectory(), "playerprefs.json");
		string server = Environment.GetEnvironmentVariable("GAME_SERVER");
		if (!string.IsNullOrEmpty(server))
		{
			WWW.Proxy = server;
		}
		ConcurrentQueue<string> lines = new ConcurrentQueue<string>();
		Thread reader = new Thread(() =>
		{
			string line;
			while ((line = Console.ReadLine()) != null)
			{
				lines.Enqueue(line.Trim());
			}
			lines.Enqueue("quit");
		});
		reader.IsBackground = true;
		reader.Start();

		MainScene.Build();
		bool started = false;
		PlayerLoop.RunRealTime(() =>
		{
			// Typed lines wait until Main has started (scene_intro loaded, clicks open), then act one a frame, in order.
			started = started || (GameObject.Find("scene_intro") != null && !global::Main.mBtnClickOff);
			string line;
			if (started && !PlayerLoop.QuitRequested && lines.TryDequeue(out line))
			{
				Handle(line);
			}
		});
	}

	private static void Handle(string line)
	{
		if (line == "quit")
		{
			Application.Quit();
		}
		else if (line == "back")
		{
			Input.PressKey(KeyCode.Escape);
		}
		else if (line.StartsWith("click "))
		{
			GameObject target = GameObject.Find(line.Substring(6).Trim());
			if (target == null)
			{
				Console.WriteLine("no active object named " + line.Substring(6).Trim());
				return;
			}
			Input.Tap(new Vector3(Screen.width / 2f, Screen.height / 2f, 0f));
			target.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
		}
		else if (line.Length > 0)
		{
			Console.WriteLine("type: back | click NAME | quit");
		}
	}
}
