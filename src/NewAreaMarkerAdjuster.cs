/*
 * Each time it is enabled, tints every sprite under it, including inactive ones, with the avatar
 * body's markersColor.
 */
using UnityEngine;

public class NewAreaMarkerAdjuster : MonoBehaviour
{
    void OnEnable()
    {
        SpriteRenderer[] renderers = GetComponentsInChildren<SpriteRenderer>(true);
        foreach (SpriteRenderer sprite in renderers)
        {
            sprite.color = PrefabReferences.Instance.AvatarBody.markersColor;
        }
    }
}
