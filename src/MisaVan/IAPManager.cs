using System.Collections.Generic;
using UnityEngine;

namespace MisaVan
{
    public class IAPManager : Singleton<IAPManager>
    {
#if UNITY_ANDROID
        #region SKU
        // Booster Product IDs must match what is in Google Play.

        const string SKU_BOOSTER_DIRECTION = "game.windpuzzle.unlock_booster_directions";
        const string SKU_BOOSTER_SWITCHITEMS = "game.windpuzzle.unlock_booster_switchitems";
        const string SKU_BOOSTER_DESTROYITEMS = "game.windpuzzle.unlock_booster_removeitems";
        const string SKU_BOOSTER_RAINBOWITEMS = "game.windpuzzle.unlock_booster_rainbowitems";

        const string SKU_BUY_MORE_BOOSTER_DIRECTION = "game.windpuzzle.buymore_booster_directions";
        const string SKU_BUY_MORE_BOOSTER_SWITCHITEMS = "game.windpuzzle.buymore_booster_switchitems";
        const string SKU_BUY_MORE_BOOSTER_DESTROYITEMS = "game.windpuzzle.buymore_booster_removeitems";
        const string SKU_BUY_MORE_BOOSTER_RAINBOWITEMS = "game.windpuzzle.buymore_booster_rainbowitems";

        bool _isInitialized = false;

        OnePF.Inventory _inventory;

        public bool IsInitialized
        {
            get { return _isInitialized; }
        }

        #endregion
        string GoogleKey = "YOUR_GOOGLE_PLAY_LICENSE_KEY";

#pragma warning disable 0414
        string _label = string.Empty;
#pragma warning restore 0414

        void Start()
        {
            InitIAP();
        }

        private void InitIAP()
        {
            if (IsInitialized)
            {
                return;
            }

            OnePF.OpenIAB.mapSku(SKU_BOOSTER_DIRECTION, OnePF.OpenIAB_Android.STORE_GOOGLE, SKU_BOOSTER_DIRECTION);
            OnePF.OpenIAB.mapSku(SKU_BOOSTER_SWITCHITEMS, OnePF.OpenIAB_Android.STORE_GOOGLE, SKU_BOOSTER_SWITCHITEMS);
            OnePF.OpenIAB.mapSku(SKU_BOOSTER_DESTROYITEMS, OnePF.OpenIAB_Android.STORE_GOOGLE, SKU_BOOSTER_DESTROYITEMS);
            OnePF.OpenIAB.mapSku(SKU_BOOSTER_RAINBOWITEMS, OnePF.OpenIAB_Android.STORE_GOOGLE, SKU_BOOSTER_RAINBOWITEMS);

            OnePF.OpenIAB.mapSku(SKU_BUY_MORE_BOOSTER_DIRECTION, OnePF.OpenIAB_Android.STORE_GOOGLE, SKU_BUY_MORE_BOOSTER_DIRECTION);
            OnePF.OpenIAB.mapSku(SKU_BUY_MORE_BOOSTER_SWITCHITEMS, OnePF.OpenIAB_Android.STORE_GOOGLE, SKU_BUY_MORE_BOOSTER_SWITCHITEMS);
            OnePF.OpenIAB.mapSku(SKU_BUY_MORE_BOOSTER_DESTROYITEMS, OnePF.OpenIAB_Android.STORE_GOOGLE, SKU_BUY_MORE_BOOSTER_DESTROYITEMS);
            OnePF.OpenIAB.mapSku(SKU_BUY_MORE_BOOSTER_RAINBOWITEMS, OnePF.OpenIAB_Android.STORE_GOOGLE, SKU_BUY_MORE_BOOSTER_RAINBOWITEMS);

            // Create options object
            OnePF.Options opt = new OnePF.Options();
            opt.checkInventoryTimeoutMs = 20000;
            opt.discoveryTimeoutMs = 10000;
            opt.checkInventory = false;
            opt.verifyMode = OnePF.OptionsVerifyMode.VERIFY_ONLY_KNOWN;
            opt.prefferedStoreNames = new[] { OnePF.OpenIAB_iOS.STORE, OnePF.OpenIAB_Android.STORE_GOOGLE };
            opt.availableStoreNames = new[] { OnePF.OpenIAB_iOS.STORE, OnePF.OpenIAB_Android.STORE_GOOGLE };
            opt.storeKeys = new Dictionary<string, string>
            {
                { OnePF.OpenIAB_Android.STORE_GOOGLE, GoogleKey }
            };
            opt.storeSearchStrategy = OnePF.SearchStrategy.INSTALLER_THEN_BEST_FIT;

            // Init IAB
            OnePF.OpenIAB.init(opt);
        }

