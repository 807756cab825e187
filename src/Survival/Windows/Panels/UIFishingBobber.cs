// The fishing bobber on the HUD: while fishing it bobs and now and then a fish bites; acting during a bite catches it.
using System;
using Acme.Gui.Abstractions;
using DG.Tweening;
using UnityEngine;

namespace Survival.Windows.Panels
{
	/// <summary>
	/// Activate shows the bobber. StartAnimate loops forever: it waits 1 to _wait seconds, shows
	/// the bite for _hold seconds, then hides it and repeats. OnClick stops the loop and tells the
	/// listener whether a bite was showing.
	/// </summary>
	public class UIFishingBobber : AbstractPanel
	{
		[SerializeField] private GameObject _bobber;
		[SerializeField] private GameObject _bite;
		[SerializeField] private float _wait = 3f;
		[SerializeField] private float _hold = 1.5f;

		private Action<bool> _onClick;
		private Tween _tween;

		private void Awake()
		{
			// The bobber and the bite start hidden.
			Deactivate();
		}

		public void Listen(Action<bool> onClick)
		{
			_onClick = onClick;
		}

		public override void Unlisten()
		{
			_onClick = null;
		}

		public void Activate()
		{
			_bobber.SetActive(true);
		}

		public void Deactivate()
		{
			// Each loop step replaces _tween, so killing it stops whichever step is pending.
			_tween?.Kill();
			_bobber.SetActive(false);
			_bite.SetActive(false);
		}

		public void StartAnimate()
		{
			_tween = DOVirtual.DelayedCall(UnityEngine.Random.Range(1f, _wait), () =>
			{
				_bite.SetActive(true);
				_tween = DOVirtual.DelayedCall(_hold, () =>
				{
					_bite.SetActive(false);
					StartAnimate();
				});
			});
		}

		public void FirstFishingAnimate()
		{
			_bite.SetActive(true);
		}

		public void OnClick()
		{
			// The bite is read before Deactivate hides it.
			var result = _bite.activeSelf;
			Deactivate();
			_onClick?.Invoke(result);
		}
	}
}
