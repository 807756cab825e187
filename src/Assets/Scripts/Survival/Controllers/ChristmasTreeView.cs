// The Christmas tree construction: one ornament shown per recipe ingredient the player has hung.
using UnityEngine;

namespace Survival.Controllers
{
	public class ChristmasTreeView : MonoBehaviour
	{
		[SerializeField] private GameObject[] _toys;

		public void Show(int index)
		{
			_toys[index].SetActive(true);
		}

		public void Hide(int index)
		{
			_toys[index].SetActive(false);
		}
	}
}
