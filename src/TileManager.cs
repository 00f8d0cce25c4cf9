/*
 * Streams tiles upward as the camera climbs. When the camera's bottom edge comes within 80 units
 * of levelHigh, it takes the next section from the TileSelector and places its lower-left corner
 * at levelHigh, beside the previous tile. It then spawns decorations and environment effects,
 * numbers distance markers and raises levelHigh by the tile's length. The oldest tile is retired
 * once it falls 80 units below the camera. Test mode instead lays out fixed prefabs once and skips
 * streaming.
 */
using UnityEngine;
using System.Collections.Generic;

public class TileManager : MonoBehaviour 
{
	[SerializeField] private TileSelector tileSelector;
	
	public Camera mainCamera;
	public PatternManager patternManager;
	
	[Header("TESTING")]
	[SerializeField]private bool test;
	[SerializeField] private GameObject[] testSectionsPrefabs;
	private GameObject[] testSections;
	
	[SerializeField]private float tunnelWidth = 33.0f;
	[SerializeField]private int distanceMarkerOffset = 3;
	[SerializeField][Range(0,1)] private float decorationsFrequency = 0.4f;
    private int currentDistanceMarkerOffset = 1;
	private int distanceMarkerNumber = 1;
	private float levelHigh;
	private Tile latestTile;
	private List<Tile> activeTiles;
    private EnvironmentEffectsManager environmentEffectsManager;

    void Awake()
    {
        activeTiles = new List<Tile>();
        environmentEffectsManager = GetComponent<EnvironmentEffectsManager>();
        // Removed again in OnDestroy, so the static event does not call a destroyed manager.
        GameManager.OnAvatarChanged += Restart;
    }

    void OnDestroy()
    {
        GameManager.OnAvatarChanged -= Restart;
    }
	
	void Start()
	{
		if(test)
		{
			restartTest();
			tileSelector.enabled=false;
			return;
		}
	}
	
	void Update()
	{
		if(!test)
		{
			ManageSpawning();
			// At least one tile is always kept, so the newest tile is never retired.
			if(activeTiles.Count> 1)
				ManageDeativate();
		}
	}
	
	/// <summary>
	/// Restart this instance - avatar is set.
	/// </summary>
	public void Restart()
	{
		foreach(Tile tile in activeTiles)
		{
			if(tile != null)
				ActivateTile(tile.gameObject,false);
		}
		
		activeTiles.Clear();
		patternManager.ResetPatternsPosition();
		
		if(!test)
		{
			tileSelector.Restart();
		}
		
		levelHigh = 0;
        currentDistanceMarkerOffset = 1;
		distanceMarkerNumber = 1;
		// A null latestTile makes the next ManageSpawning call SpawnFirst, and the tile is placed
		// from x = 0 and height 0.
		latestTile = null;
	}
	
	///TEST///
	private void restartTest()
	{
		if(testSections == null)
		{
			testSections= new GameObject[testSectionsPrefabs.Length];
			for(int i=0; i<testSectionsPrefabs.Length; i++)
			{
				testSections[i] = Instantiate(testSectionsPrefabs[i]);
			}
		}
		
		// Test tiles start stacking at height 20 and are laid out once, not streamed.
		levelHigh = 20;
		foreach(GameObject testSecion in testSections)
		{
			CreateTestTile(testSecion);
		}
	}
	
	private void SpawnFirst()
	{
		CreateTile(true);
	}
	
	private void SpawnNext()
	{
		CreateTile(false);
	}
	///TEST///
	
	private void ManageSpawning()
	{
		// Spawns at most one tile per frame; a fast camera catches up over several frames.
		if(mainCamera.ViewportToWorldPoint(new Vector3(0,0,mainCamera.nearClipPlane)).y + 80 > levelHigh)
		{
			if(latestTile == null)
				SpawnFirst();
			else
				SpawnNext();
		}
	}
	
