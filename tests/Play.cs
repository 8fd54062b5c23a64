using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using Microsoft.AspNetCore.Builder;
using UnityEngine;
using Xunit;

// The engine's state is global, as Unity's is: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test plays a fresh scene built by host/, with its PlayerPrefs in a temporary file and a
/// fixed seed; the game's scripts must throw nothing.
/// </summary>
public abstract class Play : IDisposable
{
	protected GameScene Scene;
	protected readonly string Prefs = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".json");
	readonly IWebProxy proxy = HttpClient.DefaultProxy;
	readonly TextWriter console = Console.Out;
	protected readonly StringWriter Log = new StringWriter();
	WebApplication servers;

	protected Play()
	{
		PlayerPrefs.FilePath = Prefs;
		UnityEngine.Random.InitState(7);
		Console.SetOut(Log);
		Scene = GameScene.Load();
	}

	public void Dispose()
	{
		Console.SetOut(console);
		HttpClient.DefaultProxy = proxy;
		if(servers != null)
		{
			servers.StopAsync().Wait();
		}
		File.Delete(Prefs);
		Assert.Empty(EngineHost.Errors);
	}

	protected static PlayerController Player
	{
		get { return PlayerController.Instance; }
	}

	protected static PlaygroundController Round
	{
		get { return PlaygroundController.Instance; }
	}

	protected static GatesScr Target
	{
		get { return Player.CurrentTarget.GetComponent<GatesScr>(); }
	}

	protected static void Near(Vector3 expected, Vector3 actual)
	{
		Assert.Equal(expected.x, actual.x, 0.001);
		Assert.Equal(expected.y, actual.y, 0.001);
	}

	protected static void Wait(float seconds)
	{
		EngineHost.Run(seconds);
	}

	protected static void WaitUntil(Func<bool> done, float seconds = 10)
	{
		for(float t = 0; !done(); t += EngineHost.FrameTime)
		{
			Assert.True(t < seconds, "timed out");
			EngineHost.Run(EngineHost.FrameTime);
		}
	}

	protected void Click(string button)
	{
		Scene.Buttons[button]();
	}

	protected static void Press(float x = 640, float y = 360)
	{
		EngineHost.Press(new Vector2(x, y));
	}

	protected static void Release()
	{
		EngineHost.Release(new Vector2(640, 360));
	}

	/// <summary>
	/// From the splash to a round.
	/// </summary>
	protected void StartRound()
	{
		Wait(2.1f);
		Click("play");
		Wait(0.1f);
	}

	/// <summary>
	/// Holds the meter, lets go, and waits until the ball is in flight.
	/// </summary>
	protected static void Kick(float hold = 0.5f)
	{
		Press();
		Wait(hold);
		Release();
		WaitUntil(() => Player.Hitted);
	}

	/// <summary>
	/// A kick that knocks a can; the next target has come in when it returns.
	/// </summary>
	protected void Score(params string[] before)
	{
		Kick();
		foreach(string part in before)
		{
			Assert.True(Scene.Hit(part), part);
		}
		Assert.True(Scene.Hit("can"));
		WaitUntil(() => Player.Initialized);
	}

	/// <summary>
	/// A kick that hits nothing, until the next ball waits at the kick spot.
	/// </summary>
	protected static void Miss()
	{
		Kick();
		WaitUntil(() => Player.Initialized || Round.WinScreen.transform.localPosition.y < 12);
	}

	/// <summary>
	/// Starts the stand-in servers on a free port, with the weather icon given; gives its address.
	/// </summary>
	protected string StartServers(string icon = "01d")
	{
		servers = Servers.StandIns.Create("http://127.0.0.1:0", icon);
		servers.StartAsync().Wait();
		return servers.Urls.First() + "/";
	}

	protected static string Get(string url)
	{
		using HttpClient client = new HttpClient();
		return client.GetStringAsync(url).Result;
	}
}
