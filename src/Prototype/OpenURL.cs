/*
 * On click it opens the URL field with Application.OpenURL; the default can be replaced in the
 * inspector.
 */
using UnityEngine;
using UnityEngine.Events;

namespace Prototype {
	public class OpenURL : ButtonClickHandler {
		public string URL = "http://www.Company.com/";
		private void Action() {Application.OpenURL(this.URL);}
		protected override void OnButtonClick() {Action();}
	}
}
