using UnityEngine;

/// <summary>
/// Base of a component reached through the static Instance, set by the first one to wake.
/// </summary>
public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
	private static T _instance = null;
	public static T Instance
	{
		get
		{
			return _instance;
		}
	}

	protected virtual void Awake()
	{
		if (_instance == null)
		{
			_instance = this as T;
		}
	}
}
