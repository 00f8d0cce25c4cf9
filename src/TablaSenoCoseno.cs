/*
 * Fills static sine and cosine tables for whole degrees 0 to 359, once per run, for lookup by
 * degree index.
 */
using UnityEngine;

public class TablaSenoCoseno
{
    private static bool hasInstanced;
    public static float[] SenArray;
    public static float[] CosArray;

    public static void initSenCos()
    {
        // The flag makes repeat calls do nothing, so the arrays are built only once.
        if (hasInstanced)
            return;
        SenArray = new float[360];
        CosArray = new float[360];
        for (int index = 0; index < 360; ++index)
        {
            // Index is in degrees; index 90 gives sine 1 and cosine near 0.
            SenArray[index] = Mathf.Sin(index * Mathf.Deg2Rad);
            CosArray[index] = Mathf.Cos(index * Mathf.Deg2Rad);
        }
        hasInstanced = true;
    }
}
