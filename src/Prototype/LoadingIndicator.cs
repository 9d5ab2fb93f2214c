/*
 * Fills an Image in step with SceneLoader's load progress. It resets to empty on enable and
 * listens only while enabled.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Prototype {
	[RequireComponent(typeof(Image))]
	public class LoadingIndicator : MonoBehaviour {

		Image indicator;

		void Awake () {
			indicator = GetComponent<Image> ();
		}

//----------------------------------------------
		
		void UpdateIndicator(float progress) {
			indicator.fillAmount = progress;
		}

		void OnEnable() {
			UpdateIndicator (0);
			SceneLoader.OnLoadProgressChange += UpdateIndicator;
		}

		void OnDisable() {
			SceneLoader.OnLoadProgressChange -= UpdateIndicator;
		}
	}
}
