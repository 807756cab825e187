/*
 * Zenject signal whose listeners receive an ItemAdd model instance.
 */
using Survival.Views.PrimitiveView.Models;
using Zenject;
using UnityEngine;

namespace Survival.Signals
{
    public class ScreenMessage : Signal<ItemAdd, ScreenMessage> {}
}
