/*
 * Forwards the Damage and DamageWithPosition signals to the HUD damage panel. The view gets the
 * amount, plus the world position for zone damage; the damage type string is not used. Listen and
 * Unlisten are guarded by _listen, so repeated calls neither subscribe twice nor unsubscribe
 * twice.
 */
using Acme.Gui.Interfaces;
using Survival.Signals;
using Survival.Views.Panels;
using UnityEngine;

namespace Survival.Windows.Panels
{
    public class HudDamageManager : IHud
    {
        private readonly UIHudDamagePanel _view;
        private readonly Damage _onDamage;
        private readonly DamageWithPosition _onZoneDamage;
        private bool _listen;

        public HudDamageManager(UIHudDamagePanel view, Damage onDamage, DamageWithPosition onZoneDamage)
        {
            _view = view;
            _onDamage = onDamage;
            _onZoneDamage = onZoneDamage;
        }

        public string Uid { get { return $"Damage"; } }

        public void Attach(Transform parent)
        {
            _view.Attach(parent);
        }

        public void Detach()
        {
            _view.Detach();
        }

        public void Listen()
        {
            if (_listen)
                return;
            _onDamage.Listen(OnDamage);
            _onZoneDamage.Listen(OnDamageZone);
            _listen = true;
        }

        public void Unlisten()
        {
            if (!_listen)
                return;
            _onDamage.Unlisten(OnDamage);
            _onZoneDamage.Unlisten(OnDamageZone);
            _listen = false;
        }

        private void OnDamage(string damage, int amount)
        {
            _view.OnDamage(amount);
        }

        private void OnDamageZone(string damage, int amount, Vector3 position)
        {
            _view.OnDamageZone(amount, position);
        }
    }
}
