// The Christmas tree station: ornaments to hang (the recipe's input), then a gifts window with items and dublons, the dublons and the extra gift behind video locks.
using System;
using Containers;
using Containers.Models;
using Survival.Models;
using Survival.Widgets;
using Survival.Widgets.UI.Button;
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Views.Panels
{
	public class UIChristmasPanel : UIStationAbstractPanel
	{
		[SerializeField] private GameObject _craftPanel;
		[SerializeField] private GameObject _giftsPanel;
		[SerializeField] private UIItemCell _gift;
		[SerializeField] private UIItemCell _extraGift;
		[SerializeField] private Text _dublons;
		[SerializeField] private UISimpleButton _take;
		[SerializeField] private UISimpleButton _dublonsLock;
		[SerializeField] private UISimpleButton _extraGiftLock;

		/// <summary>
		/// Builds a new array on each access: index 0 is the dublons lock and index 1 the extra
		/// gift lock, matching onOpenCell and Deactivate.
		/// </summary>
		private UISimpleButton[] Locks => new[] { _dublonsLock, _extraGiftLock };

		public void Listen(string headerLable, Action onCollect, Action onTake, Action<int> onOpenCell, UIDragItem dragItem, IStorage output)
		{
			Listen(headerLable, onCollect, dragItem);
			_take.Listen(onTake);
			for (var i = 0; i < Locks.Length; i++)
			{
				// Copies i, so each handler passes its own lock index.
				var index = i;
				Locks[i].Listen(() => onOpenCell(index));
			}
		}

		public override void Unlisten()
		{
			base.Unlisten();
			_take.Unlisten();
			foreach (var button in Locks)
				button.Unlisten();
		}

		public override void OpenCraftWindow(StationRecipe reciept)
		{
			// Shows the craft panel, hides the gifts panel and shows both locks before the base
			// class opens the recipe.
			Open(false);
			base.OpenCraftWindow(reciept);
		}

		/// <summary>
		/// gifts needs at least two cells: cell 0 fills _gift and cell 1 fills _extraGift, and a
		/// cell with no Thing clears its view.
		/// </summary>
		public void OpenTakeGiftsWindow(Cell[] gifts, int dublons)
		{
			Open(true);
			var views = new[] { _gift, _extraGift };
			for (var i = 0; i < views.Length; i++)
			{
				if (gifts[i].Thing != null)
					views[i].Set(gifts[i].Thing.Icon, gifts[i].Quantity.ToString());
				else
					views[i].Clear();
			}
			_dublons.text = dublons.ToString();
		}

		public bool IsVideoButtonEnable(int index)
		{
			// True while the lock is still shown, meaning it has not been deactivated since the
			// last Open.
			return Locks[index].gameObject.activeSelf;
		}

		public void Deactivate(int index, bool instant)
		{
			Locks[index].gameObject.SetActive(false);
		}

		/// <summary>
		/// Switches between the craft and gifts panels and shows both locks again on every call.
		/// </summary>
		private void Open(bool gifts)
		{
			_craftPanel.SetActive(!gifts);
			_giftsPanel.SetActive(gifts);
			foreach (var button in Locks)
				button.gameObject.SetActive(true);
		}
	}
}
