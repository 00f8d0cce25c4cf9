/*
 * Store connection contract: connection status, connecting, and restoring purchases.
 */
using SA.GoogleDoc;

public interface IStoresMethod
{
    bool p_IsConnected { get; }
    void RestorePurchases();
    void ConnectToStore();
}
