// Stand-in for OpenIAB billing (OnePF): billing is supported and every purchase answers unpaid, unless a test has approved the next one.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace OnePF
{
    public static class OpenIAB_Android
    {
        public const string STORE_GOOGLE = "google";
    }

    public static class OpenIAB_iOS
    {
        public const string STORE = "appstore";
    }

    public enum OptionsVerifyMode
    {
        VERIFY_ONLY_KNOWN
    }

    public enum SearchStrategy
    {
        INSTALLER_THEN_BEST_FIT
    }

    public class Options
    {
        public int checkInventoryTimeoutMs;
        public int discoveryTimeoutMs;
        public bool checkInventory;
        public OptionsVerifyMode verifyMode;
        public string[] prefferedStoreNames;
        public string[] availableStoreNames;
        public Dictionary<string, string> storeKeys;
        public SearchStrategy storeSearchStrategy;
    }

    public class Purchase
    {
        internal Purchase(string sku)
        {
            Sku = sku;
        }

        public string Sku { get; }

        public override string ToString()
        {
            return Sku;
        }
    }

    public class Inventory
    {
        private readonly List<Purchase> purchases;

        internal Inventory(IEnumerable<Purchase> purchases)
        {
            this.purchases = purchases.ToList();
        }

        /// <summary>
        /// Null when the sku is not owned.
        /// </summary>
        public Purchase GetPurchase(string sku)
        {
            return purchases.FirstOrDefault(p => p.Sku == sku);
        }
    }

    /// <summary>
    /// Answers come back through OpenIABEventManager's events on the next frame.
    /// </summary>
    public static class OpenIAB
    {
        private const int NotPaidCode = 1;
        private const string NotPaidMessage = "The purchase was not paid";

        private static bool approveNext;
        private static readonly List<Purchase> owned = new List<Purchase>();

        static OpenIAB()
        {
            Engine.Resetting += () =>
            {
                approveNext = false;
                owned.Clear();
            };
        }

        /// <summary>
        /// For tests only: the store grants the next purchaseProduct instead of answering it
        /// unpaid. Nothing else can grant a purchase.
        /// </summary>
        public static void ApproveNextPurchaseForTest()
        {
            approveNext = true;
            Debug.Log("[OpenIAB] the next purchase will be granted (test)");
        }

        public static void init(Options options)
        {
            Debug.Log("[OpenIAB] init");
            // The options are ignored in this stub and billing is always reported supported, where
            // OpenIAB looks for a store and may raise billingNotSupportedEvent.
            Engine.Post(OpenIABEventManager.RaiseBillingSupported);
        }

        public static void mapSku(string sku, string storeName, string storeSku)
        {
            // Only logs in this stub; OpenIAB keeps the mapping and uses the store sku in later
            // calls.
            Debug.Log("[OpenIAB] map " + sku + " to " + storeName + " " + storeSku);
        }

        public static void purchaseProduct(string sku, string developerPayload = "")
        {
            // developerPayload is ignored here, where OpenIAB sends it with the purchase and
            // returns it in the Purchase's DeveloperPayload.
            bool granted = approveNext;
            approveNext = false;
            Engine.Post(() =>
            {
                if (granted)
                {
                    Purchase purchase = new Purchase(sku);
                    owned.Add(purchase);
                    Debug.Log("[OpenIAB] purchase " + sku + ": granted");
                    OpenIABEventManager.RaisePurchaseSucceeded(purchase);
                }
                else
                {
                    Debug.Log("[OpenIAB] purchase " + sku + ": " + NotPaidMessage);
                    OpenIABEventManager.RaisePurchaseFailed(NotPaidCode, NotPaidMessage);
                }
            });
        }

        public static void consumeProduct(Purchase purchase)
        {
            Engine.Post(() =>
            {
                owned.Remove(purchase);
                Debug.Log("[OpenIAB] consumed " + purchase);
                OpenIABEventManager.RaiseConsumePurchaseSucceeded(purchase);
            });
        }

        public static void queryInventory()
        {
            Engine.Post(() => OpenIABEventManager.RaiseQueryInventorySucceeded(new Inventory(owned)));
        }

        public static void unbindService()
        {
            Debug.Log("[OpenIAB] unbind service");
        }
    }
}
