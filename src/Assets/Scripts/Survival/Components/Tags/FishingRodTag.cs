/*
 * Has no members and adds no behaviour; only its presence on a GameObject matters.
 */
using UnityEngine;

namespace Survival.Components.Tags
{
	public class FishingRodTag : MonoBehaviour
	{
	}
}
