// Stand-in for the app store's billing: prints each purchase on one line and answers it unpaid.
// Nothing is charged.
using System;

namespace UnityEngine.Purchasing
{
    /// <summary>
    /// Answers every purchase unpaid. A paid answer needs a subclass that overrides Purchase, set as
    /// Current.
    /// </summary>
    public class Store
    {
        public static Store Current = new Store();

        public virtual void Purchase(string productId, Action<string, bool> onAnswer)
        {
            Console.WriteLine("Store: " + productId + " not paid");
            onAnswer(productId, false);
        }
    }
}
