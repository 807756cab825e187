/*
 * Pointer shown next to a selected object that does not draw its own highlight. Select reparents
 * it beside the target and activates it. OnEnable then starts a coroutine that, one frame later,
 * chooses the left or right arrow and feeds the animator the direction from the object to the
 * screen center. Another frame later it makes the canvas group visible. While active it follows
 * the target every physics step, and Deselect zeroes alpha so the next showing stays invisible
 * until the direction is computed.
 */
using System.Collections;
using UnityEngine;
namespace InteractableInterface.StandartView
{
	public class InteractableSelecter : MonoBehaviour
	{
		private void Start()
		{
			_centerVect = new Vector3(Screen.width / 2f, Screen.height / 2f, 0f);
			_center = _centerVect.x;
		}
		public void Select(Transform objectTransform)
		{
			_objectTransform = objectTransform;
			AnchorToObject(objectTransform);
			base.gameObject.SetActive(true);
		}
		public void Deselect()
		{
			base.gameObject.SetActive(false);
			_canvas.alpha = 0f;
		}
		/// <summary>
		/// Becomes a sibling of the target without keeping its world position during reparenting,
		/// then copies the target's world position and moves to the end of the sibling list.
		/// </summary>
		private void AnchorToObject(Transform objectTransform)
		{
			if (objectTransform.parent != null)
			{
				base.transform.SetParent(objectTransform.parent, false);
			}
			base.transform.position = objectTransform.position;
			base.transform.SetAsLastSibling();
		}
		private IEnumerator CalculateCursorPoint()
		{
			yield return 0;
			if (_objectTransform == null)
			{
				yield break;
			}
			// left is true when the object's x is greater than the screen center x.
			bool left = ScreenLeftOrRight(_objectTransform.position);
			if (left)
			{
				_left.SetActive(true);
				_right.SetActive(false);
			}
			else
			{
				_left.SetActive(false);
				_right.SetActive(true);
			}
			_animator.SetBool(_leftHash, left);
			// Unit vector from the object toward the screen center cached in Start; an object
			// right of center gives a negative X.
			_clampedVect = (_centerVect - _objectTransform.position).normalized;
			_animator.SetFloat(_xHash, _clampedVect.x);
			_animator.SetFloat(_yHash, _clampedVect.y);
			yield return 0;
			_canvas.alpha = 1f;
			yield break;
		}
		private bool ScreenLeftOrRight(Vector3 point)
		{
			return _center < point.x;
		}
		private void OnEnable()
		{
			if (_objectTransform == null)
			{
				return;
			}
			base.StartCoroutine(CalculateCursorPoint());
		}
		private void FixedUpdate()
		{
			if (_objectTransform == null)
			{
				return;
			}
			if (base.transform.position != _objectTransform.position)
			{
				base.transform.position = _objectTransform.position;
			}
		}
		private Vector3 _current;
		private Vector3 _clampedVect;
		private Vector3 _centerVect;
		private float _center;
		private Transform _objectTransform;
		[SerializeField]
		private Animator _animator;
		[SerializeField]
		private GameObject _left;
		[SerializeField]
		private GameObject _right;
		[SerializeField]
		private CanvasGroup _canvas;
		private static readonly int _xHash = Animator.StringToHash("X");
		private static readonly int _yHash = Animator.StringToHash("Y");
		private static readonly int _leftHash = Animator.StringToHash("Left");
	}
}
