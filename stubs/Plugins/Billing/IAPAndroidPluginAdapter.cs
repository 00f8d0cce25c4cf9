// Stand-in for the Android store plug-in behind IStoresMethod: it connects, but no purchase is ever paid and no restore succeeds.
using UnityEngine;

public class IAPAndroidPluginAdapter : MonoBehaviour, IStoresMethod
{
    private bool isConnected;

    public bool p_IsConnected
    {
        get { return isConnected; }
    }

    private void Awake()
    {
        // ProductStoreManager adds this component and raises a purchase request with the store id.
        GetComponent<ProductStoreManager>().OnPurchaseEvent += OnPurchaseRequested;
    }

    public void ConnectToStore()
    {
        isConnected = true;
        SendMessage("_OnConnectedToStore");
    }

    public void RestorePurchases()
    {
        SendMessage("_OnRestoreTransactionsFailed", "no purchases to restore");
    }

    private void OnPurchaseRequested(string storeId)
    {
        Debug.Log("Billing: purchase of " + storeId + " waits for payment");
    }
}
