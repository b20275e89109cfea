// Stand-in for TextMeshPro (text rendering): the text and its colour; the renderer comes from Component.renderer.
using UnityEngine;

namespace TMPro
{
	public class TextMeshPro : MonoBehaviour
	{
		public string text;
		public Color color = Color.white;
	}
}
