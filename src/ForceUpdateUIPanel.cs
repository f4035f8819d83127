using UnityEngine;

/// <summary>
/// Holds no logic.
/// </summary>
public class ForceUpdateUIPanel : MonoBehaviour
{

	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}
}
