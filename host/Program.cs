// The start: loads the Game scene, runs frames and plays the player's input lines from standard input, printing what the screen shows.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Acme.Joys;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Zenject;
using Object = UnityEngine.Object;

namespace Host
{
	public static class Program
	{
		/// <summary>
		/// Axis values held by `stick`, keyed by the JoysPlayer property name. Frames writes them
		/// before every frame. An entry set to 0 is written once and then dropped.
		/// </summary>
		static readonly Dictionary<string, float> _sticks = new Dictionary<string, float>();

		public static int Main(string[] args)
		{
			Scenes.Register();
			Player.LoadScene("Game");
			string line;
			// Reads lines until input ends or Run returns false, which it does only for `quit`.
			while ((line = Console.ReadLine()) != null && Run(line))
			{
			}
			// A null line means input ended without `quit`. The quit command has already called
			// Quit inside Run, so it is called here only in the other case.
			if (line == null)
				Player.Quit();
			return 0;
		}

		// One input line: frames N, tap/press/release PATH, drag PATH DX DY, stick AXIS VALUE, screen, quit.
		public static bool Run(string line)
		{
			// Empty entries are dropped, so runs of spaces count as one separator. Blank lines and
			// lines starting with # are skipped without being echoed.
			var words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0 || words[0].StartsWith("#"))
				return true;
			Console.WriteLine("> " + line.Trim());
			// The rest of the line after the command word, so a path may contain spaces: "tap
			// Canvas/Ok Button" gives "Canvas/Ok Button".
			var arg = line.Trim().Substring(words[0].Length).Trim();
			// A failing command (bad number, missing path, unknown axis) is logged and reading
			// goes on.
			try
			{
				switch (words[0])
				{
					case "quit":
						Player.Quit();
						return false;
					case "frames":
						Frames(int.Parse(arg));
						break;
					case "screen":
						Screen();
						break;
					case "stick":
						// words[1] must name a JoysPlayer property; otherwise GetProperty returns
						// null and this throws. The value takes effect at the next Frames call.
						_sticks[typeof(JoysPlayer).GetProperty(words[1])?.Name ?? throw new ArgumentException("No axis " + words[1])] = Number(words[2]);
						break;
					case "tap":
						Send<IPointerDownHandler>(arg, (h, e) => h.OnPointerDown(e));
						Send<IPointerUpHandler>(arg, (h, e) => h.OnPointerUp(e));
						// Down and up may have deactivated the target, and Send throws when the
						// path finds nothing, so the click is sent only if the path still
						// resolves.
						if (Find(arg) != null)
							Send<IPointerClickHandler>(arg, (h, e) => h.OnPointerClick(e));
						break;
					case "press":
						Send<IPointerDownHandler>(arg, (h, e) => h.OnPointerDown(e));
						break;
					case "release":
						Send<IPointerUpHandler>(arg, (h, e) => h.OnPointerUp(e));
						break;
					case "drag":
						// The last two words are dx and dy, and the path is every word between
						// them and the command: "drag Bag/Cell#2 10 -5" gives path "Bag/Cell#2"
						// and delta (10, -5).
						var delta = new Vector2(Number(words[words.Length - 2]), Number(words[words.Length - 1]));
						arg = string.Join(" ", words.Skip(1).Take(words.Length - 3));
						Send<IPointerDownHandler>(arg, (h, e) => h.OnPointerDown(e));
						Send<IBeginDragHandler>(arg, (h, e) => h.OnBeginDrag(e), delta);
						Send<IDragHandler>(arg, (h, e) => h.OnDrag(e), delta);
						// One frame runs between drag and end drag, so per-frame code sees the
						// dragged state.
						Frames(1);
						Send<IEndDragHandler>(arg, (h, e) => h.OnEndDrag(e), delta);
						Send<IPointerUpHandler>(arg, (h, e) => h.OnPointerUp(e));
						break;
					default:
						Console.WriteLine("Unknown input: " + line);
						break;
				}
			}
			catch (Exception e)
			{
				Debug.LogException(e);
			}
			return true;
		}

		/// <summary>
		/// Invariant culture, so "0.5" parses the same in any locale.
		/// </summary>
		static float Number(string s) => float.Parse(s, CultureInfo.InvariantCulture);

		// The sticks are held: their axes are set again before every frame (the touchpads reset them when untouched).
		static void Frames(int n)
		{
			for (var i = 0; i < n; i++)
			{
				// JoysPlayer is looked up only while some stick is held. If it can't be resolved,
				// nothing is written and the held values stay for later frames.
				var player = _sticks.Count > 0 ? Joys() : null;
				// Iterates over a copy, so entries can be removed inside the loop.
				foreach (var stick in player == null ? new KeyValuePair<string, float>[0] : _sticks.ToArray())
				{
					((JoysAxis)typeof(JoysPlayer).GetProperty(stick.Key).GetValue(player)).Value = stick.Value;
					if (stick.Value == 0)
						_sticks.Remove(stick.Key);
				}
				Player.Frame();
			}
		}

		static JoysPlayer Joys()
		{
			// Resolves from the first SceneContext found. Returns null when there is none or when
			// Zenject can't resolve the type.
			try { return Object.FindObjectOfType<SceneContext>()?.Container.Resolve<JoysPlayer>(); }
			catch (ZenjectException) { return null; }
		}

