using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Linq;
using System;

/// <summary>
/// Solo selector: a small saved main set plus an additional set drawn from explored sections,
/// rotated by distance and able to replay the section that ended the last run.
/// </summary>
public class TileSelectorSingle : TileSelector
{
    [Header("TileSelectorSingle")]
    [SerializeField]
    private int startSectionRangeToSelect = 12; //range of sections to put in main subset at startup

    [SerializeField]
    private int sectionsInMainSubset = 6; //way smaller amount (for single it should be around 5)

    [SerializeField]
    private int sectionsInAdditionalSubset = 8; //medium amount (for single it should be around 8)

    [SerializeField]
    private int maxDistanceWithTheSameSections = 10; //distance with the same subsets (for single it should be around 10)

    [SerializeField]
    private int numberOfSectionsToChange = 1; //ile sekcji ze zbioru głównego zmieniać na nowe

    private System.Random random;

    private List<GameObject> additionalTilesSubset;
    private bool isNewSectionInMainSet;
    private string lastKillingSectionName;
    private string lastKillingSectionNameCopy;

    protected override void Awake()
    {
        random = new System.Random();

        base.Awake();
    }

    protected override void Start()
    {
        base.Start();
    }

    public override void TurnOn()
    {
        // TurnOn may come again without a TurnOff (an offline room joined while single player is on).
        GameManager.OnSessionEnded -= ManageNewSection;
        GameManager.OnSessionEnded += ManageNewSection;

        base.TurnOn();
    }

    public override void TurnOff()
    {
        GameManager.OnSessionEnded -= ManageNewSection;

        base.TurnOff();
    }

    void NextDayFeature()
    {
        if (GAHelper.Instance.IsNextDay)
        {
            AddNewSections();
        }
    }

    protected override void OnSessionSummary()
    {
        // Counts down the saved distance; ManageNewSection rotates sections once it reaches zero
        // or below.
        PlayerPrefsAdapter.DistanceToNextSwitch -= SessionInfo.Instance.SessionDistance;
    }

    void RemoveKillers()
    {
        if (PlayerPrefsAdapter.KillersList != null)
        {
            if (mainTilesSubset != null)
            {
                foreach (var item in PlayerPrefsAdapter.KillersList)
                {
                    var index = mainTilesSubset.FindIndex(x => x.name == item);
                    if (index >= 0)
                    {
                        GetNewRandomSectionAt(index);
                        // The replaced section is moved to the end so that GetNextSectionImp can
                        // spawn it next through isNewSectionInMainSet.
                        mainTilesSubset = mainTilesSubset.MoveElement(index, mainTilesSubset.Count);
                    }
                }
            }
            // Cleared after processing so the same killers are not replaced again next restart.
            PlayerPrefsAdapter.KillersList = null;
        }
    }

    protected override void DestroyAllSections()
    {
        additionalTilesSubset = additionalTilesSubset.RemoveListWithDestroyObjects();
        base.DestroyAllSections();
    }

    ////////////////////////other methods/////////////////////

    private void ManageNewSection()
    {
        if (PlayerPrefsAdapter.DistanceToNextSwitch <= 0)
        {
            AddNewSections();
        }
    }

    private void AddNewSections()
    {
        PlayerPrefsAdapter.DistanceToNextSwitch = maxDistanceWithTheSameSections;

        ChooseNewSectionsInSubset();
    }

