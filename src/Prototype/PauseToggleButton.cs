/*
 * Flips the current pause state on each click.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace Prototype {
	public class PauseToggleButton : ButtonClickHandler {
		protected override void OnButtonClick() {
			PauseManager.TogglePause();
		}
	}
}
