// One line of the item-pickup feed: an icon and a text that slide into place and hide after a while.
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Components
{
	public class UIConsoleElementComponent : MonoBehaviour
	{
		[SerializeField] private Image _icon;
		[SerializeField] private Text _text;
		[SerializeField] private float _lifetime = 3f;

		private bool _busy;

		public bool IsFree => !_busy;

		private void Awake()
		{
			gameObject.SetActive(_busy);
		}

		public void Show(Vector3 start, string icon, string text, Action onHide)
		{
			_busy = true;
			transform.position = start;
			Other.UISupport.UISupport.SetSprite(_icon, icon);
			_text.text = text;
			gameObject.SetActive(true);
			DOVirtual.DelayedCall(_lifetime, () =>
			{
				_busy = false;
				gameObject.SetActive(false);
				onHide();
			});
		}

		public void Move(Vector3 position)
		{
			transform.DOKill();
			transform.DOMove(position, 0.3f);
		}
	}
}
