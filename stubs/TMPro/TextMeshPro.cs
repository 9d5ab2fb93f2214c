// Stand-in for TextMesh Pro's text components; nothing is drawn, the text and colour are kept.
using UnityEngine;

namespace TMPro
{
	public class TMP_Text : MonoBehaviour
	{
		public string text { get; set; }

		public Color color { get; set; } = new Color(1, 1, 1);
	}

	public class TextMeshProUGUI : TMP_Text
	{
	}

	public class TextMeshPro : TMP_Text
	{
	}
}
