/*
 * Shows one craftable entry: header, description, icon, resource requirement slots and a craft
 * button whose click goes to a callback set by Listen. The caller picks a display state. SetLevel
 * and SetPanel show a text panel instead of the button, SetLocked hides both, and SetCraft shows
 * the button. SetInfo fills the content, and Unlisten drops the callback.
 */
using System;
using Acme.Gui.Abstractions;
using Acme.Helpers;
using Acme.Localization.Controllers;
using InteractableInterface.StandartView;
using UnityEngine;
using UnityEngine.UI;
using Survival.Widgets.Craft;
using Survival.Windows;
using Things.Models;
using Zenject;

namespace Survival.Views.Panels
{
  public class UICraftInfoPanel : AbstractPanel
  {
    [SerializeField] private Image _icon;
    [SerializeField] private Text _caption;
    [SerializeField] private Text _description;
    [SerializeField] private UICraftResource[] _resources;
    [SerializeField] private UICraftButton _craftButton;
    [SerializeField] private InteractableComponent _interactable;
    [SerializeField] private GameObject _levelPanel;
    [SerializeField] private Text _level;
    [SerializeField] private Animator _createdAnim;
    [SerializeField] private Text _created;

    [Inject] private readonly Items _db;
    [Inject] private readonly LocalizationManager _localization;
    [Inject] private readonly DiContainer _container;
    private Func<bool> _onCraft;

    public void Listen(Func<bool> onCraft)
    {
      _onCraft = onCraft;
      _craftButton.Listen(OnCraft);
    }

    public override void Unlisten()
    {
      _craftButton.Unlisten();
      _onCraft = null;
    }

    private void OnCraft()
    {
      // Clicks while the button is still animating are ignored, and the created animation fires
      // only when the callback returns true.
      if(_craftButton.Playing)
        return;
      
      if(_onCraft.Invoke())
        _createdAnim.SetTrigger("Action");
    }

    public void SetLevel(int level)
    {
      _craftButton.gameObject.Deactivate();
      _levelPanel.Activate();
      // The localized Crafting/Level string is a format pattern whose {0} receives level.
      _level.text = string.Format(_localization.Get("Crafting","Level"), level);
    }
    public void SetPanel(string text)
    {
      _craftButton.gameObject.Deactivate();
      _levelPanel.Activate();
      _level.text = text;
    }

    public void SetLocked(int points)
    {
      _craftButton.gameObject.Deactivate();
      _levelPanel.Deactivate();
      // Only SetCraft turns the interactable back on, and only when active is true.
      _interactable.enabled = false;
    }

    public void SetCraft(bool active)
    {
      _craftButton.gameObject.Activate();
      _levelPanel.Deactivate();
      if(active)
        _craftButton.Activate();
      else
        _craftButton.Deactivate();
      _interactable.enabled = active;
    }

    public void SetInfo(string header, string description, string icon, Icon[] resources)
    {
      // For header "Axe" the created label reads "+1 Axe".
      SetCreated("+1 "+header);
      
      _caption.text = header;
      _description.text = description;
      
      
      Other.UISupport.UISupport.SetSprite(_icon, icon);

      // Slots beyond the given resources show empty, and resources beyond the slot count are
      // dropped. With 4 slots and 2 icons, slots 0 and 1 are set and slots 2 and 3 are empty.
      for (var i = 0; i < _resources.Length; i++)
      {
        if (i < resources.Length)
        {
          var resource = resources[i];
          _resources[i].Set(resource.Sprite, resource.Require, resource.Total);
        }
        else
          _resources[i].ShowEmpty();
      }
    }

    public void SetCreated(string text)
    {
      _created.text = text;
    }

    public class Icon
    {
      public string Sprite;
      public int Total;
      public int Require;
    }
  }
}
