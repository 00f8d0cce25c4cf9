using System;
using System.Linq;
using UnityEngine;

[System.Serializable]
[RequireComponent(typeof(ProductManager))]
public class StoreProductItem
{
    public string name;      //product item name used on the game manager
    public string storeId;  //product item id for store
    public int amount;   //amount of items pr purchase
}

public class ProductStoreManager : MonoBehaviour
{
    public StoreProductItem[] m_storeItems;
    public StoreProductItem[] m_storeCoins;

    private IStoresMethod m_storeMethods;
    private float m_lastConnectionTime;

    private void Awake()
    {
        // Every name in m_storeItems must match a consumable or non-consumable in ProductManager;
        // mismatches are only logged, so the item can still be bought but PurchasedFromStore gets
        // an unknown name.
        var productManagerItems = ProductManager.instance.m_consumable.Concat(ProductManager.instance.m_nonConsumable).ToArray();
        foreach (var item in m_storeItems)
        {
            if (!productManagerItems.Any(v => v.name.Equals(item.name)))
            {
                Debug.LogError("The product name " + item.name + " does not exists in consumable or nonconsumable list in ProductManager.cs ");
            }
        }
        // The adapter is added here so that Start can find it through
        // GetComponent(typeof(IStoresMethod)); Start runs after every Awake, so the lookup sees
        // it.
        gameObject.AddComponent<IAPAndroidPluginAdapter>();
    }

    private void Start()
    {
        m_storeMethods = GetComponent(typeof(IStoresMethod)) as IStoresMethod;
    }

    public string GetProductName(string storeID)
    {
        // Matches store id only against m_storeItems, so coin packs return null here.
        StoreProductItem storeIp = m_storeItems.FirstOrDefault(v => v.storeId.Equals(storeID));
        if (storeIp != null)
            return storeIp.name;
        return null;
    }
    /// <summary>
    /// Purchases the product.
    /// </summary>
    /// <param name="_name">Name.</param>
    public void PurchaseProduct(string _name)
    {
        // While disconnected, a purchase only starts a reconnect, at most once per 10 seconds, and
        // the purchase itself is dropped; the caller has to ask again once connected.
        if (!m_storeMethods.p_IsConnected)
        {
            if ((m_lastConnectionTime + 10f) < Time.time)
            {
                ConnectToStore();
            }
        }
        else
        {
            // Coin packs are checked first, so a name present in both arrays always sends the coin
            // pack's store id.
            var item = m_storeCoins.FirstOrDefault(v => v.name.Equals(_name));
            var item2 = m_storeItems.FirstOrDefault(v => v.name.Equals(_name));

            // The purchase itself happens in whoever listens to OnPurchaseEvent; with no listener
            // the request is only logged.
            if (item != null && OnPurchaseEvent != null)
            {
                OnPurchaseEvent(item.storeId);
            }
            else if (item2 != null && OnPurchaseEvent != null)
            {
                OnPurchaseEvent(item2.storeId);
            }
            else
            {
                Debug.LogError("no listener registered for 'purchase' or no item named " + _name + " in ProductStoreManager");
            }
        }
    }
    /// <summary>
    /// Connects to the IAP Store (Google Play / Apple).
    /// Connection is needed to be able to make purchases.
    /// </summary>
    public void ConnectToStore()
    {
        // Stamped before connecting so the 10 second throttle in PurchaseProduct and
        // RestorePurchases counts from this attempt.
        m_lastConnectionTime = Time.time;
        m_storeMethods.ConnectToStore();
    }

    /// <summary>
    /// Sets on the correct path the restore friendly button and handlers events.
    /// </summary>
    public void RestorePurchases()
    {
        if (!m_storeMethods.p_IsConnected)
        {
            if ((m_lastConnectionTime + 10f) < Time.time)
            {
                ConnectToStore(); //Try connecting again to give user the possibility to make purchase
            }
        }
        else
        {
            m_storeMethods.RestorePurchases();
        }
    }