		static void Send<T>(string path, Action<T, PointerEventData> send, Vector2 delta = default)
		{
			var target = Find(path) ?? throw new ArgumentException("No active object at " + path);
			// The pointer sits at the target's transform position. The delta is zero except for
			// drags.
			var data = new PointerEventData { position = target.transform.position, delta = delta, pointerPress = target };
			// Every component implementing T receives the event, except Behaviours that are not
			// active and enabled.
			foreach (var handler in target.GetComponents<T>())
				if (!(handler is Behaviour b) || b.isActiveAndEnabled)
					send(handler, data);
		}

		// PATH is names from a root down, as `screen` prints them; "Name#2" is the second active child of that name.
		static GameObject Find(string path)
		{
			var level = Children(null);
			GameObject found = null;
			foreach (var part in path.Split('/'))
			{
				var name = part.Split('#');
				// Only objects active in the hierarchy count, and "#N" skips N-1 matches:
				// "Bar/Slot#2" is the second active Slot under Bar. Returns null at the first
				// segment that matches nothing.
				found = level.Where(g => g.name == name[0] && g.activeInHierarchy).Skip(name.Length > 1 ? int.Parse(name[1]) - 1 : 0).FirstOrDefault();
				if (found == null)
					return null;
				level = Children(found.transform);
			}
			return found;
		}

		/// <summary>
		/// A null transform gives the root objects. Otherwise it gives the direct children in
		/// sibling order.
		/// </summary>
		static IEnumerable<GameObject> Children(Transform t) => t == null
			? Object.FindObjectsOfType<Transform>().Where(r => r.parent == null).Select(r => r.gameObject)
			: Enumerable.Range(0, t.childCount).Select(i => t.GetChild(i).gameObject);

		// The world as the renderer would draw it: each active object with a collider or a renderer, outside the canvas and the contexts.
		static void World(IEnumerable<GameObject> level, string path)
		{
			foreach (var (go, name) in Named(level))
			{
				// Canvas and Context objects are skipped along with their whole subtrees, since
				// `continue` comes before the recursion.
				if (go.GetComponent<Canvas>() || go.GetComponent<Context>())
					continue;
				var at = path + name;
				var renderer = go.GetComponent<Renderer>();
				// Only objects with a renderer or collider are printed, but the walk recurses into
				// every child.
				if (renderer || go.GetComponent<Collider>())
					Console.WriteLine(at + " position=" + go.transform.position + (renderer && renderer.material ? " material=" + renderer.material.name : ""));
				World(Children(go.transform), at + "/");
			}
		}

		static void Screen()
		{
			// Camera.main can be null, for example in a scene without a tagged camera.
			if (Camera.main)
				Console.WriteLine("Camera position=" + Camera.main.transform.position);
			World(Children(null), "");
			foreach (var canvas in Object.FindObjectsOfType<Canvas>())
				Print(canvas.transform, canvas.name);
		}

		static void Print(Transform t, string path)
		{
			var shows = new List<string>();
			foreach (var c in t.GetComponents<Component>())
			{
				// Disabled Behaviours add nothing to the line.
				if (c is Behaviour b && !b.enabled)
					continue;
				if (c is Text text)
					shows.Add("text=\"" + text.text + "\"");
				else if (c is TMPro.TMP_Text tmp)
					shows.Add("text=\"" + tmp.text + "\"");
				else if (c is Image image)
					shows.Add((image.sprite ? "sprite=" + image.sprite.name + " " : "") + (image.fillAmount < 1 ? "fill=" + image.fillAmount.ToString("0.##", CultureInfo.InvariantCulture) : ""));
				else if (c is Slider slider)
					shows.Add("value=" + slider.value.ToString("0.##", CultureInfo.InvariantCulture));
				else if (c is Toggle toggle)
					shows.Add("on=" + toggle.isOn);
				else if (c is RectTransform rect && rect.sizeDelta != new Vector2(100, 100))
					shows.Add("size=" + rect.sizeDelta.x.ToString("0.##", CultureInfo.InvariantCulture) + "x" + rect.sizeDelta.y.ToString("0.##", CultureInfo.InvariantCulture));
			}
			// Blank entries are dropped, such as an Image with no sprite and full fill.
			Console.WriteLine(path + string.Concat(shows.Where(s => s.Trim() != "").Select(s => " " + s.Trim())));
			foreach (var (child, name) in Named(Children(t)))
				Print(child.transform, path + "/" + name);
		}

		// The active objects of a level with their names as a path gives them: "Name#2" for the second of that name.
		static IEnumerable<(GameObject, string)> Named(IEnumerable<GameObject> level)
		{
			var seen = new Dictionary<string, int>();
			foreach (var go in level.Where(g => g.activeSelf))
			{
				// Counts names among active siblings only, matching Find's skipping: the first
				// "Slot" stays plain and the second becomes "Slot#2".
				seen[go.name] = seen.TryGetValue(go.name, out var n) ? n + 1 : 1;
				yield return (go, go.name + (seen[go.name] > 1 ? "#" + seen[go.name] : ""));
			}
		}
	}
}
