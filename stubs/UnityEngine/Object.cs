// Stand-in for the Unity engine (UnityEngine): Object, GameObject, Component, Behaviour, MonoBehaviour, ScriptableObject, coroutines.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Object
	{
		static int _ids;
		[NonSerialized] internal int _id = ++_ids;
		[NonSerialized] internal bool _destroyed;
		[NonSerialized] string _name = "";
		public virtual string name { get => _name; set => _name = value; }
		public int GetInstanceID() => _id;
		internal static bool Alive(Object o) => !ReferenceEquals(o, null) && !o._destroyed;
		public static implicit operator bool(Object o) => Alive(o);
		public static bool operator ==(Object a, Object b) => ReferenceEquals(a, b) || ReferenceEquals(a, null) && !Alive(b) || ReferenceEquals(b, null) && !Alive(a);
		public static bool operator !=(Object a, Object b) => !(a == b);

		public static T Instantiate<T>(T original) where T : Object => Instantiate(original, null, false);
		public static T Instantiate<T>(T original, Transform parent) where T : Object => Instantiate(original, parent, false);
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => Instantiate(original, position, rotation, null);
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
		{
			var r = Clone(original, parent, false, true);
			var t = (r as GameObject)?.transform ?? (r as Component)?.transform;
			t?.SetPositionAndRotation(position, rotation);
			return Activate(r);
		}
		public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object => Activate(Clone(original, parent, worldPositionStays, false));
		static T Activate<T>(T r) where T : Object
		{
			var g = (r as GameObject) ?? (r as Component)?.gameObject;
			if (g != null)
				Player.Refresh(g);
			return r;
		}
		static T Clone<T>(T original, Transform parent, bool stays, bool placed) where T : Object
		{
			if (!(original is GameObject) && !(original is Component))
			{
				var so = (Object)Activator.CreateInstance(original.GetType(), true);
				Serial.CopyFields(original, so, null);
				so.name = original.name + "(Clone)";
				return (T)so;
			}
			var src = original as GameObject ?? ((Component)(Object)original).gameObject;
			var map = new Dictionary<Object, Object>();
			var root = CloneTree(src, map);
			root.name = src.name + "(Clone)";
			foreach (var kv in map)
				if (kv.Key is Component)
					Serial.CopyFields(kv.Key, kv.Value, map);
			if (parent != null)
				root.transform.SetParentCore(parent, stays);
			return (T)map[original];
		}
		static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map)
		{
			var g = new GameObject(src.name, src.transform.GetType()) { _activeSelf = src._activeSelf, tag = src.tag, layer = src.layer };
			map[src] = g;
			map[src.transform] = g.transform;
			foreach (var c in src._components.Skip(1))
				map[c] = g.AddRaw(c.GetType());
			foreach (Transform ch in src.transform._children)
				CloneTree(ch.gameObject, map).transform.SetParentRaw(g.transform);
			return g;
		}
		public static void Destroy(Object obj)
		{
			if (Alive(obj) && !Player._toDestroy.Contains(obj))
				Player._toDestroy.Add(obj);
		}
		public static void DontDestroyOnLoad(Object target)
		{
			var g = (target as GameObject) ?? (target as Component)?.gameObject;
			if (g != null)
				g.transform.root.gameObject._keep = true;
		}
		public static T FindObjectOfType<T>() => FindObjectsOfType<T>(false).FirstOrDefault();
		public static T[] FindObjectsOfType<T>() => FindObjectsOfType<T>(false);
		public static T[] FindObjectsOfType<T>(bool includeInactive)
		{
			var r = new List<T>();
			foreach (var g in Player._objects)
				if (!g.IsAsset && (includeInactive || g.activeInHierarchy))
				{
					if (g is T gt)
						r.Add(gt);
					r.AddRange(g._components.OfType<T>());
				}
			return r.ToArray();
		}
	}

	public sealed class GameObject : Object
	{
		[ThreadStatic] internal static GameObject _making;
		[NonSerialized] internal readonly List<Component> _components = new List<Component>();
		[NonSerialized] internal bool _activeSelf = true, _asset, _keep;
		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, typeof(Transform)) { }
		internal GameObject(string name, Type transformType)
		{
			this.name = name;
			AddRaw(transformType);
			Player._objects.Add(this);
		}
		public Transform transform => (Transform)_components[0];
		public int layer { get; set; }
		/// <summary>
		/// Any string is taken as a tag here, while Unity throws when a tag that is not defined in
		/// the project is set.
		/// </summary>
		public string tag { get; set; } = "Untagged";
		public bool CompareTag(string t) => tag == t;
		public bool IsAsset { get => transform.root.gameObject._asset; set => _asset = value; }
		public bool activeSelf => _activeSelf;
		public bool activeInHierarchy => _activeSelf && (transform._parent == null || transform._parent.gameObject.activeInHierarchy);
		public void SetActive(bool value)
		{
			if (_activeSelf == value)
				return;
			_activeSelf = value;
			Player.Refresh(this);
		}
		internal Component AddRaw(Type t)
		{
			if (_components.Count > 0 && transform.GetType() == t)
				return transform;
			foreach (RequireComponent rc in t.GetCustomAttributes(typeof(RequireComponent), true))
				foreach (var req in new[] { rc.m_Type0, rc.m_Type1 })
					if (req != null && GetComponent(req) == null)
						AddRaw(req);
			var was = _making;
			_making = this;
			Component c;
			try { c = (Component)Activator.CreateInstance(t, true); }
			finally { _making = was; }
			if (c is Transform nt && _components.Count > 0)
			{
				var old = transform;
				nt.Take(old);
				old._destroyed = true;
				_components[0] = c;
			}
			else
				_components.Add(c);
			if (c is MonoBehaviour mb)
				Player.Add(mb);
			return c;
		}
		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
		public Component AddComponent(Type t)
		{
			var c = AddRaw(t);
			Player.Refresh(this);
			return c;
		}
		public T GetComponent<T>() => _components.OfType<T>().FirstOrDefault();
		public Component GetComponent(Type t) => _components.FirstOrDefault(t.IsInstanceOfType);
		public T[] GetComponents<T>() => _components.OfType<T>().ToArray();
		public T GetComponentInChildren<T>() => GetComponentsInChildren<T>().FirstOrDefault();
		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			var r = new List<T>();
			Collect(this, includeInactive, r);
			return r.ToArray();
		}
		static void Collect<T>(GameObject g, bool all, List<T> r)
		{
			if (!all && !g.activeInHierarchy)
				return;
			r.AddRange(g._components.OfType<T>());
			foreach (var ch in g.transform._children)
				Collect(ch.gameObject, all, r);
		}
		/// <summary>
		/// Inactive objects are searched too here, while Unity's GetComponentInParent&lt;T&gt;()
		/// without includeInactive returns only components on active GameObjects.
		/// </summary>
		public T GetComponentInParent<T>()
		{
			for (var t = transform; t != null; t = t._parent)
				if (t.gameObject._components.OfType<T>().FirstOrDefault() is T c)
					return c;
			return default;
		}
		public static GameObject Find(string path)
		{
			// A leading slash leaves an empty first part that no parent's name matches, so "/A"
			// (parts "" and "A") finds nothing here, while Unity's Find reads it as a root object
			// named A.
			var parts = path.Split('/');
			foreach (var g in Player._objects)
			{
				if (g.IsAsset || !g.activeInHierarchy || g.name != parts[parts.Length - 1])
					continue;
				var t = g.transform;
				int i = parts.Length - 2;
				for (; i >= 0; i--)
					if ((t = t._parent) == null || t.name != parts[i])
						break;
				if (i < 0)
					return g;
			}
			return null;
		}
	}

	public class Component : Object
	{
		[NonSerialized] internal GameObject _go = GameObject._making;
		public GameObject gameObject => _go;
		public Transform transform => _go.transform;
		public override string name { get => _go.name; set => _go.name = value; }
		public string tag { get => _go.tag; set => _go.tag = value; }
		public bool CompareTag(string t) => _go.tag == t;
		public T GetComponent<T>() => _go.GetComponent<T>();
		public T[] GetComponents<T>() => _go.GetComponents<T>();
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) => _go.GetComponentsInChildren<T>(includeInactive);
		public T GetComponentInParent<T>() => _go.GetComponentInParent<T>();
	}

	public class Behaviour : Component
	{
		[SerializeField] bool m_Enabled = true;
		public bool enabled
		{
			get => m_Enabled;
			set
			{
				if (m_Enabled == value)
					return;
				m_Enabled = value;
				if (this is MonoBehaviour mb)
					Player.Sync(mb);
			}
		}
		public bool isActiveAndEnabled => m_Enabled && _go.activeInHierarchy;
	}

	public class MonoBehaviour : Behaviour
	{
		[NonSerialized] internal bool _awoken, _on, _started;
		[NonSerialized] internal int _order;
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (!gameObject.activeInHierarchy)
			{
				Debug.LogWarning("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
				return null;
			}
			var c = new Coroutine { _owner = this };
			c._stack.Push(routine);
			Player._coroutines.Add(c);
			c.Step();
			return c;
		}
		public void StopCoroutine(Coroutine routine) => routine?.Stop();
		public void StopAllCoroutines()
		{
			foreach (var c in Player._coroutines.ToArray())
				if (c._owner == this)
					c.Stop();
		}
	}

	public class ScriptableObject : Object
	{
		/// <summary>
		/// This only constructs the object, while Unity's CreateInstance also calls the new
		/// instance's Awake and OnEnable.
		/// </summary>
		public static ScriptableObject CreateInstance(Type type) => (ScriptableObject)Activator.CreateInstance(type, true);
	}

	public sealed class WaitForEndOfFrame { }
	public sealed class WaitForSeconds
	{
		internal readonly float _s;
		public WaitForSeconds(float seconds) => _s = seconds;
	}
	public class WaitForSecondsRealtime
	{
		internal readonly float _s;
		public WaitForSecondsRealtime(float time) => _s = time;
	}

	public sealed class Coroutine
	{
		internal MonoBehaviour _owner;
		internal readonly Stack<IEnumerator> _stack = new Stack<IEnumerator>();
		internal object _wait;
		internal double _until;
		internal int _frame, _phase;
		internal bool _done;
		internal void Stop()
		{
			_done = true;
			Player._coroutines.Remove(this);
		}
		internal bool Ready(bool endOfFrame)
		{
			if (_wait is WaitForEndOfFrame)
				return endOfFrame && _phase < Player._phase;
			if (endOfFrame || Time.frameCount <= _frame)
				return false;
			if (_wait is Coroutine c)
				return c._done;
			return (_wait is WaitForSecondsRealtime ? Time._real : Time._time) + 1e-5 >= _until;
		}
		internal void Step()
		{
			while (!_done && _stack.Count > 0)
			{
				var e = _stack.Peek();
				bool moved;
				try { moved = e.MoveNext(); }
				catch (Exception ex)
				{
					Debug.LogException(ex);
					break;
				}
				if (!moved)
				{
					_stack.Pop();
					continue;
				}
				var y = e.Current;
				if (y is IEnumerator n)
				{
					_stack.Push(n);
					continue;
				}
				_wait = y;
				_frame = Time.frameCount;
				_phase = Player._phase;
				_until = y is WaitForSeconds w ? Time._time + w._s : y is WaitForSecondsRealtime r ? Time._real + r._s : 0;
				return;
			}
			Stop();
			foreach (var w in Player._coroutines.ToArray())
				if (w._wait == this && w._frame < Time.frameCount)
					w.Step();
		}
	}

	[AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)] public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
	[AttributeUsage(AttributeTargets.Class)] public sealed class CreateAssetMenuAttribute : Attribute { public string menuName { get; set; } public string fileName { get; set; } }
	[AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }
	[AttributeUsage(AttributeTargets.Method, AllowMultiple = true)] public sealed class ContextMenu : Attribute { public ContextMenu(string itemName) { } }
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		public Type m_Type0, m_Type1;
		public RequireComponent(Type requiredComponent, Type requiredComponent2 = null) { m_Type0 = requiredComponent; m_Type1 = requiredComponent2; }
	}
	[AttributeUsage(AttributeTargets.Class)]
	public sealed class DefaultExecutionOrder : Attribute
	{
		public int order { get; }
		public DefaultExecutionOrder(int order) => this.order = order;
	}
	public interface ISerializationCallbackReceiver
	{
		void OnBeforeSerialize();
		void OnAfterDeserialize();
	}
}

namespace UnityEngine.Serialization
{
	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
	public sealed class FormerlySerializedAsAttribute : Attribute
	{
		public FormerlySerializedAsAttribute(string oldName) { }
	}
}
