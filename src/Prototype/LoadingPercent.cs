/*
 * Shows load progress as percentage text; "P1" formats 0.456 as about 45.6 % with
 * culture-dependent spacing. The text is cleared on enable until the first progress event.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Prototype {
	[RequireComponent(typeof(Text))]
	public class LoadingPercent : MonoBehaviour {

		Text percent_field;

		void Awake () {
			percent_field = GetComponent<Text> ();
		}

//----------------------------------------------
		
		void OnEnable() {
			percent_field.text = string.Empty;
			SceneLoader.OnLoadProgressChange += UpdatePercent;
		}

		void OnDisable() {
			SceneLoader.OnLoadProgressChange -= UpdatePercent;
		}

		void UpdatePercent(float percent) {
			percent_field.text = percent.ToString ("P1");
		}
	}
}
