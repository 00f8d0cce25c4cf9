/*
 * Follows the same Awake rules as Singleton, but for Photon.MonoBehaviour types. The first
 * instance to run Awake persists and later ones destroy themselves. Unlike Singleton, nothing here
 * clears _instance when the object is destroyed.
 */
using UnityEngine;
using Photon;

/// <summary>
/// Singleton
/// Generic Singleton pattern in Unity3D
/// </summary>
public abstract class SingletonPhoton<T> : Photon.MonoBehaviour where T : Photon.MonoBehaviour
{
    #region Fields

    private static T _instance;

    #endregion

    #region Properties

    public static T Instance
    {
        get { return _instance; }
    }

    #endregion

    #region Methods

    public void Awake()
    {
        if (_instance != null)
        {
            Debug.Log("Trying to create second instance of " + gameObject.name + " destroying the second");
            Destroy(gameObject);
            return;
        }

        DontDestroyOnLoad(gameObject);

        if (!(this is T))
        {
            Debug.LogError("Error type");
        }


        // Awakened runs only for the instance that was kept.
        _instance = gameObject.GetComponent<T>();
        Awakened();
    }

    protected virtual void Awakened()
    {
    }


    #endregion
}
