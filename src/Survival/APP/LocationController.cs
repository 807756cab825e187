using ECS.Entities;
using UnityEngine;
using Actions.Execution.Signals;

namespace Survival.UIController
{
    public class LocationController
    {
    }
}