    #region addNewSections funtions
    private void ChooseNewSectionsInSubset()
    {
        // While undiscovered sections remain, only the oldest entries at the front are swapped for
        // unexplored ones; otherwise the whole main set is redrawn.
        if (PlayerPrefsAdapter.ExploredSections.Count < sectionPrefabs.Count)
        {
            for (int i = 0; i < numberOfSectionsToChange; i++)
            {
                GetNewRandomSectionAt(0);
                // Rotating the new section to the end keeps the oldest entry at index 0 for the
                // next swap.
                mainTilesSubset = mainTilesSubset.MoveElement(0, mainTilesSubset.Count);
            }
        }
        else
        {
            int index;
            for (int i = 0; i < sectionsInMainSubset; i++)
            {
                var newSectionName = string.Empty;
                do
                {
                    // Index 0 is skipped so the first section does not appear twice.
                    index = random.Next(FIRST_SECTION_OFFSET, sectionPrefabs.Count); //nie bierzemy tutaj pierwszej sekcji, żeby nie powtarzała się 2 razy
                    newSectionName = sectionPrefabs[index].name;
                }
                while (mainTilesSubset.Find(x => x.name == newSectionName) != null);

                // Always swaps slot 0, then moves the new section to the end, where UsedSections
                // appends its name, so the next old entry comes to the front.
                SwitchSectionInMainSet(0, index);
                mainTilesSubset = mainTilesSubset.MoveElement(0, mainTilesSubset.Count);
            }
        }
    }

    private void GetNewRandomSectionAt(int index)
    {
        int newSectionIndex = GetNewSectionIndex();
        SwitchSectionInMainSet(index, newSectionIndex);

        isNewSectionInMainSet = true;
    }

    /// <summary>
    /// UsedSections is kept parallel to mainTilesSubset: the new name is appended while the object
    /// is inserted at the same index, so every caller then moves the object to the end.
    /// </summary>
    private void SwitchSectionInMainSet(int indexToSwitch, int newSectionIndex)
    {
        var used = PlayerPrefsAdapter.UsedSections;

        used.RemoveAt(indexToSwitch);
        mainTilesSubset.RemoveAndDestroy(indexToSwitch);

        mainTilesSubset.Insert(indexToSwitch, InstantiateSection(sectionPrefabs[newSectionIndex]));
        used.Add(sectionPrefabs[newSectionIndex].name);

        PlayerPrefsAdapter.UsedSections = used;
    }

    private int GetNewSectionIndex()
    {
        var newSectionName = string.Empty;
        var index = 0;

        var list = PlayerPrefsAdapter.ExploredSections;
        // Only a section that can be drawn below counts as unexplored (not the starting range, nor an
        // explored name that is no longer a prefab).
        if (sectionPrefabs.Skip(sectionsInMainSubset).Any(x => list.Find(y => y.name == x.name) == null))
        {
            do
            {
                int start = sectionsInMainSubset; //sekcje ze zbioru glownego
                // Draws only from indices at or past sectionsInMainSubset, skipping the starting
                // range.
                index = random.Next(start, sectionPrefabs.Count); //ale nie te startowe, jezeli potem bedziemy chcieli odslonic startowe, to zmienimy start i wyslemy je na koniec zbioru glownego tak zeby wszystkie sie odkryly
                newSectionName = sectionPrefabs[index].name;
            }
            while (list.Find(x => x.name == newSectionName) != null);
            //w exploredSections nie mozemy znalezc nowo wylosowanej sekcji, bo chcemy zeby to byla sekcja ktora jeszcze nie byla znaleziona
        }
        else
        {
            // Nothing left to explore there: any section but the first one that is not in the main set.
            do
            {
                index = random.Next(FIRST_SECTION_OFFSET, sectionPrefabs.Count);
                newSectionName = sectionPrefabs[index].name;
            }
            while (mainTilesSubset.Find(x => x.name == newSectionName) != null);
        }

        return index;
    }
    #endregion

    public override void Restart()
    {
        wasSpawnedKillingSection = false;
        base.Restart();
    }

    protected override void RestartSections()
    {
        bool firstBuild = mainTilesSubset == null;
        base.RestartSections();

        // Null only before the first build, so the daily rotation check runs once per launch.
        if (firstBuild)
        {
            NextDayFeature();
        }

        RemoveKillers();
        additionalTilesSubset = additionalTilesSubset.RemoveListWithDestroyObjects();

        CreateAdditionalSections();
    }


