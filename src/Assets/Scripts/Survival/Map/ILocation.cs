/*
 * Extends IPanel with a world position getter and a boolean state setter.
 */
using UnityEngine;
using Acme.Gui.Interfaces;

namespace Survival.Map
{
    public interface ILocation : IPanel
    {
        Vector3 GetPosition();
        void SetState(bool state);
    }
}
