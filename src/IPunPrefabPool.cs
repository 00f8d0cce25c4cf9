using UnityEngine;


/// <summary>
/// Defines an interface for custom instantiation and destruction of GameObjects.
/// </summary>
public interface IPunPrefabPool
{
    /// <summary>
    /// Called to get an instance of a prefab (can be implemented to skip instantiation).
    /// </summary>
    GameObject Instantiate(string prefabId, Vector3 position, Quaternion rotation);
    /// <summary>
    /// Called to destroy an instance of a prefab (can be implemented to skip instantiation).
    /// </summary>
    void Destroy(GameObject gameObject);
}
