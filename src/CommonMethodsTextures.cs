/*
 * Builds textures and alpha-composites them on the CPU. AddToImage paints one texture over another
 * at an integer offset and uploads the result once with Apply. When there is no base texture, it
 * first creates a white one with CreateDefaultTexture.
 */
using UnityEngine;


public class CommonMethodsTextures : MonoBehaviour
{
    private const int FULL_ALPHA = 1;

    #region Texture2D_ADDITIVE_METHODS

    /// <summary>
    /// Fills every pixel with SetPixel but never calls Apply, so the colours reach the GPU only
    /// when a caller applies them, as AddToImage does.
    /// </summary>
    public static Texture2D CreateDefaultTexture(int width, int height, Color color) 
    {
        Texture2D newTexture = new Texture2D(width, height, TextureFormat.RGBA32, false);
        for (int i = 0; i < newTexture.width; i++) 
        {
            for (int j = 0; j < newTexture.height; j++) 
            {
                newTexture.SetPixel(i, j, color);
            }
        }
        return newTexture;
    }

    /// <summary>
    /// Add new texture to source one using Alpha composition
    /// http://en.wikipedia.org/wiki/Alpha_compositing
    /// </summary>
    /// <returns>The to image.</returns>
    /// <param name="source">Source.</param>
    /// <param name="toAdd">To add.</param>
    /// <param name="offset">Offset.</param>
    public static Texture2D AddToImage(Texture2D source, Texture2D toAdd, Vector2 offset)
    {
        if (toAdd == null)
            return null;

        if (source == null)
            source = CreateDefaultTexture(toAdd.width, toAdd.height, Color.white);

        for (int x = 0; x < toAdd.width; x++)
        {
            for (int y = 0; y < toAdd.height; y++)
            {
                // Premultiplies the added colour by its alpha and scales the whole source pixel,
                // alpha included, by one minus that alpha; their sum is the 'over' result.
                // Example: half-transparent red over opaque white gives (0.5,0,0,0.5) +
                // (0.5,0.5,0.5,0.5) = (1,0.5,0.5,1).
                Color pixelToAdd = toAdd.GetPixel(x, y);
                float alpha = pixelToAdd.a;
                pixelToAdd *= alpha;
                pixelToAdd.a = alpha;

                Color pixelSource = source.GetPixel(x + (int)offset.x, y + (int)offset.y);
                pixelSource *= FULL_ALPHA - alpha;

                source.SetPixel(x + (int)offset.x, y + (int)offset.y, pixelToAdd + pixelSource);
            }
        }

        source.Apply();
        return source;
    }
	#endregion
}
