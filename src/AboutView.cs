/*
 * Both the back key and the home button play the click sound and return to the home view.
 */
using UnityEngine;

public class AboutView : BaseView {
	public override void OnBackPressed() {
		this.BtnGoHome_Click();
	}

	public void BtnGoHome_Click() {
		// Play Button Click Sfx
		AudioManager.Current.PlaySfx(AudioManager.Current.sfxButtonClick);

		canvasManager.GoHome();
	}
}
