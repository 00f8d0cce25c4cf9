/*
 * Supplies the padlock, buy-button and price sprites that LoadAvatar assigns to every store tile.
 */
using UnityEngine;
using UnityEngine.UI;

public class StoreItemImage : MonoBehaviour
{
    [SerializeField]
    private Sprite padLock, buyButton, price;

    public Sprite GetPadLock {
        get { return padLock; }
    }
    public Sprite GetBuyButton {
        get { return buyButton; }
    }
    public Sprite GetPrice {
        get { return price; }
    }

}