        void OnEnable()
        {
            // subscribe for store events
            OpenIABEventManager.billingSupportedEvent += billingSupportedEvent;
            OpenIABEventManager.billingNotSupportedEvent += billingNotSupportedEvent;
            OpenIABEventManager.queryInventorySucceededEvent += queryInventorySucceededEvent;
            OpenIABEventManager.queryInventoryFailedEvent += queryInventoryFailedEvent;
            OpenIABEventManager.purchaseSucceededEvent += purchaseSucceededEvent;
            OpenIABEventManager.restoreSucceededEvent += HandleRestoreSuccess;
            OpenIABEventManager.restoreFailedEvent += HandleRestoreFailed;
            OpenIABEventManager.purchaseFailedEvent += purchaseFailedEvent;
            OpenIABEventManager.consumePurchaseSucceededEvent += consumePurchaseSucceededEvent;
            OpenIABEventManager.consumePurchaseFailedEvent += consumePurchaseFailedEvent;
            OpenIABEventManager.transactionRestoredEvent += HandleRestoreProducts;
        }

        void OnDisable()
        {
            // unsubscribe for store events
            OpenIABEventManager.billingSupportedEvent -= billingSupportedEvent;
            OpenIABEventManager.billingNotSupportedEvent -= billingNotSupportedEvent;
            OpenIABEventManager.queryInventorySucceededEvent -= queryInventorySucceededEvent;
            OpenIABEventManager.queryInventoryFailedEvent -= queryInventoryFailedEvent;
            OpenIABEventManager.purchaseSucceededEvent -= purchaseSucceededEvent;
            OpenIABEventManager.purchaseFailedEvent -= purchaseFailedEvent;
            OpenIABEventManager.consumePurchaseSucceededEvent -= consumePurchaseSucceededEvent;
            OpenIABEventManager.consumePurchaseFailedEvent -= consumePurchaseFailedEvent;
            OpenIABEventManager.restoreSucceededEvent -= HandleRestoreSuccess;
            OpenIABEventManager.restoreFailedEvent -= HandleRestoreFailed;
            OpenIABEventManager.transactionRestoredEvent -= HandleRestoreProducts;
            // unbind
            OnePF.OpenIAB.unbindService();
        }

        public void BuyBooster(BoosterType boosterType)
        {
            if (!GameLogic.Instance.IsInternetConnection())
            {
                EventBroadcast.Instance.InternetConnectionFailed();
                return;
            }
            if (IsInitialized)
            {
                EventBroadcast.Instance.ShowLoading(true);
                switch (boosterType)
                {
                    case BoosterType.BOOSTER1:
                        OnePF.OpenIAB.purchaseProduct(SKU_BOOSTER_DIRECTION);
                        break;
                    case BoosterType.BOOSTER2:
                        OnePF.OpenIAB.purchaseProduct(SKU_BOOSTER_SWITCHITEMS);
                        break;
                    case BoosterType.BOOSTER3:
                        OnePF.OpenIAB.purchaseProduct(SKU_BOOSTER_DESTROYITEMS);
                        break;
                    case BoosterType.BOOSTER4:
                        OnePF.OpenIAB.purchaseProduct(SKU_BOOSTER_RAINBOWITEMS);
                        break;
                }
            }
            else
            {
                Debug.Log("BuyProductID FAIL. Not initialized.");
            }
        }

        public void BuyMoreBooster(BoosterType boosterType)
        {
            if (!GameLogic.Instance.IsInternetConnection())
            {
                EventBroadcast.Instance.InternetConnectionFailed();
                return;
            }
            if (IsInitialized)
            {
                switch (boosterType)
                {
                    case BoosterType.BOOSTER1:
                        OnePF.OpenIAB.purchaseProduct(SKU_BUY_MORE_BOOSTER_DIRECTION);
                        break;
                    case BoosterType.BOOSTER2:
                        OnePF.OpenIAB.purchaseProduct(SKU_BUY_MORE_BOOSTER_SWITCHITEMS);
                        break;
                    case BoosterType.BOOSTER3:
                        OnePF.OpenIAB.purchaseProduct(SKU_BUY_MORE_BOOSTER_DESTROYITEMS);
                        break;
                    case BoosterType.BOOSTER4:
                        OnePF.OpenIAB.purchaseProduct(SKU_BUY_MORE_BOOSTER_RAINBOWITEMS);
                        break;
                }
                EventBroadcast.Instance.ShowLoading(true);
            }
            else
            {
                Debug.Log("BuyProductID FAIL. Not initialized.");
            }
        }

