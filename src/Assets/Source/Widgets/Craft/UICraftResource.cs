// One ingredient of the recipe being crafted: its icon and "have/need", or an empty slot.
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Widgets.Craft
{
	public class UICraftResource : MonoBehaviour
	{
		[SerializeField] private Image _icon;
		[SerializeField] private Text _amount;
		[SerializeField] private GameObject _lack;

		public void Set(string sprite, int require, int total)
		{
			_icon.enabled = true;
			Other.UISupport.UISupport.SetSprite(_icon, sprite);
			_amount.text = $"{total}/{require}";
			_lack.SetActive(total < require);
		}

		public void ShowEmpty()
		{
			_icon.enabled = false;
			_amount.text = string.Empty;
			_lack.SetActive(false);
		}
	}
}
