/*
 * Drives the HUD status bar: health bar width, level text, experience fill, named status icons and
 * the hunger and thirst restore buttons. Awake stores the bar's full width, and every later health
 * update scales from that width. A drop in health raises an animator flag for six seconds.
 * Unlisten clears the flag along with the buttons and the experience popups.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Acme.Gui.Abstractions;
using DG.Tweening;
using Survival.Models;
using Survival.UIController;
using Survival.Views.UIPanels;
using Survival.Widgets;
using Survival.Widgets.UI.Button;
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Views.Panels
{
  public class UIHudStatusBar: AbstractPanel
  {
    [SerializeField] private Image _expirience;
    [SerializeField] private RectTransform _health;
    [SerializeField] private Animator _healthAnim;
    [SerializeField] private Text _level;
    
    [SerializeField] private UIExpiriencePanel _expiriencePanel;
    
    [SerializeField] private UIStatus[] _uiStatus;

    [SerializeField] private UISimpleButton _restoreHunger;
    [SerializeField] private UISimpleButton _restoreThirst;

    /// <summary>
    /// This is the bar width at 100 health, read once in Awake.
    /// </summary>
    private float _healthSize;
    private Coroutine _routine;
    private Dictionary<Widgets.Enums.RestoringType, UISimpleButton> _buttons;

    private void Awake()
    {
      _healthSize = _health.sizeDelta.x;

      _buttons = new Dictionary<Widgets.Enums.RestoringType, UISimpleButton>
      {
        {Widgets.Enums.RestoringType.Hunger, _restoreHunger},
        {Widgets.Enums.RestoringType.Thirst, _restoreThirst},
      };

    }

    public void Refresh(PlayerStatus status)
    {
      // Health is read on a 0–100 scale, so 75 gives 0.75 and the bar becomes 75% of the stored
      // width.
      SetHealth(status.Health.Value / 100f);
    }

    private void SetHealth(float value)
    {
      var amount = _healthSize * value;
      // Only a shrink restarts the animation. A running one is stopped first so that _routine
      // always holds the single live coroutine. A growing bar is just resized.
      if (amount < _health.sizeDelta.x)
      {
        if (_routine != null)
          StopCoroutine(_routine);
        _routine = StartCoroutine(HealthDown());
      }
      _health.sizeDelta = new Vector2(amount, _health.sizeDelta.y);
    }

    private IEnumerator HealthDown()
    {
      _healthAnim.SetBool("Move", true);
      // Because each new drop restarts this coroutine, Move stays true for six seconds after the
      // last drop.
      yield return new WaitForSeconds(6f);
      _healthAnim.SetBool("Move", false);
      _routine = null;
    }

    public void Listen(Action<Widgets.Enums.RestoringType, UISimpleButton> onButton)
    {
      // Each button reports its own type and itself, so the caller can act on that button, for
      // example by shaking it.
      _restoreHunger.Listen(()=> onButton.Invoke(Widgets.Enums.RestoringType.Hunger, _restoreHunger));
      _restoreThirst.Listen(()=> onButton.Invoke(Widgets.Enums.RestoringType.Thirst, _restoreThirst));
      _expiriencePanel.Listen();
    }

    public override void Unlisten()
    {
      _restoreHunger.Unlisten();
      _restoreThirst.Unlisten();
      
      // Stopping the coroutine leaves Move set, so it is cleared explicitly.
      if(_routine != null)
        StopCoroutine(_routine);
      _healthAnim.SetBool("Move", false);
      
      _expiriencePanel.Unlisten();
      Debug.Log("[HealthBar] <color=red> Unlisten</color>");
    }

    public void HungerRestoringActive(bool active)
    {
      if (_restoreHunger.gameObject.activeSelf != active)
      {
        _restoreHunger.gameObject.SetActive(active);
      }
    }
    
    public void ThirstRestoringActive(bool active)
    {
      if (_restoreThirst.gameObject.activeSelf != active)
      {
        _restoreThirst.gameObject.SetActive(active);
      }
    }

    public void ThirstRestoringLocked()
    {
      // DOKill(true) completes a running shake, which returns the button to rest before the new
      // 2-second shake of strength 10 and vibrato 10.
      _restoreThirst.transform.DOKill(true);
      _restoreThirst.transform.DOShakePosition(2, 10, 10);
    }
    
    public void HungerRestoringLocked()
    {
      _restoreHunger.transform.DOKill(true);
      _restoreHunger.transform.DOShakePosition(2, 10, 10);
    }

    public void ShowExpirience(string amount)
    {
      _expiriencePanel.Show(amount);
    }

    public void SetLevel(int level)
    {
      _level.text = level.ToString();
    }

    public void SetProgress(float value)
    {
      _expirience.fillAmount = value;
    }

    public void ShowStatus(string uid)
    {
      // Unknown uids are ignored, and SingleOrDefault throws if two statuses share a uid.
      var status = _uiStatus.SingleOrDefault(f => f.Uid == uid);
      if (status == null)
        return;
      status.Show();
    }

    public void HideStatus(string uid)
    {
      var status = _uiStatus.SingleOrDefault(f => f.Uid == uid);
      if (status == null)
        return;
      status.Hide();
    }
  }
}
