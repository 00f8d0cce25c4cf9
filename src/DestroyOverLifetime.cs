/*
 * Destroys the object once its particle system's start lifetime has passed, or earlier if it is
 * disabled.
 */
using UnityEngine;

public class DestroyOverLifetime : DestroyOnDisable
{
    void Awake()
    {
        ParticleSystem particleSys = GetComponent<ParticleSystem>();
        float lifetime = particleSys.startLifetime;
        // Invoke finds the method by name, so renaming OnDisable silently stops the timed destroy.
        Invoke("OnDisable", lifetime);
    }

    void OnDisable()
    {
        Destroy(gameObject);
    }
}
