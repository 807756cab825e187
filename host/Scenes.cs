// The scenes as the Unity player would load them: each builder makes the scene's objects, its context with its installers, and the views a scene binds.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Acme.Gui;
using Acme.Gui.Abstractions;
using Construct.Model;
using Controlls;
using Installers;
using InteractableInterface.StandartView;
using InteractableInterface.View;
using Markers;
using ObjectSpawner;
using Quests;
using Other;
using Survival.Ai;
using Survival.Components;
using Survival.Components.Tags;
using Survival.Drawers;
using Survival.GameOver;
using Survival.Map;
using Survival.Models;
using Survival.Views;
using Survival.Views.Panels;
using Survival.Views.UIPanels;
using Survival.Views.UIView;
using Survival.Widgets;
using Survival.Widgets.UI.Button;
using Survival.Widgets.UI.Controll;
using Survival.Windows.Panels;
using UnityEngine;
using Zenject;
using Object = UnityEngine.Object;

namespace Host
{
	/// <summary>
	/// Builds each scene in a fixed order. Context comes first, because it clears _made and makes
	/// the scene's canvas and views installer. Then Obj and Add create the scene's objects, View
	/// creates the UI, and Fill runs last, since it fills only components already in _made.
	/// </summary>
	public static class Scenes
	{
		/// <summary>
		/// With DeclaredOnly, a lookup sees only the fields declared on the exact type asked. Fill
		/// therefore walks the base types itself, and Set finds a field only when the object's
		/// runtime type declares it.
		/// </summary>
		const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		// Scene wiring blank children cannot guess: what a referenced object also carries, which references are prefabs (hidden ones too).
		static readonly Dictionary<string, Type[]> _carries = new Dictionary<string, Type[]>
		{
			["_joystickLook"] = new[] { typeof(UITouchpad) },
			["_joystickMove"] = new[] { typeof(UIStick) },
			["_recipePrefab"] = new[] { typeof(InteractableComponent) },
			["_marker"] = new[] { typeof(InteractableComponentMarker), typeof(UISimpleButton) },
			["_recieptIcon"] = new[] { typeof(UIRecipieCell), typeof(InteractableComponent) },
			["_dublonPlayer"] = new[] { typeof(Animator) },
			["UIPauseView"] = new[] { typeof(CanvasGroup) },
		};
		/// <summary>
		/// Entries in _prefabs are matched as case-insensitive substrings of a blank's name; for
		/// example, "pref" matches "_cellInputPrefab". Entries in _hidden are exact field names
		/// whose blanks start inactive.
		/// </summary>
		static readonly string[] _prefabs = { "pref", "_marker", "_recieptIcon" }, _hidden = { "_selecterPref", "_buttons", "_buttonDubli", "_itemAdd" };
		/// <summary>
		/// Windows and panels of these types stay active when View creates them.
		/// </summary>
		static readonly Type[] _shown = { typeof(UIDragItem), typeof(RespawnWindowView) };
		// Where the scene puts the cell grids of a window (x, y) and how many cells a row holds (z): their layout places the cells a drag ends on.
		static readonly Dictionary<string, Vector3> _grids = new Dictionary<string, Vector3>
		{
			["UIInventoryPanel._inventory"] = new Vector3(0, 0, 5), ["UIInventoryPanel._belt"] = new Vector3(0, -500, 6),
			["UIInventoryInfoPanel._items"] = new Vector3(1000, 0, 4), ["UIChestPanel._grid"] = new Vector3(1000, 0, 5),
			["UIStationAbstractPanel._gridInput"] = new Vector3(1000, 0, 3), ["UIManufacturePanel._gridOutput"] = new Vector3(1000, -200, 3),
		};
		// The panel a view shows and hides a reference with: the scene lays the reference out under it.
		static readonly Dictionary<string, string> _under = new Dictionary<string, string>
		{
			["UIManufacturePanel._gridInput"] = "_stationPanel", ["UIManufacturePanel._gridOutput"] = "_stationPanel", ["UIChristmasPanel._take"] = "_giftsPanel",
		};
		/// <summary>
		/// Holds the components of the scene being built, in the order they were made. Fill fills
		/// each of them, and Context empties the list so a new scene never fills the previous
		/// scene's components.
		/// </summary>
		static readonly List<Component> _made = new List<Component>();
		/// <summary>
		/// Made by the first Context and kept for every later scene.
		/// </summary>
		static GameObject _project;
		static Transform _canvas;
		/// <summary>
		/// Context replaces both for each scene; View adds the scene's views to the Bound list of
		/// _views.
		/// </summary>
		static ViewsInstaller _views;

