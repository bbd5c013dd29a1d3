using UnityEngine;

/// <summary>
/// One live instance of T: the registered one, else the one found in the scene, else a new
/// GameObject holding T.
/// </summary>
public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
	private static T instance;

	public static T Instance
	{
		get
		{
			if (instance == null)
				instance = FindObjectOfType<T>();
			if (instance == null)
				instance = new GameObject(typeof(T).Name).AddComponent<T>();
			return instance;
		}
	}

	protected void Awake()
	{
		instance = this as T;
	}
}
