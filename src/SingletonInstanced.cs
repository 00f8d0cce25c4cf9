/*
 * Creates a GameObject carrying T the first time Instance is read, and again after that object has
 * been destroyed.
 */
using UnityEngine;

public class SingletonInstanced<T> : MonoBehaviour where T : MonoBehaviour 
{
	private static T _instance;

	public static T Instance
	{
		get
		{
			if(_instance == null)
			{
				GameObject gameObject = new GameObject();

				_instance = gameObject.AddComponent<T>();

				gameObject.name = "SingletonInstance_ " + typeof(T).ToString();
			}
			return _instance;
		}

	}
}
