/*
 * After the base spawn, sets the particle start lifetime on the new object if it has a
 * ParticleSystem; objects without one stay as spawned.
 */
using UnityEngine;

public class FallingEnvironmentSpawnPoint : EnvironmentSpawnPoint
{
    [SerializeField]
    private float startLifetime = 3;

    public override void Spawn(GameObject prefab)
    {
        base.Spawn(prefab);

        ParticleSystem particleSystem = environmentObject.GetComponent<ParticleSystem>();
        if (particleSystem != null)
        {
            particleSystem.startLifetime = startLifetime;
        }
    }
}
