/*
 * Records the player's answer to the leaderboard prompt. Either button plays a click, marks the
 * question as asked, stores the choice, saves app data, raises DoesWantLeaderboardsChanged and
 * closes the dialog.
 */
using UnityEngine;
using UnityEngine.UI;

public class AutomaticLeaderboardsDialog : BaseModalView
{
    public void BtnYes_Click()
    {
        UpdateDoesWant(true);
    }

    public void BtnNo_Click()
    {
        UpdateDoesWant(false);
    }

    private void UpdateDoesWant(bool doesWant)
    {
        AudioManager.Current.PlaySfx(AudioManager.Current.sfxButtonClick);
        AppDataManager.AppData.hasAskedToEnableLeaderboards = true;
        AppDataManager.AppData.doesWantLeaderboards = doesWant;
        AppDataManager.Save();
        EventManager.Current.RaiseDoesWantLeaderboardsChanged();
        Hide();
    }
}
