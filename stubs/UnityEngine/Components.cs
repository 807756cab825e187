// Stand-in for the Unity engine (UnityEngine, UnityEngine.Audio): Animator, Animation, audio, renderers, materials and other state holders.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public struct AnimatorStateInfo
	{
		public int shortNameHash { get; internal set; }
		public float normalizedTime { get; internal set; }
		public bool IsName(string name) => Animator.StringToHash(name) == shortNameHash;
	}

	public class Animator : Behaviour
	{
		[NonSerialized] readonly Dictionary<int, object> _values = new Dictionary<int, object>();
		[NonSerialized] AnimatorStateInfo _state;
		public static int StringToHash(string name)
		{
			unchecked
			{
				int h = 17;
				foreach (var c in name)
					h = h * 31 + c;
				return h;
			}
		}
		public void SetBool(string name, bool value) => _values[StringToHash(name)] = value;
		public void SetBool(int id, bool value) => _values[id] = value;
		public bool GetBool(string name) => _values.TryGetValue(StringToHash(name), out var v) && v is bool b && b;
		public void SetFloat(string name, float value) => _values[StringToHash(name)] = value;
		public void SetFloat(int id, float value) => _values[id] = value;
		public void SetInteger(string name, int value) => _values[StringToHash(name)] = value;
		public void SetTrigger(string name) => _values[StringToHash(name)] = true;
		public void ResetTrigger(string name) => _values.Remove(StringToHash(name));
		public void Play(string stateName, int layer = -1, float normalizedTime = 0) => Play(StringToHash(stateName), layer, normalizedTime);
		public void Play(int stateNameHash, int layer = -1, float normalizedTime = 0) => _state = new AnimatorStateInfo { shortNameHash = stateNameHash, normalizedTime = normalizedTime };
		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => _state;
	}

	public class AnimationState
	{
		public string name { get; set; }
		public float length { get; set; } = 1;
	}

	public class Animation : Behaviour
	{
		[NonSerialized] readonly Dictionary<string, AnimationState> _states = new Dictionary<string, AnimationState>();
		public AnimationState this[string name] => _states.TryGetValue(name, out var s) ? s : _states[name] = new AnimationState { name = name };
		public bool Play(string animation) => true;
	}

	public class AudioClip : Object
	{
		public float length { get; set; } = 1;
	}

	public class AudioSource : Behaviour
	{
		[field: SerializeField] public AudioClip clip { get; set; }
		[field: SerializeField] public bool loop { get; set; }
		[field: SerializeField] public float volume { get; set; } = 1;
		[NonSerialized] bool _playing, _paused;
		[NonSerialized] double _end;
		public bool isPlaying => _playing && !_paused && (loop || Time._time < _end);
		public void Play()
		{
			_playing = true;
			_paused = false;
			_end = Time._time + (clip?.length ?? 0);
		}
		public void PlayOneShot(AudioClip clip) { }
		public void Pause() => _paused = true;
		public void UnPause() => _paused = false;
		public void Stop() => _playing = false;
	}

	public class Shader : Object
	{
		public static Shader Find(string name) => new Shader { name = name };
	}

	public class Material : Object
	{
		[NonSerialized] readonly Dictionary<string, object> _values = new Dictionary<string, object>();
		public Material(Shader shader) => this.shader = shader;
		public Material(Material source) : this(source.shader) { }
		Material() { }
		public Shader shader { get; set; }
		public Color color { get; set; } = Color.white;
		public void SetFloat(string name, float value) => _values[name] = value;
		public float GetFloat(string name) => _values.TryGetValue(name, out var v) ? (float)v : 0;
		public void SetColor(string name, Color value) => _values[name] = value;
	}

	public class Mesh : Object { }
	public class Sprite : Object { }

	public class MeshFilter : Component
	{
		[field: SerializeField] public Mesh mesh { get; set; }
	}

	public class Renderer : Component
	{
		[field: SerializeField] public bool enabled { get; set; } = true;
		[field: SerializeField] public Material material { get; set; }
	}

	public class MeshRenderer : Renderer { }

	public class LineRenderer : Renderer
	{
		[SerializeField] Vector3[] m_Positions = new Vector3[2];
		public int positionCount
		{
			get => m_Positions.Length;
			set => Array.Resize(ref m_Positions, value);
		}
		public void SetPosition(int index, Vector3 position) => m_Positions[index] = position;
	}

	public static class Gizmos
	{
		public static Color color { get; set; }
		public static void DrawSphere(Vector3 center, float radius) { }
		public static void DrawLine(Vector3 from, Vector3 to) { }
	}

	public class GUIStyleState
	{
		public Color textColor { get; set; }
	}

	public class GUIStyle
	{
		public GUIStyleState normal { get; set; } = new GUIStyleState();
		public int fontSize { get; set; }
	}

	public static class GUI
	{
		public static void Label(Rect position, string text, GUIStyle style) { }
	}
}

namespace UnityEngine.Audio
{
	public class AudioMixer : Object
	{
		[NonSerialized] readonly Dictionary<string, float> _values = new Dictionary<string, float>();
		public bool SetFloat(string name, float value)
		{
			_values[name] = value;
			return true;
		}
		public bool GetFloat(string name, out float value) => _values.TryGetValue(name, out value);
	}
}
