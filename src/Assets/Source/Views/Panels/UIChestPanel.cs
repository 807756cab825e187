// The chest window: its cells (drag to and from the backpack) and the locks over extra cells that a video opens.
using System;
using Acme.Gui.Abstractions;
using Containers;
using DG.Tweening;
using Survival.Widgets;
using Survival.Widgets.UI.Button;
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Views.Panels
{
	public class UIChestPanel : AbstractPanel
	{
		[SerializeField] private Text _header;
		[SerializeField] private UIDragContainerDisplay _grid;
		/// <summary>
		/// One button per locked cell; a button's index in this array is the value passed to
		/// onVideo and Deactivate.
		/// </summary>
		[SerializeField] private UISimpleButton[] _locks;

		public void Set(IStorage storage)
		{
			_grid.Initialize(storage);
		}

		public void Listen(string header, Action<int, IStorage> onClick, Action<int, IStorage> onDrag, Action<int> onVideo, UIDragItem dragItem)
		{
			_header.text = header;
			_grid.Listen(onClick, onDrag, dragItem);
			for (var i = 0; i < _locks.Length; i++)
			{
				// Copies i, so each handler keeps its own index instead of sharing the loop
				// variable.
				var index = i;
				// Every Listen shows all locks again, so a lock opened earlier reappears until
				// Deactivate hides it.
				_locks[i].gameObject.SetActive(true);
				_locks[i].Listen(() => onVideo(index));
			}
		}

		public override void Unlisten()
		{
			_grid.Unlisten();
			foreach (var button in _locks)
				button.Unlisten();
		}

		public void Refresh()
		{
			_grid.Refresh();
		}

		public void Deactivate(int index, bool instant)
		{
			_locks[index].gameObject.SetActive(false);
		}

		public void Blink()
		{
			foreach (var button in _locks)
				button.transform.DOScale(1.1f, 0.5f).SetLoops(-1);
		}

		public void Off()
		{
			foreach (var button in _locks)
				button.transform.DOKill(true);
		}
	}
}
