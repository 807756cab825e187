/*
 * Hides itself on Awake, so it appears only when an interactable component activates it.
 */
using UnityEngine;
public class InteractableSelecterInventory : MonoBehaviour
{
	private void Awake()
	{
		base.gameObject.SetActive(false);
	}
}
