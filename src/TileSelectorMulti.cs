/*
 * Multiplayer selector that draws sections from a random source. Restart reseeds that source with
 * a shared seed, so players with the same seed draw the same sequence. Restart destroys the old
 * sections, reseeds, and then runs the base restart.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class TileSelectorMulti : TileSelector
{
    [Header("TileSelectorMulti")]
    [SerializeField]
    private int sectionsInMainSubset = 20;

    private System.Random random;
    private int seed;

    protected override void Awake()
    {
        // The source is unseeded until the first Restart, and SetSeed only stores the seed for
        // that Restart.
        random = new System.Random();
        base.Awake();
    }

    public override void Restart()
    {
        DestroyAllSections();
        random = new System.Random(seed); //żeby liczby losowe były takie same dla każdego gracza
        base.Restart();
    }

    public void SetSeed(int seed)
    {
        this.seed = seed;
    }

    protected override void CreateMainSections()
    {
        mainTilesSubset = new List<GameObject>();

        int index;
        while (mainTilesSubset.Count < sectionsInMainSubset)
        {

            // The upper bound of Next is exclusive, and prefabs before FIRST_SECTION_OFFSET are
            // never drawn. A name already in the subset is drawn again until sectionsInMainSubset
            // distinct prefabs are held.
            index = random.Next(FIRST_SECTION_OFFSET, sectionPrefabs.Count);
            if (mainTilesSubset.Find(x => x.name == sectionPrefabs[index].name) == null)
            {
                mainTilesSubset.Add(InstantiateSection(sectionPrefabs[index]));
            }
        }
    }

    protected override GameObject GetNextSectionImp()
    {
        int index = 0;
        string sectionName;
        do
        {
            // The result is an existing subset instance rather than a new copy, and a name already
            // in the queue is drawn again.
            index = random.Next(0, mainTilesSubset.Count);
            sectionName = mainTilesSubset[index].name;
        }
        while (queue.Find(x => x.tile.name == sectionName) != null);

        GameObject newSection = mainTilesSubset[index];
        AddToQueue(newSection);


        return newSection;
    }
}
