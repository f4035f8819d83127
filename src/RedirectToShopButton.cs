/*
 * Sends the player from elsewhere in the menus to one shop category when this button is released.
 */
using UnityEngine;

public class RedirectToShopButton : MonoBehaviour {
	public NewShopData.EShopCategory toCategory = NewShopData.EShopCategory.None;
	// Use this for initialization
	void Start () {
	
	}
	
	public void OnPress(bool isPressed)
	{
		// Acts only on release. It opens the research menu first, then the chosen category page,
		// and resets the scroll view last. None and any other category do nothing.
		if (!isPressed)
		{
			Debug.Log ("OnRedirectShopButtonPressed: " + toCategory);
			switch(toCategory)
			{
				// Costume is opened through OnOthersButtonPressed.
				case NewShopData.EShopCategory.Costume:
					PressMenuController.Instance.OnResearchButtonClicked();
					NewShopController.Instance.OnOthersButtonPressed();
					NewShopController.Instance._scrollView.ResetPosition();
				break;
				case NewShopData.EShopCategory.Crystal:
					PressMenuController.Instance.OnResearchButtonClicked();
					NewShopController.Instance.OnCrystalButtonPressed();
					NewShopController.Instance._scrollView.ResetPosition();
				break;
				case NewShopData.EShopCategory.ProgPack:
					PressMenuController.Instance.OnResearchButtonClicked();
					NewShopController.Instance.OnFoodpackButtonPressed();
					NewShopController.Instance._scrollView.ResetPosition();
				break;
				case NewShopData.EShopCategory.IAP:
					PressMenuController.Instance.OnResearchButtonClicked();
					NewShopController.Instance.OnIAPButtonPressed();
					NewShopController.Instance._scrollView.ResetPosition();
				break;
				default:
				break;
				
			}
			
		}
	}
}
