/*
 * Drives the booster panel. `Start` prepares the localized lock message from the unlock length.
 * `Refresh` shows a lock mask while the best total length is below that level and binds each
 * booster entry to the button at the same index. A purchase is checked against worm tokens, logged
 * for analytics and then applied by the pot.
 */
using UnityEngine;
using System.Collections.Generic;

public class LengthBoosterController : MonoBehaviour {
	[HideInInspector]
	public Pot pot;

	public GameObject mask;

	public UILabel lockText;

	public List<GameObject> boosterButtonList;

	string _lockString = string.Empty;
	// Use this for initialization
	void Start () {
		// Registers the unlock length for `#LOCK_LENGTH` replacement and also substitutes
		// `[length]` directly in the locked message.
		LocalizationManager.Instance.variableReplaceDict["#LOCK_LENGTH"] = LengthBoosterDataCenter.Instance.openLevel.ToString();
		_lockString = LocalizationManager.Instance.GetText("Result_BoosterLocked").Replace("[length]", LengthBoosterDataCenter.Instance.openLevel.ToString());
		
	}
	
	public void Refresh()
	{	
		// For example, with `openLevel` 10, a record of 9 keeps the mask on and a record of 10
		// removes it.
		if(GameDataCenter.Instance.BribelixData.bribelixDynamic.data.totalLengthRecord < LengthBoosterDataCenter.Instance.openLevel)
		{
			mask.SetActive(true);
			lockText.text = _lockString;
		}
		else
		{
			mask.SetActive(false);
		}

		List<LengthBoosterData> list = LengthBoosterDataCenter.Instance.GetBoosterData();
		// Entries are matched to buttons by index, so the booster list must not be longer than
		// `boosterButtonList`.
		for(int i = 0 ; i < list.Count ; i++)
		{
			SetButton(boosterButtonList[i], list[i]);
		}
	}
	
	public void SetButton(GameObject button , LengthBoosterData data)
	{
		button.GetComponent<LengthBoosterButton>().controller = this;
		button.GetComponent<LengthBoosterButton>().SetButtonData(data);
	}

	/// <summary>
	/// Exits without feedback when tokens are short; this matches the rule that `SetButtonData`
	/// uses for the locked look.
	/// </summary>
	public void TryToBuyBooster(LengthBoosterData data)
	{
		if(data.price > GameDataCenter.Instance.BribelixData.bribelixDynamic.data.totalWormTokens)
			return;

		FlurryController.EEventTiming timing = FlurryController.EEventTiming.Booster_Purchase_1;

		// Orders 2 and 3 get their own events; every other order, including 1, is logged as
		// Purchase_1.
		switch(data.order)
		{
			case 2:
			timing = FlurryController.EEventTiming.Booster_Purchase_2;
			break;
			
			case 3:
			timing = FlurryController.EEventTiming.Booster_Purchase_3;
			break;
		}

		FlurryController.Instance.paramDict.Clear();
		// Reports the length as `bodyCount + 1`.
		FlurryController.Instance.paramDict["Length"] = (BodyController.Instance.bodyCount+1).ToString();
		FlurryController.Instance.logEventWithParameters(timing.ToString(), FlurryController.Instance.paramDict, false);

		// `pot` is hidden from the inspector, so code must assign it before any purchase.
		pot.FastGrow(data);
	}
}
