// The map camera: the sticks pan a pivot over the map within bounds and the camera follows it.
using UnityEngine;

namespace Survival.Map
{
	public class MapPanView : MonoBehaviour
	{
		[SerializeField] private float _speed = 10f;
		[SerializeField] private Vector2 _bounds = new Vector2(50f, 50f);
		[SerializeField] private Vector3 _offset = new Vector3(0f, 30f, -10f);

		public void Move(Vector3 delta, Transform target)
		{
			var position = target.position + delta * _speed * Time.deltaTime;
			position.x = Mathf.Clamp(position.x, -_bounds.x, _bounds.x);
			position.z = Mathf.Clamp(position.z, -_bounds.y, _bounds.y);
			target.position = position;
			transform.position = position + _offset;
		}
	}
}
