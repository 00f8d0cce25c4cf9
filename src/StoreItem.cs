using UnityEngine;

///<summary>
/// Script Object que llevan todos los prefabs de Personajes
/// Guarda los valores para construir ese item en la tienda
///</summary>
public class StoreItem : MonoBehaviour, IStoreItem
{
    public float price;
    public Sprite icon;
    public Sprite lockedIcon;
    public Sprite shadow;
    public Sprite bgNameSprite;
    public Sprite particleSprite;
    public AudioClip audioClip;
    /// <summary>
    /// Compared with the avatar used to load this prefab. StoreDB lookups and its cache depend on
    /// it.
    /// </summary>
    public AvatarDefinitions.AvatarEnum avatarEnum;

    /// <summary>
    /// The builder copies these values onto a StoreItemInteraction tile.
    /// </summary>
    public float GetPrice()
    {
        return price;
    }

    public AvatarDefinitions.AvatarEnum GetAvatarEnum()
    {
        return avatarEnum;
    }

    public Sprite GetIcon()
    {
        return icon;
    }

    public Sprite GetLockedIcon()
    {
        return lockedIcon;
    }

    public Sprite GetShadow()
    {
        return shadow;
    }

    public Sprite GetBgNameSprite()
    {
        return bgNameSprite;
    }

    public Sprite GetParticleSprite()
    {
        return particleSprite;
    }

    public AudioClip GetAudioClip()
    {
        return audioClip;
    }
}
