using UnityEngine;

/// <summary>
/// Saves the chosen control scheme, raises ControlSchemeChanged and hides, which runs the callback.
/// </summary>
public class ChooseControlSchemeScript : BaseModalView {
	public void BtnTaps_Click() {
		Choose(ControlScheme.Taps);
	}

	public void BtnSwipes_Click() {
		Choose(ControlScheme.Swipes);
	}

	public void BtnButtons_Click() {
		Choose(ControlScheme.Buttons);
	}

	private void Choose(ControlScheme controlScheme) {
		AudioManager.Current.PlaySfx(AudioManager.Current.sfxButtonClick);
		AppDataManager.AppData.controlScheme = controlScheme;
		AppDataManager.AppData.hasAskedToChooseControlScheme = true;
		AppDataManager.Save();
		EventManager.Current.RaiseControlSchemeChanged();
		Hide();
	}
}
