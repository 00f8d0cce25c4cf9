/*
 * On Awake, places one coin at the position and rotation of each configured holder, sets its Z to
 * the coin value and parents it to that holder so it moves with it.
 */
using UnityEngine;

public class CoinSpawner : MonoBehaviour {

    [SerializeField]
    GameObject[] coinHolders;

    void Awake()
    {

        foreach (var holder in coinHolders)
        {
            GameObject coin = Instantiate(PrefabReferences.Instance.CoinPrefab, holder.transform.position, holder.transform.rotation);
            coin.transform.SetZToTransformPosition(GlobalSettings.ZPositions.Coin);
            coin.transform.parent = holder.transform;
        }
    }
}
