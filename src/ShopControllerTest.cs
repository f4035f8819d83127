/*
 * Test hooks that buy the first or second entry of ShopData.shopItemList through
 * ShopController.Buy.
 */
using UnityEngine;

public class ShopControllerTest : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	public void TestBuySlot()
	{
		ShopController.Instance.Buy(GameDataCenter.Instance.ShopData.shopItemList[0]);
	}

	public void TestBuyLength()
	{
		ShopController.Instance.Buy(GameDataCenter.Instance.ShopData.shopItemList[1]);
	}
}
