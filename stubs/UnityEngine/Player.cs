// Stand-in for the Unity engine (UnityEngine): the player loop (Player), Time, Debug, scenes, Application, Screen, PlayerPrefs.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;

namespace UnityEngine
{
	public static class Player
	{
		static readonly Dictionary<string, Action> _scenes = new Dictionary<string, Action>();
		static readonly Dictionary<(Type, string), MethodInfo> _messages = new Dictionary<(Type, string), MethodInfo>();
		internal static readonly List<GameObject> _objects = new List<GameObject>();
		internal static readonly List<MonoBehaviour> _behaviours = new List<MonoBehaviour>();
		internal static readonly List<Coroutine> _coroutines = new List<Coroutine>();
		internal static readonly List<Object> _toDestroy = new List<Object>();
		internal static int _phase;
		static bool _building, _inFrame;
		static string _pendingScene;
		/// <summary>
		/// Every frame advances Time.deltaTime, Time.time and Time.realtimeSinceStartup by exactly
		/// 1/30 s, so all three move in lockstep. In Unity the frame time varies, and
		/// realtimeSinceStartup follows the wall clock.
		/// </summary>
		const float DeltaTime = 1f / 30;
		public static string SaveFolder { get; set; } = Environment.GetEnvironmentVariable("RAFT_SAVES") ?? "./saves";
		public static string ActiveScene { get; private set; }
		public static void RegisterScene(string name, Action build) => _scenes[name] = build;

		/// <summary>
		/// Called during Frame, the load waits until that frame ends; called outside a frame, it
		/// happens before this call returns. Unity's LoadScene always completes in the next frame
		/// instead. A name not given to RegisterScene throws ArgumentException here.
		/// </summary>
		public static void LoadScene(string name)
		{
			if (_inFrame)
			{
				_pendingScene = name;
				return;
			}
			if (!_scenes.TryGetValue(name, out var build))
				throw new ArgumentException("Scene not registered: " + name);
			Flush();
			foreach (var g in _objects.ToArray())
				if (g.transform._parent == null && !g.IsAsset && !g._keep)
					DestroyNow(g);
			ActiveScene = name;
			_building = true;
			try { build(); }
			finally { _building = false; }
			foreach (var mb in _behaviours.ToArray())
				Sync(mb);
		}

		public static void Frame()
		{
			_inFrame = true;
			try
			{
				Time.deltaTime = DeltaTime;
				Time._time += DeltaTime;
				Time._real += DeltaTime;
				Time.frameCount++;
				_phase++;
				for (bool any = true; any;)
				{
					any = false;
					foreach (var mb in _behaviours.ToArray())
						if (mb._on && !mb._started && !mb._destroyed)
						{
							any = mb._started = true;
							if (Send(mb, "Start") is System.Collections.IEnumerator e)
								mb.StartCoroutine(e);
						}
				}
				// FixedUpdate runs exactly once per frame, before Update. Unity runs it on its own
				// fixed step (0.02 s by default), zero or more times per frame.
				Each("FixedUpdate");
				Physics.Triggers();
				Each("Update");
				Resume(false);
				Each("LateUpdate");
				_phase++;
				Resume(true);
				Flush();
			}
			finally { _inFrame = false; }
			if (_pendingScene != null)
			{
				var s = _pendingScene;
				_pendingScene = null;
				LoadScene(s);
			}
		}

		// The application quits: every active behaviour gets OnApplicationQuit.
		public static void Quit()
		{
			foreach (var mb in _behaviours.ToArray())
				if (mb._on && !mb._destroyed)
					Send(mb, "OnApplicationQuit");
		}

