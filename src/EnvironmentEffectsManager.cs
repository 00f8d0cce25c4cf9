/*
 * Spawns decorative environment prefabs on a tile's spawn points, choosing from an effect list set
 * for the current avatar. SetEnvironmentEffectsList must run before spawnEnvironmnetEffectsAt,
 * because spawning filters that list. Each point rolls on its own: it needs an effect whose kind
 * matches its EnvironmentEffect, must pass the chance check, and then gets one matching prefab
 * picked uniformly.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class EnvironmentEffectsManager : MonoBehaviour
{
    /// <summary>
    /// Chance per spawn point, checked only when a matching effect exists. At 0.6, a roll below 0.6
    /// spawns, so about six points in ten get an effect.
    /// </summary>
    [SerializeField]
    [Range(0, 1)]
    private float enviroEffectChance = 0.6f;

    private List<AvatarEnvironment.EnvironmentEffect> currentAvatarEnvironmentEffects;
    
    public void spawnEnvironmnetEffectsAt(Tile tile)
    {
        List<EnvironmentSpawnPoint> environmentSpawnPoints = tile.GetEnvironmentSpawnPoints();
        
        foreach (EnvironmentSpawnPoint environmentSpawnPoint in environmentSpawnPoints)
        {
            List<AvatarEnvironment.EnvironmentEffect> effectsOfGivenKind = 
                currentAvatarEnvironmentEffects.FindAll(x => x.effectEnum == environmentSpawnPoint.EnvironmentEffect);
            if (effectsOfGivenKind != null && effectsOfGivenKind.Count > 0 && UnityEngine.Random.Range(0.0f, 1.0f) < enviroEffectChance)
            {
                // Integer Random.Range excludes its upper bound, so with three matches randomInt
                // is 0, 1 or 2.
                int randomInt = UnityEngine.Random.Range(0, effectsOfGivenKind.Count);
                environmentSpawnPoint.Spawn(effectsOfGivenKind[randomInt].prefab);
            }
        }
    }

    public void SetEnvironmentEffectsList(List<AvatarEnvironment.EnvironmentEffect> environmentEffets)
    {
        this.currentAvatarEnvironmentEffects = environmentEffets;
    }
}
