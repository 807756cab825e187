// Settings asset of the interactable descriptions (bound by the settings installer).
using UnityEngine;

namespace Other.ScriptableObject
{
    /// <summary>
    /// Holds no fields; created from Settings/Description Base in the asset menu.
    /// </summary>
    [CreateAssetMenu(menuName = "Settings/Description Base", fileName = "DescriptionBase")]
    public class DescriptionBase : UnityEngine.ScriptableObject
    {
    }
}
