// The craft button: lit while the recipe can be crafted; Playing while its press animation runs.
using System;
using DG.Tweening;
using UnityEngine;

namespace Survival.Widgets.Craft
{
	public class UICraftButton : UISimpleInteractableButton
	{
		[SerializeField] private float _duration = 0.5f;

		public bool Playing { get; private set; }

		public new void Listen(Action onClick)
		{
			base.Listen(() =>
			{
				onClick();
				Playing = true;
				DOVirtual.DelayedCall(_duration, () => Playing = false);
			});
		}

		public void Activate()
		{
			SetSpriteActive();
		}

		public void Deactivate()
		{
			SetSpriteDeactive();
		}
	}
}