    protected override void CreateMainSections()
    {
        mainTilesSubset = new List<GameObject>();

        List<string> used = PlayerPrefsAdapter.UsedSections;
        // An empty save seeds the main set from a fixed block of prefabs ending at
        // startSectionRangeToSelect.
        if (used == null || used.Count == 0)
        { //jeżeli nie ma w playerPrefsach sekcji, ustaw na początkowe
            used = new List<string>();

            for (int i = FIRST_SECTION_OFFSET + startSectionRangeToSelect - sectionsInMainSubset; i < FIRST_SECTION_OFFSET + startSectionRangeToSelect; i++)
            {
                mainTilesSubset.Add(InstantiateSection(sectionPrefabs[i]));
                used.Add(sectionPrefabs[i].name);
            }
            PlayerPrefsAdapter.UsedSections = used;
        }
        else
        {
            //robimy nową listę zeby dostosować listę do zmian w sekcjach, na wypadek gdybym usunął jakąś sekcję lub dodał jakąś.
            //chyba też żeby upewnić się że w liście nie będzie sekcji których nie ma już w prefabach

            List<string> newList = new List<string>();
            foreach (var item in used)
            {
                GameObject go = sectionPrefabs.Find(x => x.name == item);
                if (go != null)
                {
                    mainTilesSubset.Add(InstantiateSection(go));
                    newList.Add(go.name);
                }
            }

            //wyrównujemy jeżeli playerPrefsy miały połowę, albo więcej sekcji pustej listy 
            //dodajemy pasujące sekcje z nowej listy, na podstawie unikalnej nazwy
            int index = FIRST_SECTION_OFFSET;
            // Tops up from prefab order after index 0 when saved names were dropped or too few.
            while (mainTilesSubset.Count < sectionsInMainSubset && index < sectionPrefabs.Count)
            {
                if (mainTilesSubset.Find(x => x.name == sectionPrefabs[index].name) == null)
                {
                    mainTilesSubset.Add(InstantiateSection(sectionPrefabs[index]));
                    newList.Add(sectionPrefabs[index].name);
                }
                index++;
            }

            //zamknięcie na wypadek gdybyśmy dodali sekcje do listy i wyszła nam większa niż chcielibyśmy mieć
            if (mainTilesSubset.Count > sectionsInMainSubset)
            {
                // Trims from the end so the saved list and the instances shrink together.
                for (int i = mainTilesSubset.Count - 1; i >= sectionsInMainSubset; i--)
                {
                    Destroy(mainTilesSubset[i]);
                    mainTilesSubset.RemoveAt(i);
                    newList.RemoveAt(i);
                }
            }

            PlayerPrefsAdapter.UsedSections = newList;
        }

    }

    private void CreateAdditionalSections()
    {
        additionalTilesSubset = new List<GameObject>();

        var list = PlayerPrefsAdapter.ExploredSections;

        List<string> used = PlayerPrefsAdapter.UsedSections;

        // Until enough sections are explored, the additional set is filled from the starting range
        // minus anything already in the main set.
        if (list.Count <= sectionsInAdditionalSubset + sectionsInMainSubset)
        { //jeżeli sekcji jest mniej niż podzielenie eksplorowanych sekcji na 2 zakresy czyli startowe i te wylosowane na początku
            int index = FIRST_SECTION_OFFSET;
            for (int i = index; i < FIRST_SECTION_OFFSET + startSectionRangeToSelect; i++)
            {
                if (additionalTilesSubset.Count < sectionsInAdditionalSubset)
                {
                    if (mainTilesSubset.Find(x => x.name == sectionPrefabs[i].name) == null)
                    {
                        additionalTilesSubset.Add(InstantiateSection(sectionPrefabs[i]));
                    }
                }
            }
        }
        else
        {
            // Caps the draw at the explored sections the loop below accepts, so it can finish.
            int amount = Mathf.Clamp(sectionsInAdditionalSubset, 0, list.Count(x => sectionPrefabs.Find(y => y.name == x.name) != null && !used.Contains(x.name) && !x.name.Contains("start")));
            for (int i = 0; i < amount; i++)

            {
                int newIndex = 0;

                GameObject prefab = null;
                do
                {
                    //chcemy losować tylko spośród eksploroanych
                    newIndex = random.Next(0, list.Count);
                    var sectionName = list[newIndex].name;
                    prefab = sectionPrefabs.Find(x => x.name == sectionName);
                }
                while (prefab == null
                || additionalTilesSubset.Find(x => x.name == prefab.name) != null
                || used.Find(x => x == prefab.name) != null //żeby nie dodawać tych, które są w main set
                || prefab.name.Contains("start"));

                additionalTilesSubset.Add(InstantiateSection(prefab));
            }
        }
    }

