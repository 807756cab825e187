/*
 * Forwards damage to two HUD effects at a tenth of its size, so 25 damage drives each effect with
 * 2.5.
 */
using Acme.Gui.Abstractions;
using Acme.Helpers;
using DG.Tweening;
using Observer.Interfaces;
using Survival.Widgets;
using UnityEngine;
using Zenject;

namespace Survival.Views.Panels
{
  public class UIHudDamagePanel : AbstractPanel
  {
    [SerializeField] private UIAlphaDecaying _damageScreen;
    [SerializeField] private UIZoneDamage _zoneDamage;

    public void OnDamage(int amount)
    {
      _damageScreen.Act(amount/10f);
    }
    
    public void OnDamageZone(int amount, Vector3 damage)
    {
      _zoneDamage.Act(amount/10f, damage);
    }

  }
}
