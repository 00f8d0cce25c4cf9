/*
 * Store item contract giving its price, avatar enum value and icon sprite.
 */
using AvatarDefinitionsEnum = AvatarDefinitions.AvatarEnum;
using UnityEngine;

public interface IStoreItem {
    float GetPrice();
    AvatarDefinitionsEnum GetAvatarEnum();
    Sprite GetIcon();
}
