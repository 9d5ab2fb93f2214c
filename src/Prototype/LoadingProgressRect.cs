/*
 * Stretches this rect sideways with load progress by setting anchorMax.x. For example, 0.25 puts
 * the right anchor at a quarter of the parent's width. It resets to 0 on enable.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Prototype {
	[RequireComponent(typeof(RectTransform))]
	public class LoadingProgressRect : MonoBehaviour {

		private RectTransform transform;

		void Awake () {
			transform = GetComponent<RectTransform> ();
		}

//----------------------------------------------
		
		void OnEnable() {
			OnLoadProgressChange (0);
			SceneLoader.OnLoadProgressChange += OnLoadProgressChange;
		}

		void OnDisable() {
			SceneLoader.OnLoadProgressChange -= OnLoadProgressChange;
		}

		void OnLoadProgressChange(float percent) {
			transform.anchorMax = new Vector2 (percent, 1);
		}
	}
}
