using UnityEngine;

/// <summary>
/// Has no behaviour yet; both Unity hooks are empty.
/// </summary>
public class FeedPack : MonoBehaviour {
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
