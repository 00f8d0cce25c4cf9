// Stand-in for the in-app purchase kit's product observer interface.
public interface IProductEvents
{
    void OnProductUpdated(ProductInfo productInfo, E_UpdateReason reason);
    void OnPurchaseFailed(ProductInfo productInfo, E_FailReason reason);
    void OnLeveledMaxLevelAchieved();
}
