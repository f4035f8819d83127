using UnityEngine;

public class MixpanelController : MonoBehaviour {

    /// <summary>
    /// Ticking this in the Inspector sends a single test event on the next frame.
    /// </summary>
    public bool IsSendingTest;

	// Use this for initialization
	void Start () {
        // Placeholder token; events go nowhere until a real project token is set.
        Mixpanel.Token = "YOUR_MIXPANEL_TOKEN";
	}
	
	// Update is called once per frame
	void Update () {
        if (IsSendingTest)
        {
            IsSendingTest = false;
            TestSendEvent();
        }
	}

    public void TestSendEvent()
    {
        Mixpanel.SendEvent("Hello world");
    }
}
