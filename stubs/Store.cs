// Stand-in for the app store's billing, a host service that is not reached here: every purchase
// answers unpaid. Only a test's own call may set paid, to follow the paid branch.
using System;
using UnityEngine;

namespace Billing
{
    public static class Store
    {
        public static bool paid;

        public static void Purchase(string productId, Action<bool> onComplete)
        {
            Debug.Log("Store: purchase " + productId + (paid ? " paid" : " unpaid"));
            onComplete(paid);
        }
    }
}