		public static void Register()
		{
			Player.RegisterScene("Game", Game);
			Player.RegisterScene("GameOver", GameOver);
			Player.RegisterScene("Map", Map);
		}

		/// <summary>
		/// Loads the settings asset again on every read.
		/// </summary>
		static SurvivalSettingsInstaller Settings => Resources.Load<SurvivalSettingsInstaller>("SurvivalSettings");

		static void Game()
		{
			// Both assets become the scene context's scriptable object installers.
			Context<SurvivalInstaller>(Settings, Resources.Load<ObjectBase>("ObjectBase"));
			Add<BuildZero>(new GameObject("BuildZero"));
			Add<AudioPlayer>(new GameObject("AudioPlayer"));
			// Gets tag and layer "Water". The collider is a 2000 by 2000 slab that spans heights
			// -1 to 0, and it is made a trigger on the next line.
			var water = Add<BoxCollider>(Obj("Water", null, "Water", "Water"), "{\"center\":{\"x\":0,\"y\":-0.5,\"z\":0},\"size\":{\"x\":2000,\"y\":1,\"z\":2000}}");
			water.isTrigger = true;
			Add<BoxCollider>(Obj("Raft", null), "{\"center\":{\"x\":0,\"y\":-0.1,\"z\":0},\"size\":{\"x\":4,\"y\":0.4,\"z\":4}}");
			var player = Obj("Player", null, "Player", "Player");
			var camera = Obj("Camera", player.transform, "MainCamera");
			camera.transform.localPosition = new Vector3(0, 1.6f, 0);
			Add<Camera>(camera);
			// Movement receives the camera's transform through its private field, so Movement
			// itself must declare _camera.
			Set(Add<Movement>(player), "_camera", camera.transform);
			Add<ArmsDrawer>(Obj("Arms", camera.transform));
			Add<HandTag>(Obj("Hand", camera.transform));
			Add<FishingRodTag>(Obj("FishingRod", camera.transform));
			Add<HookDrawer>(new GameObject("Hook"), "{\"_speed\":12,\"_gravity\":9.8,\"_mask\":\"Item\",\"_maskHit\":\"Water,Item\",\"_hookBackSpeed\":3}");
			Add<FishingDrawer>(new GameObject("Bobber"), "{\"_speed\":10,\"_gravity\":9.8}");
			Add<BuilderPreview>(new GameObject("BuilderPreview"), "{\"_right\":\"Right\",\"_wrong\":\"Wrong\"}");
			// The waypoint area exists before the shark, so it can be assigned to the shark's
			// _area field.
			var area = Add<SharkWaypoints>(new GameObject("SharkWaypoints"), "{\"_radius\":25,\"_length\":16}");
			var shark = Obj("Shark", null, "Enemy", "Enemy");
			shark.transform.position = new Vector3(25, -1, 0);
			Add<CharacterController>(shark);
			Set(Add<Shark>(shark, "{\"_eventTime\":300,\"_destroyTime\":20,\"_rate\":10,\"_layer\":\"Foundation\"}"), "_area", area);
			Add<UIHudController>(Obj("UIHudController", _canvas));
			Add<UIHudInterface>(Obj("UIHudInterface", _canvas));
			// InteractableView goes on the canvas itself; every other type gets its own child of
			// the canvas.
			View(typeof(InteractableView), typeof(HudPanelView), typeof(UIHudControlsPanel), typeof(UIHudStatusBar), typeof(UIHudBeltPanel),
				typeof(UIHudDamagePanel), typeof(UIFishingBobber), typeof(UIHudMarkerView), typeof(UIConsoleView), typeof(UIHudQuestPanel),
				typeof(UIBackpackView), typeof(UICraftingView), typeof(UIPauseView), typeof(UIInventoryPanel), typeof(UIInventoryInfoPanel),
				typeof(UIChestPanel), typeof(UIManufacturePanel), typeof(UIFabricPanel), typeof(UICollectorPanel), typeof(UIChristmasPanel),
				typeof(UIRecipesPanel), typeof(UICraftInfoPanel), typeof(UIDragItem), typeof(InteractableSelecterInventory), typeof(InteractableDescription.Views.SimpleDescription));
			// Runs after every object and view of the scene is in _made.
			Fill();
		}

