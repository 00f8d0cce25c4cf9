/*
 * Marker for a distance milestone. SetNumber shows the value and switches between the normal and
 * new-record looks. SetWidth passes the same cut distance to both sprite materials. Captured
 * recolors the circles and strokes from their normal colors to their collected colors.
 */
using UnityEngine;

public class DistancePickup : MonoBehaviour
{
    const int textureWidth = 1024;
    public Color circleColorNormal;
    public Color strokeColorNormal;
    public Color circleColorCollected;
    public Color strokeColorCollected;
    public SpriteRenderer[] circles;
    public SpriteRenderer[] strokes;

    [SerializeField]
    TextMesh meshText;
    [SerializeField]
    GameObject normalState;
    [SerializeField]
    GameObject newRecordState;

    [SerializeField]
    SpriteRenderer normal;
    [SerializeField]
    SpriteRenderer newRecord;

    void Awake()
    {
        normalState.SetActive(true);
        // Copying the material keeps the SetFloat calls in SetWidth from changing other renderers.
        // newRecord receives a copy of normal's already copied material.
        normal.material = new Material(normal.material);
        newRecord.material = new Material(normal.material);

        foreach (var circle in circles)
        {
            circle.color = circleColorNormal;
        }

        foreach (var stroke in strokes)
        {
            stroke.color = strokeColorNormal;
        }
    }

    public void SetNumber(int number)
    {
        // A new record means beating the stored record by at least one: with RecordDistance 120,
        // the value 121 shows the record state and 120 shows the normal one.
        var isNewRecord = number >= PlayerPrefsAdapter.RecordDistance + 1;

        normalState.SetActive(!isNewRecord);
        newRecordState.SetActive(isNewRecord);

        meshText.text = number.ToString();
    }

    public void SetWidth(float colliderWidth)
    {
        normal.material.SetFloat("_CutDistance", colliderWidth / 389.29F);
        newRecord.material.SetFloat("_CutDistance", colliderWidth / 389.29F);
    }

    public void Captured()
    {
        foreach (var circle in circles)
        {
            circle.color = circleColorCollected;
        }

        foreach (var stroke in strokes)
        {
            stroke.color = strokeColorCollected;
        }
    }
}