    /// <summary>
    /// Records which list the section came from, unlike the base overload.
    /// </summary>
    private GameObject AddToQueue(int index, List<GameObject> list)
    {
        GameObject result = list[index];
        TileQueue q = new TileQueue();
        q.tile = result;
        q.list = list;
        queue.Add(q);

        return result;
    }

    #region godlike section spawning
    //just for godlike section spawning
    public override GameObject GetFirstSection()
    {
        CheckLastKillingSecition();

        return base.GetFirstSection();
    }

    private void CheckLastKillingSecition()
    {
        var newSectionName = SessionInfo.Instance.LastSectionName;
        // A repeated name clears the replay, so the same killing section is replayed at most once
        // in a row.
        lastKillingSectionName = lastKillingSectionName == newSectionName ? null : newSectionName;

        if (lastKillingSectionName != null)
        {
            // Start sections are never replayed.
            if (!lastKillingSectionName.Contains("start"))
            {
                lastKillingSectionNameCopy = lastKillingSectionName;

            }
            else
            {
                lastKillingSectionName = null;
                lastKillingSectionNameCopy = null;
            }
        }
    }

    protected override GameObject GetNextSectionImp()
    {
        var godlikeSection = TryGetLastKillingSection();

        int index = 0;
        List<GameObject> list = null;
        if (!isNewSectionInMainSet)
        {
            if (godlikeSection == null)
            {
                float value = (float)random.NextDouble();
                // Even odds between main and additional sets each pick.
                list = value < 0.5f ? mainTilesSubset : additionalTilesSubset;

                string sectionName = null;
                do
                {
                    index = random.Next(0, list.Count);
                    sectionName = list[index].name;
                }
                while (queue.Find(x => x.tile.name == sectionName) != null
                || ((sectionName == lastKillingSectionNameCopy) && isFirstSection));
            }
        }
        else
        {
            // A freshly swapped-in section is spawned immediately from the end of the main set.
            index = mainTilesSubset.Count - 1;
            list = mainTilesSubset;
        }

        if (godlikeSection == null || isNewSectionInMainSet)
        {
            godlikeSection = AddToQueue(index, list);
            isNewSectionInMainSet = false;
        }
        else
        {
            godlikeSection = AddToQueue(godlikeSection);
        }

        return godlikeSection;
    }

    bool wasSpawnedKillingSection = false;

    private GameObject TryGetLastKillingSection()
    {
        if (lastKillingSectionName != null && !wasSpawnedKillingSection)
        {
            var result = mainTilesSubset.Find(x => x.name.Equals(lastKillingSectionName));
            if (result == null)
            {
                result = additionalTilesSubset.Find(x => x.name.Equals(lastKillingSectionName));
                if (result == null)
                {
                    // Missing from both sets, the killer replaces the first additional section so
                    // the list size stays fixed.
                    result = InstantiateSection(sectionPrefabs.Find(x => x.name == lastKillingSectionName));
                    additionalTilesSubset.RemoveAndDestroy(0);
                    additionalTilesSubset.Insert(0, result);
                }
            }

            // Ensures the replay happens only once per restart.
            wasSpawnedKillingSection = true;

            return result;
        }
        return null;
    }
    #endregion
}
