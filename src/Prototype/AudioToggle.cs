/*
 * Binds a toggle to one of three game settings: music, sounds or vibration. On enable it reads the
 * stored value into the toggle, and each later change writes it back. Music and sounds are stored
 * inverted, so toggle on means disabled, while vibration maps directly. The active flag makes
 * OnValueChanged ignore any change raised while the stored value is being applied.
 */
using UnityEngine;

namespace Prototype {
	public class AudioToggle : ToggleButton {

		public Toggles ToggleType;
		private bool active;

		public enum Toggles{
			Music,
			Sounds,
			Vibro
		}

//----------------------------------------------

		protected override void Awake(){			
			base.Awake();
		}

		void OnEnable() {
			SetValues();
		}

//----------------------------------------------

		private void SetValues(){
			// Cleared before SetToggle and set again after it, so the toggle can be brought in
			// line with GameSettings without writing that same value back.
			active = false;
			
			bool state = false;

			switch(ToggleType){
				case Toggles.Music:
					state = !GameSettings.IsMusicEnabled();
					break;
					
				case Toggles.Sounds:
					state = !GameSettings.IsSoundsEnabled();
					break;
					
				case Toggles.Vibro:
					state = GameSettings.IsVibroEnabled();
					break;						
			}
							
			SetToggle(state);
			active = true;		
		}

//----------------------------------------------			

		protected override void OnValueChanged(bool param){
			if(!active)
				return;

			switch(ToggleType){
				case Toggles.Music:
					GameSettings.EnableMusic(!param);
					break;

				case Toggles.Sounds:
					GameSettings.EnableSounds(!param);
					break;

				case Toggles.Vibro:
					GameSettings.EnableVibro(param);
					break;						
			}				
		}
	}
}