        void billingSupportedEvent()
        {
            _isInitialized = true;
            Debug.Log("billingSupportedEvent");
        }

        void billingNotSupportedEvent(string error)
        {
            Debug.Log("billingNotSupportedEvent: " + error);
        }

        void queryInventorySucceededEvent(OnePF.Inventory inventory)
        {
            EventBroadcast.Instance.ShowLoading(false);
            if (inventory != null)
            {
                _label = inventory.ToString();
                _inventory = inventory;
                CheckPurchased(inventory);
            }
        }

        public void CheckPurchased(OnePF.Inventory inventory)
        {
            if (inventory.GetPurchase(SKU_BOOSTER_DIRECTION) != null)
            {
                EventBroadcast.Instance.UnlockBooster(BoosterType.BOOSTER1);
            }

            if (inventory.GetPurchase(SKU_BOOSTER_SWITCHITEMS) != null)
            {
                EventBroadcast.Instance.UnlockBooster(BoosterType.BOOSTER2);
            }

            if (inventory.GetPurchase(SKU_BOOSTER_DESTROYITEMS) != null)
            {
                EventBroadcast.Instance.UnlockBooster(BoosterType.BOOSTER3);
            }

            if (inventory.GetPurchase(SKU_BOOSTER_RAINBOWITEMS) != null)
            {
                EventBroadcast.Instance.UnlockBooster(BoosterType.BOOSTER4);
            }

        }

        public void CheckUnlockBooster(string SKU)
        {
            switch (SKU)
            {
                case SKU_BOOSTER_DIRECTION:
                    {
                        EventBroadcast.Instance.UnlockBooster(BoosterType.BOOSTER1);
                        GameLogic.Instance.IsUnlockBoosterChangeDirection = true;
                        break;
                    }
                case SKU_BOOSTER_SWITCHITEMS:
                    {
                        EventBroadcast.Instance.UnlockBooster(BoosterType.BOOSTER2);
                        GameLogic.Instance.IsUnlockBoosterSwitchItems = true;
                        break;
                    }
                case SKU_BOOSTER_DESTROYITEMS:
                    {
                        EventBroadcast.Instance.UnlockBooster(BoosterType.BOOSTER3);
                        GameLogic.Instance.IsUnlockBoosterRemoveItem = true;
                        break;
                    }

                case SKU_BOOSTER_RAINBOWITEMS:
                    {
                        EventBroadcast.Instance.UnlockBooster(BoosterType.BOOSTER4);
                        GameLogic.Instance.IsUnlockBoosterRainbow = true;
                        break;
                    }
            }
        }

        public void CheckBuyMoreBooster(string SKU)
        {
            Debug.Log("SKU" + SKU);
            switch (SKU)
            {
                case SKU_BUY_MORE_BOOSTER_DIRECTION:
                    {
                        break;
                    }
                case SKU_BUY_MORE_BOOSTER_SWITCHITEMS:
                    {
                        break;
                    }
                case SKU_BUY_MORE_BOOSTER_DESTROYITEMS:
                    {
                        break;
                    }

                case SKU_BUY_MORE_BOOSTER_RAINBOWITEMS:
                    {
                        break;
                    }
            }
        }

        void queryInventoryFailedEvent(string error)
        {
            Debug.Log("queryInventoryFailedEvent: " + error);
            _label = error;
            EventBroadcast.Instance.ShowLoading(false);
        }

