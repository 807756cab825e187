/*
 * HUD belt bar that adds a belt interactable to each belt cell. Each interactable's uid is kept
 * equal to the thing uid in the matching storage cell, or to the cell index when that cell is
 * empty. Awake reads the storage passed to Initialize, and Refresh redraws the belt and re-syncs
 * the uids.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Acme.Gui.Abstractions;
using Containers;
using Containers.Models;
using DG.Tweening;
using InteractableInterface.Signals;
using InteractableInterface.StandartView;
using Survival.Models;
using Survival.Widgets;
using UnityEngine;
using Zenject;

namespace Survival.Views.Panels
{
  public class UIHudBeltPanel: AbstractPanel
  {
    [SerializeField] private UIContainerDisplay _belt;
    private IStorage _beltStorage;
    [Inject] private readonly DiContainer _di;
    [Inject] private readonly UpdateInterfaceTree _interfaceTree;
    private readonly List<InteractableComponentBelt> _interactableList = new List<InteractableComponentBelt>();
    
    private void Awake()
    {
      var counter = 0;
      foreach (var cell in _belt._cells)
      {
        var interactable = cell.gameObject.AddComponent<InteractableComponentBelt>();

        var storageCell = _beltStorage.Cells[counter];
        // Empty cells fall back to their index, so cell 2 uses "2".
        interactable.SetComponentUid(storageCell.Thing != null ? storageCell.Thing.Uid.Uid : counter.ToString());

        interactable.Listen(OnSelect);
        _di.Inject(interactable);
        _interactableList.Add(interactable);
        counter++;
      }
    }

    /// <summary>
    /// Clicks through only when the selected storage cell holds the thing this uid names, and
    /// otherwise does nothing.
    /// </summary>
    private void OnSelect(string componentUid)
    {
      var interactable = _interactableList.FirstOrDefault(f => f.ComponentUid == componentUid);
      var cell = _beltStorage.Cells.FirstOrDefault(f=>f.Selected);

      if(cell == null)
        return;
      
      if (interactable != null && cell.Thing != null && cell.Thing.Uid.Uid == interactable.ComponentUid)
        interactable.OnPointerClick(null);
    }

    public void Listen(Action<int> onBelt)
    {
      _belt.Listen(onBelt);
    }

    public override void Unlisten()
    {
      _belt.Unlisten();
    }

    public void Initialize(IStorage beltStorage)
    {
      _beltStorage = beltStorage;
      _belt.Initialize(beltStorage);
    }

    public void OnHideBeltBar(bool state)
    {
      transform.DOKill();
      // True slides the bar 500 units down over 0.5s, and false returns it to 0 over 0.3s. DOKill
      // stops a slide in progress so the two tweens never overlap.
      if (state)
        transform.DOLocalMoveY(-500, 0.5f).SetEase(Ease.InBack);
      else
        transform.DOLocalMoveY(0, 0.3f).SetEase(Ease.OutBack);
    }

    public void Refresh()
    {
      _belt.Refresh();
      RefreshInteractable();
    }

    private void RefreshInteractable()
    {
      var counter = 0;
      foreach (var interactable in _interactableList)
      {
        // Interactables and storage cells are matched by position, as in Awake.
        var storageCell = _beltStorage.Cells[counter];
        interactable.SetComponentUid(storageCell.Thing != null ? storageCell.Thing.Uid.Uid : counter.ToString());
         
        counter++;
      }
      // Fires the tree update once, after every uid has been reset.
      _interfaceTree.Fire();
    }
    
  }
}
