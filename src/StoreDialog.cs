/*
 * Each product button plays the click sound and hands its product id to IAPManager.BuyProductID,
 * whose store answer comes back as an event; close plays the click and hides the dialog.
 */
using UnityEngine;

public class StoreDialog : BaseModalView
{
    public void BtnRemoveAds_Click()
    {
        Buy(IAPManager.kProductIDRemoveAds);
    }

    public void BtnMoreBombs_Click()
    {
        Buy(IAPManager.kProductIDMoreBombs);
    }

    public void BtnMoreSwapBlocks_Click()
    {
        Buy(IAPManager.kProductIDMoreSwapBlocks);
    }

    public void BtnClose_Click()
    {
        AudioManager.Current.PlaySfx(AudioManager.Current.sfxButtonClick);
        Hide();
    }

    private void Buy(string productId)
    {
        // Plays the click sound before buying; the dialog stays open.
        AudioManager.Current.PlaySfx(AudioManager.Current.sfxButtonClick);
        IAPManager.BuyProductID(productId);
    }
}
