/*
 * Debug actions that add coins, grant a whole bundle of avatars or clear cloud data, each passed
 * to a shared manager.
 */
using UnityEngine;

public class DebugHelper : MonoBehaviour
{
    public StoreManager storeManager;

    private void Awake()
    {

    }

    public void AddCash(int value)
    {
        CoinsManager.Instance.AddTotalCoins(value, false);
    }

    public void BuyBundleOfNumber(int bundleNumber)
    {
        // bundleNumber is one-based, so 1 picks the first bundle in the list.
        foreach (var ava in StoreDB.Instance.GetBundlesList()[bundleNumber - 1].Bundle)
        {
            storeManager.OnBoughtAvatar(ava);
        }
    }

    public void ClearCloud()
    {
        SaveLoadManager.Instance.ClearCloud();
    }
}
