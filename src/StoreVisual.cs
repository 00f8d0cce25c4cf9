/*
 * Inspector-set references for the store's visuals; the class holds data only and runs no code.
 */
using UnityEngine;

public class StoreVisual : MonoBehaviour 
{
    public AvatarDefinitions avatarDefinitions;
    public AvatarDefinitions.AvatarEnum selectedAvatar;
    public SpriteRenderer backgroundMaterial;
    public Material patternMaterial;
    public GameObject storeItemHolder;
}
