/*
 * Shows a "new item" badge that follows the player's coin total through onCoinChanged. With no
 * item data set, it counts the shop items buyable at that coin amount across the listed categories
 * and shows the count. With item data set, the badge shows only while that one item is unbought,
 * listed as buyable at its price, and affordable. A change in the shown count only sets a flag,
 * and the number's scale pulse plays later, when the length level-up tween finishes or the press
 * menu returns to None.
 */
using UnityEngine;
using System.Collections.Generic;

public class NewItemHint : MonoBehaviour {
	
	public List<string> categoryNameList;
	public NewShopData data;
	 
	public UI2DSprite BGSprite;
	public UILabel NumberLabel;
	public UITweener newHintTween;
	public TweenScale refreshNumberTween;
	
	private bool goTweenNumber;
	
	void Start () {
		GameDataCenter.Instance.BribelixData.bribelixDynamic.onCoinChanged -= this.RefreshWithCoin;
		GameDataCenter.Instance.BribelixData.bribelixDynamic.onCoinChanged += this.RefreshWithCoin;
		
		LengthLabelLevelUpTween.Instance.onTweenFinish += OnTweenFinished;
		
		PressMenuController.Instance.onMenuTypeChanged += OnMenuTypeChanged;
	}
	
	void OnDestroy ()
	{
		GameDataCenter.Instance.BribelixData.bribelixDynamic.onCoinChanged -= this.RefreshWithCoin;
		LengthLabelLevelUpTween.Instance.onTweenFinish -= OnTweenFinished;
		PressMenuController.Instance.onMenuTypeChanged -= OnMenuTypeChanged;
	}
	
	public void Refresh ()
	{
		RefreshWithCoin(GameDataCenter.Instance.BribelixData.bribelixDynamic.data.totalCoin);
	}
	
	public void RefreshWithCoin (int newCoin)
	{
		int numberOfItem = 0;
		// Category mode runs when no item is set. It looks each category name up in
		// itemBuyableDict directly, while item mode below checks each key first.
		if(data == null || string.IsNullOrEmpty(data.id)){
			if(categoryNameList == null){
				return;
			}
			for(int i = 0; i < categoryNameList.Count; i++){
				numberOfItem += GameDataCenter.Instance.NewShopData.itemBuyableDict[categoryNameList[i]].GetBuyableCount(newCoin);
			}
			// At zero the badge parts are hidden but the label keeps its old text, so a count that
			// later comes back to that same number queues no pulse.
			if(numberOfItem == 0){
				if(BGSprite != null){
					BGSprite.enabled = false;	
				}
				if(NumberLabel != null){
					NumberLabel.enabled = false;
				}
				if(newHintTween != null){
					newHintTween.enabled = false;
				}
			}
			else{
				if(BGSprite != null){
					BGSprite.enabled = true;
				}
				if(NumberLabel != null){
					NumberLabel.enabled = true;
					// Comparing before overwriting means only a real change queues a pulse. If the
					// label shows "3", a count of 3 does nothing and a count of 4 sets the flag.
					if(string.Compare(NumberLabel.text, numberOfItem.ToString()) != 0){
						goTweenNumber = true;
					}
					NumberLabel.text = string.Empty + numberOfItem;
				}
				if(newHintTween != null){
					newHintTween.enabled = true;
				}
			}
		}
		else{
			if(BGSprite == null){
				return;
			}
			
			// Any one of these hides the badge: the item is already bought, its category or price
			// is missing from the buyable index, its id is not listed at that price, or its price
			// is above newCoin.
			if(GameDataCenter.Instance.BribelixData.bribelixDynamic.data.boughtShopItemID.Contains(data.id)
				|| !GameDataCenter.Instance.NewShopData.itemBuyableDict.ContainsKey(data.Category)
				|| !GameDataCenter.Instance.NewShopData.itemBuyableDict[data.Category].priceToItemIDDict.ContainsKey(data.Coin)
				|| !GameDataCenter.Instance.NewShopData.itemBuyableDict[data.Category].priceToItemIDDict[data.Coin].Contains(data.id)
				|| data.Coin > newCoin){
				BGSprite.enabled = false;
				if(newHintTween != null){
					newHintTween.enabled = false;
				}
			}
			else{
				BGSprite.enabled = true;
				if(newHintTween != null){
					newHintTween.enabled = true;
				}
			}
		}
	}
	
	public void OnMenuTypeChanged (PressMenuController.EMenuType type)
	{
		if(type == PressMenuController.EMenuType.None)
		{
			// Going back to no menu counts as a finished tween, so a pulse queued while a menu was
			// open plays then.
			OnTweenFinished();
		}
	}
	
	public void OnTweenFinished ()
	{
		if(this.goTweenNumber){
			this.goTweenNumber = false;
			if(refreshNumberTween != null){
				// The flag is cleared above so each queued change plays once, and the scale is set
				// back to the tween's start so a pulse cut off midway does not begin enlarged.
				refreshNumberTween.transform.localScale = refreshNumberTween.from;
				refreshNumberTween.enabled = true;
				refreshNumberTween.ResetToBeginning();
				refreshNumberTween.PlayForward();
			}
		}
	}
}
