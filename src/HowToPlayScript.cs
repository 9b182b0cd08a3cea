/*
 * Runs a three-step tutorial modal whose imageSets, texts and steps arrays share the same step
 * index. Showing the modal resets everything and opens step 0. Next advances one step, and after
 * the last step it saves that the tutorial was seen and hides the modal.
 */
using UnityEngine;

public class HowToPlayScript : BaseModalView
{
    public GameObject[] imageSets;
    public GameObject[] steps;
    public GameObject[] texts;

    /// <summary>
    /// -1 means no step is shown yet, so GoToNextStep has nothing to hide before its first advance.
    /// </summary>
    private int currentStep = -1;

    override public void AfterShow()
    {
        currentStep = -1;

        ResetAll();
        GoToNextStep();
    }

    public void SaveAndHide()
    {
        AppDataManager.AppData.hasShownHowToPlay = true;

        AppDataManager.Save();

        Hide();
    }

    #region Button Handlers

    public void BtnNext_Click()
    {
        AudioManager.Current.PlaySfx(AudioManager.Current.sfxButtonClick);

        // The fixed index 2 means three steps, so each array needs at least three entries.
        if (currentStep == 2)
        {
            SaveAndHide();
        }
        else
        {
            GoToNextStep();
        }
    }

    #endregion

    #region Helper Methods

    void ResetAll()
    {
        foreach (GameObject g in imageSets)
        {
            g.SetActive(false);
        }

        foreach (GameObject g in texts)
        {
            g.SetActive(false);
        }

        foreach (GameObject g in steps)
        {
            // Step markers are dimmed to 0.2. Reached markers go to 1.0 and stay highlighted,
            // because GoToNextStep never dims earlier ones.
            g.GetComponent<UseThemeColor>().UpdateColor(ThemeColor.Orange, 0.2f);
        }
    }

    void GoToNextStep()
    {
        if (currentStep > -1)
        {
            imageSets[currentStep].SetActive(false);
            texts[currentStep].SetActive(false);
        }

        currentStep++;

        imageSets[currentStep].SetActive(true);
        texts[currentStep].SetActive(true);
        steps[currentStep].GetComponent<UseThemeColor>().UpdateColor(ThemeColor.Orange, 1.0f);
    }

    #endregion
}
