/*
 * Static helpers used across the game: they resolve avatar prefab names against the store's
 * in-game list, pack strings into raw UTF-16 bytes and back, manage lists and GameObjects, adjust
 * alpha and vectors, format analytics numbers and compute a screen-aspect factor. No method keeps
 * state between calls. The ones with side effects act on the objects passed in or read the current
 * Screen size. CommonExtensions at the end forwards several of them as extension methods.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;


public class CommonMethods : MonoBehaviour
{
    #region USER_ID
    public static string GetUserID()
    {
        return DeviceIdentifier.generateDeviceUniqueIdentifier(false);
    }
    #endregion

    #region CROSS_PREFAB_NAMES

    /// <summary>
    /// Only names that contain the avatar folder are rewritten. For those, the folder text is
    /// stripped and the rest is parsed as an avatar enum name. A name that fails to parse, or that
    /// StoreDB reports as not in game, becomes Bacteria. For example, an unknown 'Avatar/Xyz'
    /// resolves to 'Avatar/Bacteria', while 'Props/Rock' comes back unchanged.
    /// </summary>
    public static string GetCorrectPrefabName(string name)
    {
        var avatarDirectoryName = "Avatar/";
        if (!name.Contains(avatarDirectoryName))
        {
            return name;
        }
        var assetName = name.Replace(avatarDirectoryName, string.Empty);
        AvatarDefinitions.AvatarEnum avatarEnum;
        try
        {
            avatarEnum = (AvatarDefinitions.AvatarEnum)Enum.Parse(typeof(AvatarDefinitions.AvatarEnum), assetName);
            if (!Singleton<StoreDB>.Instance.IsAvatarInGame(avatarEnum))
            {
                avatarEnum = AvatarDefinitions.AvatarEnum.Bacteria;
            }
        }
        catch
        {
            avatarEnum = AvatarDefinitions.AvatarEnum.Bacteria;
        }

        return avatarDirectoryName + avatarEnum.ToString();
    }

    /// <summary>
    /// Only integers from 1 through 44 inclusive pass the range check before the cast. Values
    /// inside that range still depend on StoreDB listing the avatar as in game.
    /// </summary>
    public static bool IsAvatarAvailable(int avatarEnumAsInt)
    {
        var firstAvatarEnumIndex = 1;
        var lastAvatarEnumIndex = 45;

        if (avatarEnumAsInt < firstAvatarEnumIndex ||
            avatarEnumAsInt >= lastAvatarEnumIndex)
        {
            return false;
        }

        var avatarEnum = (AvatarDefinitions.AvatarEnum)avatarEnumAsInt;

        return Singleton<StoreDB>.Instance.IsAvatarInGame(avatarEnum);
    }

    #endregion string <-> bytes between C#/Java

    /// <summary>
    /// Copies the string's UTF-16 code units byte for byte, two bytes per char in the machine's
    /// byte order, with no text encoding step. GetString below reverses it.
    /// </summary>
    public static byte [] GetBytes(string str) {
        byte [] bytes = new byte [str.Length * sizeof(char)];
        System.Buffer.BlockCopy(str.ToCharArray(), 0, bytes, 0, bytes.Length);
        return bytes; 
    }

    public static string GetString(byte [] bytes) {
        // The char count rounds up so an odd byte count still fits: five bytes give three chars,
        // and the last char holds one copied byte and one zero byte.
        char[] chars = new char[Mathf.CeilToInt(bytes.Length / 2f)];
        System.Buffer.BlockCopy(bytes, 0, chars, 0, bytes.Length);
        return new string(chars);
    }

    /// <summary>
    /// Each character is picked independently and uniformly from a fixed 34-symbol alphabet that
    /// leaves out the letter O and the digit 0. A length of zero gives an empty string.
    /// </summary>
    public static string RandomString(int length)
    {
        var random = new System.Random();

        return new string(Enumerable.Repeat(element: "ABCDEFGHIJKLMNPQRSTUVWXYZ123456789", count: length)
            .Select(s => s[random.Next(s.Length)]).ToArray());
    }

    /// <summary>
    /// There are some objects using tiles as parents. If you want deactivate that parent use this.
    /// </summary>
    /// <param name="_object">Object</param>
    /// <param name="state">State</param>
    public static void ActivateObjectParent(MonoBehaviour _object, bool state)
    {
        _object.transform.parent.gameObject.SetActive(state);
    }

    /// <summary>
    /// There are some objects using tiles as parents. If you want to check the activeInHierarchy use this.
    /// </summary>
    /// <param name="_object">Object</param>
    public static bool IsParentActive(MonoBehaviour _object)
    {
        return _object.transform.parent.gameObject.activeInHierarchy;
    }

    public static void AddArrayToList<T>(List<T> list, T[] array)
    {
        for (int i = 0; i < array.Length; i++)
        {
            list.Add(array[i]);
        }
    }

    public static T RandomElement<T>(List<T> list)
    {
        // Random.Range with integer arguments excludes the upper bound, so the index runs from 0
        // to Count-1. An empty list makes the lookup throw.
        int rand = UnityEngine.Random.Range(0, list.Count);
        return list[rand];
    }

    public static Color GetColorWithAlpha(Color color, float alpha)
    {
        Color color_alpha = color;
        color_alpha.a = alpha;
        return color_alpha;
    }

    public static List<GameObject> FindChildrenWithTag(GameObject parent, string tag)
    {
        List<GameObject> goList = new List<GameObject>();

        // GetComponentsInChildren also returns the parent's own Transform, so the parent is
        // included when it carries the tag. Without the includeInactive argument, inactive
        // children are skipped.
        var trans = parent.GetComponentsInChildren<Transform>();

        foreach (Transform t in trans)
        {
            if (t.tag == tag) goList.Add(t.gameObject);
        }

        return goList;
    }

    /// <summary>
    /// Destroys every GameObject in the list and empties it, then returns null in every case, so
    /// assigning the result also clears the caller's reference. A null list is ignored.
    /// </summary>
    public static List<GameObject> RemoveListWithDestroyObjects(List<GameObject> list)
    {
        if (list != null)
        {
            foreach (GameObject go in list)
            {
                GameObject.Destroy(go);
            }
            list.Clear();
        }

        return null;
    }

    /// <summary>
    /// The element is removed before it is inserted, so toIndex refers to positions in the
    /// shortened list, and a toIndex at or past the new end appends. Example: moving index 0 to 5
    /// in [a,b,c] removes a to give [b,c]; Count 2 &lt;= 5, so the result is [b,c,a].
    /// </summary>
    public static List<T> MoveElement<T>(List<T> list, int fromIndex, int toIndex)
    {
        if (list != null)
        {
            var element = list[fromIndex];
            list.RemoveAt(fromIndex);

            if (list.Count <= toIndex)
                list.Add(element);
            else
                list.Insert(toIndex, element);

            return list;
        }

        return null;
    }

    public static void RemoveAndDestroy(List<GameObject> list, int index)
    {
        if (list != null && list.Count > index)
        {
            GameObject.Destroy(list[index]);
            list.RemoveAt(index);
        }
    }

    public static void SetAlphaToSpriteRenderer(SpriteRenderer spriteRenderer, float alpha)
    {
        Color color = spriteRenderer.color;
        color.a = alpha;
        spriteRenderer.color = color;
    }

    public static void SetAlphaToMeshRenderer(MeshRenderer meshRenderer, float alpha, string propName)
    {
        // Reading meshRenderer.material gives this renderer its own material instance, so the
        // change does not reach other renderers that share the original.
        Color color = meshRenderer.material.GetColor(propName);
        color.a = alpha;
        meshRenderer.material.SetColor(propName, color);
    }

    public static void SetAlphaToImage(UnityEngine.UI.Image image, float alpha)
    {
        Color color = image.color;
        color.a = alpha;
        image.color = color;
    }

    public static void SetActiveArray(GameObject[] array, bool value)
    {
        foreach(GameObject go in array)
        {
            go.SetActive(value);
        }
    }

    public static Vector2 Direction2DFromAngle(float angle)
    {
        return new Vector2(Mathf.Cos(angle), Mathf.Sin(angle));
    }

    public static Vector3 Vector3FromFloat(float value)
    {
        return new Vector3(value, value, value);
    }

    public static Vector2 Vector2FromFloat(float value)
    {
        return new Vector2(value, value);
    }

    public static Vector3 Vector3Multiply(Vector3 first, Vector3 second)
    {
        return new Vector3(first.x * second.x, first.y * second.y, first.z * second.z);
    }

    public static void SetXToTransformPosition(Transform transform, float X)
    {
        // Adds the difference between X and the current world x, so the world x ends up equal to X
        // and y and z stay unchanged.
        transform.position += new Vector3(-transform.position.x + X, 0, 0);
    }

    public static void SetYToTransformPosition(Transform transform, float Y)
    {
        transform.position += new Vector3(0, -transform.position.y + Y, 0);
    }

    public static void SetZToTransformPosition(Transform transform, float Z)
    {
        transform.position += new Vector3(0, 0, -transform.position.z + Z);
    }

    /// <summary>
    /// Snaps to the nearest multiple of precision. For 7.3 with precision 0.5, 7.3 / 0.5 is 14.6,
    /// which rounds to 15, and the result is 7.5. A precision of zero yields NaN.
    /// </summary>
    public static float Round(float value, float precision)
    {
        var natural = value / precision;
        natural = Mathf.Round(natural);

        return natural * precision;
    }

    /// <summary>
    /// Pads single-digit values with a leading zero, so 7 becomes '07' while 12 stays '12'.
    /// </summary>
    public static string GetCrimsonAnalyticsOrder(int i)
    {
        if (i < 10)
        {
            return "0" + i;
        }
        else
        {
            return i.ToString();
        }
    }

    #region RatioHelper
    public static bool IsPortrait()
    {
        return Screen.height > Screen.width;
    }

    /// <summary>
    /// Maps the current aspect linearly so that a 16:9 screen gives 0 and a 4:3 screen gives 1, in
    /// either orientation. Portrait 1080x1920 has ratio 1.778, equal to landscapeRatio, so the
    /// result is 0. Portrait 1536x2048 has ratio 1.333, and 0.444 / 0.444 gives 1. Landscape uses
    /// the inverted ratios, where the base delta is -0.1875, so the signs still match. A square
    /// screen takes the landscape branch and gives about 2.33.
    /// </summary>
    public static float GetRatioFactor()
    { 
        #region base_scale
        var landscapeRatio = 1.0f;
        var portraitRatio = 1.0f;

        if (IsPortrait())
        {
            landscapeRatio= 16.0f / 9.0f;
            portraitRatio = 4.0f / 3.0f;
        }
        else
        {
            landscapeRatio = 9.0f / 16.0f;
            portraitRatio = 3.0f / 4.0f;

        }
        #endregion
        var ratio = (float)Screen.height / Screen.width;

        var baseDelta = landscapeRatio - portraitRatio;
        var currentDelta = landscapeRatio - ratio;

        return currentDelta / baseDelta;
    }
    #endregion
}
public static class CommonExtensions
{
    /// <summary>
    /// Walks the hierarchy depth-first, setting the root's layer and then each child's whole
    /// subtree to the same layer.
    /// </summary>
    public static void SetLayerRecursively(this GameObject obj, int layer)
    {
        obj.layer = layer;

        foreach (Transform element in obj.transform)
        {
            element.gameObject.SetLayerRecursively(layer);
        }
    }

    public static List<GameObject> RemoveListWithDestroyObjects(this List<GameObject> list)
    {
        return CommonMethods.RemoveListWithDestroyObjects(list);
    }

    public static List<T> MoveElement<T>(this List<T> list, int fromIndex, int toIndex)
    {
        return CommonMethods.MoveElement(list, fromIndex, toIndex);
    }

    public static void RemoveAndDestroy(this List<GameObject> list, int index)
    {
        CommonMethods.RemoveAndDestroy(list, index);
    }

    public static void SetZToTransformPosition(this Transform transform, float Z)
    {
        CommonMethods.SetZToTransformPosition(transform, Z);
    }

    public static Vector3 Vector3Multiply(this Vector3 first, Vector3 second)
    {
        return CommonMethods.Vector3Multiply(first, second);
    }
}
