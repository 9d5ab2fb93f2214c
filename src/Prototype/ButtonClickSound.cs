/*
 * Plays the "Click" sound and a 10-unit vibration when the attached Button is clicked or, without
 * a Button, whenever an attached Toggle changes value. The enabled field is this class's own flag,
 * not the component's enabled state.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace Prototype {
	public class ButtonClickSound : MonoBehaviour {

		private const string ClickSound = "Click";
		[HideInInspector]
		public bool enabled = true;

		void Awake() {
			var button = GetComponent<Button> ();
			if (button)
				button.onClick.AddListener (PlayOnClick);
			else {
				var toggle = GetComponent<Toggle> ();
				if (toggle)
					toggle.onValueChanged.AddListener ((bool param) => {
						PlayOnClick ();
					});
			}
		}

		private void PlayOnClick() {
			if (enabled) {
				AudioController.PlaySound (ClickSound);
				Vibration.Vibrate (10);
			}
		}
	}
}
