/*
 * Sets pause to the inspector-chosen pause value on click instead of toggling it.
 */
namespace Prototype {
	public class PauseButton : ButtonClickHandler {
		public bool pause;
		protected override void OnButtonClick() {
			PauseManager.SetPause(pause);
		}
	}
}
