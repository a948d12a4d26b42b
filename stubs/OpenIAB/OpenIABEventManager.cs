// Stand-in for OpenIAB's event manager (global OpenIABEventManager): the static events the billing stand-in raises.
using System;
using OnePF;
using UnityEngine;

public class OpenIABEventManager : MonoBehaviour
{
    static OpenIABEventManager()
    {
        Engine.Resetting += () =>
        {
            billingSupportedEvent = null;
            billingNotSupportedEvent = null;
            queryInventorySucceededEvent = null;
            queryInventoryFailedEvent = null;
            purchaseSucceededEvent = null;
            purchaseFailedEvent = null;
            consumePurchaseSucceededEvent = null;
            consumePurchaseFailedEvent = null;
            restoreSucceededEvent = null;
            restoreFailedEvent = null;
            transactionRestoredEvent = null;
        };
    }

    public static event Action billingSupportedEvent;
    public static event Action<Inventory> queryInventorySucceededEvent;
    public static event Action<Purchase> purchaseSucceededEvent;
    public static event Action<int, string> purchaseFailedEvent;
    public static event Action<Purchase> consumePurchaseSucceededEvent;

#pragma warning disable 0067, 0414 // billing is always supported and answers never fail here; nothing is restored
    public static event Action<string> billingNotSupportedEvent;
    public static event Action<string> queryInventoryFailedEvent;
    public static event Action<string> consumePurchaseFailedEvent;
    public static event Action restoreSucceededEvent;
    public static event Action<string> restoreFailedEvent;
    public static event Action<string> transactionRestoredEvent;
#pragma warning restore 0067, 0414

    /// <summary>
    /// The billing class raises these directly in this stub; OpenIAB's manager raises its events
    /// from messages the native plugin sends to its GameObject.
    /// </summary>
    internal static void RaiseBillingSupported()
    {
        billingSupportedEvent?.Invoke();
    }

    internal static void RaiseQueryInventorySucceeded(Inventory inventory)
    {
        queryInventorySucceededEvent?.Invoke(inventory);
    }

    internal static void RaisePurchaseSucceeded(Purchase purchase)
    {
        purchaseSucceededEvent?.Invoke(purchase);
    }

    internal static void RaisePurchaseFailed(int errorCode, string message)
    {
        purchaseFailedEvent?.Invoke(errorCode, message);
    }

    internal static void RaiseConsumePurchaseSucceeded(Purchase purchase)
    {
        consumePurchaseSucceededEvent?.Invoke(purchase);
    }
}
