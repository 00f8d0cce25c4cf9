/*
 * When the first polygon collider on this object is flagged as a template, Awake disables it and
 * recreates its shape on a new child object. The child has a kinematic Rigidbody2D and sits on the
 * Default layer. OnDestroy re-enables the template and destroys the child. The remaining colliders
 * are exposed through Polygons.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;


public class PolygonColliderHandler : MonoBehaviour
{
    private PolygonCollider2D templatePolygonCollider;
    [SerializeField]
    private bool isFirstColliderTemplate = true;

    private List<PolygonCollider2D> polygons;
    private MeshRenderer meshRenderer;
    private GameObject colliderHandler;

    public PolygonCollider2D[] Polygons
    {
        get
        {
            // Returns null whenever the MeshRenderer is not visible to any camera, so callers must
            // handle null.
            return meshRenderer.isVisible? polygons.ToArray() : null;
        }
    }

    #region UNITY_API
    void Awake()
    {
        polygons = new List<PolygonCollider2D>(GetComponents<PolygonCollider2D>());
        meshRenderer = GetComponent<MeshRenderer>();

        if(isFirstColliderTemplate)
        {
            // Drops the template from the list, so Polygons returns only the other colliders.
            polygons.RemoveAt(0);
            templatePolygonCollider = GetComponent<PolygonCollider2D>();
            templatePolygonCollider.enabled = false;

            colliderHandler = new GameObject("ColliderHandler");
            colliderHandler.transform.position = transform.position;
            colliderHandler.transform.rotation = transform.rotation;
            colliderHandler.transform.localScale = transform.localScale;
            colliderHandler.layer = LayerMask.NameToLayer("Default");
            colliderHandler.transform.parent = transform;

            var collider = colliderHandler.AddComponent<PolygonCollider2D>();
            collider.points = templatePolygonCollider.points;

            var rigibody = colliderHandler.AddComponent<Rigidbody2D>();
            rigibody.isKinematic = true;
        }
    }

    void OnDestroy()
    {
        if ( templatePolygonCollider != null)
        {
            templatePolygonCollider.enabled = true;
            Destroy(colliderHandler);
        }
    }
    #endregion
}
