/*
 * Base class for singletons placed in a scene. The first instance to run Awake becomes Instance
 * and survives scene loads, and later instances destroy their own GameObject. OnDestroy clears
 * Instance when the registered object goes away. Subclasses add their own setup through Awakened.
 */
using UnityEngine;


/// <summary>
/// Singleton
/// Generic Singleton pattern in Unity3D
/// </summary>
public abstract class Singleton<T> : MonoBehaviour where T : MonoBehaviour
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

    #region Methodsx

    public void Awake()
    {
        if (_instance != null)
        {
            Debug.Log("Trying to create second instance of "+ gameObject.name+ " destroying the second");
			Destroy(gameObject);
			return;
        }

		DontDestroyOnLoad (gameObject);

		if(!(this is T))
		{
			Debug.LogError ("Error type");
		}


		// Instance stays null until the first Awake, so reading it earlier returns null.
		_instance = gameObject.GetComponent<T>();
		Awakened();
	}

	protected virtual void Awakened()	
	{
	}	

    private void OnDestroy()
    {
        if (Instance == this)
            _instance = null;
    }

    #endregion
}
