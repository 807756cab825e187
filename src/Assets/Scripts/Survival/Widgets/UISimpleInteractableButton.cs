// A button whose image shows whether its action is available (the station's collect button).
using Survival.Widgets.UI.Button;
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Widgets
{
	public class UISimpleInteractableButton : UISimpleButton
	{
		[SerializeField] private Image _image;
		[SerializeField] private Sprite _active;
		[SerializeField] private Sprite _inactive;

		public void SetSpriteActive()
		{
			_image.sprite = _active;
		}

		public void SetSpriteDeactive()
		{
			_image.sprite = _inactive;
		}
	}
}
