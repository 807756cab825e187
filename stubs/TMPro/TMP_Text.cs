// Replacement of TextMeshPro (TMPro), the member the game calls: TMP_Text.text.
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
	public class TMP_Text : Graphic
	{
		[field: SerializeField] public string text { get; set; } = "";
	}
}
