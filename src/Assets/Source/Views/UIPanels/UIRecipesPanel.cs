/*
 * Pooled, scrollable list of recipe slots that reports a chosen index through the callback given
 * to Listen. Listen adds SetCurrent to that callback, so every selection is also remembered.
 * Focusing simulates a click on a slot's interactable one frame later. Select and Deselect keep at
 * most one slot highlighted through _previous.
 */
using System;
using Acme.Gui.Abstractions;
using Acme.Localization.Controllers;
using InteractableInterface.Signals;
using InteractableInterface.StandartView;
using Survival.UIController;
using Things.Models;
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using System.Collections;
using System.Collections.Generic;
using Survival.Widgets;

namespace Survival.Views.UIPanels
{
  public class UIRecipesPanel : AbstractPanel
  {
    [SerializeField] private ScrollToObject _scrollToObject;
    [SerializeField] private Scrollbar _scroll;
    [SerializeField] private UIRecipeSlot _recipePrefab;
    [SerializeField] private Transform _recipesContainer;
    
    [Inject] private readonly LocalizationManager _localization;
    [Inject] private readonly DiContainer _container;
    [Inject] private readonly UpdateInterfaceTree _interactableUpdate;
    
    private Action<int> _onSelect;
    private int _indexCurrent;
    private Coroutine _focusRoutine;
    private readonly List<UIRecipeSlot> _recipes = new List<UIRecipeSlot>();
    /// <summary>
    /// Index of the highlighted slot, or -1 when none is highlighted.
    /// </summary>
    private int _previous = -1;

    public void Listen(Action<int> onSelect, Action onReset)
    {
      _onSelect = onSelect;
      // The callback is multicast: the caller's handler runs, then SetCurrent stores the index.
      // Unlisten removes only SetCurrent.
      _onSelect += SetCurrent;
      // Re-focuses the last selected slot, which is index 0 on first use.
      InvokeSelect(_indexCurrent);
    }

    public override void Unlisten()
    {
      foreach (var recipe in _recipes)
      {
        recipe.Unlisten();
      }
      _onSelect -= SetCurrent;
    }

    private void SetCurrent(int index)
    {
      _indexCurrent = index;
    }

    public void SetRecipes(IEnumerable<Recipe> recipes)
    {
      // Every pooled slot is hidden first. The loop then re-shows as many slots as there are
      // recipes and creates new ones when the pool is short.
      foreach (var recipe in _recipes)
            {
              recipe.gameObject.SetActive(false);
            }

      var index = 0;
      foreach (var recipe in recipes)
      {
        if (_recipes.Count <= index)
        {
          var slot = _container.InstantiatePrefab(_recipePrefab).GetComponent<UIRecipeSlot>();
          slot.transform.SetParent(_recipesContainer, false);
          slot.Deselect();
          _recipes.Add(slot);
        }
        
        _recipes[index].GetComponent<InteractableComponent>().SetComponentUid(recipe.Uid);
        _recipes[index].gameObject.SetActive(true);
        _recipes[index].Set(_localization.Get(recipe.Uid, "Name"), recipe.Icon);
        // Each slot receives its position and the shared callback, so the third recipe is given
        // index 2.
        _recipes[index].Listen(index, _onSelect);
        index++;
      }
      _interactableUpdate.Fire();
    }


    public void SetPoints(int points)
    {
    }
    
    public void Reset()
    {
      _scroll.value = 1;
      _onSelect.Invoke(_indexCurrent);
    }


    public void Select(int index)
    {
      if(_previous != -1)
        _recipes[_previous].Deselect();
      _recipes[index].Select();
      _previous = index;
    }
    public void Deselect()
    {
      if(_previous != -1)
        _recipes[_previous].Deselect();
      _previous = -1;
    }

    public void FocusElement(int index)
    {
      if(_recipes.Count == 0)
        return;
      
      // The scroll target is index+1, so index 0 passes 1.
      _scrollToObject.MoveToObject(index+1);
      InvokeSelect(index);
      _onSelect.Invoke(index);
    }

    private void InvokeSelect(int index)
    {
      // Only the latest focus request survives, and a pending earlier one is stopped.
      if(_focusRoutine != null) 
        StopCoroutine(_focusRoutine);
          
      _focusRoutine = StartCoroutine(FocusOnElement(index));

    }

    private IEnumerator FocusOnElement(int index)
    {
      // Waits one frame, then clicks with no pointer data.
      yield return null;
      _recipes[index].GetComponent<InteractableComponent>().OnPointerClick(null);
      _focusRoutine = null;
    }
    
  }
}
