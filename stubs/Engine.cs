// Stand-in for Unity's player loop: frames of 0.02 s, scenes by build index, coroutines, time, input and saved ints.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	// The host's side of the engine: it registers the scene builders and runs the frames.
	public static class Engine
	{
		/// <summary>
		/// Every frame here is a fixed 0.02 s, so deltaTime is always 0.02 times timeScale; in
		/// Unity the frame time varies.
		/// </summary>
		internal const float frameTime = 0.02f;
		static readonly Dictionary<int, Action> builders = new Dictionary<int, Action>();
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<GameObject> toDestroy = new List<GameObject>();
		static readonly List<Routine> routines = new List<Routine>();
		internal static int frame, pendingScene = -1;
		internal static double time;
		internal static AsyncOperation loading;

		class Routine
		{
			public MonoBehaviour owner;
			public IEnumerator steps;
			public int frame;
			public double until;
			public AsyncOperation wait;
		}

		public static void RegisterScene(int index, Action build) => builders[index] = build;

		// Clears the static state, for a fresh start of the program or of a test.
		public static void Reset()
		{
			foreach (GameObject go in objects.ToArray())
				go.Remove();
			routines.Clear();
			toDestroy.Clear();
			Physics.contacts.Clear();
			pendingScene = -1;
			loading = null;
			Time.timeScale = 1;
			Input.EndFrame();
			UnityStandardAssets.CrossPlatformInput.CrossPlatformInputManager.axes.Clear();
		}

		// Takes a built object out of the scene: it is kept only to be copied by Instantiate.
		public static GameObject Prefab(GameObject go)
		{
			go.Remove();
			return go;
		}

		public static void Frame()
		{
			frame++;
			if (loading != null && loading.frame < frame)
			{
				// Loading gains 0.1 a frame up to 0.9 and then switches if allowSceneActivation
				// holds; Unity's progress follows the real load.
				loading.progress = Mathf.Min(0.9f, loading.progress + 0.1f);
				if (loading.progress >= 0.9f && loading.allowSceneActivation)
					pendingScene = loading.scene;
			}
			if (pendingScene >= 0)
				SwitchScene();
			Time.timeSinceLevelLoad += Time.deltaTime;
			time += Time.deltaTime;
			foreach (MonoBehaviour b in Live<MonoBehaviour>())
				if (!b.started && b.isActiveAndEnabled)
				{
					b.started = true;
					b.Send("Start");
				}
			if (Time.timeScale > 0)
			{
				// FixedUpdate runs exactly once a frame here while timeScale is above 0; Unity
				// runs it as many times as fixed steps fit into the frame.
				Call("FixedUpdate");
				Physics.Step();
			}
			Call("Update");
			StepRoutines();
			foreach (Animator a in Live<Animator>())
				a.Step();
			foreach (NavMeshAgent agent in Live<NavMeshAgent>())
				agent.Step();
			foreach (ParticleSystem particle in Live<ParticleSystem>())
				particle.time += Time.deltaTime;
			foreach (GameObject go in toDestroy.ToArray())
				go.Remove();
			toDestroy.Clear();
			Input.EndFrame();
		}

		static void Call(string method)
		{
			foreach (MonoBehaviour b in Live<MonoBehaviour>())
				if (b.started && b.isActiveAndEnabled)
					b.Send(method);
		}

		// The enabled components of a type on the scene's active objects, in the order made.
		internal static List<T> Live<T>() where T : Component
		{
			List<T> live = new List<T>();
			foreach (GameObject go in objects.ToArray())
				if (go.activeInHierarchy)
					foreach (Component c in go.components)
						if (c is T t && (!(c is Behaviour b) || b.enabled))
							live.Add(t);
			return live;
		}

		static void SwitchScene()
		{
			int index = pendingScene;
			pendingScene = -1;
			if (loading != null)
			{
				loading.progress = 1;
				loading.isDone = true;
				loading = null;
			}
			foreach (GameObject go in objects.ToArray())
				go.Remove();
			routines.Clear();
			toDestroy.Clear();
			Physics.contacts.Clear();
			Application.loadedLevel = index;
			Time.timeSinceLevelLoad = 0;
			builders[index]();
			foreach (GameObject go in objects.ToArray())
				if (go.activeInHierarchy)
					go.WakeSelf();
		}

		// Runs to the first yield at once.
		internal static void StartCoroutine(MonoBehaviour owner, IEnumerator steps)
		{
			Routine r = new Routine { owner = owner, steps = steps };
			routines.Add(r);
			Advance(r);
		}

		static void Advance(Routine r)
		{
			bool more = false;
			Guard(() => more = r.steps.MoveNext());
			if (!more)
			{
				routines.Remove(r);
				return;
			}
			r.frame = frame;
			r.until = r.steps.Current is WaitForSeconds w ? time + w.seconds : 0;
			r.wait = r.steps.Current as AsyncOperation;
		}

		static void StepRoutines()
		{
			foreach (Routine r in routines.ToArray())
			{
				GameObject go = r.owner.gameObject;
				if (!go.inScene || !go.activeInHierarchy)
					routines.Remove(r);
				else if (r.frame < frame && (r.wait != null ? r.wait.isDone : time + 1e-6 >= r.until))
					Advance(r);
			}
		}

		// As in Unity, a script's exception is logged and the frame goes on.
		internal static void Guard(Action call)
		{
			try
			{
				call();
			}
			catch (Exception e)
			{
				while (e is TargetInvocationException && e.InnerException != null)
					e = e.InnerException;
				Console.Error.WriteLine(e);
			}
		}
	}

	public static class Time
	{
		public static float timeScale = 1;

		public static float deltaTime => Engine.frameTime * timeScale;

		public static float unscaledDeltaTime => Engine.frameTime;

		public static float timeSinceLevelLoad { get; internal set; }
	}

	public static class Application
	{
		public static int loadedLevel { get; internal set; }

		public static void LoadLevel(int index) => Engine.pendingScene = index;

		public static AsyncOperation LoadLevelAsync(int index) => Engine.loading = new AsyncOperation { scene = index, frame = Engine.frame };

		/// <summary>
		/// Prints the URL instead of opening it as Unity does.
		/// </summary>
		public static void OpenURL(string url) => Console.WriteLine("open " + url);

		public static void Quit()
		{
			Console.Out.Flush();
			Environment.Exit(0);
		}
	}

	public class AsyncOperation
	{
		internal int scene, frame;
		public bool allowSceneActivation = true;

		public float progress { get; internal set; }

		internal bool isDone;
	}

	public class WaitForSeconds
	{
		internal float seconds;

		public WaitForSeconds(float seconds) => this.seconds = seconds;
	}

	// Ints in a text file, one key=value a line: the file PLAYERPREFS names, else PlayerPrefs.txt here.
	public static class PlayerPrefs
	{
		static Dictionary<string, int> values;

		static string Path => Environment.GetEnvironmentVariable("PLAYERPREFS") ?? "PlayerPrefs.txt";

		static Dictionary<string, int> Values
		{
			get
			{
				if (values == null)
					values = File.Exists(Path) ? File.ReadAllLines(Path).Select(line => line.Split('=')).ToDictionary(kv => kv[0], kv => int.Parse(kv[1])) : new Dictionary<string, int>();
				return values;
			}
		}

		public static int GetInt(string key, int defaultValue = 0) => Values.TryGetValue(key, out int value) ? value : defaultValue;

		/// <summary>
		/// Each SetInt writes the whole file at once; Unity keeps the change in memory until
		/// PlayerPrefs.Save or quitting.
		/// </summary>
		public static void SetInt(string key, int value)
		{
			Values[key] = value;
			Save();
		}

		public static void DeleteAll()
		{
			Values.Clear();
			Save();
		}

		static void Save() => File.WriteAllLines(Path, values.Select(kv => kv.Key + "=" + kv.Value));
	}

	public static class Debug
	{
		public static void Log(object message) => Console.WriteLine(message);

		public static void LogError(object message) => Console.WriteLine("error: " + message);
	}

	public static class Random
	{
		static System.Random random = new System.Random();

		public static void InitState(int seed) => random = new System.Random(seed);

		// The max is left out.
		public static int Range(int min, int max) => max > min ? random.Next(min, max) : min;
	}

	public enum KeyCode
	{
		Escape = 27
	}

	// Answers what the host set for the current frame.
	public static class Input
	{
		static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
		static bool mouseHeld;
		static float mouseX;

		public static bool GetKeyDown(KeyCode key) => down.Contains(key);

		public static bool GetMouseButton(int button) => button == 0 && mouseHeld;

		public static float GetAxis(string axisName) => axisName == "Mouse X" ? mouseX : 0;

		public static void PressKey(KeyCode key) => down.Add(key);

		// The left button held and the mouse moved dx along X.
		public static void Drag(float dx)
		{
			mouseHeld = true;
			mouseX = dx;
		}

		internal static void EndFrame()
		{
			down.Clear();
			mouseHeld = false;
			mouseX = 0;
		}
	}
}
