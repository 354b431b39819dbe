// Stand-in for the HighlightingSystem asset's Highlighter and HighlightingRenderer (outside code, not available
// here): a highlighter keeps the colour it was told to show; the renderer keeps its settings. Nothing is drawn.
using UnityEngine;

namespace HighlightingSystem {
	public class Highlighter : MonoBehaviour {
		public bool constantly;
		public Color constantColor = Color.white;

		public void ConstantOn(Color color, float time) { constantColor = color; constantly = true; }
	}

	public class HighlightingRenderer : MonoBehaviour {
		public int iterations = 2;
	}
}
