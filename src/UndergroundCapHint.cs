/*
 * On release, opens the shop detail box for the LENGTH_UP item that `FindMostCheapInType` returns.
 */
using UnityEngine;

public class UndergroundCapHint : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}

	public void OnPress(bool isPress)
	{
		if (isPress == false)
		{
			ShopItemDetailBox.Instance.Show(ShopController.Instance.FindMostCheapInType(ShopItemData.EItemType.LENGTH_UP));
		}
	}

}
