/*
 * Moves a projectile by a set velocity each physics step and destroys it when its lifetime runs
 * out or it crashes. Callers set Direction and Lifetime and then call StartBullet; until then the
 * bullet neither moves nor ages. Triggers work in two phases. The first overlap with a ShadowLayer
 * object only records that object as the origin. Later overlaps with any other ShadowLayer object
 * not tagged Environment, on itself or its parent, spawn the crash particles and destroy the
 * bullet.
 */
using System;
using UnityEngine;


public class Bullet : MonoBehaviour
{
    [SerializeField]
    private GameObject particlesAfterCrash;

    private Vector3 direction;
    private float lifetime;
    private bool enable;
    private bool realCollision;
    private GameObject parentObstacle;

    public Vector3 Direction
    {
        set
        {
            direction = value;
        }
    }

    public float Lifetime
    {
        set
        {
            lifetime = value;
        }
    }


    public void StartBullet()
    {
        enable = true;
    }

    private void FixedUpdate()
    {
        if( enable )
        {
            // Inside FixedUpdate, Time.deltaTime returns the fixed step, so direction is in units
            // per second.
            transform.position += direction * Time.deltaTime;

            lifetime -= Time.deltaTime;

            if( lifetime <= 0 )
            {
                Destroy( gameObject );
            }
        }
    }

    private void OnTriggerEnter2D( Collider2D col )
    {
        if( col.GetComponent<PieceExplosion>() != null )
            return;
        
        if( realCollision )
        {
            bool hitEnv = col.tag == "Environment" || ( col.transform.parent != null && col.transform.parent.tag == "Environment" );

            if(!hitEnv && parentObstacle != col.gameObject && col.gameObject.layer == LayerMask.NameToLayer("ShadowLayer") )
                OnCrash();
        }

        else
        {
            if( col.gameObject.layer == LayerMask.NameToLayer( "ShadowLayer" ) )
            {
                parentObstacle = col.gameObject;
                realCollision = true;
            }
        }
    }

    private void OnCrash()
    {
        if( particlesAfterCrash != null )
        {
            var particles = Instantiate( particlesAfterCrash, transform.position, transform.rotation );
            particles.transform.parent = transform.parent;
        }

        Destroy( gameObject);
    }

    void OnDisable()
    {
        Destroy( gameObject );
    }
}
