/*
 * Base for toggles: subclasses override OnValueChanged to react, and SetToggle sets the state,
 * which fires that handler when the value changes.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Prototype {
	[RequireComponent(typeof(Toggle))]
	public class ToggleButton : MonoBehaviour {
		protected Toggle toggle;

		protected virtual void Awake() {
			toggle = GetComponent<Toggle>();
			toggle.onValueChanged.AddListener(OnValueChanged);
		}

		protected virtual void OnValueChanged(bool param) {
		}

		public void SetToggle(bool param) {
			toggle.isOn = param;
		}
	}
}
