/*
 * Shows and hides a panel by scaling it with DOTween, together with a blocker object; a click on
 * any CanvasBlocker hides it. ShowPannel records the state, animates, then registers or
 * unregisters the panel with ExternalLinksManager when contains_external_links is set. When shown
 * with a tween, the objects are activated first; when hidden, they are deactivated only in the
 * tween's OnComplete, so the shrink stays visible. SetUpdate(true) makes the tween independent of
 * the time scale, so it still plays while paused. Each enable starts hidden with no animation.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Prototype {
	public class DialoguePanel : MonoBehaviour, IExternalLink {

		protected bool pannel_shown;
		public float anim_duration = 0.2f;
		public Ease easing = Ease.InCubic;
		public bool contains_external_links = false;

		public RectTransform pannel;
		public GameObject blocker;

		protected virtual void OnEnable() {	
			ShowPannel(false, false);
			// OnBlockerClick is static, so a click on any blocker reaches every enabled panel.
			CanvasBlocker.OnClick += OnBlockerClick;
		}

		protected virtual void OnDisable() {	
			CanvasBlocker.OnClick -= OnBlockerClick;
			// Only a shown panel still holds a link, because hiding already removed it.
			if (pannel_shown)
				DestroyLink ();
		}

//------------------------------------------------------		

		protected virtual void OnBlockerClick() {
			ShowPannel(false);
		}

//------------------------------------------------------

		protected virtual void ShowPannel(bool param, bool use_tween = true) {
			pannel_shown = param;

			AnimatePanel(param, use_tween);
				
			if(pannel_shown)
				CreateLink ();
			else
				DestroyLink ();
		}

//------------------------------------------------------		

		protected virtual void AnimatePanel(bool show, bool use_tween) {
			if(use_tween){
				if(show)
					ActivatePanelObjects(show);
					
				var tween = new TweenParams()
					.SetEase(easing)
					.SetUpdate(true);

				if(!show){
					tween.OnComplete(DeactivatePanelObjects);
				}

				TweenAnimation(show, tween);
				
			} else {
				NoTweenAction(show);
				ActivatePanelObjects(show);	
			}					
		}

		protected virtual Tweener TweenAnimation(bool show, TweenParams tParams) {
			// Scales to 1 or 0 over anim_duration; subclasses can override this and NoTweenAction
			// to use a different effect.
			return pannel.DOScale(show ? 1f : 0f, anim_duration).SetAs(tParams);
		}

		protected virtual void NoTweenAction(bool show) {
			pannel.localScale = show ? Vector3.one : Vector3.zero;
		}

		protected virtual void ActivatePanelObjects(bool param) {
			pannel.gameObject.SetActive(param);
			blocker.SetActive(param);
		}

		protected void DeactivatePanelObjects() {
			ActivatePanelObjects (false);
		}

//------------------------------------------------------
		// external link implementation

		public bool IsStatic {
			get {
				return false;
			}
		}

		/// <summary>
		/// Only hide requests are honoured through the link interface; Show(true) is ignored.
		/// </summary>
		void IExternalLinkView.Show(bool param) {
			if(!param)
				ShowPannel(false, false);
		}

		public void CreateLink() {
			if (contains_external_links)
				ExternalLinksManager.AddLink (this);
		}

		public void DestroyLink() {
			if (contains_external_links)
				ExternalLinksManager.DeleteLink (this);
		}		
	}
}
