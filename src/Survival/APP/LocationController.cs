/*
 * Declares an empty class with no fields, members or behavior.
 */
using UnityEngine;

namespace Survival.UIController
{
    public class LocationController
    {
    }
}
