/*
 * Builds a character icon picture. PrepareContent fills the background, circle, shadow, name and
 * letter UI from StoreDB data for one avatar. PrepareTexture then renders renderCamera and copies
 * a 400x400 area of its target texture into a new Texture2D, and PrepareSprite wraps that texture
 * as a sprite. Clear empties the three sprites PrepareContent set, so an avatar's images are not
 * left in place afterwards.
 */
using UnityEngine;
using UnityEngine.UI;

public class CharacterIconCreator : MonoBehaviour
{
    [SerializeField]
    private Camera renderCamera;
    [SerializeField]
    private Image backgroundImage;
    [SerializeField]
    private Image characterIcon;
    [SerializeField]
    private Image circle;
    [SerializeField]
    private Image characterShadow;
    [SerializeField]
    private Image nameImage;
    [SerializeField]
    private Text[] texts;

    public void Clear()
    {
        characterIcon.sprite = null;
        characterShadow.sprite = null;
        nameImage.sprite = null;
    }
    
    public Sprite PrepareSprite()
    {
        Texture2D camImage = PrepareTexture();
        // Uses the full texture, a centred pivot and 100 pixels per unit, so a 400x400 image is
        // 4x4 world units.
        return Sprite.Create(camImage, new Rect(0, 0, camImage.width, camImage.height), new Vector2(0.5f, 0.5f), 100.0f);
    }

    public void PrepareContent(AvatarDefinitions.AvatarEnum avatarEnum, string code, Color background)
    {
        IBoundleInfo boundle = Singleton<StoreDB>.Instance.GetBundleFromAvatar(avatarEnum);
        backgroundImage.color = background;
        // Both colours come from the avatar's bundle and use its locked variants, whether or not
        // the avatar is unlocked.
        circle.color = boundle.BgLock;
        characterShadow.color = boundle.ShadowLock;
        StoreItem storeItem = Singleton<StoreDB>.Instance.GetStoreItem(avatarEnum);
        characterIcon.sprite = storeItem.icon;
        characterShadow.sprite = storeItem.shadow;
        nameImage.sprite = storeItem.bgNameSprite;
        SetArchText(texts, code);
    }

    /// <summary>
    /// Each call allocates a new Texture2D; the caller keeps it, directly or through the sprite
    /// from PrepareSprite.
    /// </summary>
    public Texture2D PrepareTexture()
    {
        renderCamera.Render();
        Texture2D camImage = new Texture2D(400, 400, TextureFormat.ARGB32, false);
        RenderTexture.active = renderCamera.targetTexture;
        // Reads from the render texture made active on the line before; ReadPixels uses whatever
        // RenderTexture.active is.
        camImage.ReadPixels(new Rect(0, 0, 400, 400), 0, 0);
        // Clears the camera's target texture to black after the copy, so its old image does not
        // remain there.
        GL.Clear(false, true, Color.black);
        RenderTexture.active = null;
        // Apply uploads the read pixels to the GPU so the texture can be drawn.
        camImage.Apply();
        return camImage;
    }

    /// <summary>
    /// Puts one character of the code in each Text, or clears them all. With 4 texts, "ABCDE" gives
    /// A, B, C, D and drops E; "AB" is shorter than 4, so every text becomes empty.
    /// </summary>
    private void SetArchText(Text[] texts, string textString)
    {
        for (int i = 0; i < texts.Length; i++)
        {
            if (textString.Length >= texts.Length)
            {
                texts[i].text = char.ToString(textString[i]);
            }
            else
            {
                texts[i].text = string.Empty;
            }
        }
    }
    
    /// <summary>
    /// Set new color for texture background and then return changed texture
    /// </summary>
    private Texture2D ChangeBG(Texture2D cameraImage, Color newBGColor)
    {
        for (int i = 0; i < cameraImage.width; i++)
        {
            for (int j = 0; j < cameraImage.height; j++)
            {
                Color pixelColor = cameraImage.GetPixel(i, j);
                float currentDistance = Vector2.Distance(new Vector3(i, j), new Vector2(251, 230));
                float lerpValue = Mathf.InverseLerp(227.0f, 225.0f, currentDistance);
                Color changedPixelColor = Color.Lerp(newBGColor, pixelColor, lerpValue);
                cameraImage.SetPixel(i, j, changedPixelColor);
            }
        }

        return cameraImage;
    }
}
