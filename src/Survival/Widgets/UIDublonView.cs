// The reward window's dublon counter.
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Widgets
{
	public class UIDublonView : MonoBehaviour
	{
		[SerializeField] private Text _count;

		public void Show()
		{
			gameObject.SetActive(true);
		}

		/// <summary>
		/// Writes the count as plain digits. Show only activates the view and leaves the text as it
		/// is.
		/// </summary>
		public void SetDublon(int count)
		{
			_count.text = count.ToString();
		}
	}
}