		public static void Reset()
		{
			_pendingScene = null;
			_toDestroy.Clear();
			// Again while OnDisable / OnDestroy made new objects (a delayed call's tween updater), so none is left orphaned.
			while (_objects.Any(g => g && g.transform._parent == null && !g.IsAsset))
				foreach (var g in _objects.ToArray())
					if (g.transform._parent == null && !g.IsAsset)
						DestroyNow(g);
			_objects.Clear();
			_behaviours.Clear();
			_coroutines.Clear();
			Physics._pairs.Clear();
			Time._time = Time._real = 0;
			Time.deltaTime = 0;
			Time.frameCount = 0;
			ActiveScene = null;
			Random.Reset();
			PlayerPrefs._data = null;
			Resources._cache.Clear();
		}

		static void Each(string message)
		{
			foreach (var mb in _behaviours.ToArray())
				if (mb._on && mb._started && !mb._destroyed)
					Send(mb, message);
		}

		static void Resume(bool endOfFrame)
		{
			foreach (var c in _coroutines.ToArray())
			{
				if (c._done || !c.Ready(endOfFrame))
					continue;
				if (c._owner._destroyed || !c._owner.gameObject.activeInHierarchy)
					c.Stop();
				else
					c.Step();
			}
		}

		static void Flush()
		{
			while (_toDestroy.Count > 0)
			{
				var o = _toDestroy[0];
				_toDestroy.RemoveAt(0);
				DestroyNow(o);
			}
		}

		internal static void Add(MonoBehaviour mb)
		{
			var a = (DefaultExecutionOrder)Attribute.GetCustomAttribute(mb.GetType(), typeof(DefaultExecutionOrder), true);
			mb._order = a?.order ?? 0;
			var i = _behaviours.FindIndex(b => b._order > mb._order);
			_behaviours.Insert(i < 0 ? _behaviours.Count : i, mb);
		}

		internal static object Send(MonoBehaviour mb, string message, object arg = null)
		{
			var t = mb.GetType();
			if (!_messages.TryGetValue((t, message), out var m))
			{
				var sig = arg == null ? Type.EmptyTypes : new[] { typeof(Collider) };
				for (var x = t; m == null && x != typeof(MonoBehaviour); x = x.BaseType)
					m = x.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, sig, null);
				_messages[(t, message)] = m;
			}
			try { return m?.Invoke(mb, BindingFlags.DoNotWrapExceptions, null, arg == null ? null : new[] { arg }, null); }
			catch (Exception e)
			{
				Debug.LogException(e);
				return null;
			}
		}

		static IEnumerable<GameObject> Tree(GameObject g) => new[] { g }.Concat(g.transform._children.ToArray().SelectMany(c => Tree(c.gameObject)));

		internal static void Refresh(GameObject g)
		{
			if (_building || g.IsAsset)
				return;
			foreach (var x in Tree(g).ToArray())
				foreach (var mb in x._components.OfType<MonoBehaviour>().ToArray())
					Sync(mb);
		}

		internal static void Sync(MonoBehaviour mb)
		{
			if (_building || mb._destroyed || mb.gameObject.IsAsset)
				return;
			if (!mb._awoken && mb.gameObject.activeInHierarchy)
			{
				mb._awoken = true;
				Send(mb, "Awake");
			}
			var active = mb.gameObject.activeInHierarchy;
			var on = active && mb.enabled && !mb._destroyed;
			if (on != mb._on)
			{
				mb._on = on;
				Send(mb, on ? "OnEnable" : "OnDisable");
			}
			if (!active)
				mb.StopAllCoroutines();
		}

		static void DestroyNow(Object o)
		{
			if (!o)
				return;
			if (o is GameObject g)
			{
				var tree = Tree(g).ToArray();
				var mbs = tree.SelectMany(x => x._components.OfType<MonoBehaviour>()).ToArray();
				foreach (var mb in mbs)
					Down(mb, "OnDisable");
				foreach (var mb in mbs)
					Down(mb, "OnDestroy");
				_behaviours.RemoveAll(mbs.Contains);
				g.transform.SetParentRaw(null);
				foreach (var x in tree)
				{
					x._destroyed = true;
					_objects.Remove(x);
					foreach (var c in x._components)
						c._destroyed = true;
				}
			}
			else if (o is Component c && !(c is Transform))
			{
				if (c is MonoBehaviour mb)
				{
					Down(mb, "OnDisable");
					Down(mb, "OnDestroy");
					_behaviours.Remove(mb);
				}
				c.gameObject._components.Remove(c);
				c._destroyed = true;
			}
			else if (!(o is Component))
				o._destroyed = true;
		}

