using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts the game afresh as the example host does, with the engine's and the stand-ins' state cleared,
// an empty PlayerPrefs, a fixed random seed, and the log captured.
public abstract class GameTest : IDisposable
{
	readonly TextWriter console = Console.Out;
	readonly StringWriter log = new StringWriter();

	protected GameTest()
	{
		Console.SetOut(log);
		EngineHost.Reset();
		PlayerPrefs.DeleteAll();
		UnityEngine.Random.InitState(3);
	}

	public void Dispose() => Console.SetOut(console);

	protected string Log => log.ToString();
	protected static void Launch() => Host.Launch();
	protected static void Wait(float seconds) => Host.Wait(seconds);
	protected static GameObject Find(string name) => GameObject.Find(name);
	protected static T Get<T>(string name) => Find(name).GetComponent<T>();
	protected static string Text(string name) => Get<UILabel>(name).text;
	protected static MovementV2 Player => MovementV2.instance;
	protected static Rigidbody2D Body => Player.GetComponent<Rigidbody2D>();

	protected static void Click(string name)
	{
		Assert.True(Find(name), name + " is not active");
		Host.Click(name);
	}

	protected static void Tap() => Host.Tap();

	protected static void Play()
	{
		Launch();
		Click("Play");
	}

	// A solid box tagged as track, or with a hazard on it, placed by the test beside the player.
	protected static GameObject Box(float x, float y, float width, float height, bool hazard = false)
	{
		var box = new GameObject(hazard ? "TestSpike" : "TestWall") { tag = hazard ? "Untagged" : "Segment" };
		box.transform.position = new Vector3(x, y, 0);
		var collider = box.AddComponent<BoxCollider2D>();
		collider.size = new Vector2(width, height);
		collider.isTrigger = hazard;
		if (hazard) box.AddComponent<WorldElement>();
		return box;
	}

	// Runs into a hazard put two units ahead.
	protected static void Die()
	{
		var at = Player.transform.position;
		Box(at.x + 2, at.y, 0.5f, 0.5f, true);
		for (int i = 0; i < 120 && Find("Player"); i++) Wait(Host.FrameTime);
		Assert.False(Find("Player"));
		Wait(0.05f);
	}

	protected static void AssertNoExceptions() => Assert.Empty(EngineHost.Exceptions.Select(e => e.ToString()));
}
