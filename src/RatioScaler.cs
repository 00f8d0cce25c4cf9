/*
 * Sets a uniform scale in Awake, blended toward the 4:3 value by the ratio factor in portrait
 * only.
 */
using UnityEngine;

public class RatioScaler : MonoBehaviour {

    public float scale16_9;
    public float scale4_3;

    void Awake()
    {
        float scale = Mathf.Lerp(scale16_9, scale4_3, CommonMethods.IsPortrait() ? CommonMethods.GetRatioFactor() : 0);
        this.transform.localScale = new Vector3(scale, scale, scale);
    }


}