		static void Down(MonoBehaviour mb, string message)
		{
			if (message == "OnDisable")
			{
				mb.StopAllCoroutines();
				if (!mb._on)
					return;
				mb._on = false;
			}
			else if (!mb._awoken)
				return;
			Send(mb, message);
		}
	}

	public static class Time
	{
		internal static double _time, _real;
		public static float time => (float)_time;
		public static float realtimeSinceStartup => (float)_real;
		public static float deltaTime { get; internal set; }
		public static int frameCount { get; internal set; }
	}

	public static class Debug
	{
		/// <summary>
		/// Each message goes to the console as one line, with line breaks turned into spaces, and
		/// LogException keeps only the first line of the stack trace. Unity's log keeps the full
		/// text and stack trace.
		/// </summary>
		static void Write(string prefix, object message) => Console.WriteLine(prefix + (message?.ToString() ?? "Null").Replace("\r", "").Replace('\n', ' '));
		public static void Log(object message) => Write("", message);
		public static void LogWarning(object message) => Write("Warning: ", message);
		public static void LogException(Exception exception) => Write("Exception: ", exception.GetType().Name + ": " + exception.Message + " " + exception.StackTrace?.Split('\n').FirstOrDefault()?.Trim());
	}

	public enum NetworkReachability { NotReachable }

	public static class Application
	{
		/// <summary>
		/// These are fixed values: version is always "1.0", the network is never reachable, and
		/// OpenURL only logs the address. Unity reports the build's version and the real connection
		/// state, and opens the URL.
		/// </summary>
		public static string version => "1.0";
		public static NetworkReachability internetReachability => NetworkReachability.NotReachable;
		public static void OpenURL(string url) => Debug.Log("OpenURL: " + url);
	}

	public static class Screen
	{
		/// <summary>
		/// The size is always 1920×1080 here, whereas Unity reports the actual screen or window
		/// size.
		/// </summary>
		public static int width => 1920;
		public static int height => 1080;
	}

	public static class Handheld
	{
		/// <summary>
		/// This does nothing here; Unity vibrates handheld devices that support it.
		/// </summary>
		public static void Vibrate() { }
	}

	public static class PlayerPrefs
	{
		internal static Dictionary<string, object> _data;
		static string File => Path.Combine(Player.SaveFolder, "PlayerPrefs.json");
		static Dictionary<string, object> Data => _data ??= System.IO.File.Exists(File) ? JsonConvert.DeserializeObject<Dictionary<string, object>>(System.IO.File.ReadAllText(File)) : new Dictionary<string, object>();
		public static int GetInt(string key) => Data.TryGetValue(key, out var v) ? Convert.ToInt32(v) : 0;
		/// <summary>
		/// SetInt and DeleteAll each write the whole file immediately. Unity keeps changes in
		/// memory and writes them on Save or when the application quits.
		/// </summary>
		public static void SetInt(string key, int value)
		{
			Data[key] = value;
			Save();
		}
		public static void DeleteAll()
		{
			Data.Clear();
			Save();
		}
		public static void Save()
		{
			Directory.CreateDirectory(Player.SaveFolder);
			System.IO.File.WriteAllText(File, JsonConvert.SerializeObject(Data));
		}
	}
}

namespace UnityEngine.SceneManagement
{
	public static class SceneManager
	{
		public static void LoadScene(string sceneName) => Player.LoadScene(sceneName);
	}
}