        void purchaseSucceededEvent(OnePF.Purchase purchase)
        {
            EventBroadcast.Instance.ShowLoading(false);
            OnePF.OpenIAB.consumeProduct(purchase);
            Debug.Log("purchaseSucceededEvent: " + purchase);
            _label = "PURCHASED:" + purchase;
            var contentID = string.Empty;
            var totalAmount = 0.0f;

            switch (purchase.Sku)
            {
                case SKU_BOOSTER_DIRECTION:
                    {
                        EventBroadcast.Instance.UnlockBooster(BoosterType.BOOSTER1);
                        GameLogic.Instance.IsUnlockBoosterChangeDirection = true;
                        contentID = "UNLOCK BOOSTER1";
                        totalAmount = 0.99f;
                        TrackingManager.TrackEvent
                            (
                                EventTrackingType.LOG_PURCHASE,
                                new Dictionary<string, object>()
                            {
                                {
                                    ParameterTrackingName.CONTENT_ID,BoosterType.BOOSTER1.ToString()
                                },
                                {
                                    ParameterTrackingName.TOTAL_AMOUNT,totalAmount
                                },
                                {
                                    ParameterTrackingName.SOURCES,"BOOSTER1"
                                }
                            }
                            );
                        break;
                    }
                case SKU_BOOSTER_SWITCHITEMS:
                    {
                        EventBroadcast.Instance.UnlockBooster(BoosterType.BOOSTER2);
                        GameLogic.Instance.IsUnlockBoosterSwitchItems = true;
                        contentID = "UNLOCK BOOSTER2";
                        totalAmount = 1.99f;
                        TrackingManager.TrackEvent
                            (
                                EventTrackingType.LOG_PURCHASE,
                                new Dictionary<string, object>()
                            {
                                {
                                    ParameterTrackingName.CONTENT_ID,BoosterType.BOOSTER2.ToString()
                                },
                                {
                                    ParameterTrackingName.TOTAL_AMOUNT,totalAmount
                                },
                                {
                                    ParameterTrackingName.SOURCES,"BOOSTER2"
                                }
                            }
                            );
                        break;
                    }
                case SKU_BOOSTER_DESTROYITEMS:
                    {
                        EventBroadcast.Instance.UnlockBooster(BoosterType.BOOSTER3);
                        GameLogic.Instance.IsUnlockBoosterRemoveItem = true;
                        contentID = "UNLOCK BOOSTER3";
                        totalAmount = 2.99f;
                        TrackingManager.TrackEvent
                            (
                                EventTrackingType.LOG_PURCHASE,
                                new Dictionary<string, object>()
                            {
                                {
                                    ParameterTrackingName.CONTENT_ID,BoosterType.BOOSTER3.ToString()
                                },
                                {
                                    ParameterTrackingName.TOTAL_AMOUNT,totalAmount
                                },
                                {
                                    ParameterTrackingName.SOURCES,"BOOSTER3"
                                }
                            }
                            );
                        break;
                    }

                case SKU_BOOSTER_RAINBOWITEMS:
                    {
                        EventBroadcast.Instance.UnlockBooster(BoosterType.BOOSTER4);
                        GameLogic.Instance.IsUnlockBoosterRainbow = true;
                        contentID = "UNLOCK BOOSTER4";
                        totalAmount = 3.99f;
                        TrackingManager.TrackEvent
                            (
                                EventTrackingType.LOG_PURCHASE,
                                new Dictionary<string, object>()
                            {
                                {
                                    ParameterTrackingName.CONTENT_ID,BoosterType.BOOSTER4.ToString()
                                },
                                {
                                    ParameterTrackingName.TOTAL_AMOUNT,totalAmount
                                },
                                {
                                    ParameterTrackingName.SOURCES,"BOOSTER4"
                                }
                            }
                            );
                        break;
                    }

                case SKU_BUY_MORE_BOOSTER_DIRECTION:
                    {
                        EventBroadcast.Instance.BuyMoreBooster(BoosterType.BOOSTER1, TypeBuyBooster.IAP);
                        TrackingManager.TrackingGameEvent(EventTrackingType.ITEM_ACQUIRED, ParameterTrackingName.CONTENT_ID, "Booster1");
                        contentID = "REFILL_BOOSTER1";
                        totalAmount = 0.99f;
                        TrackingManager.TrackEvent
                        (
                            EventTrackingType.LOG_PURCHASE,
                            new Dictionary<string, object>()
                        {
                            {
                                ParameterTrackingName.CONTENT_ID,"REFILL_BOOSTER1"
                            },
                            {
                                ParameterTrackingName.TOTAL_AMOUNT,totalAmount
                            },
                            {
                                ParameterTrackingName.SOURCES,"REFILL_BOOSTER1"
                            }
                        }
                        );
                        break;
                    }
                case SKU_BUY_MORE_BOOSTER_SWITCHITEMS:
                    {
                        EventBroadcast.Instance.BuyMoreBooster(BoosterType.BOOSTER2, TypeBuyBooster.IAP);

                        contentID = "REFILL_BOOSTER2";
                        totalAmount = 0.99f;
                        TrackingManager.TrackEvent
                        (
                            EventTrackingType.LOG_PURCHASE,
                            new Dictionary<string, object>()
                        {
                            {
                                ParameterTrackingName.CONTENT_ID,"REFILL_BOOSTER2"
                            },
                            {
                                ParameterTrackingName.TOTAL_AMOUNT,totalAmount
                            },
                            {
                                ParameterTrackingName.SOURCES,"REFILL_BOOSTER2"
                            }
                        }
                        );
                        TrackingManager.TrackingGameEvent(EventTrackingType.ITEM_ACQUIRED, ParameterTrackingName.CONTENT_ID, "Booster2");
                        break;
                    }
                case SKU_BUY_MORE_BOOSTER_DESTROYITEMS:
                    {
                        EventBroadcast.Instance.BuyMoreBooster(BoosterType.BOOSTER3, TypeBuyBooster.IAP);
                        contentID = "REFILL_BOOSTER3";
                        totalAmount = 0.99f;
                        TrackingManager.TrackEvent
                        (
                            EventTrackingType.LOG_PURCHASE,
                            new Dictionary<string, object>()
                        {
                            {
                                ParameterTrackingName.CONTENT_ID,"REFILL_BOOSTER3"
                            },
                            {
                                ParameterTrackingName.TOTAL_AMOUNT,totalAmount
                            },
                            {
                                ParameterTrackingName.SOURCES,"REFILL_BOOSTER3"
                            }
                        }
                        );
                        TrackingManager.TrackingGameEvent(EventTrackingType.ITEM_ACQUIRED, ParameterTrackingName.CONTENT_ID, "Booster3");
                        break;
                    }

                case SKU_BUY_MORE_BOOSTER_RAINBOWITEMS:
                    {
                        EventBroadcast.Instance.BuyMoreBooster(BoosterType.BOOSTER4, TypeBuyBooster.IAP);
                        contentID = "REFILL_BOOSTER4";
                        totalAmount = 0.99f;
                        TrackingManager.TrackEvent
                        (
                            EventTrackingType.LOG_PURCHASE,
                            new Dictionary<string, object>()
                        {
                            {
                                ParameterTrackingName.CONTENT_ID,"REFILL_BOOSTER4"
                            },
                            {
                                ParameterTrackingName.TOTAL_AMOUNT,totalAmount
                            },
                            {
                                ParameterTrackingName.SOURCES,"REFILL_BOOSTER4"
                            }
                        }
                        );
                        TrackingManager.TrackingGameEvent(EventTrackingType.ITEM_ACQUIRED, ParameterTrackingName.CONTENT_ID, "Booster4");
                        break;
                    }
            }

            TrackingManager.TrackAppsflyer(EventTrackingType.purchase_iap);
            try
            {
                if (PlayerPrefs.GetInt("FirstInappPurchase") <= 0)
                {
                    PlayerPrefs.SetInt("FirstInappPurchase", 1);
                    var date = System.DateTime.Parse(PlayerPrefs.GetString("FirstDatePlay"));
                    var totaldate = (int)(System.DateTime.Now - date).TotalDays;
                    TrackingManager.TrackEvent(
                        EventTrackingType.FIRST_IAP,
                        new Dictionary<string, object>()
                        {
                    {
                        ParameterTrackingName.CONTENT_ID,contentID
                    },
                    {
                        ParameterTrackingName.DAYS_FROM_FIRST_LAUNCH,totaldate
                    }
                    ,
                    {
                        ParameterTrackingName.PRICE,totalAmount
                    }
                        });
                }
            }
            catch (System.Exception)
            {
                //ignore
            }
        }

