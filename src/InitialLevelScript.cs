/*
 * Lets the player choose a starting level from 1 up to the highest level reached, and persists it
 * in app data. UpdateDisplay sets the allowed flags, the button colours and the label. The click
 * handlers act only when their flag allows it, then save and call UpdateDisplay again.
 */
using UnityEngine;
using UnityEngine.UI;

public class InitialLevelScript : MonoBehaviour
{
    public GameObject BtnPreviousLevel;
    public GameObject BtnNextLevel;
    public GameObject LblLevel;

    /// <summary>
    /// Both flags are set only by UpdateDisplay, so clicks are ignored until it has run once.
    /// </summary>
    private bool prevAllowed;
    private bool nextAllowed;

    #region Button Handlers

    public void BtnPreviousLevel_Click()
    {
        if (prevAllowed)
        {
            AudioManager.Current.PlaySfx(AudioManager.Current.sfxButtonClick);

            AppDataManager.AppData.initialLevel--;
            AppDataManager.Save();

            UpdateDisplay();
        }
    }

    public void BtnNextLevel_Click()
    {
        if (nextAllowed)
        {
            AudioManager.Current.PlaySfx(AudioManager.Current.sfxButtonClick);

            AppDataManager.AppData.initialLevel++;
            AppDataManager.Save();

            UpdateDisplay();
        }
    }

    #endregion
    #region Helper Methods

    public void UpdateDisplay()
    {
        var initialLevel = AppDataManager.AppData.initialLevel;
        var highestLevel = AppDataManager.AppData.highestLevel;

        // Below level 2 there is nothing to choose. Only the children are hidden, so this object
        // stays active.
        if (highestLevel < 2)
        {
            SetVisible(false);
        }
        else
        {
            SetVisible(true);

            // For example, with a highest level of 5, level 1 allows only Next and level 5 allows
            // only Previous.
            prevAllowed = initialLevel != 1;
            nextAllowed = initialLevel < highestLevel;

            // Black marks an allowed button and white a blocked one.
            BtnPreviousLevel.GetComponentInChildren<UseThemeColor>().UpdateColor(prevAllowed ? ThemeColor.Black : ThemeColor.White);
            BtnNextLevel.GetComponentInChildren<UseThemeColor>().UpdateColor(nextAllowed ? ThemeColor.Black : ThemeColor.White);

            LblLevel.GetComponent<Text>().text = string.Format("Level {0}", initialLevel);
        }
    }

    private void SetVisible(bool visible)
    {
        foreach (Transform child in transform)
        {
            child.gameObject.SetActive(visible);
        }
    }

    #endregion
}
