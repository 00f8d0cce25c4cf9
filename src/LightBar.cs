/*
 * Keeps a bar at a fixed offset from the camera and shrinks its fill horizontally by myLight,
 * while holding the fill's left edge in place.
 */
using UnityEngine;

public class LightBar : MonoBehaviour
{
    public GameObject fill;

    public float myLight = 1;

    public Camera mainCamera;

    public Vector3 cameraOffset;

    private float startScale;
    private float startWidth;
    private Vector3 startPosOffset;

    private void Start()
    {
        startScale = fill.transform.localScale.x;
        startWidth = fill.GetComponent<Renderer>().bounds.size.x;
        startPosOffset = fill.transform.position - transform.position;
    }

    private void Update()
    {
        transform.position = mainCamera.transform.position + cameraOffset;
        var scale = fill.transform.localScale;
        scale.x = startScale * myLight;
        fill.transform.localScale = scale;
        var pos = transform.position;
        pos += startPosOffset;
        // Example: with startWidth 2 and myLight 0.5, the width halves and the center shifts left
        // by 0.5, so the left edge stays where it was.
        pos.x -= startWidth * (1 - myLight) / 2;
        fill.transform.position = pos;
    }

    public void SetLight(float value)
    {
        myLight = value;
    }
}
