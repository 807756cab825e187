// The collector station: the items it caught, collect and video-boost buttons, and the locks over extra cells that a video opens.
using System;
using Survival.Models;
using Survival.Widgets;
using Survival.Widgets.UI.Button;
using UnityEngine;

namespace Survival.Views.Panels
{
	public class UICollectorPanel : UIStationAbstractPanel
	{
		[SerializeField] private UISimpleButton _videoButton;
		[SerializeField] private UISimpleButton[] _locks;

		/// <summary>
		/// Registers the collector's container under the key "Output", built from the input cell
		/// prefab and the input grid.
		/// </summary>
		public override void ContainerRegister()
		{
			_containers.Add("Output", new Container(_cellInputPrefab, _gridInput));
		}

		public void Listen(string headerLable, Action onCollect, Action onVideo, Action<int> onOpenCell, UIDragItem dragItem)
		{
			Listen(headerLable, onCollect, dragItem);
			_videoButton.Listen(onVideo);
			// Shows every lock again on each Listen; index is copied so each handler passes its
			// own lock number.
			for (var i = 0; i < _locks.Length; i++)
			{
				var index = i;
				_locks[i].gameObject.SetActive(true);
				_locks[i].Listen(() => onOpenCell(index));
			}
		}

		public override void Unlisten()
		{
			base.Unlisten();
			_videoButton.Unlisten();
			foreach (var button in _locks)
				button.Unlisten();
		}

		/// <summary>
		/// Left empty, so opening the craft window does nothing for the collector.
		/// </summary>
		public override void OpenCraftWindow(StationRecipe reciept)
		{
		}

		/// <summary>
		/// Hides the lock at index, which must be within _locks.
		/// </summary>
		public void Deactivate(int index, bool instant)
		{
			_locks[index].gameObject.SetActive(false);
		}
	}
}