		static void GameOver()
		{
			var installer = Context<GameOverInstaller>();
			// Values come from Resources/GameOver.json beside the program when that file exists;
			// otherwise the installer keeps its defaults.
			var data = Path.Combine(AppContext.BaseDirectory, "Resources", "GameOver.json");
			if (File.Exists(data))
				JsonUtility.FromJsonOverwrite(File.ReadAllText(data), installer);
			Add<Camera>(Obj("Camera", null, "MainCamera"));
			View(typeof(StatisticsWindowView), typeof(RespawnWindowView), typeof(BoxesWindowView), typeof(UIUpdatesAnnounceView));
			Fill();
		}

		static void Map()
		{
			Context<MapInstaller>(Settings);
			// Add returns the Camera, so MapPanView sits on the camera's object and moves the
			// camera itself.
			Add<MapPanView>(Add<Camera>(Obj("Camera", null, "MainCamera")).gameObject);
			Add<Dummy>(new GameObject("Dummy"));
			Add<MapRaftMovement>(new GameObject("Raft"), "{\"_duration\":2,\"_height\":0.3}");
			Fill();
		}

		// The scene's context (and, before the first scene, the project's), its installer, the views' installer and the canvas.
		static T Context<T>(params ScriptableObjectInstaller[] settings) where T : MonoInstaller
		{
			_made.Clear();
			// Unity's null check also treats a destroyed ProjectContext as missing, in which case
			// a new one is made.
			if (!_project)
			{
				_project = new GameObject("ProjectContext");
				// The project installer is added on the same object and listed as the project
				// context's installer.
				_project.AddComponent<ProjectContext>().Installers.Add(_project.AddComponent<ProjectInstaller>());
			}
			var context = new GameObject("SceneContext").AddComponent<SceneContext>();
			context.ScriptableObjectInstallers.AddRange(settings);
			// Because it goes through Add, the scene installer also has its null serialized fields
			// filled with blanks by Fill.
			var installer = Add<T>(context.gameObject);
			context.Installers.Add(installer);
			// The views installer is listed after the scene installer and stays in _views until
			// the next Context.
			context.Installers.Add(_views = context.gameObject.AddComponent<ViewsInstaller>());
			// A RectTransform root with a Canvas; blanks that Make places under it get a
			// RectTransform too.
			_canvas = new GameObject("Canvas").AddComponent<RectTransform>();
			_canvas.gameObject.AddComponent<Canvas>();
			return installer;
		}

		/// <summary>
		/// A null parent leaves the object at the scene root, and a null layer keeps the default
		/// layer.
		/// </summary>
		static GameObject Obj(string name, Transform parent, string tag = "Untagged", string layer = null)
		{
			var go = new GameObject(name) { tag = tag };
			if (layer != null)
				go.layer = LayerMask.NameToLayer(layer);
			go.transform.SetParent(parent, false);
			return go;
		}

		// A component as the scene holds it: its scene values (JSON), its null references filled once the scene is built.
		static T Add<T>(GameObject go, string json = null) where T : Component
		{
			// An existing component of the type is reused, so calling Add twice on one object
			// configures a single component.
			var c = go.GetComponent<T>() ?? go.AddComponent<T>();
			// FromJsonOverwrite sets only the fields the JSON names; the rest keep their defaults.
			if (json != null)
				JsonUtility.FromJsonOverwrite(json, c);
			_made.Add(c);
			return c;
		}

		/// <summary>
		/// Throws when the runtime type does not declare the field, because GetField then returns
		/// null.
		/// </summary>
		static void Set(object target, string field, object value) => target.GetType().GetField(field, Fields).SetValue(target, value);

