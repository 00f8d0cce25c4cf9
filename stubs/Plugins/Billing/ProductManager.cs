// Stand-in for the in-app purchase kit's product inventory: holds the products and the bought coins; nothing is ever restored.
using UnityEngine;

public class ProductManager : MonoBehaviour
{
    public static ProductManager instance;

    public ProductInfo[] m_consumable = new ProductInfo[0];
    public ProductInfo[] m_nonConsumable = new ProductInfo[0];

    public int Coins { get; set; }

    private void Awake()
    {
        instance = this;
    }

    public void PurchasedFromStore(string name, int amount)
    {
        Debug.Log("ProductManager: purchased " + amount + " x " + name);
    }

    public void RequestRestore()
    {
        Debug.Log("ProductManager: restore requested, nothing to restore");
    }
}
