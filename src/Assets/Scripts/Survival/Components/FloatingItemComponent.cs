/*
 * Exposes a floating flag, the local position and the active state so FloatingItemsManager can
 * drift the object.
 */
using UnityEngine;

namespace Survival.Components
{
	public class FloatingItemComponent : MonoBehaviour
	{
		public bool IsFloating { get; set; }
		public Vector3 Position
		{
			get { return transform.localPosition; }
			set { transform.localPosition = value; }
		}

		public bool IsActive => gameObject.activeSelf;
	}
}
