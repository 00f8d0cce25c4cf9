/*
 * Enums for currencies, inventory update reasons, purchase failure reasons and product kinds;
 * Coins is 0 and Money 1.
 */
using UnityEngine;

public enum E_Currency
{
    Coins = 0,
    Money,
}

public enum E_UpdateReason
{
    BoughtCoins,
    BoughtMoney,
    Update,
    Used,
}

public enum E_FailReason
{
    NonConsumableAlreadyPurchased,
    LeveledMax,
    NoMoney
}

public enum E_ProductType
{
    Consumable,
    NonConsumable,
    Leveled,
}
