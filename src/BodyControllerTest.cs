using UnityEngine;

/// <summary>
/// Setting isTestTailBody in the inspector adds one randomly tinted segment on the next frame, and
/// the flag clears itself.
/// </summary>
public class BodyControllerTest : MonoBehaviour 
{
	public BodyData bodyData;
	BodyController _controller;
	public bool isTestTailBody;
	// Use this for initialization
	void Start () {
		_controller = gameObject.GetComponent<BodyController>();
	}
	
	// Update is called once per frame
	void Update () {
		if(isTestTailBody)
		{
			isTestTailBody = false;
			bodyData.Tint = new Color(Random.Range(0f,1f), Random.Range(0f,1f), Random.Range(0f,1f));
			_controller.TailBody(bodyData);
		}
	}
}
