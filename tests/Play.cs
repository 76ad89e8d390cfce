using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using UnityEngine;
using Xunit;

// The engine's state is static, as Unity's is.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Plays the game through the start's commands, as a player would.
/// </summary>
static class Play
{
	// A fresh start from the loading screen with these saved ints ("Key=value ..."), into the scene Load names.
	public static void Begin(string prefs, int seed = 1)
	{
		PlayerPrefs.DeleteAll();
		foreach (string kv in prefs.Split(' ', StringSplitOptions.RemoveEmptyEntries))
			PlayerPrefs.SetInt(kv.Split('=')[0], int.Parse(kv.Split('=')[1]));
		UnityEngine.Random.InitState(seed);
		Game.Start();
		Run("wait 0.5");
	}

	public static GameController Fight(string prefs, int seed = 1)
	{
		Begin(prefs + " Load=2", seed);
		Run("tap play", "wait 0.02");
		return GameObject.FindGameObjectWithTag("GameController").GetComponent<GameController>();
	}

	// What the commands print, each reply a line.
	public static string Run(params string[] commands) => string.Join("\n", commands.Select(Game.Run).Where(r => r != ""));

	// What the commands print, with what the game writes to the console.
	public static string Printed(params string[] commands)
	{
		TextWriter console = Console.Out;
		StringWriter output = new StringWriter();
		Console.SetOut(output);
		output.Write(Run(commands));
		Console.SetOut(console);
		return output.ToString();
	}

	// Plays step by step (by default a frame) until done, or false when the seconds run out.
	public static bool Until(Func<bool> done, float seconds, Action step = null)
	{
		for (int frames = (int)(seconds / 0.02f); !done(); frames--)
		{
			if (frames <= 0)
				return false;
			(step ?? (() => Run("wait 0.02")))();
		}
		return true;
	}

	// Steers the hero at the nearest enemy (of a type, if given) and taps the button once it stands
	// close, facing it.
	public static void Hunt(string button = "attack", int type = -1)
	{
		Transform hero = PlayerController.Inst.transform;
		GameObject target = GameObject.FindGameObjectsWithTag("Enemy").Where(e => type < 0 || e.GetComponent<EnemyAI>().enemyType == type)
			.OrderBy(e => Vector3.Distance(e.transform.position, hero.position)).FirstOrDefault();
		if (target == null)
		{
			Run("stick 0 0");
			return;
		}
		Vector3 way = target.transform.position - hero.position;
		way = new Vector3(way.x, 0, way.z);
		if (way.magnitude > 1.8f || way.normalized.x * hero.forward.x + way.normalized.z * hero.forward.z < 0.9f)
			Run($"stick {way.normalized.x} {way.normalized.z}");
		else
			Run("stick 0 0", "tap " + button);
	}

	// Walks the hero to a spot and lets go of the stick; a stick straight behind him does not turn him,
	// so then it is pushed to his side.
	public static void WalkTo(float x, float z)
	{
		Transform hero = PlayerController.Inst.transform;
		Assert.True(Until(() => Vector3.Distance(hero.position, new Vector3(x, 0, z)) < 1, 30, () =>
		{
			Vector3 way = (new Vector3(x, 0, z) - hero.position).normalized, f = hero.forward;
			if (way.x * f.x + way.z * f.z < -0.9f)
				way = new Vector3(f.z, 0, -f.x);
			Run($"stick {way.x} {way.z}");
		}));
		Run("stick 0 0");
	}

	// Points the connectivity check at a page on this machine that holds schema.org/WebPage, or,
	// offline, at a closed port here.
	public static void Online(bool online)
	{
		TcpListener server = new TcpListener(IPAddress.Loopback, 0);
		server.Start();
		WebRequest.DefaultWebProxy = new WebProxy("http://127.0.0.1:" + ((IPEndPoint)server.LocalEndpoint).Port);
		if (!online)
		{
			server.Stop();
			return;
		}
		new Thread(() =>
		{
			string page = "<!doctype html><html itemscope=\"\" itemtype=\"http://schema.org/WebPage\" lang=\"en\"><head>";
			while (true)
				using (TcpClient client = server.AcceptTcpClient())
				{
					NetworkStream stream = client.GetStream();
					StreamReader request = new StreamReader(stream);
					while (!string.IsNullOrEmpty(request.ReadLine()))
					{
					}
					stream.Write(Encoding.ASCII.GetBytes($"HTTP/1.1 200 OK\r\nContent-Length: {page.Length}\r\nConnection: close\r\n\r\n{page}"));
				}
		}) { IsBackground = true }.Start();
	}
}
