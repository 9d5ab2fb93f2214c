/*
 * Dialogue panel that follows PauseManager: it shows when paused and hides when unpaused. Escape
 * toggles pause, and a blocker click unpauses rather than only hiding. Disabling the panel
 * unpauses the game. Pausing on application pause stays off until IgnoreApplicationPause(false).
 */
using UnityEngine;
using DG.Tweening;

namespace Prototype {
	public class PausePanel : DialoguePanel {

		public bool show_on_esc = true;
		private bool ignore_application_pause = true;

		protected override void OnEnable() {
			base.OnEnable();

			// Runs after base.OnEnable has hidden the panel instantly, so it reopens when the game
			// is already paused.
			ShowPannel(PauseManager.IsPaused(), true);
			PauseManager.OnPause += OnPause;

			if(show_on_esc){
				KeyListener.AddKey(KeyCode.Escape);
				KeyListener.OnKeyPressed += KeyListener_OnKeyPressed;
			}
		}

		protected override void OnDisable() {
			base.OnDisable();

			PauseManager.OnPause -= OnPause;

			if (PauseManager.IsPaused())
				PauseManager.SetPause(false);

			if(show_on_esc){
				KeyListener.OnKeyPressed -= KeyListener_OnKeyPressed;
			}
		}

		private void KeyListener_OnKeyPressed(KeyCode key){
			if(key == KeyCode.Escape)
				PauseManager.TogglePause();
		}

		void OnPause(bool pause) {
			ShowPannel (pause);
		}
		
		protected override void OnBlockerClick() {
			PauseManager.SetPause(false);	
		}

		void OnApplicationPause(bool pause) {
			if( !ignore_application_pause && pause )
				PauseManager.SetPause(true);		
		}

		public void IgnoreApplicationPause(bool param){
			ignore_application_pause = param;
		}
	}
}
