/*
 * Base for choosing which section prefab comes next; subclasses supply CreateMainSections and
 * GetNextSectionImp. TurnOn subscribes to save, session and death events and then restarts;
 * TurnOff unsubscribes and destroys the section pool. A short queue records recently handed-out
 * sections, and GetNextSection trims it from the oldest end. The explored share of sections is
 * published as a whole percent in GlobalSettings.
 */
using UnityEngine;
using System.Collections.Generic;

public class TileSelector : MonoBehaviour
{
	protected const int FIRST_SECTION_OFFSET = 1;

	[SerializeField]
	public Transform tilesHolder, activeTilesHolder;

	[SerializeField]
	public List<GameObject> sectionPrefabs;

	protected List<GameObject> mainTilesSubset;
	protected List<TileQueue> queue;
	private GameObject firstTile;

	[SerializeField]
	private int tileWaitTimeInQueue = 4;

	protected bool restartSubset;
	
	protected bool isFirstSection = true;

	protected virtual void Awake()
	{
		// Truncated to a whole percent: 3 explored out of 12 prefabs gives 0.25, stored as 25.
		float exploredPercent = (float)PlayerPrefsAdapter.ExploredSections.Count / sectionPrefabs.Count;
		GlobalSettings.WorldExpolored = (int)(exploredPercent * 100);	
	}

	protected virtual void Start () 
	{
	}

	void OnDestroy()
	{
		// A selector still on would stay on the static events after its scene is gone.
		TurnOff();
	}

	void OnNewSaveLoaded()
	{
		RefreshWorldExploredInfo();
		// Defers the rebuild to the next Restart, which destroys the pool before sections are
		// recreated.
		restartSubset = true;
	}

	protected virtual void OnSessionSummary()
	{
	}
	
	protected virtual void DestroyAllSections()
	{
		mainTilesSubset = CommonMethods.RemoveListWithDestroyObjects(mainTilesSubset);	
		ClearQueue();
	}
	
	void ClearQueue()
	{
		if(queue != null)
		{
			foreach(TileQueue tileQueue in queue)
			{
				// Unlike RemoveFromQueue, this destroys the queued GameObjects too.
				Destroy( tileQueue.tile);
			}
			queue.Clear();
			queue = null;
		}
	}

    public void RefreshWorldExploredInfo()
    {
        float exploredPercent = (float)PlayerPrefsAdapter.ExploredSections.Count / sectionPrefabs.Count;
		GlobalSettings.WorldExpolored = (int)(exploredPercent * 100);	
    }
	
	public virtual void Restart()
	{
		if(restartSubset)
		{
			DestroyAllSections();
			restartSubset = false;
		}
			
		isFirstSection = true;
		ClearSession();
		RestartSections();
	}

	protected virtual void RestartSections()
	{
		// Rebuilds only when the pool is null, so a Restart without restartSubset reuses the
		// existing sections and queue.
		if(mainTilesSubset == null)
		{
			CreateMainSections();
			queue = new List<TileQueue>();
		}
	}
	
	protected virtual void CreateMainSections()
	{
	}
	
	void ClearSession()
	{
		if(queue != null)
		{
			while(queue.Count> 0)
			{
				// RemoveFromQueue drops entries without destroying their tiles.
				RemoveFromQueue(0);
			}
		}
	}

	protected GameObject AddToQueue(GameObject tile)
	{
		TileQueue tileToQueue = new TileQueue();
		
		tileToQueue.tile = tile;
		tileToQueue.list = null;
		
		queue.Add(tileToQueue);

		return tile;
	}

	protected void RemoveFromQueue(int index)
	{
		queue.RemoveAt(index);
	}

	protected void ActivateTile(GameObject tile, bool state)
	{
		if(tile == null)
			return;
		tile.SetActive(state);
		if(!state)
		{
			tile.transform.parent = tilesHolder;
		}
	}

	public void SetFirstTile(GameObject firstTileInstance)
	{
		firstTile = firstTileInstance;
	}
	
	/// <summary>
	/// Gets the first section, we need to place it at the beginning.
	/// </summary>
	/// <returns>The first section.</returns>
	public virtual GameObject GetFirstSection()
	{
		if(firstTile == null){
			// Created once from the first prefab and reused on every restart until SetFirstTile
			// replaces it.
			firstTile = InstantiateSection(sectionPrefabs[0]);
		}
		return firstTile;
	}
	
	/// <summary>
	/// This method selects next section we need to visualize and manage creation of the section.
	/// Don't create section.
	/// </summary>
	/// <returns>The next section.</returns>
	public GameObject GetNextSection()
	{
		GameObject nextSectionToVisualize = GetNextSectionImp();
		isFirstSection = false;
		
		ManageSectionsQueue();
		
		return nextSectionToVisualize;
	}

	protected virtual GameObject GetNextSectionImp()
	{
		return null;
	}

	private void ManageSectionsQueue()
	{
		// Drops one oldest entry per call, so the queue holds at most tileWaitTimeInQueue entries
		// only while at most one is added per call.
		if(queue.Count> tileWaitTimeInQueue)
		{
			RemoveFromQueue(0);
		}
	}

	protected GameObject InstantiateSection(GameObject prefab)
	{
		GameObject tile = Instantiate(prefab);
		// Unity appends "(Clone)", seven characters, to instantiated names; cutting them restores
		// the prefab name.
		tile.name = tile.name.Substring(0,(tile.name.Length-7));// remove (clone)
		tile.transform.parent = tilesHolder;
		// New sections start inactive under tilesHolder until TileManager activates them.
		ActivateTile(tile,false);
		return tile;
	}
	
	public virtual void TurnOn()
	{
		SaveLoadManager.OnNewSaveLoaded += OnNewSaveLoaded;
		GameManager.OnSessionSummary += OnSessionSummary;
		GameManager.OnPlayerDied += RefreshWorldExploredInfo;
       
		Restart();
	}

	public virtual void TurnOff()
	{
		// Removing a handler that was never added does nothing in C#, so TurnOff also works on a
		// selector that was never turned on.
		SaveLoadManager.OnNewSaveLoaded -= OnNewSaveLoaded;
		GameManager.OnSessionSummary -= OnSessionSummary;
		GameManager.OnPlayerDied -= RefreshWorldExploredInfo;
		DestroyAllSections();
	}
	
	protected class TileQueue
	{
		public GameObject tile;
		public List<GameObject> list;
	}
}