		// Views under the canvas, bound by their type; windows, panels and description pop-ups start hidden (opening or attaching shows them).
		// The interactable tree's root (InteractableView) is the canvas itself; each window is a node of it named by its type.
		static void View(params Type[] types)
		{
			foreach (var type in types)
			{
				var go = type == typeof(InteractableView) ? _canvas.gameObject : Obj(type.Name, _canvas).AddComponent<RectTransform>().gameObject;
				// Carried components are looked up by the view's type name and added before the
				// view; for example, UIPauseView also gets a CanvasGroup.
				foreach (var carried in _carries.TryGetValue(type.Name, out var extra) ? extra : Type.EmptyTypes)
					go.AddComponent(carried);
				var view = go.AddComponent(type);
				// Each window view gets an InteractableWindow whose _uid is the window's type
				// name.
				if (view is AbstractWindowPrefab)
					Set(go.AddComponent<InteractableWindow>(), "_uid", type.Name);
				_made.Add(view);
				// ViewsInstaller.InstallBindings reads Bound to bind each view by its type.
				_views.Bound.Add(view);
				if ((view is AbstractPanel || view is AbstractWindowPrefab || view is InteractableDescription.Views.BaseDescription) && !_shown.Contains(type))
					go.SetActive(false);
			}
		}

		static void Fill()
		{
			// Iterates over a copy of _made, and each component starts at depth 0.
			foreach (var c in _made.ToArray())
				Fill(c, 0);
		}

		// Every null serialized reference gets a blank child named after the field with that component (a prefab: a blank asset).
		static void Fill(Component c, int depth)
		{
			// Walks from the runtime type up through its base types and stops at the first type
			// from UnityEngine's assembly. Only serializable fields that are still null get a
			// value: public or [SerializeField], not readonly and not [NonSerialized]. A field
			// listed in _under goes under the GameObject held in the named panel field. The
			// runtime type must declare that panel field, and it must already be set.
			for (var t = c.GetType(); t.Assembly != typeof(Object).Assembly; t = t.BaseType)
				foreach (var f in t.GetFields(Fields))
					if ((f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute)) && f.GetValue(c) == null)
						f.SetValue(c, Make(f, f.FieldType, f.Name, _under.TryGetValue(c.GetType().Name + "." + f.Name, out var panel) ? ((GameObject)c.GetType().GetField(panel, Fields).GetValue(c)).transform : c.transform, depth));
		}

