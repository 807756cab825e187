// One item of the reward window: its icon and amount.
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Widgets
{
	public class UIIslandRewardCell : MonoBehaviour
	{
		[SerializeField] private Image _icon;
		[SerializeField] private Text _amount;

		/// <summary>
		/// The amount is shown exactly as the caller formatted it.
		/// </summary>
		public void Set(string icon, string amount)
		{
			Other.UISupport.UISupport.SetSprite(_icon, icon);
			_amount.text = amount;
		}
	}
}
