// Stand-in for the Unity engine (UnityEngine, UnityEngine.Audio): Animator, Animation, audio, renderers, materials and other state holders.
using System;

namespace UnityEngine
{
	public struct AnimatorStateInfo
	{
		public int shortNameHash { get; internal set; }
		public float normalizedTime { get; internal set; }
	}

	public class Animator : Behaviour
	{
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
		// Parameters are set but never read back: no state machine runs.
		public void SetBool(string name, bool value) { }
		public void SetBool(int id, bool value) { }
		public void SetFloat(int id, float value) { }
		public void SetTrigger(string name) { }
		public void Play(int stateNameHash, int layer, float normalizedTime) => _state = new AnimatorStateInfo { shortNameHash = stateNameHash, normalizedTime = normalizedTime };
		/// <summary>
		/// The state from the last Play is returned whatever the layer, and its normalizedTime
		/// never advances here, unlike Unity, whose state machine keeps the state running.
		/// </summary>
		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => _state;
	}

	public class AnimationState
	{
		public float length => 1;
	}

	public class Animation : Behaviour
	{
		public AnimationState this[string name] => new AnimationState();
		public bool Play(string animation) => true;
	}

	public class AudioClip : Object
	{
		/// <summary>
		/// Every clip lasts one second here, unlike Unity, where length is the clip's real
		/// duration.
		/// </summary>
		public float length => 1;
	}

	public class AudioSource : Behaviour
	{
		[field: SerializeField] public AudioClip clip { get; set; }
		[field: SerializeField] public bool loop { get; set; }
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
	}

	public class Shader : Object { }

	// Properties are set but never read back: nothing renders.
	public class Material : Object
	{
		public Shader shader { get; set; }
		public void SetFloat(string name, float value) { }
		public void SetColor(string name, Color value) { }
	}

	public class Mesh : Object { }
	public class Sprite : Object { }

	public class MeshFilter : Component
	{
		[field: SerializeField] public Mesh mesh { get; set; }
	}

	public class Renderer : Component
	{
		[field: SerializeField] public Material material { get; set; }
	}

	public class MeshRenderer : Renderer { }

	// Positions are set but never read back: nothing renders.
	public class LineRenderer : Renderer
	{
		public int positionCount { get; set; }
		public void SetPosition(int index, Vector3 position) { }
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
		public GUIStyleState normal { get; } = new GUIStyleState();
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
		/// <summary>
		/// This always gives true, while Unity returns false when the name is not an exposed
		/// parameter of the mixer.
		/// </summary>
		public bool SetFloat(string name, float value) => true;
	}
}
