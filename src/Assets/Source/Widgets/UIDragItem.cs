/*
 * Floating icon and amount shown while an item is dragged, kept as the last sibling so it draws
 * over the others. It starts hidden and hides again whenever the screen state observer reports the
 * HUD.
 */
using Acme.Gui.Abstractions;
using Acme.Gui.Interfaces;
using Observer;
using Observer.Interfaces;
using Survival.Windows;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Survival.Widgets
{
  public class UIDragItem: AbstractPanel, IPanel
  {
    [Inject] 
    private ObserverManager _observerManager;
    [SerializeField] private Image _icon;
    [SerializeField] private Text _amount;
    private float _size;
    private IObserver<ScreenState> _screenObserver;

    private void Start()
    {
      transform.SetAsLastSibling();
      Hide();
      _screenObserver = _observerManager.GetObserver<ScreenState>("ScreenState");
      _screenObserver.Update += ScreenObserverOnUpdate;
    }

    private void ScreenObserverOnUpdate(ScreenState screenState)
    {
      if (screenState == ScreenState.HUD)
        Hide();
    }

    public void SetItem(string sprite, string amount="")
    {
      // An empty sprite name hides the widget, but the amount text is still written.
      if (sprite == string.Empty)
        Hide();
      else
      {
        Show();
        Other.UISupport.UISupport.SetSprite(_icon, sprite);
      }

      _amount.text = amount;
    }

    /// <summary>
    /// Only the Image and Text components are toggled, and the GameObject stays active.
    /// </summary>
    public void Show()
    {
      _icon.enabled = true;
      _amount.enabled = true;
      
    }
    public void Hide()
    {
      _icon.enabled = false;
      _amount.enabled = false;
    }

    public string Uid => "DragItem";
    public void Listen()
    {
      
    }
  }
}
