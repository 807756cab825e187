// The player rig: a CharacterController body that walks on whatever is below it or floats (swims) below the water line, turns with a pitching camera child, climbs ladders and plays footsteps.
using System.Collections;
using UnityEngine;

namespace Survival.Views
{
	/// <summary>
	/// This is the player body. It moves by CharacterController, snaps to the ground found by a
	/// downward raycast, and turns the body for yaw while the _camera child pitches.
	/// </summary>
	[RequireComponent(typeof(CharacterController), typeof(AudioSource))]
	public class Movement : MonoBehaviour
	{
		[SerializeField] private Transform _camera;
		[SerializeField] private float _waterLevel = -0.2f;
		[SerializeField] private float _floatLevel = -1f;
		[SerializeField] private float _step = 0.4f;
		[SerializeField] private LayerMask _ground = Physics.DefaultRaycastLayers;

		private GameObject _ladder;

		public bool UseLadder => _ladder != null;
		public bool Grounded { get; private set; }
		/// <summary>
		/// The transform origin is taken as the feet, so this is the middle of the capsule.
		/// </summary>
		public Vector3 Position => transform.position + Vector3.up * (GetComponent<CharacterController>().height / 2);
		public Vector3 Velocity { get; private set; }
		public float GroundDistance => transform.position.y - Ground();

		public bool IsSwimming()
		{
			// The player is swimming when the feet are under _waterLevel (default -0.2).
			return transform.position.y < _waterLevel;
		}

		public void Move(ref Vector3 velocity)
		{
			var from = transform.position;
			// velocity is local and per second. It is turned into world space and scaled by the
			// frame time.
			GetComponent<CharacterController>().Move(transform.TransformDirection(velocity) * Time.deltaTime);
			var position = transform.position;
			var ground = Ground();
			// If the move leaves the feet at or below the ground level, y is lifted onto it and
			// Grounded is set. Velocity is then measured from the real displacement after that
			// lift.
			Grounded = position.y <= ground;
			if (Grounded)
			{
				position.y = ground;
				transform.position = position;
			}
			Velocity = (transform.position - from) / Time.deltaTime;
		}

		private float Ground()
		{
			// Casts from _step above the feet, down 100 units, ignoring triggers. The result never
			// goes below _floatLevel. For example, a hit at -3 gives -1, and no hit gives -1, so
			// over deep water the body rests at -1, under the -0.2 water line.
			return Physics.Raycast(transform.position + Vector3.up * _step, Vector3.down, out var hit, 100f, _ground, QueryTriggerInteraction.Ignore)
				? Mathf.Max(hit.point.y, _floatLevel)
				: _floatLevel;
		}

		public void FocusOn(Vector3 point, float time)
		{
			var direction = point - transform.position;
			direction.y = 0f;
			// A target straight above, below, or at the same spot gives no direction, so no turn
			// starts.
			if (direction != Vector3.zero)
				StartCoroutine(Turn(Quaternion.LookRotation(direction), time));
		}

		private IEnumerator Turn(Quaternion to, float time)
		{
			var from = transform.rotation;
			// Slerps over time seconds and ends exactly on the target. If time is 0 or less, it
			// snaps at once.
			for (var t = 0f; t < time; t += Time.deltaTime)
			{
				transform.rotation = Quaternion.Slerp(from, to, t / time);
				yield return null;
			}
			transform.rotation = to;
		}

		public void Play(AudioClip clip)
		{
			GetComponent<AudioSource>().PlayOneShot(clip);
		}

		public void Yaw(float delta, float clamp)
		{
			transform.localEulerAngles = new Vector3(0f, Clamp(transform.localEulerAngles.y + delta, clamp), 0f);
		}

		public void Pitch(float delta, float clamp)
		{
			_camera.localEulerAngles = new Vector3(Clamp(_camera.localEulerAngles.x - delta, clamp), 0f, 0f);
		}

		private static float Clamp(float angle, float clamp)
		{
			// Maps the angle into [-180, 180) before clamping. For example, 350 gives (890 % 360)
			// - 180 = -10, so looking slightly up is not treated as 350 degrees.
			return Mathf.Clamp((angle + 540f) % 360f - 180f, -clamp, clamp);
		}

		public void EnterLadder(GameObject ladder)
		{
			_ladder = ladder;
		}

		public void ExitLadder(GameObject ladder)
		{
			// Only the ladder currently held is cleared, so leaving an older, overlapping ladder
			// keeps the newer one.
			if (_ladder == ladder)
				_ladder = null;
		}
	}
}