		static object Make(FieldInfo f, Type type, string name, Transform parent, int depth, bool slot = false)
		{
			// Strings get an empty string instead of staying null.
			if (type == typeof(string))
				return "";
			// Arrays and List<T> are the only collections handled, and their element type decides
			// the slots.
			var element = type.IsArray ? type.GetElementType() : type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>) ? type.GetGenericArguments()[0] : null;
			if (element != null)
			{
				// Only collections of Unity objects get slots; all other collections come out
				// empty.
				var slots = typeof(Object).IsAssignableFrom(element) ? Slots(f) : new string[0];
				// Each slot is made under the same parent at the same depth and is named after the
				// slot, for example "point0".
				var items = slots.Select(s => Make(f, element, s, parent, depth, true)).ToArray();
				var array = Array.CreateInstance(element, items.Length);
				items.CopyTo(array, 0);
				// A List<T> is built from the array through its collection constructor.
				return type.IsArray ? array : Activator.CreateInstance(type, array);
			}
			if (type != typeof(GameObject) && !typeof(Component).IsAssignableFrom(type))
				return typeof(Object).IsAssignableFrom(type) || type.IsAbstract || !type.IsDefined(typeof(SerializableAttribute), false) || type.GetConstructor(Type.EmptyTypes) == null ? null : Activator.CreateInstance(type);
			// Depth grows by one with each nested Fill, so blanks nest at most four levels (depths
			// 0 to 3) under a scene component. Abstract component types stay null.
			if (depth > 3 || type.IsAbstract)
				return null;
			// Checked against the blank's name, which for a collection element is the slot name
			// rather than the field name.
			var prefab = _prefabs.Any(p => name.IndexOf(p, StringComparison.OrdinalIgnoreCase) >= 0);
			// A prefab blank is named after its component type, marked as an asset and left
			// without a parent.
			var go = new GameObject(prefab && type != typeof(GameObject) ? type.Name : name) { IsAsset = prefab };
			if (parent is RectTransform)
				go.AddComponent<RectTransform>();
			if (!prefab)
				go.transform.SetParent(parent, false);
			// Keyed by the field's declaring type, so "UIStationAbstractPanel._gridInput" applies
			// to every panel that inherits it. For example, "UIManufacturePanel._gridOutput" with
			// (1000, -200, 3) puts the grid at (1000, -200) with a size of 300 by 100. The cast
			// requires the parent to be a RectTransform.
			if (_grids.TryGetValue(f.DeclaringType.Name + "." + f.Name, out var grid))
			{
				go.transform.localPosition = new Vector3(grid.x, grid.y);
				((RectTransform)go.transform).sizeDelta = new Vector2(grid.z * 100, 100);
				go.AddComponent<UnityEngine.UI.GridLayoutGroup>();
			}
			// Matched on the field name, so every element of a hidden array such as _buttons
			// starts inactive.
			go.SetActive(!_hidden.Contains(f.Name));
			// Carried components are looked up by the blank's name and filled one level deeper.
			// For "_marker", a UISimpleButton field then reuses the carried button instead of
			// adding a second one.
			foreach (var carried in _carries.TryGetValue(name, out var types) ? types : Type.EmptyTypes)
				Fill(go.AddComponent(carried), depth + 1);
			if (type == typeof(GameObject))
				return go;
			var c = go.GetComponent(type) ?? go.AddComponent(type);
			Fill(c, depth + 1);
			// A slot element whose type declares a string _uid gets the slot name, so each status
			// bar element carries its stat's Uid.
			if (slot && c.GetType().GetField("_uid", Fields) is FieldInfo uid && uid.FieldType == typeof(string))
				uid.SetValue(c, name);
			return c;
		}

		/// <summary>
		/// Reads a field that SurvivalSettingsInstaller itself declares, loading the settings again
		/// on each call.
		/// </summary>
		static T Setting<T>(string field) => (T)typeof(SurvivalSettingsInstaller).GetField(field, Fields).GetValue(Settings);

		// How many entries the game's data gives an array of views (else none).
		static string[] Slots(FieldInfo f)
		{
			var settings = Settings;
			switch (f.DeclaringType.Name + "." + f.Name)
			{
				case "UIHudStatusBar._uiStatus":
					return Setting<Status.Settings[]>("_stats").Select(s => s.Uid).ToArray();
				case "UIHudQuestPanel._buttons":
					return Setting<QuestsDatabase>("_questsData").GetAll().Select((q, i) => "Quest" + i).ToArray();
				case "UICraftInfoPanel._resources":
					// The longest recipe sets the count: recipes of 2 and 4 ingredients give
					// Resource0 to Resource3. With no recipes, Max over int? returns null and no
					// slots are made.
					return Enumerable.Range(0, settings.Items.Recipes.Max(r => (int?)r.Ingredients.Length) ?? 0).Select(i => "Resource" + i).ToArray();
				case "UIChestPanel._locks":
				case "UICollectorPanel._locks":
					// Cuts "UI" and "Panel" off the type name, so "UIChestPanel" gives "Chest" and
					// "UICollectorPanel" gives "Collector".
					var kind = f.DeclaringType.Name.Substring(2, f.DeclaringType.Name.Length - 7);
					// Each distinct entry key starting with "Cell" among stations of that kind
					// becomes one lock; stations with null Entries add none.
					return settings.Stations.List.Where(s => s.Kind == kind).SelectMany(s => s.Entries ?? new LongEntry[0]).Select(e => e.Key).Where(k => k.StartsWith("Cell")).Distinct().ToArray();
				case "UIConsoleView._points":
				case "UIConsoleView._elements":
					// Makes three slots named from the field: "_points" gives point0 to point2,
					// and "_elements" gives element0 to element2.
					return Enumerable.Range(0, 3).Select(i => f.Name.Substring(1, f.Name.Length - 2) + i).ToArray();
			}
			// Any other collection gets no elements.
			return new string[0];
		}
	}

	// The views' installer: binds each view of the scene by its type, as the scene's binding component would.
	public class ViewsInstaller : MonoInstaller
	{
		/// <summary>
		/// Scenes.View fills this list, and InstallBindings reads it.
		/// </summary>
		public readonly List<Component> Bound = new List<Component>();

		public override void InstallBindings()
		{
			var bind = typeof(DiContainer).GetMethod(nameof(DiContainer.BindInstance));
			foreach (var view in Bound)
				bind.MakeGenericMethod(view.GetType()).Invoke(Container, new object[] { view });
		}
	}
}
