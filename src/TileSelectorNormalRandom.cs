/*
 * Picks each next section at random from all prefabs from FIRST_SECTION_OFFSET on, skipping names
 * already queued, and instantiates a fresh copy each time. Restart destroys the sections and
 * empties both lists before running the base restart.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class TileSelectorNormalRandom : TileSelector
{
    [Header("TileSelectorNormalRandom")]

    private System.Random random;
    protected override void Awake()
    {
        random = new System.Random();
        base.Awake();
    }

    public override void Restart()
    {
        DestroyAllSections();
        mainTilesSubset = new List<GameObject>();
        queue = new List<TileQueue>();

        base.Restart();
    }

    protected override GameObject GetNextSectionImp()
    {
        int index = 0;
        string sectionName = string.Empty;
        do
        {
            index = random.Next(FIRST_SECTION_OFFSET, sectionPrefabs.Count);
            sectionName = sectionPrefabs[index].name;
        }
        while (queue.Find(x => x.tile.name == sectionName) != null);

        GameObject newSection = InstantiateSection(sectionPrefabs[index]);
        // Each call adds its new section here, so the list grows until Restart replaces it.
        mainTilesSubset.Add(newSection);
        AddToQueue(newSection);

        return newSection;
    }
}