        void purchaseFailedEvent(int errorCode, string errorMessage)
        {
            EventBroadcast.Instance.ShowLoading(false);
            Debug.Log("purchaseFailedEvent: " + errorMessage);
            _label = "Purchase Failed: " + errorMessage;
        }

        void consumePurchaseSucceededEvent(OnePF.Purchase purchase)
        {
            Debug.Log("consumePurchaseSucceededEvent: " + purchase);
            _label = "CONSUMED: " + purchase.ToString();
        }

        void consumePurchaseFailedEvent(string error)
        {
            Debug.Log("consumePurchaseFailedEvent: " + error);
            _label = "Consume Failed: " + error;
        }

        public void RestoreTransaction()
        {
        }

        void HandleRestoreFailed(string obj)
        {
            EventBroadcast.Instance.ShowInfo("Restore transaction failed!");
            Debug.Log("Failed to restore transaction: " + obj);
            EventBroadcast.Instance.ShowLoading(false);
        }

        void HandleRestoreSuccess()
        {
            Debug.Log("Restore success - query inventory");
            EventBroadcast.Instance.ShowInfo("Restore transaction success!");
            // Restore transaction success - query inventory

            OnePF.OpenIAB.queryInventory();
        }

        void HandleRestoreProducts(string obj)
        {
            CheckUnlockBooster(obj);
        }

#endif
    }
}
