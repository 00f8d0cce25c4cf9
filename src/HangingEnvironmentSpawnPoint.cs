/*
 * Mirrors the spawned object horizontally when direction is Left, after the base spawn has placed
 * it.
 */
using UnityEngine;

public class HangingEnvironmentSpawnPoint : EnvironmentSpawnPoint
{
    /// <summary>
    /// The enum values are the x scale factors: Left flips by -1, Right keeps 1.
    /// </summary>
    private enum Direction { Left = -1, Right = 1}

    [SerializeField]
    private Direction direction;

    public override void Spawn(GameObject prefab)
    {
        base.Spawn(prefab);
        environmentObject.transform.localScale = new Vector3(environmentObject.transform.localScale.x * (int)direction,
            environmentObject.transform.localScale.y, environmentObject.transform.localScale.z);
    }
}