	private void ManageDeativate()
	{
		Vector3 downCameraPosition = mainCamera.ViewportToWorldPoint(new Vector3(0,0,mainCamera.nearClipPlane));
		// Treats transform y plus half the length as the tile's top edge; once the camera's bottom
		// is 80 units above it, the oldest tile goes.
		if(downCameraPosition.y - 80 > activeTiles[0].GetLength()/2+activeTiles[0].transform.position.y)
		{
			ActivateTile(activeTiles[0].gameObject,false);
			activeTiles.RemoveAt(0);
		}
	}
	
	private void CreateTile(bool isFirst)
	{
		GameObject tile = isFirst ? tileSelector.GetFirstSection() : tileSelector.GetNextSection();
		float lastSectionRightUpX = 0;
		
		if(latestTile != null)
		{
			 // Read before latestTile is replaced, since the new tile is placed from the previous
			 // tile's UpRight corner.
			 lastSectionRightUpX = latestTile.UpRight.position.x;
		}
		latestTile = tile.GetComponent<Tile>();
		// Placement must come before IncreaseLevelHigh, because SetTilePos uses the current
		// levelHigh as the new tile's bottom.
		SetTilePos(lastSectionRightUpX);
        // Decoration obstacles are toggled only in Photon offline mode.
        if (PhotonNetwork.offlineMode)
        {
            latestTile.SpawnDecorationObstacles(decorationsFrequency);
        }
        // Needs the effect list to be set on EnvironmentEffectsManager already.
        environmentEffectsManager.spawnEnvironmnetEffectsAt(latestTile);

        if(!isFirst)
		{
			ManageDistanceMarkers();
		}
		
		IncreaseLevelHigh();
		ActivateTile(tile,true);
		activeTiles.Add(latestTile);
	}
	
	///TEST///
	private void CreateTestTile(GameObject tile)
	{
		float lastSectionRightUpX = 0;
		
		if(latestTile!=null)
		{
			 lastSectionRightUpX = latestTile.UpRight.position.x;
		}
		
		latestTile = tile.GetComponent<Tile>();
		
		SetTilePos(lastSectionRightUpX);
        environmentEffectsManager.spawnEnvironmnetEffectsAt(latestTile);
		IncreaseLevelHigh();
		ActivateTile(tile,true);
	}
	
	private void ManageDistanceMarkers()
	{
		int markersCount = latestTile.MarkersCount;
		
		// Trace with distanceMarkerOffset 3, a running offset of 1 and 5 markers: markers 1 and 4
		// get numbers n and n+1 and the offset reaches 7. Then 7 - 5 = 2, so the next tile starts
		// at its marker 2, keeping a spacing of 3 across the seam.
		while(markersCount>=currentDistanceMarkerOffset)
		{
			latestTile.ActivateDistanceMarker(currentDistanceMarkerOffset, distanceMarkerNumber);
			distanceMarkerNumber++;
			currentDistanceMarkerOffset += distanceMarkerOffset;
		}
		currentDistanceMarkerOffset -= markersCount;
        currentDistanceMarkerOffset = Mathf.Abs(currentDistanceMarkerOffset);
    }

    void SetTilePos(float lastSectionRightUPCornerX)
	{
		Vector3 downLeftPosition = new Vector3();
		downLeftPosition.y = levelHigh + latestTile.GetLength()/2;
		downLeftPosition.x = lastSectionRightUPCornerX - tunnelWidth/2;
		latestTile.SetPosition(downLeftPosition, tunnelWidth);
	}
	
	void IncreaseLevelHigh()
	{
		levelHigh += latestTile.GetLength();
	}

	void ActivateTile(GameObject tile, bool state)
	{
        if (tile == null)
            return;

        tile.SetActive(state);           
       
        if (state)
		{
			// Both holders come from the current tileSelector, so after ChangeTileSelector tiles
			// go to the new selector's holders.
			tile.transform.parent = tileSelector.activeTilesHolder;
		}
		else
		{
			tile.transform.parent = tileSelector.tilesHolder;
		}
	}
	
	public void ChangeTileSelector(TileSelector newTileSelector)
	{
		tileSelector = newTileSelector;
	}
	
}
