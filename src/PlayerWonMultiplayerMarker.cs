/*
 * Celebration marker. On each enable it spawns an optional marker object and flies bonus coins
 * from spawnPlace to their holders over animationDuration. The coins' colliders stay off until the
 * coins arrive. While enabled it listens to GameManager.OnSessionEnded and destroys itself when
 * the session ends. OnDestroy then removes the marker and coins it spawned.
 */
using System;
using UnityEngine;
using System.Collections;

public class PlayerWonMultiplayerMarker : MonoBehaviour
{
    
    [SerializeField]
    GameObject newSectionExploredMarkerPrefab;
    [SerializeField]
    GameObject[] bonusCoinHolders;
    [SerializeField]
    GameObject spawnPlace;
    [SerializeField]
    float animationDuration;

    GameObject[] bonusCoins;

    GameObject newSectionExploredMarker;

    void OnEnable()
    {
        // Subscribed only while enabled, so a disabled marker is not removed by a session end.
        GameManager.OnSessionEnded += Remove;

        if (newSectionExploredMarkerPrefab != null)
        {
            newSectionExploredMarker = Instantiate(newSectionExploredMarkerPrefab, spawnPlace.transform.position, transform.rotation);
            newSectionExploredMarker.transform.SetZToTransformPosition(GlobalSettings.ZPositions.ExploredMarker);
            newSectionExploredMarker.transform.parent = transform;
        }

        StartCoroutine(newAreaExploredAnimation());
    }

    void OnDisable()
    {
        GameManager.OnSessionEnded -= Remove;
    }

    void OnDestroy()
    {
        if (newSectionExploredMarker != null)
        {
            Destroy(newSectionExploredMarker);

            newSectionExploredMarker = null;
        }

        if (bonusCoins != null)
        {
            foreach (var coin in bonusCoins)
            {
                Destroy(coin);
            }
            bonusCoins = null;
        }
    }

    IEnumerator newAreaExploredAnimation()
    {
        // Only the first limit slots get coins; the others stay null.
        bonusCoins = new GameObject[bonusCoinHolders.Length];

        var limit = getLimit();

        for (int i = 0; i < limit; i++)
        {
            bonusCoins[i] = Instantiate(PrefabReferences.Instance.CoinPrefab);
           

            bonusCoins[i].transform.position = spawnPlace.transform.position;

            // Turned off so the coin cannot be collected in flight; turned back on after the loop.
            bonusCoins[i].GetComponent<Collider2D>().enabled = false;

            bonusCoins[i].transform.SetZToTransformPosition(GlobalSettings.ZPositions.Coin);

            // Parenting makes the coin follow its holder after arrival, while the loop below still
            // sets its world position every frame.
            bonusCoins[i].transform.parent = bonusCoinHolders[i].transform;
        }

        var time = 0F;

        while (time < animationDuration)
        {
            // Time advances before positions are set, so the final frame already uses t of at
            // least 1: with a duration of 0.5 and 0.2 s frames, t goes 0.4, 0.8, 1.2.
            time += Time.deltaTime;

            // From the spawn place to the holder in animationDuration; Lerp stops at the holder.
            for (int i = 0; i < limit; i++)
            {
                bonusCoins[i].transform.position = Vector3.Lerp(spawnPlace.transform.position, bonusCoinHolders[i].transform.position, time / animationDuration);
            }

            yield return null;
        }

        for (int i = 0; i < limit; i++)
        {
            bonusCoins[i].GetComponent<Collider2D>().enabled = true;
        }
    }

    int getLimit()
    {
        // Uses the smaller of the configured count and the number of holders.
        if (GlobalSettings.CoinsInPlayerWonMultiplayerMarker < bonusCoinHolders.Length)
            return GlobalSettings.CoinsInPlayerWonMultiplayerMarker;

        return bonusCoinHolders.Length;
    }

    private void Remove()
    {
        // Unity's Equals override treats a destroyed object as equal to null, so this returns when
        // the object is already gone.
        if (gameObject.Equals(null))
            return;

        Destroy(gameObject);
    }
}