    #region IAP Events
    /// <summary>
    /// This invokes event to start blocking full Ads.
    /// </summary>
    private void _OnStartBlockingAds()
    {
        if (OnStartBlockingAdsEvent != null)
        {
            OnStartBlockingAdsEvent();
        }
    }
    /// <summary>
    /// This invokes event to stop blocking full Ads.
    /// </summary>
    private void _OnStopBlockingAds()
    {
        if (OnStopBlockingAdsEvent != null)
        {
            OnStopBlockingAdsEvent();
        }
    }
    /// <summary>
    /// This invokes event when restore transaction started.
    /// </summary>
    private void _OnRestoreTransactionStarted()
    {
        if (OnRestoreTransactionsStartedEvent != null)
        {
            OnRestoreTransactionsStartedEvent();
        }
    }

    /// <summary>
    /// Handler for restore transactions failed | invokes event with the error code inside.
    /// </summary>
    /// <param name="error">Error.</param>
    private void _OnRestoreTransactionsFailed(string error)
    {
        if (OnRestoreTransactionsFailedEvent != null)
        {
            OnRestoreTransactionsFailedEvent(error);
        }
    }

    /// <summary>
    /// Raises the restore transactions finished event and invokes event.
    /// </summary>
    private void _OnRestoreTransactionsFinished()
    {
        if (OnRestoreTransactionsFinishedEvent != null)
        {
            OnRestoreTransactionsFinishedEvent();
        }
    }

    /// <summary>
    /// Raises the purchase cancelled event and invokes event with the string inside.
    /// </summary>
    /// <param name="message">Message.</param>
    private void _OnPurchaseCancelled(string message)
    {
        if (OnPurchaseCancelledEvent != null)
        {
            OnPurchaseCancelledEvent(message);
        }
    }

    /// <summary>
    /// Raises the connected to store event and invokes event.
    /// </summary>
    private void _OnConnectedToStore()
    {
        //Handle the connection to store
        if (OnConnectedToStoreEvent != null)
            OnConnectedToStoreEvent();
    }

    /// <summary>
    /// Raises the purchase successfull event. invokes.
    /// </summary>
    /// <param name="transactionInfo">Transaction info.</param>
    private void _OnPurchaseSuccessfull(StoreTransactionInfo transactionInfo)
    {
        // One store id can match both a coin pack and an item; both rewards are granted, coins
        // first.
        var coinsToAdd = this.m_storeCoins.FirstOrDefault(v => v.storeId.Equals(transactionInfo.productIdentifier));
        if (coinsToAdd != null)
        {
            ProductManager.instance.Coins += coinsToAdd.amount;
        }

        var item = this.m_storeItems.FirstOrDefault(v => v.storeId.Equals(transactionInfo.productIdentifier));
        if (item != null)
        {
            ProductManager.instance.PurchasedFromStore(item.name, item.amount);
        }

        // Listeners are told only after coins and items are credited, so they see the updated
        // totals.
        if (OnPurchaseSuccessfulEvent != null)
        {
            OnPurchaseSuccessfulEvent(transactionInfo);
        }
    }
    #endregion


    #region classes

    /// <summary>
    /// OnPurchaseEvent carries the store id, not the game item name.
    /// </summary>
    public event Action<string> OnPurchaseEvent;
    public event Action OnRestoreTransactionsStartedEvent;
    public event Action OnRestoreTransactionsFinishedEvent;
    public event Action<string> OnRestoreTransactionsFailedEvent;
    public event Action<string> OnPurchaseCancelledEvent;
    public event Action<StoreTransactionInfo> OnPurchaseSuccessfulEvent;
    public event Action OnConnectedToStoreEvent;
    public event Action OnStartBlockingAdsEvent;
    public event Action OnStopBlockingAdsEvent;

    #endregion
}
