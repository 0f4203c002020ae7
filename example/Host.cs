// The example host: does the engine's part of starting the game (loads the scene, runs frames, delivers taps,
// keys and clicks) and reads the player's commands from standard input.
using System;
using System.IO;
using System.Linq;
using UnityEngine;

public static class Host
{
	public const float FrameTime = 1 / 60f;

	public static void Main()
	{
		Start();
		Run(Console.In);
	}

	// A fresh start of the game: the engine's state cleared, level 0 loaded and its first frame run.
	public static void Start()
	{
		EngineHost.Reset();
		Launch();
	}

	public static void Launch()
	{
		EngineHost.LevelLoader = Scene.Load;
		Scene.Load(0);
		EngineHost.Frame(FrameTime);
	}

	public static void Run(TextReader input)
	{
		string line;
		while (!EngineHost.Quitted && (line = input.ReadLine()) != null)
		{
			var words = line.Trim().Split(' ', 2);
			switch (words[0])
			{
				case "tap": Tap(); break;
				case "escape": Escape(); break;
				case "click": Click(words[1]); break;
				case "wait": Wait(float.Parse(words[1], System.Globalization.CultureInfo.InvariantCulture)); break;
				case "show": Console.Write(Show()); break;
				case "": break;
				default: Console.WriteLine("unknown command: " + line); break;
			}
		}
	}

	// The player's tap: a touch that begins in the next frame, then that frame.
	public static void Tap()
	{
		EngineHost.Touch();
		EngineHost.Frame(FrameTime);
	}

	// The Escape (Android back) key, then a frame.
	public static void Escape()
	{
		EngineHost.PressKey(KeyCode.Escape);
		EngineHost.Frame(FrameTime);
	}

	// A click as NGUI delivers it: the OnClick message to the active object of that name, then a frame.
	public static void Click(string name)
	{
		var target = GameObject.Find(name);
		if (target == null) Console.WriteLine("nothing active is called " + name);
		else target.SendMessage("OnClick");
		EngineHost.Frame(FrameTime);
	}

	public static void Wait(float seconds)
	{
		for (float t = 0; t < seconds - 1e-4f && !EngineHost.Quitted; t += FrameTime) EngineHost.Frame(FrameTime);
	}

	public static string Show()
	{
		var labels = UnityEngine.Object.FindObjectsOfType<UILabel>().Select(l => l.name + ": " + l.text)
			.Concat(UnityEngine.Object.FindObjectsOfType<UnityEngine.UI.Text>().Select(t => t.name + ": " + t.text));
		var player = GameObject.Find("Player");
		return string.Join("\n", labels) + "\nPlayer: " + (player == null ? "gone" : player.transform.position.ToString()) + "\n";
	}
}
