/*
 * Base for button behaviours: Awake hooks the Button's click to the virtual OnButtonClick, which
 * subclasses override and which does nothing here. Any Animator is switched to unscaled time so it
 * keeps animating while the time scale is zero. Subclasses that override Awake must call
 * base.Awake.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Prototype {
	[RequireComponent(typeof(Button))]
	public class ButtonClickHandler : MonoBehaviour {

		protected Button button;
		protected RectTransform rectTransform;

		public bool center_pivot = true;
		

		protected virtual void Awake(){
			rectTransform = GetComponent<RectTransform>();
			
			button = GetComponent<Button>();
			button.onClick.AddListener(OnButtonClick);

			var animator = GetComponent<Animator>();
			if(animator != null)
				animator.updateMode = AnimatorUpdateMode.UnscaledTime;

			if(center_pivot)
				RectTransformUtils.CenterPivot(rectTransform);
		}

		protected virtual void OnButtonClick(){	
		}
	}
}
