/*
 * Bobs the object endlessly with DOTween. Each cycle moves to world point (0, _height, 0) with
 * ease-in and back to the origin with ease-out, each taking _duration.
 */
using UnityEngine;
using DG.Tweening;

namespace Survival.Components
{
	public class MapRaftMovement : MonoBehaviour
	{

		[SerializeField] private float _duration;

		private bool _playing;
		private Sequence _move;

		[SerializeField] private float _height;

		private void Update()
		{

			// Only one sequence runs at a time; Reset on completion lets the next Update start
			// another cycle.
			if ( _playing )
                return;

			_playing = true;
			
			_move = DOTween.Sequence()
				.Append(transform.gameObject.transform.DOMove(new Vector3(0f, _height, 0f), _duration).SetEase(Ease.InCubic))
			    .Append(transform.gameObject.transform.DOMove(new Vector3(0f, 0f, 0f), _duration).SetEase(Ease.OutCubic))
				.OnComplete(Reset);
		}

		public void Reset()
		{
			_playing = false;
		}
	}
}
