using UnityEngine;

namespace Prototype {
	public static class RectTransformUtils {
		/// <summary>
		/// Moves the pivot to the centre and shifts the position so the rect stays in place.
		/// </summary>
		public static void CenterPivot(RectTransform rect) {
			var size = rect.sizeDelta;
			var pivot = rect.pivot;
			var position = rect.anchoredPosition;
			rect.pivot = new Vector2(0.5f, 0.5f);
			rect.anchoredPosition = new Vector2(position.x + (0.5f - pivot.x) * size.x, position.y + (0.5f - pivot.y) * size.y);
		}
	}
}
