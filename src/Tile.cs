/*
 * A level section that knows its bounds through the DownLeft and UpRight corner transforms. Awake
 * gathers spawn points and distance markers from their holder children and caches one material per
 * MeshCreator obstacle. TileManager then moves it with SetPosition, which also sets obstacle
 * texture offsets from world position. TileManager may also toggle its decorations and light up
 * its distance markers.
 */
using UnityEngine;
using System.Collections.Generic;

public class Tile : MonoBehaviour 
{
	private int markersCount;
    private MeshCreator[] obstacles;
	private Material[] materials;
	public float cameraZoffset;

	public Transform DownLeft;
	public Transform UpRight;
    [SerializeField] private GameObject DecorationObstaclesHolder;
    [SerializeField] private List<GameObject> distanceMarkers;
    [SerializeField] private Transform distanceMarkersHolder;
    [SerializeField] private List<EnvironmentSpawnPoint> environmentEffectsSpawnPoints;
    [SerializeField] private Transform environmentSpawnPoinsHolder;
	public float difficulty = 5.0f;
	
	public float Difficulty{get{return difficulty;} set{difficulty = value;}}

    public int MarkersCount
    {
        get { return markersCount; }
    }

    void Awake()
    {
        // When a holder is assigned, its children replace the inspector list; children without an
        // EnvironmentSpawnPoint are skipped.
        if (environmentSpawnPoinsHolder != null)
        {
            environmentEffectsSpawnPoints = new List<EnvironmentSpawnPoint>();
            for (int i = 0; i < environmentSpawnPoinsHolder.childCount; i++)
            {
                EnvironmentSpawnPoint envSpawnPoint = environmentSpawnPoinsHolder.GetChild(i).GetComponent<EnvironmentSpawnPoint>();
                if (envSpawnPoint != null)
                {
                    environmentEffectsSpawnPoints.Add(envSpawnPoint);
                }
            }
        }
        
        if(distanceMarkersHolder != null)
        {
            distanceMarkers = new List<GameObject>();
            for (int i = 0; i < distanceMarkersHolder.childCount; i++)
            {
                var marker = distanceMarkersHolder.GetChild(i).gameObject;
                if(marker != null)
                {
                    distanceMarkers.Add(marker);
                }
            }
        }

        // Without a holder, the serialized list is counted as it is; with neither, markersCount
        // stays 0.
        if (distanceMarkers != null)
        {
            markersCount = distanceMarkers.Count;
        }

        obstacles = GetComponentsInChildren<MeshCreator>();
		materials = new Material[obstacles.Length];
		for(int m= 0; m<obstacles.Length;m++)
		{
			// Renderer.material gives each obstacle its own material instance, so per-obstacle
			// offsets set later do not spread to other obstacles sharing the material.
			materials[m] = obstacles[m].GetComponent<MeshRenderer>().material;
		}
    }
	
	public float GetLength()
	{
		Vector3 position = UpRight.position;
		// The absolute value makes the result independent of which corner sits higher.
		return Mathf.Abs(position.y-DownLeft.position.y);
	}
	
	public float GetWidth()
	{
		Vector3 position = UpRight.position;
		return Mathf.Abs(position.x-DownLeft.position.x);
	}
	
	public void SetPosition(Vector2 newPosition,float tunnelWidth )
	{
		Vector3 position = new Vector3();
		
		// The arithmetic keeps the tile's offset from DownLeft. After the move, DownLeft lands at
		// y = newPosition.y - length/2 and x = newPosition.x - tunnelWidth/2. With TileManager's
		// input, that is y = levelHigh and x = previous UpRight.x - tunnelWidth.
		float downLeftYpos	= transform.position.y - (GetLength()/ 2 + DownLeft.position.y);
		float downLeftXpos	= transform.position.x - (tunnelWidth /2 + DownLeft.position.x);

		position.x = downLeftXpos + newPosition.x;
		position.y = downLeftYpos + newPosition.y;
		transform.position = position;
        // Offsets depend on world position, so they are recomputed after every move.
        setObstaclesShaderOffset();
    }
    
    private void setObstaclesShaderOffset()
    {
        MaterialProperties properties = Singleton<PrefabReferences>.Instance.AvatarBody.obstaclesProperties;
        float tilingX = properties.tiling.x;
        float tilingY = properties.tiling.y;
        
        for(int m = 0; m < obstacles.Length; m++)
        {
            materials[m].mainTextureScale = properties.tiling;
            materials[m].mainTexture = properties.obstacleTexture;
            // position / (1/tiling) % 1 is the fractional part of position*tiling. For example, x
            // = 1.2 with tiling 2 gives 2.4, so the offset is 0.4. C# % keeps the sign, so x =
            // -1.2 gives -0.4.
            materials[m].SetFloat("_OffsetX",obstacles[m].transform.position.x /(1/tilingX)%1);
            materials[m].SetFloat("_OffsetY",obstacles[m].transform.position.y /(1/tilingY)%1);
        }
    }
    
	public void ActivateDistanceMarker(int id, int number)
	{
        // id is 1-based: id 1 reaches distanceMarkers[0], and id equal to markersCount reaches the
        // last marker.
        if (id > this.markersCount)
            return;

        if (id < (distanceMarkers.Count+1) && id>=0)
		{
            DistancePickupAdapter pickup = distanceMarkers[id - 1].GetComponent<DistancePickupAdapter>();
            if (pickup != null)
            {
                pickup.AddMarker(number);
            }
		}
	}

    public List<EnvironmentSpawnPoint> GetEnvironmentSpawnPoints()
    {
        return this.environmentEffectsSpawnPoints;
    }

    public void SpawnDecorationObstacles(float frequency)
    {
        if(DecorationObstaclesHolder == null)
            return;
                
        for (int i = 0; i < DecorationObstaclesHolder.transform.childCount; i++)
        {
            GameObject obstacle = DecorationObstaclesHolder.transform.GetChild(i).gameObject;
            obstacle.SetActive(false);
            // Each child is switched on with probability frequency: at 0.4 roughly four in ten
            // show, and at 1 all of them do.
            float randFrequencyVal = Random.Range(0f, 1f);

            if (randFrequencyVal <= frequency)
            {
                obstacle.SetActive(true);
            }
        }
    }
}
