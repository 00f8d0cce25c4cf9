/*
 * Resolves a singleton lazily. The first read of Instance searches the loaded scene for components
 * of type T and keeps the first one, destroying the GameObjects of any others at once. If none
 * exists, it creates a new persistent GameObject named after the type and adds T to it.
 */
using System;
using UnityEngine;

public abstract class SingletonV2<T> : MonoBehaviour where T : MonoBehaviour
{
    #region Fields

    private static T _instance;


    #endregion

    #region Properties

    public static T Instance
    {
        get
        {
            // Unity's overloaded null check is also true for a destroyed instance, so a destroyed
            // singleton is found again or recreated on the next read.
            if (_instance == null)
            {
                Type t = typeof(T);

                T[] instances = FindObjectsOfType<T>();
                if (instances.Length > 0)
                {
                    _instance = instances[0];
                    if (instances.Length > 1)
                    {
                        Debug.LogWarning("There is more than one instance of Singleton of type \"" + t + "\". Keeping the first. Destroying the others.");
                        for (int i = 1; i < instances.Length; i++)
                            DestroyImmediate(instances[i].gameObject);
                    }
                    return _instance;
                }

                GameObject gameObject = new GameObject();
                gameObject.name = t.ToString();
                _instance = gameObject.AddComponent<T>();
                // Only an object created here is marked to survive scene loads; an instance found
                // in the scene is not.
                DontDestroyOnLoad(gameObject);
            }
            
            return _instance;
        }
    }

    #endregion
}
