using System;

namespace Melderel
{
    /// <summary>
    /// In-app purchases: premium is the one product.
    /// </summary>
    public class IAP
    {
        public const string PREMIUM_PRODUCT_ID = "premium";

        protected static IAP _instance;
        public static IAP Instance
        {
            get
            {
                if (_instance == null)
                    _instance = new IAP();
                return _instance;
            }
        }

        public Action<bool> onPurchaseComplete;

        /// <summary>
        /// Asks the store for premium and hands its answer to onPurchaseComplete.
        /// </summary>
        public void BuyNonConsumable()
        {
            Billing.Store.Purchase(PREMIUM_PRODUCT_ID, delegate (bool success)
            {
                if (onPurchaseComplete != null)
                    onPurchaseComplete(success);
            });
        }
    }
}
