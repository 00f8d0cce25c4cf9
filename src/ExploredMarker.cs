/*
 * Tracks how often the player passes through each level section in offline play. SectionPrefsInfo
 * holds a per-section visit counter and death count, stored in
 * PlayerPrefsAdapter.ExploredSections. ExploredMarker finds or creates that record when a
 * PlayerLife enters its trigger, bumps the counter once per enable and records the last section
 * name. On a first visit, if OnEnable spawned a new-area marker, it plays a sound and flies bonus
 * coins from spawnPlace to their holders. OnDisable destroys the marker and the coins so the next
 * enable starts fresh.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Collections;

[Serializable]
public class SectionPrefsInfo{
    const int COUNTER_RESTART_VALUE = 6;
    
    public string name;
    int counter;
    public int deaths;

    public SectionPrefsInfo()
    {
        name = "Unnamed";
        counter = 0;
        deaths = 0;
    }

    public int Counter
    {
        get { return counter; }
        set
        {
            counter = value;

            // Every sixth count closes a window. Deaths are divided by 5, and a result of at least
            // 0.9 adds the section name to KillersList: 5 deaths qualify, 4 give 0.8 and do not.
            // The counter then restarts at 1 and deaths at 0.
            if(counter >= COUNTER_RESTART_VALUE)
            {
                if(Mathf.Clamp01(deaths / (float)(COUNTER_RESTART_VALUE - 1)) >= 0.9f)
                {
                    // A null KillersList is replaced by a new list before the name is added.
                    if (PlayerPrefsAdapter.KillersList == null)
                    {
                        PlayerPrefsAdapter.KillersList = new List<string>();
                    }
                    PlayerPrefsAdapter.KillersList.Add(this.name);
                }
                
                counter = 1;
                deaths = 0;
            }
        }
    }

}

public class ExploredMarker : MonoBehaviour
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

    SectionPrefsInfo sectionPrefsInfo;
    GameObject newSectionExploredMarker;

    bool enable = true;

    void Start()
    {
        // Online, the marker is destroyed before any record lookup.
        if (false == PhotonNetwork.offlineMode)
        {
            Destroy(gameObject);
            return;
        }

        var values = PlayerPrefsAdapter.ExploredSections;

        // Sections are matched by the parent object's name. Find returns null for a section with
        // no record, and OnEnable and the trigger treat that null as a first visit.
        sectionPrefsInfo = values.Find(x => x.name == transform.parent.name);
    }

    void OnTriggerEnter2D(Collider2D col)
    {
        // Limits counting to one player entry per enable; OnEnable sets the flag back to true.
        if (!enable)
            return;

        if (col.GetComponent<PlayerLife>() != null)
        {
            Tile tile = GetComponentInParent<Tile>();
            PrefabReferences.Instance.CameraForwardMover.setNewOffset(tile.cameraZoffset);
            // First visit: a new record is created, appended, and the list is written back through
            // the ExploredSections setter.
            if (sectionPrefsInfo == null)
            {
                var values = PlayerPrefsAdapter.ExploredSections;
                sectionPrefsInfo = new SectionPrefsInfo();
                sectionPrefsInfo.name = transform.parent.name;
                values.Add(sectionPrefsInfo);
                PlayerPrefsAdapter.ExploredSections = values;

                // The animation runs only if OnEnable created the marker, which it does only when
                // no record existed at enable time.
                if (newSectionExploredMarker != null)
                {
                    SoundManager.Instance.PlayNewArea();
                    StartCoroutine(newAreaExploredAnimation());
                }
            }

            // The Counter setter may close the window and restart it, as described in
            // SectionPrefsInfo.Counter.
            sectionPrefsInfo.Counter += 1;

            SessionInfo.Instance.LastSectionName = transform.parent.name;

            enable = false;
        }
    }

    IEnumerator newAreaExploredAnimation()
    {
        // The array has one slot per holder, but only the first limit slots are filled; the rest
        // stay null.
        bonusCoins = new GameObject[bonusCoinHolders.Length] ;

        var limit = getLimit();

        for (int i = 0; i < limit; i++)
        {
            bonusCoins[i] = Instantiate(PrefabReferences.Instance.CoinPrefab);
            var rigidbody = bonusCoins[i].AddComponent<Rigidbody2D>();
            // Kinematic, so physics does not move the coin; the loop below sets its position
            // directly.
            rigidbody.isKinematic = true;
            bonusCoins[i].transform.parent = bonusCoinHolders[i].transform;
            rigidbody.position = spawnPlace.transform.position;
        }

        var time = 0F;

        while (time < animationDuration)
        {
            for (int i = 0; i < limit; i++)
            {
                var rigidbody = bonusCoins[i].GetComponent<Rigidbody2D>();
                // Each frame moves the coin by a fraction deltaTime/animationDuration of its
                // remaining distance, so it eases toward the holder.
                rigidbody.position = Vector3.Lerp(rigidbody.position, bonusCoinHolders[i].transform.position, (1 / animationDuration * Time.deltaTime));
            }

            time += Time.deltaTime;
            yield return null;
        }
    }

    int getLimit()
    {
        // Uses the smaller of the configured coin count and the number of holders, so indexing
        // stays within bonusCoinHolders.
        if (GlobalSettings.CoinsInExploredMarker < bonusCoinHolders.Length)
            return GlobalSettings.CoinsInExploredMarker;

        return bonusCoinHolders.Length;
    }

    void OnEnable()
    {
        // On first activation OnEnable runs before Start, so Start is called here to load the
        // record before deciding whether to show the marker. Unity still calls Start afterwards.
        if (sectionPrefsInfo == null)
            Start();

        // The new-area marker appears only for sections with no stored record.
        if(sectionPrefsInfo == null && newSectionExploredMarkerPrefab != null)
        {
            newSectionExploredMarker = Instantiate(newSectionExploredMarkerPrefab, spawnPlace.transform.position, transform.rotation);
            newSectionExploredMarker.transform.SetZToTransformPosition(GlobalSettings.ZPositions.ExploredMarker);
            newSectionExploredMarker.transform.parent = transform;
        }

        enable = true;
    }

    /// <summary>
    /// Removes spawned objects so a later enable creates them again.
    /// </summary>
    void OnDisable()
    {
        if(newSectionExploredMarker != null)
        {
            Destroy(newSectionExploredMarker);

            newSectionExploredMarker = null;
        }

        if(bonusCoins != null)
        {
            foreach (var coin in bonusCoins)
            {
                Destroy(coin);
            }
            bonusCoins = null;
        }
    }


}
