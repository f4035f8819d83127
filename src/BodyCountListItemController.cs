using UnityEngine;

/// <summary>
/// Holds references for one list row; it has no behaviour of its own.
/// </summary>
public class BodyCountListItemController : MonoBehaviour {
	
	// List item elements
	public SpriteRenderer bodyPic;
	public UILabel countLabel;
	
	// Use this for initialization
	void Start () {
	
	}
	

}
