/*
 * Button that, when released, asks the Body two levels up its hierarchy to show its mature-now
 * option. It also writes a gem price into a sibling label named Price.
 */
using UnityEngine;

public class BodyMatureNowButton : MonoBehaviour
{
    private Body _rootBody;
    private UILabel _priceLabel;

    private void Awake()
    {
        BuildObjReference();
    }

    private void BuildObjReference()
    {
        // Both lookups assume a fixed hierarchy: the button sits under a parent that sits under
        // the Body, and the Price label sits beside the button.
        _rootBody = transform.parent.parent.gameObject.GetComponent<Body>();
        _priceLabel = transform.parent.FindChild("Price").gameObject.GetComponent<UILabel>();
    }

	// Use this for initialization
	void Start () 
    {
	
	}
	
    public void OnPress(bool isPress)
    {
        if (!isPress && _rootBody != null)
        {
            _rootBody.ShowMatureNow();
        }
    }

    public void SetPrice(int gemPrice)
    {
        if (_priceLabel != null)
        {
            _priceLabel.text = "" + gemPrice;
        }
    }
}
