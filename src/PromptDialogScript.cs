/*
 * Modal dialog that fills its title and message Text components through SetText, and on close
 * plays a click sound and hides itself.
 */
using UnityEngine;
using UnityEngine.UI;

public class PromptDialogScript : BaseModalView {
	public GameObject title;
	public GameObject message;

	public void SetText(string title, string message) {
		this.title.GetComponent<Text>().text = title;
		this.message.GetComponent<Text>().text = message;
	}

	public void BtnClose_Click () {
		AudioManager.Current.PlaySfx(AudioManager.Current.sfxButtonClick);
		Hide();
	}
}
