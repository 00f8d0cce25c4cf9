/*
 * In Awake, blends the position from 16:9 toward 4:3 by the ratio factor in portrait; landscape
 * keeps 16:9.
 */
using UnityEngine;

public class RatioMover : MonoBehaviour {

    public Vector2 localPos16_9;
    public Vector2 localPos4_3;

    void Awake()
    {
        Vector2 localPos = Vector2.Lerp(localPos16_9, localPos4_3, CommonMethods.IsPortrait() ? CommonMethods.GetRatioFactor() : 0);
        this.transform.localPosition = localPos;
    }


}
