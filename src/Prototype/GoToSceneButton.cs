/*
 * Button that asks SceneLoader to switch to the target scene chosen in the inspector.
 */
using UnityEngine.UI;
using UnityEngine.Events;

namespace Prototype {
	[UnityEngine.RequireComponent(typeof(Button))]
	public class GoToSceneButton : ButtonClickHandler {
		public Scenes target;
		
		protected override void OnButtonClick() {
			SceneLoader.SwitchToScene(target);
		}
	}
}
