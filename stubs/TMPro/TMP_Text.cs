// Stands in for TextMesh Pro's TMP_Text, TextMeshProUGUI and TextMeshPro: lay out nothing; keep the text.
using UnityEngine.UI;

namespace TMPro
{
	public class TMP_Text : Graphic
	{
		public string text { get; set; } = "";

		public void SetText(string sourceText) { text = sourceText; }
	}

	public class TextMeshProUGUI : TMP_Text
	{
	}

	public class TextMeshPro : TMP_Text
	{
	}
}
