// A station recipe in the station's list: the result's icon and amount, dimmed while the backpack lacks the ingredients; a tap chooses it.
using System;
using InteractableInterface.StandartView;
using Survival.Models;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Survival.Widgets
{
	public class UIRecipieCell : MonoBehaviour, IPointerClickHandler
	{
		[SerializeField] private Image _icon;
		[SerializeField] private Text _amount;
		[SerializeField] private GameObject _locked;

		private Action _onClick;

		/// <summary>
		/// Looked up on every access. Null if the component is absent.
		/// </summary>
		public InteractableComponent InteractableComponent => GetComponent<InteractableComponent>();

		public void Set(StationRecipe recipe, bool canCreate)
		{
			// Only the first result is shown, so Result must not be empty.
			var result = recipe.Result[0];
			Other.UISupport.UISupport.SetSprite(_icon, result.Item.Icon);
			_amount.text = result.Amount.ToString();
			CanCreate(canCreate);
		}

		public void CanCreate(bool canCreate)
		{
			// The lock overlay shows exactly when the recipe can't be made.
			_locked.SetActive(!canCreate);
		}

		public void Listen(Action onClick)
		{
			_onClick = onClick;
		}

		public void Unlisten()
		{
			_onClick = null;
		}

		public void OnPointerClick(PointerEventData eventData)
		{
			_onClick?.Invoke();
		}
	}
}
