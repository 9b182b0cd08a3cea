using UnityEngine.Purchasing;

/// <summary>
/// Product ids and buying. The store's answer is raised as a PurchaseComplete event.
/// </summary>
public static class IAPManager
{
    public const string kProductIDRemoveAds = "remove_ads";
    public const string kProductIDMoreBombs = "more_bombs";
    public const string kProductIDMoreSwapBlocks = "more_swap_blocks";

    public static void BuyProductID(string productId)
    {
        Store.Current.Purchase(productId, (id, isSuccess) => EventManager.Current.RaisePurchaseComplete(id, isSuccess));
    }
}
